/*
 * Payroll account contract: all accounts, benefit accounts, accounts under a group id, and
 * separate insert and update calls that return bool.
 */
using PAY.Common.Entities;
using System;
using System.Collections.Generic;

namespace PAY.Common.Contracts
{
    public interface IPayrollAccountRepository : IRepository<PayrollAccount>, IDisposable
    {
        List<PayrollAccount> GetPayrollAccountsList();
        List<PayrollAccount> GetBenefitAccountList();
        /// <summary>
        /// Takes the id as a string, whereas PayrollAccount.AccountId is a nullable int.
        /// </summary>
        List<PayrollAccount> GetPayrollAccountsListByGroupId(string accountId);
        bool InsertNewPayrollAccount(PayrollAccount payAccount);
        bool UpdatePayrollAccount(PayrollAccount payAccount);
    }
}
