using PAY.Common.Entities;

namespace PAY.Web.Models
{
    /// <summary>The overtime form: the request to file.</summary>
    public class OTRequestViewModel
    {
        public OvertimeRequest OTRequest { get; set; }
    }
}
