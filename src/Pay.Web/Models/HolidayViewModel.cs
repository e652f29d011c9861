using System.Collections.Generic;
using PAY.Common.Entities;

namespace PAY.Web.Models
{
    /// <summary>The holiday page: the add form and its two dropdowns.</summary>
    public class HolidayViewModel
    {
        public List<Lookup> HolidayTypeList { get; set; }
        public List<Lookup> LocationList { get; set; }
        public Holiday Holiday { get; set; }
    }
}
