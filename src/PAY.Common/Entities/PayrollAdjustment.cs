/*
 * Holds one adjustment line for an employee in a payroll period: account id and name, amount,
 * remarks, entry date and a closed flag.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class PayrollAdjustment
    {
        public System.Guid RecordId { get; set; }
        public string PayrollPeriod { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// EmpName and AccountName are stored beside their ids, so they can differ from the
        /// Employee and PayrollAccount records.
        /// </summary>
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
