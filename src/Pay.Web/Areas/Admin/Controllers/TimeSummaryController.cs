/*
 * Shows time summaries for the current payroll period. The two views are returned as they are, and
 * GetTimeSummaryList fetches the period's summary rows from the backend time entry API and returns
 * them as JSON.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PAY.Common.Model;
using PAY.Web.Models;
using PAY.Web.Controllers.Base;

namespace PAY.Web.Areas.Admin.Controllers
{
    [RouteArea("admin")]
    [RoutePrefix("TimeSummary")]
    public class TimeSummaryController : BaseController
    {
        // GET: TimeSummary
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult TimeSummaryList()
        {
            return View();
        }

        [Route("GetTimeSummaryList")]
        public async Task<JsonResult> GetTimeSummaryList()
        {
            List<TimeSummaryModel> timeSummary = new List<TimeSummaryModel>();
            int total = 0;
            // SetPeriod must have stored the period first; if the session has no PeriodId,
            // ToString throws.
            string PeriodId = Session["PeriodId"].ToString();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/TimeEntry/GetTimeSummaryList/" + PeriodId);
                string data = response.Content.ReadAsStringAsync().Result;
                timeSummary = JsonConvert.DeserializeObject<List<TimeSummaryModel>>(data);
            }
            return Json(new { Result = "OK", Records = timeSummary, TotalRecordCount = total });
        }
    }
}
