using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Mvc;
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.Web.Controllers.Base;

namespace PAY.Web.Controllers
{
    /// <summary>
    /// Sign-in stand-in for the product's token server and ASP.NET Identity, which can't be had
    /// here: it takes a user name that exists in AspNetUsers, with no password, and sets the
    /// session keys that the pages read.
    /// </summary>
    public class AccountController : BaseController
    {
        public ActionResult Login()
        {
            return View();
        }

        [HttpPost]
        public async Task<ActionResult> Login(string userName)
        {
            AppUserModel user = null;
            if (!string.IsNullOrWhiteSpace(userName))
            using (var client = httpClient())
            {
                var response = await client.GetAsync("api/AppUser/GetUserByUserName/" + Uri.EscapeDataString(userName));
                user = JsonConvert.DeserializeObject<AppUserModel>(response.Content.ReadAsStringAsync().Result);
            }
            if (user == null || user.Id == null)
            {
                ViewBag.Message = "Unknown user name.";
                return View();
            }
            SignIn(user);
            using (var client = httpClient())
                await SignInTsbPay(client, user);
            return RedirectToAction("Index", "Home");
        }

        /// <summary>
        /// Every session key that signing in sets; the user's current payroll period is the one
        /// SetCurrentPeriod stored on the user.
        /// </summary>
        void SignIn(AppUserModel user)
        {
            Session["EmpID"] = user.EmpID;
            Session["UserId"] = user.Id;
            Session["PeriodId"] = user.PeriodId;
            Session["PeriodDesc"] = user.PeriodDesc;
            // No token server: any non-empty token fills the Bearer header.
            Session["AccessToken"] = Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// The session keys of the tsbPay pages: the working year (ROC) of the user's current
        /// payroll period (else of today), the user's name and number, and the employee's
        /// department as the user's unit.
        /// </summary>
        async Task SignInTsbPay(HttpClient client, AppUserModel user)
        {
            var periods = JsonConvert.DeserializeObject<List<PayrollPeriod>>(await client.GetStringAsync("api/PayrollPeriod/GetPayrollList"));
            var period = periods.FirstOrDefault(p => p.RecordId.ToString() == user.PeriodId && p.DateFrom.HasValue);
            var employee = string.IsNullOrEmpty(user.EmpID) ? null : JsonConvert.DeserializeObject<Employee>(await client.GetStringAsync("api/Employee/GetEmployeeDetails/" + Uri.EscapeDataString(user.EmpID)));
            Session["default_Year"] = (period != null ? period.DateFrom.Value : DateTime.Today).Year - 1911;
            Session["default_UserName"] = user.UserName;
            Session["default_UserSysNo"] = user.Ctr;
            Session["default_UnitNo"] = employee != null && employee.Department != null ? employee.Department : "";
        }
    }
}
