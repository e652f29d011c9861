/*
 * Lets an admin list payroll periods, run backend processing for one period and make a period
 * current. InitializePeriod, ComputeHrs and SetPeriod each call one backend endpoint with the
 * record id, read the body as a boolean and return Result "success" or "failed". SetPeriod also
 * stores the chosen period in the session, where the adjustment and time summary controllers read
 * it.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.Mvc;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace PAY.Web.Areas.Admin.Controllers
{
    public class PayrollPeriodController : BaseController
    {
        // GET: PayrollPeriod
        public ActionResult Index()
        {

            return View();
        }

        public async Task<JsonResult> GetPayrollList()
        {
            List<PayrollPeriod> payrollList = new List<PayrollPeriod>();
            int total = 0;
            using (var client = httpClient())
            {
                 HttpResponseMessage response = await client.GetAsync("api/PayrollPeriod/GetPayrollList");
                string data = response.Content.ReadAsStringAsync().Result;
                payrollList = JsonConvert.DeserializeObject<List<PayrollPeriod>>(data);
            }
            // Unlike the three actions below, this Json call omits AllowGet, so MVC rejects GET
            // requests here.
            return Json(new { Result = "OK", Records = payrollList, TotalRecordCount = total });

        }
        public async Task<JsonResult> InitializePeriod(string recordId)
        {
            bool result = false;
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/PayrollPeriod/InitializePeriod/" + recordId);
                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }

            // The response reports "success" or "failed" as the backend answered.
            return Json(new { Result = result ? "success" : "failed" }, JsonRequestBehavior.AllowGet);
        }

        public async Task<JsonResult> ComputeHrs(string recordId)
        {
            bool result = false;
            using (var client = httpClient())
            {
                // Hours are computed by the time entry API, not the payroll period API, for the
                // period given by recordId.
                HttpResponseMessage response = await client.GetAsync("api/TimeEntry/ComputeHrs/"+ recordId);
                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }

            return Json(new { Result = result ? "success" : "failed" }, JsonRequestBehavior.AllowGet);
        }

        public async Task<JsonResult> SetPeriod(string recordId, string periodDesc)
        {
            bool result = false;
            // Requires a UserId in the session; without one, ToString throws before any backend
            // call.
            string userId = Session["UserId"].ToString();
            using (var client = httpClient())
            {
                // recordId and userId are appended to the path as given, without escaping, and the
                // POST carries no body.
                HttpResponseMessage response = await client.PostAsync("api/PayrollPeriod/SetCurrentPeriod/"+recordId+"/"+ userId,null);
                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }

            // Session is updated only when the backend accepts the period, as later adjustment
            // and summary requests read this value.
            if (result)
            {
                Session["PeriodId"] = recordId;
                Session["PeriodDesc"] = periodDesc;
            }
            return Json(new { Result = result ? "success" : "failed" }, JsonRequestBehavior.AllowGet);
        }
    }
}
