/*
 * Holds one employee's day within a payroll period: the four punches (in, break out, break in,
 * out), shift and day type, then late, undertime and overtime figures and a family of hour
 * buckets. Eight prefixes (Reg, RD, SH, RH, RDSH, RDRH, HH, RDHH) each carry an _Hrs, _OTHrs and
 * _NDHrs column, and HolidayHrs stands apart from them. Every number is a nullable double, so sums
 * must decide how to treat null.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PAY.DataAccess.Model
{
    public partial class TimeCard
    {
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// Day is text stored beside Date; nothing here derives one from the other.
        /// </summary>
        public string Day { get; set; }
        public string DayType { get; set; }
        public Nullable<System.DateTime> Date { get; set; }
        public string ShiftCode { get; set; }
        public Nullable<System.DateTime> TimeIn { get; set; }
        public Nullable<System.DateTime> BreakOut { get; set; }
        public Nullable<System.DateTime> BreakIn { get; set; }
        public Nullable<System.DateTime> TimeOut { get; set; }
        public Nullable<double> TotalHrs { get; set; }
        public Nullable<double> Late { get; set; }
        public Nullable<double> Undertime { get; set; }
        /// <summary>
        /// Approved and rendered overtime are separate values, so the two can differ for the same
        /// day.
        /// </summary>
        public Nullable<double> ApprovedOTHrs { get; set; }
        public Nullable<double> RenderedOTHrs { get; set; }
        public Nullable<double> NDHrs { get; set; }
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
        /// A paid and an unpaid leave total, followed by one _Hrs column per leave code.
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
        /// <summary>
        /// Text period key, named like PayrollPeriod on TimeSummary and PayrollAdjustment; no link
        /// is declared.
        /// </summary>
        public string PayrollPeriod { get; set; }
    }
}
