/*
 * Employee contract: full, approver and paged lists, single records, benefit lines, saves, a count
 * by status, and per-employee schedule and pay values looked up by employee id. Saves report their
 * outcome as a bool.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;
using PAY.Common.Model;

namespace PAY.Common.Contracts
{
    public interface IEmployeeRepository : IRepository<Employee>, IDisposable
    {
        List<Employee> GetEmployeeList();
        List<Employee> GetApproverList();
        /// <summary>
        /// Paging uses startIndex and rowSize. GetTotalEmployeeCount takes only a status, so it
        /// cannot receive these filter or sort arguments.
        /// </summary>
        List<Employee> GetEmployeeListByPage(string filterValue, string field, int rowSize, int startIndex, string sortField);
        List<EmployeeBenefitModel> GetEmployeeBenefitList(string empId);
        /// <summary>
        /// editMode and updatePic are passed beside the entity, so how the save behaves is chosen
        /// per call.
        /// </summary>
        bool SaveEmployeeDetails(Employee empDetails, string editMode, bool updatePic);
        bool SaveEmployeeBenefit(EmployeeBenefitModel empBenefit);
        Employee GetEmployeeDetails(string empId);
        int GetTotalEmployeeCount(string status);
        string GetRestDay(string empId);
        string GetShift(string empId);
        /// <summary>
        /// These pay getters return plain double, while the matching Employee fields are nullable.
        /// </summary>
        double GetBasicPay(string empId);
        double GetDailyRate(string empId);
        double GetHourlyRate(string empId);
    }
}
