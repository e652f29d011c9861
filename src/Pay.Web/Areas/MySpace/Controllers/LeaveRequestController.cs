/*
 * Forwards the employee's leave-request pages to a backend HTTP API. Each action opens a client
 * from the base controller's httpClient, calls one or two api routes built from session and
 * request values, and parses the JSON body with Newtonsoft. The result goes back as a view model
 * or as JSON. The employee's id is read from the session under "EmpID" in Index and under "EmpId"
 * in the other actions. Request values placed in a route pass through PathSegment first, so each
 * one stays a single path segment.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.Web.Controllers.Base;
using PAY.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Routing;

namespace PAY.Web.Areas.MySpace.Controllers
{
    [RouteArea("myspace")]
    [RoutePrefix("LeaveRequest")]
    public class LeaveRequestController : BaseController
    {
        /// <summary>
        /// Proposes the next leave request number from three settings tagged LeaveRequest: a
        /// counter, a pad width and a prefix. If any of the three named settings is absent,
        /// FirstOrDefault yields null and reading Value throws. The employee's rest day is fetched
        /// in the same client scope and handed to the view unchanged.
        /// </summary>
        public async Task<ActionResult> Index()
        {
            LeaveRequest request = new LeaveRequest();
            List<Setting> leaveSettings = new List<Setting>();
            Setting setting = new Setting();
            string restDay = "";
            using (var client = httpClient())
            {
                HttpResponseMessage settingResponse = await client.GetAsync("api/Setting/GetSettingListByTag/LeaveRequest");
                string settingResult = settingResponse.Content.ReadAsStringAsync().Result;
                leaveSettings = JsonConvert.DeserializeObject<List<Setting>>(settingResult);

                HttpResponseMessage restDayResponse = await client.GetAsync("api/Employee/GetRestDay/" + Session["EmpID"].ToString());
                string restDayResult = restDayResponse.Content.ReadAsStringAsync().Result;
                restDay = JsonConvert.DeserializeObject<string>(restDayResult);
            }

            setting = leaveSettings.Where(a => a.Name == "LeaveRequestCtr").FirstOrDefault();
            int leaveCtr = Convert.ToInt32(setting.Value);

            setting = leaveSettings.Where(a => a.Name == "LeaveRequestCtrLen").FirstOrDefault();
            int ctLength = Convert.ToInt32(setting.Value);

           setting = leaveSettings.Where(a => a.Name == "LeaveRequestPrefix").FirstOrDefault();
            string lrPrefix = setting.Value;

            // Example: prefix "LR", counter 42 and width 5 give "LR00042". PadLeft never
            // truncates, so a counter longer than the width is kept whole.
            string leaveNo = lrPrefix + leaveCtr.ToString().PadLeft(ctLength, '0');
            request.EmpId = Session["EmpID"].ToString();
            request.LeaveRequestNo = leaveNo;

            LeaveRequestViewModel model = new LeaveRequestViewModel();
            model.LeaveRequest = request;
            model.RestDay = restDay;
            
            return View(model);
        }

        /// <summary>
        /// The paging parameters follow the jtStartIndex/jtPageSize/jtSorting naming. Two backend
        /// calls are made: one fetches the requested page, and one fetches the whole filtered list
        /// only to count it.
        /// </summary>
        [Route("GetLeaveRequestByEmpId/{empId}")]
        public async Task<JsonResult> GetLeaveRequestByEmpId(string empId, string filterValue = "none", string field = "none", int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {
            List<LeaveRequest> leaves = new List<LeaveRequest>();
            int total = 0;

            using (var client = httpClient())
            {


                // Page size comes before start index in this route, and an empty sort becomes an
                // empty final segment.
                HttpResponseMessage response = await client.GetAsync("api/LeaveRequest/GetLeaveRequestByEmpId/" + PathSegment(empId) + "/" + PathSegment(filterValue) + "/" + PathSegment(field) + "/" + jtPageSize.ToString() + "/" + jtStartIndex.ToString() + "/" + PathSegment(jtSorting));

                string leave = response.Content.ReadAsStringAsync().Result;
                leaves = JsonConvert.DeserializeObject<List<LeaveRequest>>(leave);


                // Zero for page size and start index asks for the unpaged list. Its length becomes
                // TotalRecordCount, so a count costs a full fetch of every matching row.
                HttpResponseMessage totalresponse = await client.GetAsync("api/LeaveRequest/GetLeaveRequestByEmpId/" + PathSegment(empId) + "/" + PathSegment(filterValue) + "/" + PathSegment(field) + "/0/0/");

                string totalCount = totalresponse.Content.ReadAsStringAsync().Result;
                total = JsonConvert.DeserializeObject<List<LeaveRequest>>(totalCount).Count;


            }
            // The grid reads this exact shape: Result "OK", the page in Records, and the full
            // count.
            return Json(new { Result = "OK", Records = leaves, TotalRecordCount = total });

        }

        public async Task<JsonResult> GetLeaveType()
        {
            List<Lookup> leaveType = new List<Lookup>();
            Lookup lookup;

            using (var client = httpClient())
            {
                HttpResponseMessage leavetypeResponse = await client.GetAsync("api/Lookup/GetLookupListByTagName/LeaveType");

                string leavetypeResult = leavetypeResponse.Content.ReadAsStringAsync().Result;
                leaveType = JsonConvert.DeserializeObject<List<Lookup>>(leavetypeResult);
            }

            // Add a [Select] entry to the dropdownlist
            lookup = new Lookup();
            lookup.Code = "[Select]";
            lookup.Description = "[Select]";
            // The placeholder is appended after the fetched types, so it sits last in the list,
            // not first.
            leaveType.Add(lookup);

            return Json(leaveType);
        }

        public async Task<JsonResult> GetHolidayPerEmployee(string dtFrom, string dtTo)
        {
            List<Holiday> holidays = new List<Holiday>();
            using (var client = httpClient())
            {

                // The two dates are passed as the raw strings the client sent, escaped but not
                // parsed or validated here.
                HttpResponseMessage response = await client.GetAsync("api/Holiday/GetHolidayPerEmployee/" + Session["EmpId"].ToString() + "/" + PathSegment(dtFrom) + "/" + PathSegment(dtTo));

                string holiday = response.Content.ReadAsStringAsync().Result;
                holidays = JsonConvert.DeserializeObject<List<Holiday>>(holiday);

            }

            return Json(holidays);
        }

        /// <summary>
        /// A fixed list built without any API call. Code "0" marks the unselected placeholder, "1"
        /// a whole day, and "2" and "3" the first and second half day.
        /// </summary>
        public async Task<JsonResult> GetDayCount()
        {
            List<DayCount> dayCounts = new List<DayCount>();
            DayCount dayCount;

            dayCount = new DayCount();
            dayCount.Code = "0";
            dayCount.Description = "[Select]";
            dayCounts.Add(dayCount);

            dayCount = new DayCount();
            dayCount.Code = "1";
            dayCount.Description = "Whole Day";
            dayCounts.Add(dayCount);

            dayCount = new DayCount();
            dayCount.Code = "2";
            dayCount.Description = "1st Half Day";
            dayCounts.Add(dayCount);

            dayCount = new DayCount();
            dayCount.Code = "3";
            dayCount.Description = "2nd Half Day";
            dayCounts.Add(dayCount);

            return Json(dayCounts);
        }

        public async Task<JsonResult> SaveLeaveRequest(List<LeaveRequest> model)
        {
            bool result = false;
            using (var client = httpClient())
            {
                var request = JsonConvert.SerializeObject(model);
                var content = new StringContent(request, Encoding.UTF8, "application/json");
                // Every row of the list goes as one JSON body. If the session has no EmpId, the
                // trailing segment is empty rather than an exception being thrown.
                HttpResponseMessage resultResponse = await client.PostAsync("api/LeaveRequest/SaveLeaveRequest/" + Session["EmpId"]?.ToString(), content);

                // The backend body must read as a boolean; Convert.ToBoolean throws
                // FormatException on any other text.
                result = Convert.ToBoolean(resultResponse.Content.ReadAsStringAsync().Result);
            }
            return Json(result);
        }

        public ActionResult TeamLeaveRequest()
        {
            return View();
        }

        public async Task<JsonResult> GetTeamLeaveRequest()
        {

            List<TeamLeaveRequestModel> records = new List<TeamLeaveRequestModel>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/LeaveRequest/GetTeamLeaveRequest/" + Session["EmpId"].ToString());

                string result = response.Content.ReadAsStringAsync().Result;
                records = JsonConvert.DeserializeObject<List<TeamLeaveRequestModel>>(result);
            }
            // Unlike GetLeaveRequestByEmpId, there is no paging: the count is simply the length of
            // the one list returned.
            return Json(new { Result = "OK", Records = records, TotalRecordCount = records.Count() });

        }

        public async Task<JsonResult> GetLeaveRequestDetail(string lrNo)
        {
            List<LeaveRequest> leaves = new List<LeaveRequest>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/LeaveRequest/GetLeaveRequestDetail/" + PathSegment(lrNo));

                string result = response.Content.ReadAsStringAsync().Result;
                leaves = JsonConvert.DeserializeObject<List<LeaveRequest>>(result);
            }

            return Json(leaves);
        }

        /// <summary>
        /// The action accepts only POSTs that carry a valid anti-forgery token. The approval code
        /// is sent as an integer path segment, and the approver is the session employee.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> SaveApproval(string lrNo, string note, int approval)
        {
            bool result = false;
            using (var client = httpClient())
            {

                // The note goes in the query string: the host decodes an escaped "/" in the path.
                HttpResponseMessage response = await client.GetAsync("api/LeaveRequest/SaveApproval/" + PathSegment(lrNo) + "/" + approval.ToString() + "/"+ Session["EmpId"]?.ToString() + "?note=" + PathSegment(note));

                result = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }
            

            // The boolean is reported to the caller as the string "success" or "failed".
            return Json(new { status = result ? "success" : "failed" }, JsonRequestBehavior.AllowGet);

        }

        /// <summary>
        /// Turns null into an empty string, then percent-encodes the value. For example, "a/b c"
        /// becomes "a%2Fb%20c", so a slash cannot split the value across two route segments.
        /// </summary>
        private static string PathSegment(string value)
        {
            return Uri.EscapeDataString(value ?? string.Empty);
        }

    }
}
