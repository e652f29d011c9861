/*
 * Holds one employee's clock times for a date, the record that SaveTimeRecord takes, with TimeIn
 * and TimeOut also kept as strings.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class TimeEntry
    {
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<System.DateTime> TimeIn { get; set; }
        public Nullable<System.DateTime> BreakOut { get; set; }
        public Nullable<System.DateTime> BreakIn { get; set; }
        public Nullable<System.DateTime> TimeOut { get; set; }
        /// <summary>
        /// Plain properties: setting TimeIn or TimeOut leaves the matching string unchanged.
        /// </summary>
        public string TimeInString { get; set; }
        public string TimeOutString { get; set; }
    }
}
