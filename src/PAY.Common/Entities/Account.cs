/*
 * Holds an account record with a string id, name parts, contact details, creation data and an
 * active flag. IsActive is Nullable<bool>, so besides true and false it can be null, and
 * DateCreated may be absent.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class Account
    {
        public string AccountId { get; set; }
        public string AccountName { get; set; }
        public string LastName { get; set; }
        public string MiddleName { get; set; }
        public string FirstName { get; set; }
        public string NickName { get; set; }
        public string Address { get; set; }
        public string ContactNo { get; set; }
        public string Email { get; set; }
        public Nullable<System.DateTime> DateCreated { get; set; }
        public string CreatedBy { get; set; }
        public Nullable<bool> IsActive { get; set; }
        public int Ctr { get; set; }
    }
}
