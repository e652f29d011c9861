using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Model;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Users of the site (api/AppUser/...), looked up by the sign-in page.
    /// </summary>
    [RoutePrefix("api/AppUser")]
    public class AppUserController : ApiController
    {
        static IAppUserRepository Repository() { return new AppUserRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetUserByUserName/{userName}")]
        public AppUserModel GetUserByUserName(string userName)
        {
            using (var repository = Repository()) return repository.GetUserByUserName(userName);
        }
    }
}
