namespace PAY.Web.Models
{
    /// <summary>One option of the leave form's day count dropdown (whole day, first or second half).</summary>
    public class DayCount
    {
        public string Code { get; set; }
        public string Description { get; set; }
    }
}
