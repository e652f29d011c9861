/*
 * Reads application users by user name, by email or as a full list, and returns AppUserModel.
 * Writes go through IRepository<AppUser>.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;
using PAY.Common.Model;

namespace PAY.Common.Contracts
{
    public interface IAppUserRepository : IRepository<AppUser>, IDisposable
    {
        AppUserModel GetUserByUserName(string userName);
        AppUserModel GetUserByEmail(string email);
        List<AppUserModel> GetUserList();
    }
}
