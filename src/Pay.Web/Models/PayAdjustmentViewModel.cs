using System.Collections.Generic;
using PAY.Common.Entities;

namespace PAY.Web.Models
{
    /// <summary>The payroll adjustment form: employees, accounts and the adjustment to add.</summary>
    public class PayAdjustmentViewModel
    {
        public List<Employee> EmployeeList { get; set; }
        public List<PayrollAccount> PayAccountList { get; set; }
        public PayrollAdjustment PayAdjustment { get; set; }
    }
}
