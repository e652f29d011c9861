/*
 * Overtime contract shaped like the leave one: paged per-employee lists with a count, a save, a
 * team list by approver, fetch by request number, and approval.
 */
using PAY.Common.Entities;
using PAY.Common.Model;
using System;
using System.Collections.Generic;

namespace PAY.Common.Contracts
{
    public interface IOvertimeRepository : IRepository<OvertimeRequest>, IDisposable
    {
        List<OvertimeRequest> GetOvertimeRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex,
                                                 string sortField);
        /// <summary>
        /// The count takes only empId, so it cannot reflect filterValue or field.
        /// </summary>
        int GetTotalOvertimeRequestCountByEmpId(string empId);
        bool SaveOvertimeRequest(OvertimeRequest overtime);
        List<TeamOvertimeRequestModel> GetTeamOvertimeRequest(string approver);
        /// <summary>
        /// Unlike the leave contract, one request number yields a single OvertimeRequest.
        /// </summary>
        OvertimeRequest GetOvertimeRequestById(string otNo);
        /// <summary>
        /// approval is an int, matching the nullable int IsApproved on OvertimeRequest.
        /// </summary>
        bool SaveApproval(string otNo, string note, int approval, string approvedBy);
    }
}
