// Stands in for the budget system's checks: that system and its budgets are not part of this
// program, and the checks are switched off in Web.config (CheckOverBudget = 0,
// CheckOverBudgetMonth = 0).
namespace DB.LSBAct.DAT
{
    public static class CheckBudget
    {
        /// <summary>
        /// The message for spending over the year's budget of a budget line, "" when within it.
        /// The stand-in holds no budgets and so reports none as exceeded.
        /// </summary>
        public static string FrieActCheckOverVisaBudget(string pConnection, string pTransaction, int pNo, int pMonth, int pYear, string pUnitNo, string pPlanCode, int pOutlayYear,
            string pOutlayCode, string pBizCode, string pBgtSourceCode, string pAccKind, string pBgtDepCode, string pUserNo, int pMoney, bool pWithPassed, bool pWithUnpassed)
        {
            return "";
        }

        /// <summary>
        /// The message for spending over a budget line's budget up to pMonth, "" when within it.
        /// The stand-in holds no budgets and so reports none as exceeded.
        /// </summary>
        public static string FrieActCheckOverPayBudget(string pConnection, string pTransaction, int pNo, int pMonth, int pYear, string pUnitNo, string pPlanCode, int pOutlayYear,
            string pOutlayCode, string pBizCode, string pBgtSourceCode, string pAccKind, string pBgtDepCode, string pUserNo, int pMoney, bool pWithPassed, bool pWithUnpassed)
        {
            return "";
        }
    }
}
