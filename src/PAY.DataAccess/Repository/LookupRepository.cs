/*
 * Serves lookup entries by tag. GetLookupListByTagName filters Context.Lookups on Tag, runs the
 * query, maps each row to the shared Lookup entity with AutoMapper, and sorts the result by
 * Description in memory.
 */
using System.Linq;
using AutoMapper;

using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository.Base;

namespace PAY.DataAccess.Repository
{
    public class LookupRepository : CrudRepository<Lookup, Model.Lookup>, ILookupRepository
    {
        public LookupRepository(string connectionString)
            : base(connectionString)
        {}

        public override Lookup ConvertToEntity(Model.Lookup model)
        {
            return Mapper.Map<Lookup>(model);
        }

        public override Model.Lookup ConvertToModel(Lookup entity)
        {
            return Mapper.Map<Model.Lookup>(entity);
        }
        public System.Collections.Generic.List<Lookup> GetLookupListByTagName(string tagName)
        {
            // An unmatched tag gives an empty list; the sort runs after mapping and uses the
            // default string comparer.
            System.Collections.Generic.List<Lookup> l = (from a in Context.Lookups
                                  where a.Tag == tagName
                                  select a).ToList()
                                  .Select(a => { return ConvertToEntity(a); })
                                  .OrderBy(a => a.Description).ToList();
            return l;
        }
    }
}
