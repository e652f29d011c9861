/*
 * Holds an employee's master record as a flat property bag: name parts and suffix, department,
 * position and designation, government numbers, pay rates, a group of nullable double fields with
 * short codes, shift and grace period, employment dates and status, rest day, location and
 * approver. Every number and date is nullable, so readers must handle missing values.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class Employee
    {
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
        /// DailyRate and HourlyRate are stored on their own; nothing in this class derives them
        /// from BasicPay.
        /// </summary>
        public Nullable<double> BasicPay { get; set; }
        public Nullable<double> VL { get; set; }
        public Nullable<double> SL { get; set; }
        public Nullable<double> PL { get; set; }
        public Nullable<double> ML { get; set; }
        public Nullable<double> BRL { get; set; }
        public Nullable<double> SPL { get; set; }
        public Nullable<double> Offset { get; set; }
        public Nullable<double> SIL { get; set; }
        public string PayrollTerms { get; set; }
        public string EmploymentType { get; set; }
        public Nullable<double> DailyRate { get; set; }
        public Nullable<double> HourlyRate { get; set; }
        public string PicturePath { get; set; }
        /// <summary>
        /// Text code named like Shift.ShiftCode and TimeCard.ShiftCode; no navigation property ties
        /// them together.
        /// </summary>
        public string ShiftCode { get; set; }
        public Nullable<int> GracePeriod { get; set; }
        public string EmploymentStatus { get; set; }
        public Nullable<System.DateTime> DateHired { get; set; }
        public Nullable<System.DateTime> RegularizationDate { get; set; }
        public Nullable<System.DateTime> InactiveDate { get; set; }
        public string MaritalStatus { get; set; }
        public string Restday { get; set; }
        public string Location { get; set; }
        public string Approver { get; set; }
    }
}
