/*
 * Receives one row of the GetUserList function call on the context, combining user, role, profile
 * picture and period fields. EF fills each property from the result column with the same name, so
 * every property needs such a column.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class GetUserList_Result
    {
        public Nullable<long> Ctr { get; set; }
        public string Id { get; set; }
        public string Email { get; set; }
        public string UserName { get; set; }
        public string Designation { get; set; }
        public string Firstname { get; set; }
        public string Middlename { get; set; }
        public string Lastname { get; set; }
        public string RoleId { get; set; }
        public string Role { get; set; }
        public string EmpID { get; set; }
        public string ProfilePic { get; set; }
        public string PeriodId { get; set; }
        public string PeriodDesc { get; set; }
    }
}
