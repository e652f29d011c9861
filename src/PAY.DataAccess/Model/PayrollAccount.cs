/*
 * Holds one payroll account definition: numeric AccountId and name, an AcctFrom to AcctTo range,
 * inclusion text, and flags marking total, benefit and computed accounts.
 */
using System;

namespace PAY.DataAccess.Model
{
    public partial class PayrollAccount
    {
        public System.Guid Id { get; set; }
        public Nullable<int> AccountId { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        public Nullable<int> AcctFrom { get; set; }
        public Nullable<int> AcctTo { get; set; }
        public string Inclusion { get; set; }
        public Nullable<bool> IsTotal { get; set; }
        public Nullable<bool> IsBenefit { get; set; }
        public Nullable<bool> IsComputed { get; set; }
    }
}
