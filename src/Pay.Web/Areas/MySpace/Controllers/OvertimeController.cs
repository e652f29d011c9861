/*
 * MVC actions for an employee's own overtime requests and for approving a team's requests. Each
 * action forwards to a web API through the base controller's HTTP client and deserializes the JSON
 * reply. The signed-in employee is taken from session state rather than from the request, so these
 * actions need the session populated first. Index proposes the next request number from API
 * settings, and the form posts to SaveOvertimeRequest. The grid actions return a
 * Result/Records/TotalRecordCount object. Approvers load a request with GetOvertimeDetails and
 * submit a decision through SaveApproval.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.Web.Controllers.Base;
using PAY.Web.Models;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web.Mvc;

namespace PAY.Web.Areas.MySpace.Controllers
{
    [RouteArea("myspace")]
    [RoutePrefix("Overtime")]
    public class OvertimeController : BaseController
    {

        /// <summary>
        /// Builds a proposed request number without changing the stored counter. The API settings
        /// give a prefix, a counter and a padded width: prefix "OT", counter 7 and width 5 give
        /// "OT00007". PadLeft never truncates, so a counter with more digits than the width appears
        /// in full.
        /// </summary>
        public async Task<ActionResult> Index()
        {
            OvertimeRequest request = new OvertimeRequest();
            List<Setting> overtimeSettings = new List<Setting>();
            Setting setting = new Setting();
            OTRequestViewModel model = new OTRequestViewModel();
            using (HttpClient httpClient = this.httpClient())
            {

                HttpResponseMessage response = await httpClient.GetAsync("api/Setting/GetSettingListByTag/Overtime");
                string data = response.Content.ReadAsStringAsync().Result;
                overtimeSettings = JsonConvert.DeserializeObject<List<Setting>>(data);


            }
            // All three settings must exist. A missing name leaves setting null and reading Value
            // throws, and a non-numeric counter or width makes Convert.ToInt32 throw.
            setting = overtimeSettings.Where(a => a.Name == "OTRequestCtr").FirstOrDefault();
            int ctr = Convert.ToInt32(setting.Value);
            setting = overtimeSettings.Where(a => a.Name == "OTRequestNoLen").FirstOrDefault();
            int OTRequestNoLen = Convert.ToInt32(setting.Value);
            setting = overtimeSettings.Where(a => a.Name == "OTRequestPrefix").FirstOrDefault();
            string OTRequestPrefix = setting.Value;

            var OTRequestNo = OTRequestPrefix + ctr.ToString().PadLeft(OTRequestNoLen, '0');
            // The owner is the session's employee, not a form value.
            request.EmpId = this.Session["EmpID"].ToString();
            request.OTRequestNo = OTRequestNo;
            model.OTRequest = request;
            return View(model);
        }

        /// <summary>
        /// Returns one page of the employee's requests plus a total count for the grid's pager.
        /// </summary>
        [Route("GetOvertimeRequestByEmpId/{empId}")]
        public async Task<JsonResult> GetOvertimeRequestByEmpId(string empId, string filterValue = "none", string field = "none", int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {

            // The empId from the route is overwritten, so only the session's employee is ever
            // queried.
            empId = this.Session["EmpID"].ToString();
            List<OvertimeRequest> otList = new List<OvertimeRequest>();
            int total = 0;
            using (HttpClient httpClient = this.httpClient())
            {

                // Path segments are positional: page size comes before start index. A null filter,
                // field or sorting becomes an empty segment.
                HttpResponseMessage response = await httpClient.GetAsync("api/Overtime/GetOvertimeRequestByEmpId/" + Uri.EscapeDataString(empId) + "/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "")
                    + "/" + jtPageSize.ToString() + "/" + jtStartIndex.ToString() + "/" + Uri.EscapeDataString(jtSorting ?? ""));
                string data = response.Content.ReadAsStringAsync().Result;
                otList = JsonConvert.DeserializeObject<List<OvertimeRequest>>(data);

                // A second call, with size and start set to 0 and no sorting, is made only so that
                // its row count can be sent as TotalRecordCount.
                response = await httpClient.GetAsync("api/Overtime/GetOvertimeRequestByEmpId/" + Uri.EscapeDataString(empId) + "/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "") + "/0/0/");
                data = response.Content.ReadAsStringAsync().Result;
                total = JsonConvert.DeserializeObject<List<OvertimeRequest>>(data).Count;
            }

            return Json(new { Result = "OK", Records = otList, TotalRecordCount = total });
        }

        /// <summary>
        /// Posts the form's request as JSON, and the API replies with a bare boolean. A false reply
        /// yields status 500. A true reply redirects to Index, which rebuilds the form with a
        /// number read afresh from settings. A reply other than boolean text makes
        /// Convert.ToBoolean throw.
        /// </summary>
        public async Task<ActionResult> SaveOvertimeRequest(OTRequestViewModel model)
        {
            var res = false;
            OvertimeRequest request = model.OTRequest;
            using (HttpClient httpClient = this.httpClient())
            {
                string jsonString = JsonConvert.SerializeObject(request);
                HttpContent content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                HttpResponseMessage response = await httpClient.PostAsync("api/Overtime/SaveOvertimeRequest", content);

                res = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }

            if (!res)
            {
                return new HttpStatusCodeResult(500);
            }
            return RedirectToAction("Index");
        }

        public ActionResult TeamOvertimeRequest()
        {


            return View();
        }

        /// <summary>
        /// Lists requests for the session employee's team in one call. TotalRecordCount is the
        /// list's size, and no paging parameters are sent.
        /// </summary>
        public async Task<JsonResult> GetTeamOvertimeRequest()
        {

            List<TeamOvertimeRequestModel> lst = new List<TeamOvertimeRequestModel>();

            using (HttpClient httpClient = this.httpClient())
            {

                HttpResponseMessage response = await httpClient.GetAsync("api/Overtime/GetTeamOvertimeRequest/" + this.Session["EmpId"].ToString());
                string data = response.Content.ReadAsStringAsync().Result;
                lst = JsonConvert.DeserializeObject<List<TeamOvertimeRequestModel>>(data);


            }
            return Json(new { Result = "OK", Records = lst, TotalRecordCount = lst.Count() });
        }

        /// <summary>
        /// Looks up a single request by its number; a null number is sent as an empty path segment.
        /// </summary>
        public async Task<JsonResult> GetOvertimeDetails(string otNo)
        {

            OvertimeRequest request = new OvertimeRequest();
            using (HttpClient httpClient = this.httpClient())
            {

                HttpResponseMessage response = await httpClient.GetAsync("api/Overtime/GetOvertimeRequestById/" + Uri.EscapeDataString(otNo ?? ""));
                string data = response.Content.ReadAsStringAsync().Result;
                request = JsonConvert.DeserializeObject<OvertimeRequest>(data);


            }
            return Json(request);
        }

        /// <summary>
        /// Sends the decision as a GET. The request number, the approval code and the approver's ID
        /// from session go in the path, and a missing session ID leaves that segment empty. The
        /// API's boolean reply becomes "success" or "failed".
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<JsonResult> SaveApproval(string otNo, string note, int approval)
        {

            var res = false;
            using (HttpClient httpClient = this.httpClient())
            {

                // The note goes in the query string: the host decodes an escaped "/" in the path.
                HttpResponseMessage response = await httpClient.GetAsync("api/Overtime/SaveApproval/" + Uri.EscapeDataString(otNo ?? "") + "/" + approval.ToString() + "/" + this.Session["EmpId"]?.ToString() + "?note=" + Uri.EscapeDataString(note ?? ""));
                res = Convert.ToBoolean(response.Content.ReadAsStringAsync().Result);
            }

            return Json(new { success = res ? "success" : "failed" }, JsonRequestBehavior.AllowGet);
        }


    }
}
