/*
 * Sets up the web application once: it configures AutoMapper with the tsbPay profile, builds the
 * Unity container that the tsbPay pages resolve their services from, then registers Web API, MVC
 * attribute, area and conventional routes in that order. Each request then gets a
 * RequestSynchronizationContext that carries its HttpContext, so async continuations keep it.
 */
using PAY.DataAccess;
using System.Configuration;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;
using Unity;
using Unity.Injection;

namespace PAY.Web
{
    public class MvcApplication : HttpApplication
    {
        protected void Application_Start()
        {
            // Runs once at start-up, before the container and the routes are set up.
            new EfAutoMapperConfiguration(new Pay.Interface.AutoMapperProfile.tsbPayProfile()).Configure();
            // The services that the tsbPay pages inject ([Dependency]), each interface mapped to its implementation.
            var tsbPay = ConfigurationManager.ConnectionStrings["tsbPayConnection"];
            // The container goes on the static basePage.Container. Only the repository gets
            // constructor arguments, the tsbPayConnection string and provider name, so if that
            // config entry is missing, tsbPay is null and start-up throws here.
            Core.BaseForm.basePage.Container = new UnityContainer()
                .RegisterType<Pay.Interface.Repository.ItsbPayRepository, Pay.Repository.tsbPayRepository>(new InjectionConstructor(tsbPay.ConnectionString, tsbPay.ProviderName))
                .RegisterType<Pay.Interface.Service.ItsbPayService, Pay.Service.tsbPayService>()
                .RegisterType<codPlanCodeT.Interface.Service.IcodPlanCodeService, codPlanCodeT.Service.codPlanCodeService>()
                .RegisterType<codDepartNameT.Interface.Service.IcodDepartNameService, codDepartNameT.Service.codDepartNameService>()
                .RegisterType<codOutlayCodeT.Interface.Service.IcodOutlayCodeService, codOutlayCodeT.Service.codOutlayCodeService>()
                .RegisterType<codBgtOriginT.Interface.Service.IcodBgtOriginService, codBgtOriginT.Service.codBgtOriginService>()
                .RegisterType<codAccKindNameT.Interface.Service.IcodAccKindNameService, codAccKindNameT.Service.codAccKindNameService>()
                .RegisterType<codBizNameT.Interface.Service.IcodBizNameService, codBizNameT.Service.codBizNameService>()
                .RegisterType<tsbPayT.Interface.Service.ItsbPayService, tsbPayT.Service.tsbPayService>()
                .RegisterType<tsbPayDtlT.Interface.Service.ItsbPayDtlService, tsbPayDtlT.Service.tsbPayDtlService>()
                .RegisterType<tsbPayOffsetT.Interface.Service.ItsbPayOffsetService, tsbPayOffsetT.Service.tsbPayOffsetService>()
                .RegisterType<tsbDecideDtlT.Interface.Service.ItsbDecideDtlService, tsbDecideDtlT.Service.tsbDecideDtlService>();
            // Web API attribute routes serve the api/... controllers.
            GlobalConfiguration.Configure(config => config.MapHttpAttributeRoutes());
            // Attribute routes first: an area's conventional route would otherwise take their URLs.
            RouteTable.Routes.MapMvcAttributeRoutes();
            AreaRegistration.RegisterAllAreas();
            // Requests for .axd handlers bypass MVC routing.
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            // Registered last, so attribute and area routes are tried first; the namespaces limit
            // stops same-named controllers in other namespaces from matching.
            RouteTable.Routes.MapRoute(
                name: "Default",
                url: "{controller}/{action}/{id}",
                defaults: new { controller = "Home", action = "Index", id = UrlParameter.Optional },
                namespaces: new[] { "PAY.Web.Controllers" });
        }

        protected void Application_BeginRequest()
        {
            // Set at the start of every request, so awaits in async actions resume with this
            // request's HttpContext restored.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new RequestSynchronizationContext(Context));
        }
    }
}
