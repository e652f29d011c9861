/*
 * Serves the site's plain pages; About and Contact pass a short message to their views through
 * ViewBag.Message.
 */
using System.Web.Mvc;

namespace PAY.Web.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult About()
        {
            ViewBag.Message = "Your application description page.";

            return View();
        }

        public ActionResult Contact()
        {
            ViewBag.Message = "Your contact page.";

            return View();
        }
    }
}
