/*
 * Holds one holiday: an optional date, a description, a type, a creation time, a year and an
 * ApplicableTo string.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class Holiday
    {
        public System.Guid RecordId { get; set; }
        public Nullable<System.DateTime> HolidayDate { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public string HolidayType { get; set; }
        /// <summary>
        /// Year is a string kept apart from HolidayDate, so nothing here stops the two from
        /// disagreeing.
        /// </summary>
        public string Year { get; set; }
        public string ApplicableTo { get; set; }
    }
}
