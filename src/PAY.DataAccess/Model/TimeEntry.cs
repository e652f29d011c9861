using System;

namespace PAY.DataAccess.Model
{
    public partial class TimeEntry
    {
        /// <summary>
        /// Raw punches; every time field may be null when a punch is missing.
        /// </summary>
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public Nullable<System.DateTime> TimeIn { get; set; }
        public Nullable<System.DateTime> BreakOut { get; set; }
        public Nullable<System.DateTime> BreakIn { get; set; }
        public Nullable<System.DateTime> TimeOut { get; set; }
    }
}
