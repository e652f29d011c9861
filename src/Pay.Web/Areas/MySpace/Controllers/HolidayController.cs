/*
 * Lists holidays for the MySpace area from api/Holiday/GetHolidayList, in the same
 * Result/Records/TotalRecordCount shape the admin list uses.
 */
using Newtonsoft.Json;
using PAY.Common.Entities;
using PAY.Web.Controllers.Base;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Mvc;
using System.Web.Routing;

namespace PAY.Web.Areas.MySpace.Controllers
{
    [RouteArea("myspace")]
    [RoutePrefix("Holiday")]
    public class HolidayController : BaseController
    {
        // GET: MySpace/Holiday
        public ActionResult Index()
        {
            return View();
        }

        [Route("GetHolidayList")]
        public async Task<JsonResult> GetHolidayList()
        {
            List<Holiday> holidays = new List<Holiday>();
            int total = 0;
            using (var client = httpClient())
            {

                HttpResponseMessage response = await client.GetAsync("api/Holiday/GetHolidayList");

                string holiday = response.Content.ReadAsStringAsync().Result;
                holidays = JsonConvert.DeserializeObject<List<Holiday>>(holiday);
                // Unlike the admin list, the total is the number of returned rows, so three
                // holidays give TotalRecordCount 3 and an empty list gives 0.
                total = holidays.Count;




            }
            return Json(new { Result = "OK", Records = holidays, TotalRecordCount = total });

        }

    }
}
