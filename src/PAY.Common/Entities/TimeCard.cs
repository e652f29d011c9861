/*
 * Holds one employee's day: its date, day label and type, shift code, four clock times and many
 * nullable hour totals split by category, tagged with its payroll period. GetMyTimeCard returns
 * these by employee and period, and TimeSummary carries many of the same categories for a whole
 * period.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class TimeCard
    {
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// Day and DayType are free strings, and nothing here keeps Day in step with Date.
        /// </summary>
        public string Day { get; set; }
        public string DayType { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string ShiftCode { get; set; }
        /// <summary>
        /// All four stamps are nullable, so a day with a missing punch can still be held.
        /// </summary>
        public Nullable<System.DateTime> TimeIn { get; set; }
        public Nullable<System.DateTime> BreakOut { get; set; }
        public Nullable<System.DateTime> BreakIn { get; set; }
        public Nullable<System.DateTime> TimeOut { get; set; }
        /// <summary>
        /// Each hour field is Nullable&lt;double&gt;, so null and 0.0 differ. In C#, adding null to
        /// a number yields null, so sums must handle the null case.
        /// </summary>
        public Nullable<double> TotalHrs { get; set; }
        public Nullable<double> Late { get; set; }
        /// <summary>
        /// Late matches TimeSummary.Late, but Undertime appears there as UT.
        /// </summary>
        public Nullable<double> Undertime { get; set; }
        /// <summary>
        /// ApprovedOTHrs and RenderedOTHrs are held apart. Neither has a same-named field on
        /// TimeSummary, and neither do TotalHrs or NDHrs.
        /// </summary>
        public Nullable<double> ApprovedOTHrs { get; set; }
        public Nullable<double> RenderedOTHrs { get; set; }
        public Nullable<double> NDHrs { get; set; }
        /// <summary>
        /// The names join a prefix (Reg, RD, SH, RH, RDSH, RDRH, HH or RDHH) to _Hrs, _OTHrs or
        /// _NDHrs. TimeSummary spells Reg_Hrs and Reg_OTHrs as RegHrs and RegOT_Hrs and has no
        /// RD_Hrs or HolidayHrs, so these do not pair up by name alone.
        /// </summary>
        public Nullable<double> Reg_Hrs { get; set; }
        public Nullable<double> RD_Hrs { get; set; }
        public Nullable<double> HolidayHrs { get; set; }
        public Nullable<double> Reg_OTHrs { get; set; }
        public Nullable<double> Reg_NDHrs { get; set; }
        public Nullable<double> RD_OTHrs { get; set; }
        public Nullable<double> RD_NDHrs { get; set; }
        public Nullable<double> SH_Hrs { get; set; }
        public Nullable<double> SH_OTHrs { get; set; }
        public Nullable<double> SH_NDHrs { get; set; }
        public Nullable<double> RH_Hrs { get; set; }
        public Nullable<double> RH_OTHrs { get; set; }
        public Nullable<double> RH_NDHrs { get; set; }
        public Nullable<double> RDSH_Hrs { get; set; }
        public Nullable<double> RDSH_OTHrs { get; set; }
        public Nullable<double> RDSH_NDHrs { get; set; }
        public Nullable<double> RDRH_Hrs { get; set; }
        public Nullable<double> RDRH_OTHrs { get; set; }
        public Nullable<double> RDRH_NDHrs { get; set; }
        public Nullable<double> HH_Hrs { get; set; }
        public Nullable<double> HH_OTHrs { get; set; }
        public Nullable<double> HH_NDHrs { get; set; }
        public Nullable<double> RDHH_Hrs { get; set; }
        public Nullable<double> RDHH_OTHrs { get; set; }
        public Nullable<double> RDHH_NDHrs { get; set; }
        /// <summary>
        /// Here the leave fields end in _Hrs, while TimeSummary drops the suffix (VL, SL and so
        /// on). PaidLeave_Hrs and UnpaidLeave_Hrs have no summary counterpart.
        /// </summary>
        public Nullable<double> PaidLeave_Hrs { get; set; }
        public Nullable<double> UnpaidLeave_Hrs { get; set; }
        public Nullable<double> PL_Hrs { get; set; }
        public Nullable<double> BL_Hrs { get; set; }
        public Nullable<double> ML_Hrs { get; set; }
        public Nullable<double> SPL_Hrs { get; set; }
        public Nullable<double> SIL_Hrs { get; set; }
        public Nullable<double> VL_Hrs { get; set; }
        public Nullable<double> SL_Hrs { get; set; }
        public string PayrollPeriod { get; set; }

        /// <summary>
        /// These are separate properties, so setting TimeIn or TimeOut leaves the matching string
        /// unchanged.
        /// </summary>
        public string TimeInString { get; set; }
        public string TimeOutString { get; set; }
    }
}
