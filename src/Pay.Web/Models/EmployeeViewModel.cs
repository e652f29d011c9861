using System.Collections.Generic;
using PAY.Common.Entities;
using PAY.Common.Model;

namespace PAY.Web.Models
{
    /// <summary>
    /// The employee form (Admin) and profile (MySpace), with the lists for its dropdowns and the
    /// benefit form; the time card pages use EmployeeDetail alone.
    /// </summary>
    public class EmployeeViewModel
    {
        public Employee EmployeeDetail { get; set; }
        public string PicturePath { get; set; }
        public string EditMode { get; set; }
        public List<Lookup> EmploymentTypeList { get; set; }
        public List<Lookup> TermsList { get; set; }
        public List<Lookup> StatusList { get; set; }
        public List<Lookup> ShiftList { get; set; }
        public List<Lookup> DepartmentList { get; set; }
        public List<Lookup> PositionList { get; set; }
        public List<Lookup> MaritalStatusList { get; set; }
        public List<Lookup> LocationList { get; set; }
        public List<Employee> ApproverList { get; set; }
        public string IdPrefix { get; set; }
        public List<PayrollAccount> BenefitList { get; set; }
        public EmployeeBenefitModel EmpBenefit { get; set; }
    }
}
