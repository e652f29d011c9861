/*
 * Holds one amount entered against an employee and payroll account for a period, with remarks,
 * entry date and an IsClosed flag; the employee name is stored beside EmpID as text.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class PayrollAdjustment
    {
        public System.Guid RecordId { get; set; }
        public string PayrollPeriod { get; set; }
        public string EmpID { get; set; }
        public string EmpName { get; set; }
        public Nullable<int> AccountID { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        public Nullable<double> Amount { get; set; }
        public string Remarks { get; set; }
        public Nullable<bool> IsClosed { get; set; }
        public Nullable<System.DateTime> EntryDate { get; set; }
    }
}
