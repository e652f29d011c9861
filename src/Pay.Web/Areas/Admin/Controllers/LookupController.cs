/*
 * Serves lookup lists for admin forms: each Get action asks the backend lookup API for the entries
 * stored under one tag name and passes them to the browser as JSON. Every action follows the same
 * path: open a client from httpClient(), GET the tag's list, read the body, deserialize it into
 * Lookup objects, and wrap them with Result "OK" and TotalRecordCount 0. The actions share no
 * state. Each one opens and disposes its own client, so they can be called in any order.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using System.Collections.Generic;
using System;
using PAY.Web.Controllers.Base;
using System.Web.Mvc;
using System.Net.Http;
using System.Threading.Tasks;

namespace PAY.Web.Areas.Admin.Controllers
{
    public class LookupController : BaseController
    {
        // GET: Lookup
        public ActionResult Index()
        {
            return View();
        }
        /// <summary>
        /// The empty list set here is replaced by whatever deserialization returns, so a body of
        /// null or an empty body leaves Records null rather than an empty list.
        /// </summary>
        public async Task<JsonResult> GetDepartment()
        {
            List<Lookup> departments = new List<Lookup>();
            using (var client = httpClient())
            {
                // The last path segment is the tag name, here Department. Each sibling action
                // differs only in this segment: Terms, Shift, Position, Tenure, HolidayType,
                // MStatus or Status.
                HttpResponseMessage response= await client.GetAsync("api/Lookup/GetLookupListByTagName/Department");
                // Result blocks until the body is read, and the body is used whatever the status
                // code, so a response that is not a JSON array makes DeserializeObject throw.
                string data = response.Content.ReadAsStringAsync().Result;

                departments = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            // TotalRecordCount is the constant 0 however many records come back, and Records
            // carries the full list unpaged. Json is called without JsonRequestBehavior.AllowGet,
            // so MVC rejects GET requests to this action and callers must use another verb such as
            // POST.
            return Json(new { Result = "OK", Records = departments, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetPayrollTerms()
        {
            List<Lookup> terms = new List<Lookup>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Terms");
                string data = response.Content.ReadAsStringAsync().Result;

                terms = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = terms, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetShiftSchedule()
        {
            List<Lookup> terms = new List<Lookup>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Shift");
                string data = response.Content.ReadAsStringAsync().Result;

                terms = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = terms, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetPositionList()
        {
            List<Lookup> positions = new List<Lookup>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Position");
                string data = response.Content.ReadAsStringAsync().Result;

                positions = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = positions, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetEmployeeType()
        {
            List<Lookup> types = new List<Lookup>();
            using (var client = httpClient())
            {
                // The employee type list is stored under the tag Tenure, not under a tag named
                // after employee types.
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Tenure");
                string data = response.Content.ReadAsStringAsync().Result;
                types = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = types, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetHolidayType()
        {
            List<Lookup> types = new List<Lookup>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/HolidayType");
                string data = response.Content.ReadAsStringAsync().Result;
                types = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = types, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetMaritalStatusList()
        {
            List<Lookup> status = new List<Lookup>();
            using (var client = httpClient())
            {
                // Marital statuses come from the MStatus tag, while GetEmployeeStatusList below
                // uses the separate Status tag.
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/MStatus");
                string data = response.Content.ReadAsStringAsync().Result;
                status = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = status, TotalRecordCount = 0 });
        }
        public async Task<JsonResult> GetEmployeeStatusList()
        {
            List<Lookup> status = new List<Lookup>();
            using (var client = httpClient())
            {
                HttpResponseMessage response = await client.GetAsync("api/Lookup/GetLookupListByTagName/Status");
                string data = response.Content.ReadAsStringAsync().Result;
                status = JsonConvert.DeserializeObject<List<Lookup>>(data);
            }

            return Json(new { Result = "OK", Records = status, TotalRecordCount = 0 });
        }


    }
}
