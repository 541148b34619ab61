/*
 * Serves the super-user ticket pages behind the SignedIn filter. Home and TicketAnalyticsDet only
 * render views, passing the filter values through ViewBag. getTicketAnalyticsDet returns the
 * matching data as JSON, and ViewTicket looks up one ticket from a Base64 code. Every query reuses
 * one shared column list and goes through Db.Query.
 */
using System;
using System.Text;
using System.Web.Mvc;
using Tickets.Controllers;
using Tickets.Models;

namespace Tickets.Areas.TicketSuperUser.Controllers
{
    [SignedIn]
    public class TicketSuperUserController : Controller
    {
        /// <summary>
        /// Shared select and joins. Aging counts whole days from the requested date to today, so a
        /// ticket requested ten days ago shows 10.
        /// </summary>
        const string TicketColumns = "select t.ticket_id, t.subject, b.brand_name, t.requester as Requester, "
            + "t.requested as Requested, g.name as [Group], u.name as Assignee, "
            + "cast(julianday(date('now')) - julianday(t.requested) as integer) as Aging, "
            + "t.priority as TPriority, s.type as Status, t.last_status from tickets t "
            + "join brands b on b.brand_id = t.brand_id join groups g on g.group_id = t.group_id "
            + "join users u on u.user_id = t.assignee_id join status s on s.status_id = t.last_status";

        public ActionResult Home()
        {
            return View();
        }

        public ActionResult TicketAnalyticsDet(int type, int ID, string from, string to)
        {
            ViewBag.Type = type;
            ViewBag.ID = ID;
            ViewBag.from = from;
            ViewBag.to = to;
            return View();
        }

        public ActionResult getTicketAnalyticsDet(int type, int ID, string from, string to)
        {
            // Type 1 filters by assignee and any other value filters by group. @0, @1 and @2 bind
            // to ID, from and to in every statement of the batch.
            string where = (type == 1 ? " where t.assignee_id" : " where t.group_id")
                + " = @0 and t.requested between @1 and @2";
            string name = type == 1 ? "select name as Name from users where user_id = @0"
                : "select name as Name from groups where group_id = @0";
            string tickets = TicketColumns + where;
            // Yields three result sets in order: the tickets, their counts grouped by status, and
            // the name of the assignee or group.
            var sets = Db.Query(tickets + ";"
                + "select last_status as status_id, Status as type, count(*) as count from (" + tickets + ") "
                + "group by last_status order by last_status;" + name, ID, from, to);
            return Json(sets, JsonRequestBehavior.AllowGet);
        }

        public ActionResult ViewTicket(string code)
        {
            // The code is the ticket id, written as Base64 of UTF-8 text.
            string id = Encoding.UTF8.GetString(Convert.FromBase64String(code));
            var rows = Db.Query(TicketColumns + " where t.ticket_id = @0", id)[0];
            if (rows.Count == 0)
            {
                return HttpNotFound();
            }
            return View(rows[0]);
        }
    }
}
