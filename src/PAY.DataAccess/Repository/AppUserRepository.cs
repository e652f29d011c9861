/*
 * Reads application user records and converts them between model and shared types. ConvertToEntity
 * and ConvertToModel use the AutoMapper maps. The lookups call the GetUserList function on the
 * inherited Context, load every row into memory, and then filter there.
 */
using AutoMapper;
using PAY.Common.Contracts;
using PAY.DataAccess.Repository.Base;
using System.Linq;
using System.Collections.Generic;

namespace PAY.DataAccess.Repository
{
    using PAY.Common.Model;
    using PAY.DataAccess.Model;

    public class AppUserRepository : CrudRepository<Common.Entities.AppUser, Model.AspNetUser>, IAppUserRepository
    {
        public AppUserRepository(string connectionString)
            : base(connectionString)
        {
        }
        public override Common.Entities.AppUser ConvertToEntity(Model.AspNetUser model)
        {
            return Mapper.Map<Common.Entities.AppUser>(model);
        }
        /// <summary>
        /// Overload for rows returned by GetUserList, mapping them to AppUserModel rather than to
        /// the AppUser entity.
        /// </summary>
        public AppUserModel ConvertToEntity(GetUserList_Result model)
        {
            return Mapper.Map<AppUserModel>(model);
        }
        public override Model.AspNetUser ConvertToModel(Common.Entities.AppUser entity)
        {
            return Mapper.Map<Model.AspNetUser>(entity);
        }
        public AppUserModel GetUserByUserName(string userName)
        {
            // The whole user list is loaded before filtering, so the match is an exact,
            // case-sensitive C# string comparison. Only the first matching row is used, and it is
            // null when no user has that name.
            var data = Context.GetUserList().ToList().Where(a => a.UserName == userName).FirstOrDefault();
            return ConvertToEntity(data);
        }
        public AppUserModel GetUserByEmail(string email)
        {
            var data = Context.GetUserList().ToList().Where(a => a.Email == email).FirstOrDefault();
            return ConvertToEntity(data);
        }
        public List<AppUserModel> GetUserList()
        {
            // Converts every row returned by the function, with no filtering.
            return (from a in Context.GetUserList().ToList()
                    select ConvertToEntity(a)).ToList();
        }
    }
}
