/*
 * Supplies create, read, update and delete over one EF set. It converts between the outward
 * TEntity and the stored TModel through two abstract converters that a subclass must implement.
 * Insert, Delete and a matched Update save at once; Attach does not save. Update and GetById find
 * the stored row by the entity key EF derives from the converted model.
 */
using PAY.Common.Contracts;
using System.Collections.Generic;
using System.Data.Entity.Core;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace PAY.DataAccess.Repository.Base
{
    public abstract class CrudRepository<TEntity, TModel> : BaseRepository, IRepository<TEntity>
            where TEntity : class
            where TModel : class
    {
        public CrudRepository(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Tracks the converted model as unchanged; nothing is written until a later Save.
        /// </summary>
        public void Attach(TEntity entity)
        {
            Context.Set<TModel>().Attach(ConvertToModel(entity));
        }

        public void Insert(TEntity entity)
        {
            Context.Set<TModel>().Add(ConvertToModel(entity));
            Save();
        }

        public void Update(TEntity entity)
        {
            var model = ConvertToModel(entity);
            object originalItem;
            ObjectContext objectContext = ((IObjectContextAdapter)Context).ObjectContext;
            EntityKey key = objectContext.CreateEntityKey(objectContext.CreateObjectSet<TModel>().EntitySet.Name, model);
            // TryGetObjectByKey checks tracked objects and then the database; when no row matches,
            // Update does nothing and reports nothing.
            if (objectContext.TryGetObjectByKey(key, out originalItem))
            {
                // Copies the model's scalar values onto the tracked instance, which marks only the
                // differing columns as modified.
                objectContext.ApplyCurrentValues(key.EntitySetName, model);
                Save();
            }
        }

        public void Delete(TEntity entity)
        {
            var model = ConvertToModel(entity);
            // Remove needs the instance to be tracked, so the freshly converted model is attached
            // first; attaching throws if an instance with the same key is already tracked.
            Context.Set<TModel>().Attach(model);
            // If no row has this key, SaveChanges throws a concurrency exception because no row
            // was affected.
            Context.Set<TModel>().Remove(model);
            Save();
        }

        /// <summary>
        /// Returns the number of entries written, zero when nothing was pending.
        /// </summary>
        public int Save()
        {
            return Context.SaveChanges();
        }

        public abstract TEntity ConvertToEntity(TModel model);

        public abstract TModel ConvertToModel(TEntity entity);

        /// <summary>
        /// Only the key values of the argument matter; returns null when no row has that key.
        /// </summary>
        public virtual TEntity GetById(TEntity entity)
        {
            var model = ConvertToModel(entity);
            object originalItem;
            ObjectContext objectContext = ((IObjectContextAdapter)Context).ObjectContext;
            EntityKey key = objectContext.CreateEntityKey(objectContext.CreateObjectSet<TModel>().EntitySet.Name, model);
            if (objectContext.TryGetObjectByKey(key, out originalItem))
            {
                return ConvertToEntity((TModel)originalItem);
            }
            else
            {
                return null;
            }
        }

        public virtual List<TEntity> GetList()
        {
            // Loads every row of the set into memory and into tracking before converting each one;
            // an empty table gives an empty list.
            var items = ((IObjectContextAdapter)Context).ObjectContext.CreateObjectSet<TModel>().ToList()
                                .Select(a => ConvertToEntity(a))
                                .ToList();
            return items;
        }
    }
}
