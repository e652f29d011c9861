using PAY.Common.Entities;

namespace PAY.Web.Models
{
    /// <summary>The leave form: the new request (employee, request number) and the rest days ("6,7").</summary>
    public class LeaveRequestViewModel
    {
        public LeaveRequest LeaveRequest { get; set; }
        public string RestDay { get; set; }
    }
}
