/*
 * Registers the TicketSuperUser area route, where the trailing code segment is optional and
 * controller lookup may fall back beyond the area's namespace.
 */
using System.Web.Mvc;

namespace Tickets.Areas.TicketSuperUser
{
    public class TicketSuperUserAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get { return "TicketSuperUser"; }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute("TicketSuperUser_default", "TicketSuperUser/{controller}/{action}/{code}",
                new { code = UrlParameter.Optional }).DataTokens["UseNamespaceFallback"] = true;
        }
    }
}
