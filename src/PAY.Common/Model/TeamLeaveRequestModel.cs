/*
 * Carries a leave request for an approver's team list. DateFiled and NumberOfDays are non-nullable
 * here, unlike on LeaveRequest, so nulls there need a value chosen when this is filled.
 */
using System;

namespace PAY.Common.Model
{
    public class TeamLeaveRequestModel
    {
        public string EmpId { get; set; }
        public string LeaveRequestNo { get; set; }
        public DateTime DateFiled { get; set; }
        public string LeaveType { get; set; }
        public string FullName { get; set; }
        public double NumberOfDays { get; set; }
        public string Remarks { get; set; }
    }
}
