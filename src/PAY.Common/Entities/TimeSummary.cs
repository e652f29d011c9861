/*
 * Holds one employee's hour totals for one payroll period: regular and holiday-category hours,
 * late and UT, leave figures, and overtime and _NDHrs totals, all nullable.
 * GetTimeSummaryPerEmployeeId returns one by period and employee id, and TimeSummaryModel repeats
 * the same totals with a FullName.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class TimeSummary
    {
        public System.Guid RecordId { get; set; }
        public string PayrollPeriod { get; set; }
        public string EmpID { get; set; }
        /// <summary>
        /// Null and 0.0 differ on every total, and C# arithmetic yields null if any operand is
        /// null.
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
        /// <summary>
        /// These share names with Employee's VL, SL, SIL, SPL, PL and ML. Employee has BRL where
        /// this class has BL.
        /// </summary>
        public Nullable<double> VL { get; set; }
        public Nullable<double> SL { get; set; }
        public Nullable<double> SIL { get; set; }
        public Nullable<double> SPL { get; set; }
        public Nullable<double> PL { get; set; }
        public Nullable<double> ML { get; set; }
        public Nullable<double> BL { get; set; }
        /// <summary>
        /// Only Reg puts OT before the underscore. The other overtime fields end in _OTHrs.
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
