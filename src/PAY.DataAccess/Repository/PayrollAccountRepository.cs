/*
 * Reads payroll accounts through the base class's Context and maps them to shared entities with
 * AutoMapper. It returns all accounts, the accounts flagged both as benefit and as computed sorted
 * by name, or the accounts that fall inside a group account's range.
 */
using PAY.Common.Contracts;
using PAY.Common.Entities;
using PAY.DataAccess.Repository.Base;
using System;
using AutoMapper;

using System.Data.SqlClient;
using System.Data;
using System.Linq;

namespace PAY.DataAccess.Repository
{
    public class PayrollAccountRepository : CrudRepository<PayrollAccount, Model.PayrollAccount>, IPayrollAccountRepository
    {
        public PayrollAccountRepository(string connectionString)
            : base(connectionString)
        {
        }

        public override PayrollAccount ConvertToEntity(Model.PayrollAccount model)
        {
            return Mapper.Map<PayrollAccount>(model);
        }

        public override Model.PayrollAccount ConvertToModel(PayrollAccount entity)
        {
            return Mapper.Map<Model.PayrollAccount>(entity);
        }

        public System.Collections.Generic.List<PayrollAccount> GetBenefitAccountList()
        {
            return (from a in Context.PayrollAccounts
                    where a.IsBenefit == true && a.IsComputed == true
                    select a).ToList()
                    .Select(a => { return ConvertToEntity(a); })
                    .OrderBy(a => a.AccountName).ToList();
        }
        public System.Collections.Generic.List<PayrollAccount> GetPayrollAccountsList()
        {
            // No filter and no ordering: every account row is loaded, then mapped.
            return Context.PayrollAccounts.ToList().Select(a => { return ConvertToEntity(a); }).ToList();
        }

        public System.Collections.Generic.List<PayrollAccount> GetPayrollAccountsListByGroupId(string accountId)
        {
            // Converted before the query, since LINQ to Entities cannot translate Convert.ToInt32.
            int id = Convert.ToInt32(accountId);
            // A non-numeric accountId makes Convert.ToInt32 throw FormatException before any query
            // runs, and a null string converts to 0.
            PAY.DataAccess.Model.PayrollAccount acct = Context.PayrollAccounts.Where(a => a.AccountId == id).FirstOrDefault();
            // The group row's AcctFrom and AcctTo bound the range inclusively. A group with 100
            // and 199 returns accounts 100 through 199, which includes the group row itself if its
            // own id lies in that span.
            return Context.PayrollAccounts.Where(a => a.AccountId >= acct.AcctFrom && a.AccountId <= acct.AcctTo).ToList().Select(a => { return ConvertToEntity(a); }).ToList();
        }

        public bool InsertNewPayrollAccount(PayrollAccount payAccount)
        {
            return false;
        }

        public bool UpdatePayrollAccount(PayrollAccount payAccount)
        {
            return false;
        }
    }
}
