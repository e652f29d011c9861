/*
 * Shows the Admin area's home page view without loading any data.
 */
using PAY.Common.Entities;
using System;
using System.Web;
using System.Web.Mvc;

namespace PAY.Web.Areas.Admin.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();


        }

    }
}
