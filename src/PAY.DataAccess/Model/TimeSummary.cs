/*
 * Holds one employee's hour totals for a payroll period, keyed by a Guid RecordId, with
 * PayrollPeriod and EmpID as text. Most columns follow TimeCard's prefix-and-suffix names, but
 * some do not: RegHrs and RegOT_Hrs stand against Reg_Hrs and Reg_OTHrs, UT against Undertime, and
 * there is no RD_Hrs column. Values therefore cannot be copied across by matching names alone.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class TimeSummary
    {
        public System.Guid RecordId { get; set; }
        public string PayrollPeriod { get; set; }
        public string EmpID { get; set; }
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
        /// Spelled RegOT_Hrs, unlike the prefix_OTHrs pattern of the columns after it.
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
