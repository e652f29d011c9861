/*
 * Holds one employee record: ids and names, placement, the TIN, SSSNo and PagIbigNo strings, pay
 * figures, leave-named numbers, schedule settings, status dates and an approver.
 * IEmployeeRepository lists, pages, fetches and saves it.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class Employee
    {
        /// <summary>
        /// Ctr is a non-nullable int, so an unset value reads as 0. EmpID is a string, matching the
        /// empId parameters on IEmployeeRepository.
        /// </summary>
        public int Ctr { get; set; }
        public string EmpID { get; set; }
        public string Lastname { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }
        public string Suffix { get; set; }
        public string Department { get; set; }
        public string Position { get; set; }
        public string Designation { get; set; }
        public string TIN { get; set; }
        public string SSSNo { get; set; }
        public string PagIbigNo { get; set; }
        /// <summary>
        /// Null means no value stored, which is distinct from 0. BasicPay, DailyRate and HourlyRate
        /// are separate properties, and nothing here derives one from another.
        /// </summary>
        public Nullable<double> BasicPay { get; set; }
        /// <summary>
        /// These share names with TimeSummary's VL, SL, PL, ML, SPL and SIL. BRL and Offset have no
        /// same-named summary field.
        /// </summary>
        public Nullable<double> VL { get; set; }
        public Nullable<double> SL { get; set; }
        public Nullable<double> PL { get; set; }
        public Nullable<double> ML { get; set; }
        public Nullable<double> BRL { get; set; }
        public Nullable<double> SPL { get; set; }
        public Nullable<double> Offset { get; set; }
        public Nullable<double> SIL { get; set; }
        /// <summary>
        /// PayrollTerms, EmploymentType, MaritalStatus and EmploymentStatus are free strings, and
        /// no allowed set is enforced here.
        /// </summary>
        public string PayrollTerms { get; set; }
        public string EmploymentType { get; set; }
        public Nullable<double> DailyRate { get; set; }
        public Nullable<double> HourlyRate { get; set; }
        public string PicturePath { get; set; }
        /// <summary>
        /// ShiftCode matches TimeCard.ShiftCode by name and type. GracePeriod below is a nullable
        /// int with no unit stated in this class.
        /// </summary>
        public string ShiftCode { get; set; }
        public Nullable<int> GracePeriod { get; set; }
        public Nullable<System.DateTime> RegularizationDate { get; set; }
        public Nullable<System.DateTime> InactiveDate { get; set; }
        public string MaritalStatus { get; set; }
        public string EmploymentStatus { get; set; }
        public Nullable<System.DateTime> DateHired { get; set; }
        public string Restday { get; set; }
        public string Location { get; set; }
        /// <summary>
        /// Approver is a string, and the team request queries on the leave and overtime
        /// repositories also take an approver string.
        /// </summary>
        public string Approver { get; set; }
        public string PeriodId { get; set; }
        /// <summary>
        /// FullName is stored beside the separate name parts. Nothing here builds it from them, so
        /// the two can differ.
        /// </summary>
        public string FullName { get; set; }
    }
}
