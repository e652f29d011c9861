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
    /// <summary>
    /// Routes resolve under the admin area with the OvertimeRequest prefix.
    /// </summary>
    [RouteArea("admin")]
    [RoutePrefix("OvertimeRequest")]
    public class OvertimeRequestController : BaseController
    {
        // GET: OvertimeRequest
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// filterValue and field default to "none" so every URL segment is filled; an empty
        /// jtSorting leaves a trailing slash.
        /// </summary>
        [Route("GetOvertimeRequestByEmpId/{empId}")]
        public async Task<JsonResult> GetOvertimeRequestByEmpId(string empId, string filterValue = "none", string field = "none",int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {
            List<OvertimeRequest> otList = new List<OvertimeRequest>();
            int total = 0;
            using (var client = httpClient())
            {
                // Segment order is empId, filter, field, page size, start index, sorting; page
                // size comes before start index here.
                HttpResponseMessage response = await client.GetAsync("api/Overtime/GetOvertimeRequestByEmpId/"+empId + "/" + filterValue + "/" + field + "/" + jtPageSize + "/" + jtStartIndex + "/" + jtSorting);
                string data = response.Content.ReadAsStringAsync().Result;
                otList = JsonConvert.DeserializeObject<List<OvertimeRequest>>(data);

                // The total is fetched in a second call by employee only, so it ignores the filter
                // and paging.
                HttpResponseMessage count = await client.GetAsync("api/Overtime/GetTotalOvertimeRequestCountByEmpId/" + empId);
                data = count.Content.ReadAsStringAsync().Result;
                
                total = JsonConvert.DeserializeObject<int>(data);
            }
            return Json(new { Result = "OK", Records = otList, TotalRecordCount = total });
        }
    }
}
