/*
 * Holds one holiday entry with its date, description, type and scope text; Year is a separate
 * string, not derived from HolidayDate here.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
namespace PAY.DataAccess.Model
{
    public partial class Holiday
    {
        public System.Guid RecordId { get; set; }
        public Nullable<System.DateTime> HolidayDate { get; set; }
        public string Description { get; set; }
        public Nullable<System.DateTime> CreatedDate { get; set; }
        public string HolidayType { get; set; }
        public string Year { get; set; }

        public string ApplicableTo { get; set; }
    }
}
