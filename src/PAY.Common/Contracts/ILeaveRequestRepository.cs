/*
 * Leave contract: paged per-employee lists with a count, a batch save of several leave rows for
 * one employee, a team list by approver, fetch by request number, and approval.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;
using PAY.Common.Model;

namespace PAY.Common.Contracts
{
    public interface ILeaveRequestRepository : IRepository<LeaveRequest>, IDisposable
    {
        List<LeaveRequest> GetLeaveRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex,
                                                 string sortField);
        /// <summary>
        /// The count takes only empId, so it cannot reflect filterValue or field.
        /// </summary>
        int GetTotalLeaveRequestCountByEmpId(string empId);
        bool SaveLeaveRequest(string empId, List<LeaveRequest> leaves);
        List<TeamLeaveRequestModel> GetTeamLeaveRequest(string approver);
        /// <summary>
        /// Returns a list because one request number can cover several LeaveRequest rows.
        /// </summary>
        List<LeaveRequest> GetLeaveRequestById(string lrNo);
        bool SaveApproval(string lrNo, string note, int approval, string approvedBy);
    }
}
