/*
 * Holds a payroll period: its date range and payroll date, a description, and the IsClosed,
 * IsLocked and IsInitialized flags with dates for closing and initializing.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class PayrollPeriod
    {
        public System.Guid RecordId { get; set; }
        public Nullable<int> Ctr { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> DateFrom { get; set; }
        public Nullable<System.DateTime> DateTo { get; set; }
        public Nullable<System.DateTime> PayrollDate { get; set; }
        /// <summary>
        /// The three flags are independent nullable bools. Nothing here stops, for example,
        /// IsClosed being true while IsInitialized is null.
        /// </summary>
        public Nullable<bool> IsClosed { get; set; }
        public Nullable<bool> IsLocked { get; set; }
        public Nullable<bool> IsInitialized { get; set; }
        public Nullable<System.DateTime> DateClosed { get; set; }
        public Nullable<System.DateTime> DateInitialized { get; set; }
    }
}
