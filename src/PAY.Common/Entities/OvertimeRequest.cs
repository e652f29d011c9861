/*
 * Holds one overtime request: the employee, filing date, a from-to range, an OT date, an hour
 * count, remarks and approval data. Callers fetch it by OTRequestNo.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class OvertimeRequest
    {
        public int Ctr { get; set; }
        public System.Guid RecordId { get; set; }
        public string EmpId { get; set; }
        public Nullable<System.DateTime> DateFiled { get; set; }
        public Nullable<System.DateTime> DateFrom { get; set; }
        public Nullable<System.DateTime> DateTo { get; set; }
        public Nullable<double> NumberOfHrs { get; set; }
        public string Remarks { get; set; }
        public Nullable<int> IsApproved { get; set; }
        public string ApprovedBy { get; set; }
        public Nullable<System.DateTime> ApprovalDate { get; set; }
        public Nullable<System.DateTime> OTDate { get; set; }
        public string OTRequestNo { get; set; }
        public string ApprovalNote { get; set; }
        /// <summary>
        /// dFrom and dTo are strings held beside DateFrom and DateTo. They are separate properties
        /// and are not kept in step here.
        /// </summary>
        public string dFrom { get; set; }
        public string dTo { get; set; }
    }
}
