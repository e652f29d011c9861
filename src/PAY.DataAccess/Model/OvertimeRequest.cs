/*
 * Holds one overtime request: filer and filing date, a time range with a separate OTDate, the hour
 * count, and the approval outcome and note.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace PAY.DataAccess.Model
{
    public partial class OvertimeRequest
    {
        public System.Guid RecordId { get; set; }
        public string EmpId { get; set; }
        public Nullable<System.DateTime> DateFiled { get; set; }
        public Nullable<System.DateTime> DateFrom { get; set; }
        public Nullable<System.DateTime> DateTo { get; set; }
        /// <summary>
        /// Stored on its own; this class does not compute it from DateFrom and DateTo.
        /// </summary>
        public Nullable<double> NumberOfHrs { get; set; }
        public string Remarks { get; set; }
        public Nullable<int> IsApproved { get; set; }
        public string ApprovedBy { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        public string OTRequestNo { get; set; }
        public string ApprovalNote { get; set; }
        public Nullable<System.DateTime> OTDate { get; set; }
    }
}
