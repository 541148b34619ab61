/*
 * Registers area routes before the Default route, so area URLs match first and an empty path
 * reaches Home/Login.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Tickets
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{code}",
                new { controller = "Home", action = "Login", code = UrlParameter.Optional });
        }
    }
}
