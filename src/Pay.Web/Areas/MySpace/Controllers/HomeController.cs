/*
 * Renders the MySpace area's start page through Index and inherits BaseController's
 * session-authenticated API client helper.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using System.Net.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace PAY.Web.Areas.MySpace.Controllers
{
    public class HomeController : BaseController
    {
        // GET: MySpace/Home
        public ActionResult Index()
        {
            return View();
        }
    }
}
