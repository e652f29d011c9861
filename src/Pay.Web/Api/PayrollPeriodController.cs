/*
 * Lists payroll periods, initializes one period and sets a user's current period under
 * api/PayrollPeriod, and each action uses a repository opened on the DefaultConnection string and
 * disposed after the call.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Payroll periods and the current period of a user (api/PayrollPeriod/...).
    /// </summary>
    [RoutePrefix("api/PayrollPeriod")]
    public class PayrollPeriodController : ApiController
    {
        static IPayrollPeriodRepository Repository() { return new PayrollPeriodRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetPayrollList")]
        public List<PayrollPeriod> GetPayrollList()
        {
            using (var repository = Repository()) return repository.GetPayrollList();
        }

        /// <summary>
        /// The caller sends a GET.
        /// </summary>
        [HttpGet, Route("InitializePeriod/{recordId}")]
        public bool InitializePeriod(string recordId)
        {
            // The GET carries only the record id, and the repository's boolean result becomes the
            // response.
            using (var repository = Repository()) return repository.InitializePeriod(recordId);
        }

        [HttpPost, Route("SetCurrentPeriod/{recordId}/{userId}")]
        public bool SetCurrentPeriod(string recordId, string userId)
        {
            // Both ids come from the path and no body is read, so the POST can be sent empty.
            using (var repository = Repository()) return repository.SetCurrentPeriod(recordId, userId);
        }
    }
}
