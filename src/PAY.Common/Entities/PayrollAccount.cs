/*
 * Holds a payroll account with a Guid Id, a numeric AccountId, descriptive text, and flags marking
 * it as a total or a benefit.
 */
using System;

namespace PAY.Common.Entities
{
    public partial class PayrollAccount
    {
        public System.Guid Id { get; set; }
        public Nullable<int> AccountId { get; set; }
        public string AccountName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// AcctFrom and AcctTo are nullable ints of the same type as AccountId, and they sit beside
        /// the Inclusion string.
        /// </summary>
        public Nullable<int> AcctFrom { get; set; }
        public Nullable<int> AcctTo { get; set; }
        public string Inclusion { get; set; }
        public Nullable<bool> IsTotal { get; set; }
        public Nullable<bool> IsBenefit { get; set; }
    }
}
