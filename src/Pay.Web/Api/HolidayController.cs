/*
 * Serves holiday lists and saves holidays under api/Holiday, opening and disposing one repository
 * per request on the DefaultConnection string. The year, employee id and date bounds arrive as
 * plain string path segments.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Holidays (api/Holiday/...).
    /// </summary>
    [RoutePrefix("api/Holiday")]
    public class HolidayController : ApiController
    {
        static IHolidayRepository Repository() { return new HolidayRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetHolidayListByYear/{year}")]
        public List<Holiday> GetHolidayListByYear(string year)
        {
            using (var repository = Repository()) return repository.GetHolidayListByYear(year);
        }

        /// <summary>
        /// Every holiday of every year.
        /// </summary>
        [HttpGet, Route("GetHolidayList")]
        public List<Holiday> GetHolidayList()
        {
            using (var repository = Repository()) return repository.GetList();
        }

        [HttpPost, Route("SaveHoliday")]
        public bool SaveHoliday([FromBody] Holiday holiday)
        {
            using (var repository = Repository()) return repository.SaveHoliday(holiday);
        }

        [HttpGet, Route("GetHolidayPerEmployee/{empId}/{dtFrom}/{dtTo}")]
        public List<Holiday> GetHolidayPerEmployee(string empId, string dtFrom, string dtTo)
        {
            // Each date bound fills one path segment, so a value holding "/" splits the path and
            // matches no route, and dates must be sent in a form without slashes.
            using (var repository = Repository()) return repository.GetHolidayPerEmployee(empId, dtFrom, dtTo);
        }
    }
}
