/*
 * Puts the overtime repository on Web API: one employee's requests, paged and sorted for a grid,
 * with their total count; saving a request; an approver's team requests; one request by number;
 * and recording an approval. Each action opens its own repository, passes the route or body values
 * straight through, and disposes the repository before returning, so calls share no state.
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
    /// Overtime requests and their approval (api/Overtime/...).
    /// </summary>
    [RoutePrefix("api/Overtime")]
    public class OvertimeController : ApiController
    {
        /// <summary>
        /// A fresh repository per call, on the PayDatabase connection string.
        /// </summary>
        static IOvertimeRepository Repository() { return new OvertimeRepository(PayDatabase.ConnectionString); }

        /// <summary>
        /// The callers leave the last segment empty when the grid is not sorted.
        /// </summary>
        [HttpGet, Route("GetOvertimeRequestByEmpId/{empId}/{filterValue}/{field}/{rowSize:int}/{startIndex:int}/{sortField?}")]
        public List<OvertimeRequest> GetOvertimeRequestByEmpId(string empId, string filterValue, string field, int rowSize, int startIndex, string sortField = "")
        {
            // Route values pass through unchanged; rowSize and startIndex match only integer
            // segments because of the :int constraints, so a non-numeric value finds no route at
            // all.
            using (var repository = Repository()) return repository.GetOvertimeRequestByEmpId(empId, filterValue, field, rowSize, startIndex, sortField);
        }

        [HttpGet, Route("GetTotalOvertimeRequestCountByEmpId/{empId}")]
        public int GetTotalOvertimeRequestCountByEmpId(string empId)
        {
            // Takes only empId, so the count ignores the filter and paging arguments of the list
            // call.
            using (var repository = Repository()) return repository.GetTotalOvertimeRequestCountByEmpId(empId);
        }

        [HttpPost, Route("SaveOvertimeRequest")]
        public bool SaveOvertimeRequest([FromBody] OvertimeRequest overtime)
        {
            // The request object comes from the JSON body; the bool is whatever the repository
            // reports.
            using (var repository = Repository()) return repository.SaveOvertimeRequest(overtime);
        }

        [HttpGet, Route("GetTeamOvertimeRequest/{approver}")]
        public List<TeamOvertimeRequestModel> GetTeamOvertimeRequest(string approver)
        {
            using (var repository = Repository()) return repository.GetTeamOvertimeRequest(approver);
        }

        [HttpGet, Route("GetOvertimeRequestById/{otNo}")]
        public OvertimeRequest GetOvertimeRequestById(string otNo)
        {
            using (var repository = Repository()) return repository.GetOvertimeRequestById(otNo);
        }

        /// <summary>
        /// The caller sends a GET. An empty note leaves an empty segment, which the host merges
        /// away, hence the second route.
        /// </summary>
        [HttpGet, Route("SaveApproval/{otNo}/{note}/{approval:int}/{approvedBy}"), Route("SaveApproval/{otNo}/{approval:int}/{approvedBy}")]
        public bool SaveApproval(string otNo, int approval, string approvedBy, string note = "")
        {
            // The note goes to the repository second even though it is last in this signature;
            // when the shorter route matched, it keeps its empty default.
            using (var repository = Repository()) return repository.SaveApproval(otNo, note, approval, approvedBy);
        }
    }
}
