/*
 * Holds one user account row as a plain property bag. It keeps sign-in data (password hash,
 * security stamp, lockout and failed-attempt counters, two-factor flag) beside name, designation,
 * employee id and period fields, and the context exposes it through AspNetUsers.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class AspNetUser
    {
        public string Id { get; set; }
        public string Email { get; set; }
        public bool EmailConfirmed { get; set; }
        public string PasswordHash { get; set; }
        public string SecurityStamp { get; set; }
        public string PhoneNumber { get; set; }
        public bool PhoneNumberConfirmed { get; set; }
        public bool TwoFactorEnabled { get; set; }
        public Nullable<System.DateTime> LockoutEndDateUtc { get; set; }
        public bool LockoutEnabled { get; set; }
        public int AccessFailedCount { get; set; }
        public string UserName { get; set; }
        public string Designation { get; set; }
        public string Lastname { get; set; }
        public string Middlename { get; set; }
        public string Firstname { get; set; }
        /// <summary>
        /// Plain text named like EmpID on the other records; this class declares no link to them.
        /// </summary>
        public string EmpID { get; set; }
        public string PeriodId { get; set; }
        public string PeriodDesc { get; set; }
    }
}
