/*
 * Admin-area endpoint that pages through one employee's leave requests through the backend API,
 * returning the same `Result`, `Records` and `TotalRecordCount` shape as the employee list.
 * `Index` only returns its view.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using PAY.Web.Models;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PAY.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// The area is named `admin` here and `Admin` in `EmployeeController`; route matching ignores
    /// case, so both resolve to the same area.
    /// </summary>
    [RouteArea("admin")]
    [RoutePrefix("LeaveRequest")]
    public class LeaveRequestController : BaseController
    {
        // GET: Admin/LeaveRequest
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// The employee ID comes from the route, and the filter and paging values come from the
        /// query string or form. As in the employee list, one call fetches the page and a second
        /// fetches the whole filtered list only for its count. With no filter, the literal `none`
        /// is sent for both filter segments.
        /// </summary>
        [Route("GetLeaveRequestByEmpId/{empId}")]
        public async Task<JsonResult> GetLeaveRequestByEmpId(string empId, string filterValue = "none", string field = "none", int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {
            List<LeaveRequest> leaves = new List<LeaveRequest>();
            int totalLeaveRequestCount = 0;

            using (var httpClient = this.httpClient())
            {
                // Segments are escaped; a null jtSorting leaves an empty trailing segment.
                var response = await httpClient.GetAsync("api/LeaveRequest/GetLeaveRequestByEmpId/" + System.Uri.EscapeDataString(empId ?? "") + "/" + System.Uri.EscapeDataString(filterValue ?? "") + "/" + System.Uri.EscapeDataString(field ?? "") +"/" + jtPageSize.ToString() + "/" + jtStartIndex.ToString() + "/" + System.Uri.EscapeDataString(jtSorting ?? ""));
                var leaveRequestData = response.Content.ReadAsStringAsync().Result;
                leaves = JsonConvert.DeserializeObject<List<LeaveRequest>>(leaveRequestData);

                // The count covers the employee's requests for the same filter field and value
                // (page size 0 returns every row).
                response = await httpClient.GetAsync("api/LeaveRequest/GetLeaveRequestByEmpId/" + System.Uri.EscapeDataString(empId ?? "") + "/" + System.Uri.EscapeDataString(filterValue ?? "") + "/" + System.Uri.EscapeDataString(field ?? "") + "/0/0/");
                leaveRequestData = response.Content.ReadAsStringAsync().Result;
                totalLeaveRequestCount = JsonConvert.DeserializeObject<List<LeaveRequest>>(leaveRequestData).Count;
            }

            // The count comes from the second, unpaged call, so it can exceed the number of
            // records returned on this page.
            return Json(new { Result = "OK", Records = leaves, TotalRecordCount = totalLeaveRequestCount });
        }
    }
}
