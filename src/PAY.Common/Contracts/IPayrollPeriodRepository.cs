/*
 * Payroll period contract: list periods, initialize one, and set the current period for a user id.
 */
using PAY.Common.Entities;
using System;
using System.Collections.Generic;

namespace PAY.Common.Contracts
{
    public interface IPayrollPeriodRepository: IRepository<PayrollPeriod>, IDisposable
    {
        List<PayrollPeriod> GetPayrollList();
        /// <summary>
        /// Ids arrive as strings, though PayrollPeriod.RecordId is a Guid.
        /// </summary>
        bool InitializePeriod(string recordId);
        bool SetCurrentPeriod(string recordId, string userId);
    }
}
