/*
 * Handles sign-in and password change, keeping the user's name and id in session for the SignedIn
 * filter and later queries. Passwords are stored as a Base64 salt and a PBKDF2 hash joined by a
 * colon. Hash both produces that string and re-derives it for checking.
 */
using System;
using System.Security.Cryptography;
using System.Web.Mvc;
using Tickets.Models;

namespace Tickets.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Login()
        {
            // Opening the login page signs out the current user.
            Session.Clear();
            return View();
        }

        [HttpPost]
        public ActionResult Login(string userName, string password, string returnUrl)
        {
            var users = Db.Query("select user_id, name, password from users where login = @0", userName)[0];
            // Short-circuiting keeps an unknown login from indexing an empty row list. For a known
            // login, the given password is re-hashed with the stored salt and the whole strings
            // are compared.
            if (users.Count == 0 || Hash(password, (string)users[0]["password"]) != (string)users[0]["password"])
            {
                ViewBag.Message = "Invalid user name or password";
                return View();
            }
            Session["UserName"] = users[0]["name"];
            Session["UserId"] = users[0]["user_id"];
            // Only a local return URL is followed; any other leads to the super-user home.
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
            var stored = (string)Db.Query("select password from users where user_id = @0", Session["UserId"])[0][0]["password"];
            // The update matches only when the current password re-hashes to the stored value. On
            // success changes() reports 1, and otherwise 0.
            var changed = Db.Query("update users set password = @0 where user_id = @1 and password = @2; select changes() as n",
                Hash(newPassword, null), Session["UserId"], Hash(currentPassword, stored))[0][0]["n"];
            ViewBag.Message = (long)changed == 1 ? "Your password has been changed" : "The current password is wrong";
            return View();
        }

        private static string Hash(string password, string stored)
        {
            var salt = new byte[16];
            // When no stored value is given, a fresh random salt is made for a new password.
            // Otherwise the salt before the colon is reused, so the same password gives the same
            // string.
            if (stored == null)
            {
                new RNGCryptoServiceProvider().GetBytes(salt);
            }
            else
            {
                salt = Convert.FromBase64String(stored.Split(':')[0]);
            }
            using (var pbkdf2 = new Rfc2898DeriveBytes(password ?? "", salt, 100000, HashAlgorithmName.SHA256))
            {
                return Convert.ToBase64String(salt) + ":" + Convert.ToBase64String(pbkdf2.GetBytes(32));
            }
        }
    }
}
