/*
 * Carries the same per-employee, per-period hour totals as TimeSummary, without RecordId and with
 * FullName added, and GetTimeSummaryList returns these for a period. The totals match TimeSummary
 * one for one by name and type.
 */
using System;

namespace PAY.Common.Model
{
    public class TimeSummaryModel
    {
        public string EmpID { get; set; }
        /// <summary>
        /// FullName is the one field with no counterpart on TimeSummary.
        /// </summary>
        public string FullName { get; set; }
        public string PayrollPeriod { get; set; }
        /// <summary>
        /// The totals stay nullable, so a missing figure reaches the caller as null rather than 0.
        /// </summary>
        public Nullable<double> RegHrs { get; set; }
        public Nullable<double> SH_Hrs { get; set; }
        public Nullable<double> RH_Hrs { get; set; }
        public Nullable<double> HH_Hrs { get; set; }
        public Nullable<double> RDSH_Hrs { get; set; }
        public Nullable<double> RDRH_Hrs { get; set; }
        public Nullable<double> RDHH_Hrs { get; set; }
        public Nullable<double> Late { get; set; }
        public Nullable<double> UT { get; set; }
        public Nullable<double> VL { get; set; }
        public Nullable<double> SL { get; set; }
        public Nullable<double> SIL { get; set; }
        public Nullable<double> SPL { get; set; }
        public Nullable<double> PL { get; set; }
        public Nullable<double> ML { get; set; }
        public Nullable<double> BL { get; set; }
        /// <summary>
        /// As on TimeSummary, only Reg puts OT before the underscore, and the other overtime fields
        /// end in _OTHrs.
        /// </summary>
        public Nullable<double> RegOT_Hrs { get; set; }
        public Nullable<double> SH_OTHrs { get; set; }
        public Nullable<double> RH_OTHrs { get; set; }
        public Nullable<double> RD_OTHrs { get; set; }
        public Nullable<double> HH_OTHrs { get; set; }
        public Nullable<double> RDSH_OTHrs { get; set; }
        public Nullable<double> RDRH_OTHrs { get; set; }
        public Nullable<double> RDHH_OTHrs { get; set; }
        public Nullable<double> Reg_NDHrs { get; set; }
        public Nullable<double> RD_NDHrs { get; set; }
        public Nullable<double> SH_NDHrs { get; set; }
        public Nullable<double> RH_NDHrs { get; set; }
        public Nullable<double> HH_NDHrs { get; set; }
        public Nullable<double> RDSH_NDHrs { get; set; }
        public Nullable<double> RDRH_NDHrs { get; set; }
        public Nullable<double> RDHH_NDHrs { get; set; }
    }
}
