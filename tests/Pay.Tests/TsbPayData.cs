/*
 * Writes rows into the run's database for rule tests. Each builder fills an anonymous object whose
 * property names are the column names, and Insert turns it into a parameterized INSERT that Scalar
 * runs. The builders share keys (year and application number, then decision and payment numbers),
 * so the rows of one case line up with the values a test passes.
 */
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;

namespace Pay.Tests
{
    /// <summary>
    /// Rows that a tsbPay rule test writes into the run's database, with parameters, and reads
    /// back. Each test keeps to keys of its own.
    /// </summary>
    static class TsbPayData
    {
        /// <summary>
        /// Comes from App.config's tsbPayConnection entry, which SiteFixture rewrites to this run's
        /// port before any test reads it.
        /// </summary>
        static string ConnectionString { get { return ConfigurationManager.ConnectionStrings["tsbPayConnection"].ConnectionString; } }

        public static void Insert(string table, object row)
        {
            // The column list and the parameter list come from the same property array in the same
            // order. For example, new { tsbYear = 202, tsbApplyNo = 1 } for tsbApply gives INSERT
            // INTO tsbApply (tsbYear, tsbApplyNo) VALUES (@tsbYear, @tsbApplyNo).
            var props = row.GetType().GetProperties();
            Scalar("INSERT INTO " + table + " (" + string.Join(", ", props.Select(p => p.Name)) + ") VALUES (" + string.Join(", ", props.Select(p => "@" + p.Name)) + ")", row);
        }

        /// <summary>Runs the SQL with the properties of args as its parameters.</summary>
        public static object Scalar(string sql, object args)
        {
            using (var conn = new SqlConnection(ConnectionString))
            using (var cmd = new SqlCommand(sql, conn))
            {
                // A null property, such as an omitted memo or payee name, is sent as DBNull.Value,
                // so the column gets SQL NULL.
                foreach (var p in args.GetType().GetProperties()) cmd.Parameters.AddWithValue("@" + p.Name, p.GetValue(args, null) ?? DBNull.Value);
                conn.Open();
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>An approved case with one approved decision and its detail lines (seq n, money).</summary>
        public static void Case(int year, int applyNo, string wordNum, string lastWordNum = null, string passFlag = "1", params decimal[] details)
        {
            // The application carries passFlag, but its decision is always approved. Because
            // details follows two optional parameters, a caller giving amounts must also pass
            // lastWordNum and passFlag.
            Insert("tsbApply", new { tsbYear = year, tsbApplyNo = applyNo, tsbApplyWordNum = wordNum, tsbLastApplyWordNum = lastWordNum, tsbKindNum = "Case", tsbPlanCode = "0201", tsbTrustSubsidyName = "Case " + wordNum, tsbPassFlag = passFlag });
            Decide(year, applyNo, 1, "1", details);
        }

        public static void Decide(int year, int applyNo, int decideNo, string passFlag, params decimal[] details)
        {
            // The decision's money is the sum of its lines: 100 and 200 give 300. With no amounts
            // it is 0, and no detail rows follow.
            Insert("tsbDecide", new { tsbYear = year, tsbApplyNo = applyNo, tsbDecideNo = decideNo, tsbMoney = details.Sum(), tsbPassFlag = passFlag });
            for (int seq = 1; seq <= details.Length; seq++)
                Insert("tsbDecideDtl", new { tsbYear = year, tsbApplyNo = applyNo, tsbApplySeq = seq, tsbDecideNo = decideNo, tsbDecideSeq = seq, tsbPayeeName = "Payee " + seq, tsbMoney = details[seq - 1] });
        }

        public static void Payment(int year, int applyNo, int decideNo, int payNo, string memo = null)
        {
            // The payment year is the case year, and each payment starts with pass flag 0.
            Insert("tsbPay", new { tsbYear = year, tsbApplyNo = applyNo, tsbDecideNo = decideNo, tsbPayYear = year, tsbPayNo = payNo, tsbMemo = memo, tsbPassFlag = "0" });
        }

        public static void PayDtl(int year, int applyNo, int decideNo, int payNo, int seq, decimal money, int? payNoMapping = null, string payeeName = null)
        {
            // The same seq fills both sequence columns, and the fee repeats the money.
            Insert("tsbPayDtl", new { tsbYear = year, tsbApplyNo = applyNo, tsbDecideNo = decideNo, tsbPayYear = year, tsbPayNo = payNo, tsbApplySeq = seq, tsbDecideSeq = seq, tsbMoney = money, tsbFee = money, tsbPayeeName = payeeName, tsbPayNoMapping = payNoMapping });
        }

        public static void PrePay(int year, int applyNo, int prePayNo, string passFlag, decimal money, int? payNoMapping = null)
        {
            // Always on decision 1, with one detail line at sequence 1 carrying the header's
            // money.
            Insert("tsbPrePay", new { tsbYear = year, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPrePayYear = year, tsbPrePayNo = prePayNo, tsbMoney = money, tsbPassFlag = passFlag });
            Insert("tsbPrePayDtl", new { tsbYear = year, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPrePayYear = year, tsbPrePayNo = prePayNo, tsbApplySeq = 1, tsbDecideSeq = 1, tsbMoney = money, tsbPayNoMapping = payNoMapping });
        }

        public static void Transfer(int year, int newApplyNo, string newWordNum, int oldApplyNo, string oldWordNum)
        {
            // Both sides are in the same year, each at sequence 1 of decision 1.
            Insert("tsbTransfer", new { tsbNewYear = year, tsbNewApplyNo = newApplyNo, tsbNewApplySeq = 1, tsbNewDecideNo = 1, tsbNewDecideSeq = 1, tsbNewApplyWordNum = newWordNum, tsbOldYear = year, tsbOldApplyNo = oldApplyNo, tsbOldApplySeq = 1, tsbOldDecideNo = 1, tsbOldDecideSeq = 1, tsbOldApplyWordNum = oldWordNum });
        }
    }
}
