/*
 * Payroll adjustment contract: list a period's adjustments, optionally narrowed to one employee,
 * and save one adjustment with a bool outcome.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;

namespace PAY.Common.Contracts
{
    public interface IPayrollAdjustmentRepository : IRepository<PayrollAdjustment>, IDisposable
    {
        List<PayrollAdjustment> GetPayAdjustmentList(string periodId);
        List<PayrollAdjustment> GetPayAdjustmentListByEmpId(string periodId, string empId);
        bool SavePayrollAdjustment(PayrollAdjustment adjustment);
    }
}
