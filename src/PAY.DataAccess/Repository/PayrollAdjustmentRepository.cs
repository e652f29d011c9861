/*
 * Lists payroll adjustments for a payroll period, optionally narrowed to one employee, and adds
 * new ones. All of this goes through the base class's Context, with AutoMapper converting between
 * the shared entity and the data model.
 */
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository.Base;
using AutoMapper;

using System.Data.SqlClient;
using System.Data;
using System.Linq;
using System;

namespace PAY.DataAccess.Repository
{
    public class PayrollAdjustmentRepository : CrudRepository<PayrollAdjustment, Model.PayrollAdjustment>, IPayrollAdjustmentRepository
    {
        public PayrollAdjustmentRepository(string connectionString)
            : base(connectionString)
        {

        }

        public override PayrollAdjustment ConvertToEntity(Model.PayrollAdjustment model)
        {
            return Mapper.Map<PayrollAdjustment>(model);
        }

        public override Model.PayrollAdjustment ConvertToModel(PayrollAdjustment entity)
        {
            return Mapper.Map<Model.PayrollAdjustment>(entity);
        }

        public System.Collections.Generic.List<PayrollAdjustment> GetPayAdjustmentList(string periodId)
        {
            // PayrollPeriod is compared as a string, so periodId must match the stored text
            // exactly. ToList runs the query before the rows are mapped in memory.
            return Context.PayrollAdjustments.Where(a => a.PayrollPeriod == periodId).ToList().Select(a => { return ConvertToEntity(a); }).ToList();
        }

        public System.Collections.Generic.List<PayrollAdjustment> GetPayAdjustmentListByEmpId(string periodId, string empId)
        {
            return Context.PayrollAdjustments.Where(a => a.PayrollPeriod == periodId && a.EmpID == empId).ToList().Select(a => { return ConvertToEntity(a); }).ToList();
        }

        public bool SavePayrollAdjustment(PayrollAdjustment adjustment)
        {
            var p  = ConvertToModel(adjustment);
            // A new adjustment always starts open, with a fresh RecordId and today's date at
            // midnight, replacing whatever the caller set. Its own SaveChanges commits it
            // immediately.
            p.IsClosed = false;
            p.RecordId = Guid.NewGuid();
            p.EntryDate = DateTime.Today;
            Context.PayrollAdjustments.Add(p);
            Context.SaveChanges();
            return true;
        }
    }
}
