/*
 * Carries an overtime request for an approver's team list, with the employee's full name added.
 */
using System;

namespace PAY.Common.Model
{
    public class TeamOvertimeRequestModel
    {
        public string EmpId { get; set; }
        public string OTRequestNo { get; set; }
        public DateTime DateFiled { get; set; }
        /// <summary>
        /// These are non-nullable here though nullable on OvertimeRequest, so an unset value
        /// appears as DateTime.MinValue.
        /// </summary>
        public DateTime DateFrom { get; set; }
        public DateTime DateTo { get; set; }
        public string dFrom { get; set; }
        public string dTo { get; set; }
        public string FullName { get; set; }
        public double NumberOfHrs { get; set; }
        public string Remarks { get; set; }
    }
}
