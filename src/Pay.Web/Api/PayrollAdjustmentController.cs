/*
 * Lists the payroll adjustments of one period and saves a posted adjustment under
 * api/PayrollAdjustment, each through a repository opened on the DefaultConnection string and
 * disposed after its one call.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Payroll adjustments of a period (api/PayrollAdjustment/...).
    /// </summary>
    [RoutePrefix("api/PayrollAdjustment")]
    public class PayrollAdjustmentController : ApiController
    {
        static IPayrollAdjustmentRepository Repository() { return new PayrollAdjustmentRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetPayAdjustmentList/{periodId}")]
        public List<PayrollAdjustment> GetPayAdjustmentList(string periodId)
        {
            using (var repository = Repository()) return repository.GetPayAdjustmentList(periodId);
        }

        [HttpPost, Route("SaveAdjustment")]
        public bool SaveAdjustment([FromBody] PayrollAdjustment adjustment)
        {
            // The adjustment is read from the JSON body and handed to SavePayrollAdjustment.
            using (var repository = Repository()) return repository.SavePayrollAdjustment(adjustment);
        }
    }
}
