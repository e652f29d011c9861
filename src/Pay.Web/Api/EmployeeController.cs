/*
 * Exposes employee data as attribute-routed Web API endpoints under api/Employee, and each action
 * passes its route or body values straight to one repository method and returns that result as
 * JSON. Every call builds a fresh repository on the DefaultConnection string and disposes it when
 * the call ends, so no repository or connection state is shared between requests.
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
    /// Employees, approvers, benefits and rest days (api/Employee/...).
    /// </summary>
    [RoutePrefix("api/Employee")]
    public class EmployeeController : ApiController
    {
        /// <summary>
        /// Each call gets a new repository, and the caller must dispose it, which every action here
        /// does through its using block.
        /// </summary>
        static IEmployeeRepository Repository() { return new EmployeeRepository(PayDatabase.ConnectionString); }

        /// <summary>
        /// The callers leave the last segment empty when the grid is not sorted.
        /// </summary>
        [HttpGet, Route("GetEmployeeListByPage/{filterValue}/{field}/{rowSize:int}/{startIndex:int}/{sortField?}")]
        public List<Employee> GetEmployeeListByPage(string filterValue, string field, int rowSize, int startIndex, string sortField = "")
        {
            // The int constraints mean a non-numeric size or index matches no route. The admin
            // list page first asks for one page, then asks for ".../0/0/" to count the filtered
            // rows.
            using (var repository = Repository()) return repository.GetEmployeeListByPage(filterValue, field, rowSize, startIndex, sortField);
        }

        [HttpGet, Route("GetTotalEmployeeCount/{status}")]
        public int GetTotalEmployeeCount(string status)
        {
            using (var repository = Repository()) return repository.GetTotalEmployeeCount(status);
        }

        [HttpGet, Route("GetApproverList")]
        public List<Employee> GetApproverList()
        {
            using (var repository = Repository()) return repository.GetApproverList();
        }

        [HttpGet, Route("GetEmployeeDetails/{empId}")]
        public Employee GetEmployeeDetails(string empId)
        {
            using (var repository = Repository()) return repository.GetEmployeeDetails(empId);
        }

        [HttpPost, Route("SaveEmployeeDetails/{editMode}/{updatePic}")]
        public bool SaveEmployeeDetails(string editMode, bool updatePic, [FromBody] Employee empDetails)
        {
            // editMode and updatePic come from the path and the employee from the JSON body. The
            // admin form sends updatePic as "True" or "False". The repository takes the employee
            // as its first argument.
            using (var repository = Repository()) return repository.SaveEmployeeDetails(empDetails, editMode, updatePic);
        }

        [HttpGet, Route("GetEmployeeBenefitList/{empId}")]
        public List<EmployeeBenefitModel> GetEmployeeBenefitList(string empId)
        {
            using (var repository = Repository()) return repository.GetEmployeeBenefitList(empId);
        }

        [HttpPost, Route("SaveEmployeeBenefit")]
        public bool SaveEmployeeBenefit([FromBody] EmployeeBenefitModel empBenefit)
        {
            using (var repository = Repository()) return repository.SaveEmployeeBenefit(empBenefit);
        }

        [HttpGet, Route("GetEmployeeList")]
        public List<Employee> GetEmployeeList()
        {
            using (var repository = Repository()) return repository.GetEmployeeList();
        }

        /// <summary>
        /// The caller reads the answer as a JSON string, e.g. "6,7".
        /// </summary>
        [HttpGet, Route("GetRestDay/{empId}")]
        public string GetRestDay(string empId)
        {
            using (var repository = Repository()) return repository.GetRestDay(empId);
        }
    }
}
