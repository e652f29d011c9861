/*
 * Carries one benefit line for an employee: account id and name, description, a mandatory flag,
 * amount and pay period. IEmployeeRepository lists these by employee id and saves them one at a
 * time.
 */
using System;

namespace PAY.Common.Model
{
    public class EmployeeBenefitModel
    {
        public System.Guid RecordId { get; set; }
        public string EmpID { get; set; }
        public Nullable<int> AccountId { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        public Nullable<bool> IsMandatory { get; set; }
        public Nullable<double> Amount { get; set; }
        public string PayPeriod { get; set; }
    }
}
