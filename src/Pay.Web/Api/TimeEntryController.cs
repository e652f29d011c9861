/*
 * Puts time entry work on Web API: an employee's time card for a period, time summaries for one
 * employee or a whole period, saving a punch, and computing hours for one employee or a whole
 * period. Each action builds its own repository and disposes it after one call, so nothing here
 * orders the hour computation before the summary reads; the caller must do that.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Time punches, time cards and the hours computed from them (api/TimeEntry/...).
    /// </summary>
    [RoutePrefix("api/TimeEntry")]
    public class TimeEntryController : ApiController
    {
        static ITimeEntryRepository Repository() { return new TimeEntryRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetMyTimeCard/{empId}/{periodId}")]
        public List<TimeCard> GetMyTimeCard(string empId, string periodId)
        {
            using (var repository = Repository()) return repository.GetMyTimeCard(empId, periodId);
        }

        /// <summary>
        /// The segments here run period first, then employee, the reverse of GetMyTimeCard.
        /// </summary>
        [HttpGet, Route("GetTimeSummaryPerEmployeeId/{payrollPeriod}/{empId}")]
        public TimeSummary GetTimeSummaryPerEmployeeId(string payrollPeriod, string empId)
        {
            using (var repository = Repository()) return repository.GetTimeSummaryPerEmployeeId(payrollPeriod, empId);
        }

        /// <summary>
        /// A POST whose arguments come only from the route, with no body.
        /// </summary>
        [HttpPost, Route("ComputeHrsPerEmployeeId/{periodId}/{employeeId}")]
        public bool ComputeHrsPerEmployeeId(string periodId, string employeeId)
        {
            using (var repository = Repository()) return repository.ComputeHrsPerEmployeeId(periodId, employeeId);
        }

        /// <summary>
        /// The caller sends a GET.
        /// </summary>
        [HttpGet, Route("ComputeHrs/{periodId}")]
        public bool ComputeHrs(string periodId)
        {
            // Computes hours for the whole period; unlike the per-employee POST, it is reached by
            // GET.
            using (var repository = Repository()) return repository.ComputeHrs(periodId);
        }

        [HttpGet, Route("GetTimeSummaryList/{periodId}")]
        public List<TimeSummaryModel> GetTimeSummaryList(string periodId)
        {
            using (var repository = Repository()) return repository.GetTimeSummaryList(periodId);
        }

        [HttpPost, Route("SaveTimeRecord")]
        public bool SaveTimeRecord([FromBody] TimeEntry timeEntry)
        {
            // The time entry comes from the JSON body; the bool is the repository's result.
            using (var repository = Repository()) return repository.SaveTimeRecord(timeEntry);
        }
    }
}
