/*
 * Holds one leave request: who filed it and when, the leave date, day count and type, whether it
 * is paid, and its approval outcome and note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PAY.DataAccess.Model
{
    public partial class LeaveRequest
    {
        public System.Guid RecordId { get; set; }
        public string EmpId { get; set; }
        public Nullable<System.DateTime> DateFiled { get; set; }
        public Nullable<System.DateTime> LeaveDate { get; set; }
        public Nullable<double> NumberOfDays { get; set; }
        public string LeaveType { get; set; }
        public string Remarks { get; set; }
        /// <summary>
        /// A nullable int rather than a bool, so it can hold more than two states; this class gives
        /// the values no meaning.
        /// </summary>
        public Nullable<int> IsApproved { get; set; }
        public string ApprovedBy { get; set; }
        public Nullable<bool> IsPaid { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        public string LeaveRequestNo { get; set; }
        public Nullable<int> Halfday { get; set; }
        public string ApprovalNote { get; set; }
    }
}
