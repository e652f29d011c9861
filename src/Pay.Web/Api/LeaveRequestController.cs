/*
 * Handles leave requests under api/LeaveRequest: listing and counting one employee's requests,
 * saving a batch, listing an approver's team requests and recording a decision. Each action opens
 * a repository on the DefaultConnection string, makes one call and disposes the repository before
 * the result is returned.
 */
using System.Collections.Generic;
using System.Web.Http;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.Common.Model;
using PAY.DataAccess.Repository;

namespace PAY.Web.Api
{
    /// <summary>
    /// Leave requests and their approval (api/LeaveRequest/...).
    /// </summary>
    [RoutePrefix("api/LeaveRequest")]
    public class LeaveRequestController : ApiController
    {
        static ILeaveRequestRepository Repository() { return new LeaveRequestRepository(PayDatabase.ConnectionString); }

        /// <summary>
        /// The callers leave the last segment empty when the grid is not sorted.
        /// </summary>
        [HttpGet, Route("GetLeaveRequestByEmpId/{empId}/{filterValue}/{field}/{rowSize:int}/{startIndex:int}/{sortField?}")]
        public List<LeaveRequest> GetLeaveRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex, string sortField = "")
        {
            // Paging has the same shape as the employee list: rowSize comes before startIndex,
            // both are int-constrained, and sortField is optional and defaults to "".
            using (var repository = Repository()) return repository.GetLeaveRequestByEmpId(empId, filterValue, field, rowSize, startIndex, sortField);
        }

        [HttpGet, Route("GetTotalLeaveRequestCountByEmpId/{empId}")]
        public int GetTotalLeaveRequestCountByEmpId(string empId)
        {
            using (var repository = Repository()) return repository.GetTotalLeaveRequestCountByEmpId(empId);
        }

        [HttpPost, Route("SaveLeaveRequest/{empId}")]
        public bool SaveLeaveRequest(string empId, [FromBody] List<LeaveRequest> leaves)
        {
            // The whole batch of requests comes from the JSON body and is saved under the empId
            // taken from the path.
            using (var repository = Repository()) return repository.SaveLeaveRequest(empId, leaves);
        }

        [HttpGet, Route("GetTeamLeaveRequest/{approver}")]
        public List<TeamLeaveRequestModel> GetTeamLeaveRequest(string approver)
        {
            using (var repository = Repository()) return repository.GetTeamLeaveRequest(approver);
        }

        [HttpGet, Route("GetLeaveRequestDetail/{lrNo}")]
        public List<LeaveRequest> GetLeaveRequestDetail(string lrNo)
        {
            using (var repository = Repository()) return repository.GetLeaveRequestById(lrNo);
        }

        /// <summary>
        /// The caller sends a GET. An empty note leaves an empty segment, which the host merges
        /// away, hence the second route.
        /// </summary>
        [HttpGet, Route("SaveApproval/{lrNo}/{note}/{approval:int}/{approvedBy}"), Route("SaveApproval/{lrNo}/{approval:int}/{approvedBy}")]
        public bool SaveApproval(string lrNo, int approval, string approvedBy, string note = "")
        {
            // For example "SaveApproval/LR1/1/boss" matches only the second route and leaves note
            // as "", while "SaveApproval/LR1/ok/1/boss" matches the first route. The repository
            // takes note before approval.
            using (var repository = Repository()) return repository.SaveApproval(lrNo, note, approval, approvedBy);
        }
    }
}
