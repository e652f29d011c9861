/*
 * Holds one payroll period: a nullable integer Ctr, a description, the date range and payroll
 * date, and the flags and dates for closing, locking and initializing it. This class does not keep
 * DateClosed or DateInitialized in step with their flags.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class PayrollPeriod
    {
        public System.Guid RecordId { get; set; }
        public Nullable<int> Ctr { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> DateFrom { get; set; }
        public Nullable<System.DateTime> DateTo { get; set; }
        public Nullable<System.DateTime> PayrollDate { get; set; }
        public Nullable<bool> IsClosed { get; set; }
        public Nullable<bool> IsLocked { get; set; }
        public Nullable<bool> IsInitialized { get; set; }
        public Nullable<System.DateTime> DateClosed { get; set; }
        public Nullable<System.DateTime> DateInitialized { get; set; }

    }
}
