/*
 * Reads settings over GET, either every setting under a tag or one setting by its name. Each call
 * opens a repository on the PayDatabase connection string and disposes it once the result is in
 * hand.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Settings by tag or by name (api/Setting/...).
    /// </summary>
    [RoutePrefix("api/Setting")]
    public class SettingController : ApiController
    {
        static ISettingsRepository Repository() { return new SettingsRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetSettingListByTag/{tagName}")]
        public List<Setting> GetSettingListByTag(string tagName)
        {
            using (var repository = Repository()) return repository.GetSettingListByTag(tagName);
        }

        [HttpGet, Route("GetSettingByName/{settingName}")]
        public Setting GetSettingByName(string settingName)
        {
            // The settingName route segment binds to the parameter by name, and the repository's
            // result is returned as is.
            using (var repository = Repository()) return repository.GetSettingByName(settingName);
        }
    }
}
