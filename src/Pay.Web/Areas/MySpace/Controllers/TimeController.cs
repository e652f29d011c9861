/*
 * MVC actions for an employee's own time records: clocking in or out, and listing time cards and a
 * time summary for the current pay period. Employee and period IDs come from session state, so
 * each action that reads them needs them set first. Each API call goes through the base
 * controller's HTTP client, and the JSON reply is deserialized. Index and TimeLog only return
 * their views. TimeEntry passes the IDs to its view, and GetTimeEntry returns the
 * Result/Records/TotalRecordCount object.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using PAY.Common.Model;
using Newtonsoft.Json;
using System.Text;
using PAY.Web.Models;

namespace PAY.Web.Areas.MySpace.Controllers
{
    [RouteArea("myspace")]
    [RoutePrefix("Time")]
    public class TimeController : BaseController
    {
        public ActionResult Index()
        {
            return View();
        }

        public ActionResult TimeLog()
        {
            return View();
        }

        /// <summary>
        /// Records one clock event as a new entry with a fresh GUID. The values dte and t are
        /// parsed with the server's current culture, and text that cannot be parsed throws.
        /// </summary>
        public async Task<JsonResult> SaveTimeRecord(string logType, string t, string dte)
        {
            TimeEntry model = new TimeEntry
            {
                RecordId = Guid.NewGuid(),
                EmpID = this.Session["EmpID"].ToString(),
                Date = Convert.ToDateTime(dte)
            };

            // Only "IN" and "OUT" are matched, case-sensitively; any other logType still posts an
            // entry with neither time set.
            switch (logType)
            {
                
                case "IN":
                    model.TimeIn = Convert.ToDateTime(t);
                    break;
                case "OUT":
                    model.TimeOut = Convert.ToDateTime(t);
                    break;
            }
            bool result; 
            using (HttpClient httpClient = this.httpClient())
            {
                HttpContent content = null;
                string jsonString = JsonConvert.SerializeObject(model);
                content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync("api/TimeEntry/SaveTimeRecord", content);
                // The API answers with a bare boolean, which is mapped below to "SUCCESS" or
                // "FAILED".
                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);


            }
            var message = result ? "SUCCESS" : "FAILED";
            return Json(new { success = message }, JsonRequestBehavior.AllowGet);
        }

        /// <summary>
        /// Both session values must be present, since calling ToString on a missing entry throws.
        /// </summary>
        public ActionResult TimeEntry()
        {
            EmployeeViewModel model = new EmployeeViewModel();
            Employee employee = new Employee
            {
                EmpID = this.Session["EmpID"].ToString(),
                PeriodId = this.Session["PeriodId"].ToString()
            };

            model.EmployeeDetail = employee;
          
            return View(model);
        }

        [Route("GetTimeEntry")]
        public async Task<JsonResult> GetTimeEntry()
        {
            var EmpId = this.Session["EmpID"].ToString();
            var PeriodId = this.Session["PeriodId"].ToString();

            List<TimeCard> timeCardsList = new List<TimeCard>();

            int total = 0;
            using (HttpClient httpClient = this.httpClient())
            {

                // This path takes the employee ID before the period ID; the summary call below
                // uses the reverse order.
                HttpResponseMessage response = await httpClient.GetAsync("api/TimeEntry/GetMyTimeCard/" + EmpId + "/" + PeriodId);
                string data = response.Content.ReadAsStringAsync().Result;
                timeCardsList = JsonConvert.DeserializeObject<List<TimeCard>>(data);

            }

            // Adds 12-hour display strings for the grid: a TimeIn of 13:05 becomes "01:05 PM", and
            // a missing time shows a dashed placeholder.
            foreach(var i in timeCardsList)
            {
                if(i.TimeIn.HasValue)
                {
                    i.TimeInString = Convert.ToDateTime(i.TimeIn).ToString("hh:mm tt");
                }
                else
                {
                    i.TimeInString = "-------------";
                }
                if (i.TimeOut.HasValue)
                {
                    i.TimeOutString = Convert.ToDateTime(i.TimeOut).ToString("hh:mm tt");
                }
                else
                {
                    i.TimeOutString = "-------------";
                }
            }

            return Json(new { Result = "OK", Records = timeCardsList, TotalRecordCount = total });
        }

        [Route("GetTimeSummaryPerEmployeeId")]
        public async Task<JsonResult> GetTimeSummaryPerEmployeeId()
        {
            var EmpId = this.Session["EmpID"].ToString();
            var PeriodId = this.Session["PeriodId"].ToString();

            TimeSummary timeSummary = new TimeSummary();

         
            using (HttpClient httpClient = this.httpClient())
            {

                // The path order here is period, then employee, the opposite of GetMyTimeCard.
                HttpResponseMessage response = await httpClient.GetAsync("api/TimeEntry/GetTimeSummaryPerEmployeeId/" + PeriodId + "/" + EmpId);
                string data = response.Content.ReadAsStringAsync().Result;
                timeSummary = JsonConvert.DeserializeObject<TimeSummary>(data);

            }



            return Json(timeSummary);
        }

    }
}
