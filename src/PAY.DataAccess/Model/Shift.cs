/*
 * Holds one shift definition: its code, its description, and start and end times of day as
 * nullable TimeSpan values.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace PAY.DataAccess.Model
{
    public partial class Shift
    {
        public System.Guid RecordId { get; set; }
        public string ShiftCode { get; set; }
        public string Description { get; set; }
        public Nullable<System.TimeSpan> TimeFrom { get; set; }
        public Nullable<System.TimeSpan> TimeTo { get; set; }
    }
}
