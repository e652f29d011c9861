/*
 * Answers GET api/Lookup/GetLookupListByTagName/{tagName} with the list of lookup rows that the
 * repository returns for that tag.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Lookup values by tag (api/Lookup/...).
    /// </summary>
    [RoutePrefix("api/Lookup")]
    public class LookupController : ApiController
    {
        /// <summary>
        /// Builds a new repository on the PayDatabase connection string for each call, and the
        /// action's using block disposes it once the list is back.
        /// </summary>
        static ILookupRepository Repository() { return new LookupRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetLookupListByTagName/{tagName}")]
        public List<Lookup> GetLookupListByTagName(string tagName)
        {
            using (var repository = Repository()) return repository.GetLookupListByTagName(tagName);
        }
    }
}
