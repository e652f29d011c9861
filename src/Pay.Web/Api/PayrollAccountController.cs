/*
 * Serves two read-only lists of payroll accounts over GET, the benefit accounts and all payroll
 * accounts. Each call opens a repository on the PayDatabase connection string and disposes it
 * before returning.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Payroll accounts (api/PayrollAccount/...).
    /// </summary>
    [RoutePrefix("api/PayrollAccount")]
    public class PayrollAccountController : ApiController
    {
        static IPayrollAccountRepository Repository() { return new PayrollAccountRepository(PayDatabase.ConnectionString); }

        [HttpGet, Route("GetBenefitAccountList")]
        public List<PayrollAccount> GetBenefitAccountList()
        {
            using (var repository = Repository()) return repository.GetBenefitAccountList();
        }

        [HttpGet, Route("GetPayrollAccountList")]
        public List<PayrollAccount> GetPayrollAccountList()
        {
            // The repository method is named GetPayrollAccountsList, unlike the route and action.
            using (var repository = Repository()) return repository.GetPayrollAccountsList();
        }
    }
}
