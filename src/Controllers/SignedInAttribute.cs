using System.Web.Mvc;
using System.Web.Routing;

namespace Tickets.Controllers
{
    /// <summary>
    /// Before an action runs, sends any request without a session user name to the Login action
    /// outside any area. The requested raw URL goes along as returnUrl, so the user can be sent
    /// back after signing in.
    /// </summary>
    public class SignedInAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (filterContext.HttpContext.Session["UserName"] == null)
            {
                filterContext.Result = new RedirectToRouteResult(new RouteValueDictionary
                {
                    { "area", "" }, { "controller", "Home" }, { "action", "Login" },
                    { "returnUrl", filterContext.HttpContext.Request.RawUrl }
                });
            }
        }
    }
}
