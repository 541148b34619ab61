using System.Web.Mvc;
using Tickets.Models;

namespace Tickets.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Login()
        {
            Session.Clear();
            return View();
        }

        [HttpPost]
        public ActionResult Login(string userName, string password, string returnUrl)
        {
            var users = Db.Query("select user_id, name from users where login = @0 and password = @1", userName, password)[0];
            if (users.Count == 0)
            {
                ViewBag.Message = "Invalid user name or password";
                return View();
            }
            Session["UserName"] = users[0]["name"];
            Session["UserId"] = users[0]["user_id"];
            if (Url.IsLocalUrl(returnUrl))
            {
                return Redirect(returnUrl);
            }
            return RedirectToAction("Home", "TicketSuperUser", new { area = "TicketSuperUser" });
        }

        [SignedIn]
        public ActionResult ChangePassword()
        {
            return View();
        }

        [SignedIn]
        [HttpPost]
        public ActionResult ChangePassword(string currentPassword, string newPassword, string confirmPassword)
        {
            if (newPassword != confirmPassword)
            {
                ViewBag.Message = "The new password and its confirmation differ";
                return View();
            }
            var changed = Db.Query("update users set password = @0 where user_id = @1 and password = @2; select changes() as n",
                newPassword, Session["UserId"], currentPassword)[0][0]["n"];
            ViewBag.Message = (long)changed == 1 ? "Your password has been changed" : "The current password is wrong";
            return View();
        }
    }
}
