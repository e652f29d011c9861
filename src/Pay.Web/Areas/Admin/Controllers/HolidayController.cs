/*
 * Proxies holiday administration to the backend API. Each action opens its own client from
 * httpClient(), calls one or more api/Holiday or api/Lookup endpoints, deserializes the JSON body
 * with Json.NET and disposes the client before answering. Index fills the view model with the
 * holiday type and location lookups and an empty Holiday for the form to bind. The two list
 * actions wrap backend rows in the Result/Records/TotalRecordCount shape. SaveHoliday derives the
 * year, posts the entity and turns a false reply into status 500.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using PAY.Web.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;

namespace PAY.Web.Areas.Admin.Controllers
{
    /// <summary>
    /// With attribute routing, actions marked by Route are reached under admin/Holiday/..., for
    /// example admin/Holiday/GetHolidayList; Index and SaveHoliday carry no Route attribute and
    /// rely on conventional area routing.
    /// </summary>
    [RouteArea("admin")]
    [RoutePrefix("Holiday")]
    public class HolidayController : BaseController
    {
        // GET: Holiday
        public async Task<ActionResult> Index()
        {
            HolidayViewModel model = new HolidayViewModel();
            Holiday holiday = new Holiday();
            var holidayTypeList = new List<Lookup>();
            var locationList = new List<Lookup>();

            using (var httpClient = this.httpClient())
            {
                // The response is awaited, then its body is read by blocking on Result; the two
                // lookup calls run one after the other on the same client.
                var responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/HolidayType");
                var ValListData = responseValList.Content.ReadAsStringAsync().Result;
                holidayTypeList = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);
                responseValList = await httpClient.GetAsync("api/Lookup/GetLookupListByTagName/Location");
                ValListData = responseValList.Content.ReadAsStringAsync().Result;
                locationList = JsonConvert.DeserializeObject<List<Lookup>>
                     (ValListData);
            }

            // "ALL" is appended after the backend locations so it is always the last option.
            locationList.Add(new Lookup() { Code = "ALL", Description = "ALL" });

            model.HolidayTypeList = holidayTypeList;
            model.LocationList = locationList;
            model.Holiday = holiday;

            return View(model);
        }

        [Route("GetHolidayListByYear/{year}")]
        public async Task<JsonResult> GetHolidayListByYear(string year)
        {
            List<Holiday> holiday = new List<Holiday>();
            int totalHolidayCount = 0;

            using (var httpClient = this.httpClient())
            {
                // The year is appended to the path unescaped, so a value of 2030 requests
                // api/Holiday/GetHolidayListByYear/2030.
                var response = await httpClient.GetAsync("api/Holiday/GetHolidayListByYear/"+ year);
                var holidayData = response.Content.ReadAsStringAsync().Result;
                holiday = JsonConvert.DeserializeObject<List<Holiday>>(holidayData);
            }

            // The pager total is always 0 for holiday lists.
            return Json(new { Result = "OK", Records = holiday, TotalRecordCount = totalHolidayCount });
        }

        [Route("GetHolidayList")]
        public async Task<JsonResult> GetHolidayList()
        {
            List<Holiday> holiday = new List<Holiday>();
            int totalHolidayCount = 0;

            using (var httpClient = this.httpClient())
            {
                var response = await httpClient.GetAsync("api/Holiday/GetHolidayList");
                var holidayData = response.Content.ReadAsStringAsync().Result;
                holiday = JsonConvert.DeserializeObject<List<Holiday>>(holidayData);
            }

            return Json(new { Result = "OK", Records = holiday, TotalRecordCount = totalHolidayCount });
        }

        public async Task<ActionResult> SaveHoliday(HolidayViewModel model)
        {
            Holiday holiday = model.Holiday;
             // A null HolidayDate converts to DateTime.MinValue, giving year "1", so the date must
             // be supplied.
             string year= Convert.ToDateTime(holiday.HolidayDate).Year.ToString();
            // Year is stored as a string, so a HolidayDate in 2030 gives "2030"; it is set before
            // serialization so the backend receives it with the post.
            holiday.Year = year;

            using (var httpClient = this.httpClient())
            {
                StringContent content = null;
                {
                    var jsonString = JsonConvert.SerializeObject(holiday);
                    content = new StringContent(jsonString, Encoding.UTF8, "application/json");
                }
                // A false save result is answered with an error instead of the redirect to Index.
                var responseValList = await httpClient.PostAsync("api/Holiday/SaveHoliday", content);
                // The body must read "true" or "false", in any letter case; other text makes
                // Convert.ToBoolean throw instead of returning 500.
                var result = Convert.ToBoolean(responseValList.Content.ReadAsStringAsync().Result);
                if (!result)
                {
                    return new HttpStatusCodeResult(500);
                }
            }

            return RedirectToAction("Index");
        }
    }
}
