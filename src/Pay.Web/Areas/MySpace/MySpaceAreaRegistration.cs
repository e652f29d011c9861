/*
 * Registers the MySpace area with one route for URLs under MySpace/.
 */
using System.Web.Mvc;

namespace PAY.Web.Areas.MySpace
{
    public class MySpaceAreaRegistration : AreaRegistration 
    {
        public override string AreaName 
        {
            get 
            {
                return "MySpace";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context) 
        {
            // There is no default controller, so MySpace/Home resolves to Home.Index with the id
            // omitted.
            context.MapRoute(
                "MySpace_default",
                "MySpace/{controller}/{action}/{id}",
                new { action = "Index", id = UrlParameter.Optional }
            );
        }
    }
}
