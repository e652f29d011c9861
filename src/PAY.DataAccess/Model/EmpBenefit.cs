/*
 * Holds one benefit line for an employee, keyed by a Guid RecordId, naming a payroll account by
 * AccountId and AccountName, with an optional amount and pay period.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class EmpBenefit
    {
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        public Nullable<int> AccountId { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        public Nullable<bool> IsMandatory { get; set; }
        public Nullable<double> Amount { get; set; }
        public string PayPeriod { get; set; }
    }
}
