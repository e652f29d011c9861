/*
 * Holds one dated leave row for an employee, with filing and approval data. Several rows can share
 * a LeaveRequestNo, since GetLeaveRequestById returns a list.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class LeaveRequest
    {
        public int Ctr { get; set; }
        public System.Guid RecordId { get; set; }
        public string EmpId { get; set; }
        public Nullable<System.DateTime> DateFiled { get; set; }
        public Nullable<System.DateTime> LeaveDate { get; set; }
        public Nullable<double> NumberOfDays { get; set; }
        public string LeaveType { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// IsApproved is a nullable int rather than a bool, so it can hold more than two states.
        /// SaveApproval passes its approval value as an int.
        /// </summary>
        public Nullable<int> IsApproved { get; set; }
        public string ApprovedBy { get; set; }
        public Nullable<bool> IsPaid { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        public string LeaveRequestNo { get; set; }
        /// <summary>
        /// Halfday is also a nullable int, separate from NumberOfDays.
        /// </summary>
        public Nullable<int> Halfday { get; set; }
        public string ApprovalNote { get; set; }
    }
}
