/*
 * Relays paged overtime-request queries for one employee to the backend overtime API and returns
 * one page plus the total row count as JSON. The single action builds its backend path from the
 * route's employee id and from the paging, sorting and filter values in the query. It then makes
 * two backend calls on one client.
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
    [RoutePrefix("OvertimeRequest")]
    public class OvertimeRequestController : BaseController
    {
        // GET: OvertimeRequest
        public ActionResult Index()
        {
            return View();
        }

        [Route("GetOvertimeRequestByEmpId/{empId}")]
        public async Task<JsonResult> GetOvertimeRequestByEmpId(string empId, string filterValue = "none", string field = "none",int jtStartIndex = 0, int jtPageSize = 0, string jtSorting = null)
        {
            List<OvertimeRequest> otList = new List<OvertimeRequest>();
            int total = 0;
            using (var client = httpClient())
            {
                // Path segments go in the order empId, filterValue, field, page size, start index,
                // sorting. Each text value is escaped, and null becomes an empty segment. For
                // example, empId E1 with the default filters, jtPageSize 10, jtStartIndex 20 and
                // jtSorting null gives .../E1/none/none/10/20/ with a trailing empty sorting
                // segment.
                HttpResponseMessage response = await client.GetAsync("api/Overtime/GetOvertimeRequestByEmpId/"+Uri.EscapeDataString(empId ?? "") + "/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "") + "/" + jtPageSize + "/" + jtStartIndex + "/" + Uri.EscapeDataString(jtSorting ?? ""));
                string data = response.Content.ReadAsStringAsync().Result;
                otList = JsonConvert.DeserializeObject<List<OvertimeRequest>>(data);

                // The total is fetched in a second call for the same filter without paging (page
                // size 0 returns every row).
                HttpResponseMessage count = await client.GetAsync("api/Overtime/GetOvertimeRequestByEmpId/" + Uri.EscapeDataString(empId ?? "") + "/" + Uri.EscapeDataString(filterValue ?? "") + "/" + Uri.EscapeDataString(field ?? "") + "/0/0/");
                data = count.Content.ReadAsStringAsync().Result;
                
                total = JsonConvert.DeserializeObject<List<OvertimeRequest>>(data).Count;
            }
            return Json(new { Result = "OK", Records = otList, TotalRecordCount = total });
        }
    }
}
