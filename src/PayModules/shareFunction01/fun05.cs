using System;
using System.Data;
using System.Linq;
using PayModules;

namespace shareFunction01
{
    /// <summary>
    /// Consistency checks run before a payment save commits. Each returns "" when all holds,
    /// else one message line per fault.
    /// </summary>
    public static class fun05
    {
        /// <summary>
        /// Checks the application's four tables against each other: each payment (tsbPay) holds
        /// the total of its lines (tsbPayDtl); each line's prepayment and estimate offsets equal
        /// the totals of its tsbPayOffset rows; and no decision item (tsbDecideDtl) is paid above
        /// its approved money, counting every payment.
        /// </summary>
        public static string ChekALL(int ptsbYear, int ptsbApplyNo)
        {
            var args = new { tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo };
            const string where = " WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo";
            var pays = ModuleSql.Query("SELECT tsbDecideNo, tsbPayYear, tsbPayNo, tsbMoney FROM tsbPay" + where, args).Rows.Cast<DataRow>();
            var lines = ModuleSql.Query("SELECT tsbDecideNo, tsbPayYear, tsbPayNo, tsbApplySeq, tsbDecideSeq, tsbMoney, tsbPreMoney, tsbEstimateMoney FROM tsbPayDtl" + where, args).Rows.Cast<DataRow>().ToList();
            var offsets = ModuleSql.Query("SELECT tsbDecideNo, tsbPayYear, tsbPayNo, tsbApplySeq, tsbDecideSeq, tsbPreMoney, tsbEstimateMoney FROM tsbPayOffset" + where, args).Rows.Cast<DataRow>().ToList();
            var items = ModuleSql.Query("SELECT tsbDecideNo, tsbApplySeq, tsbDecideSeq, tsbMoney FROM tsbDecideDtl" + where, args).Rows.Cast<DataRow>();
            Func<DataRow, string> pay = r => r["tsbDecideNo"] + "_" + r["tsbPayYear"] + "_" + r["tsbPayNo"];
            Func<DataRow, string> item = r => r["tsbDecideNo"] + "_" + r["tsbApplySeq"] + "_" + r["tsbDecideSeq"];
            string msg = "";
            foreach (DataRow p in pays)
            {
                decimal sum = lines.Where(l => pay(l) == pay(p)).Sum(l => DBConver.ToDecimal(l["tsbMoney"]));
                if (sum != DBConver.ToDecimal(p["tsbMoney"]))
                    msg += "核銷" + p["tsbPayYear"] + "-" + p["tsbPayNo"] + "：核銷金額" + DBConver.ToDecimal(p["tsbMoney"]).ToString("N0") + "與明細合計" + sum.ToString("N0") + "不符" + Environment.NewLine;
            }
            foreach (DataRow l in lines)
            {
                var own = offsets.Where(o => pay(o) == pay(l) && item(o) == item(l)).ToList();
                if (own.Sum(o => DBConver.ToDecimal(o["tsbPreMoney"])) != DBConver.ToDecimal(l["tsbPreMoney"])
                    || own.Sum(o => DBConver.ToDecimal(o["tsbEstimateMoney"])) != DBConver.ToDecimal(l["tsbEstimateMoney"]))
                    msg += "核銷" + l["tsbPayYear"] + "-" + l["tsbPayNo"] + "項次" + l["tsbDecideSeq"] + "：沖抵金額與沖抵明細不符" + Environment.NewLine;
            }
            foreach (DataRow i in items)
            {
                decimal paid = lines.Where(l => item(l) == item(i)).Sum(l => DBConver.ToDecimal(l["tsbMoney"]));
                if (paid > DBConver.ToDecimal(i["tsbMoney"]))
                    msg += "核定項次" + i["tsbDecideSeq"] + "：核銷合計" + paid.ToString("N0") + "超過核定金額" + DBConver.ToDecimal(i["tsbMoney"]).ToString("N0") + Environment.NewLine;
            }
            return msg;
        }

        /// <summary>
        /// Checks a line that settles (結清) its decision item: every prepayment of the item must
        /// be offset or returned, and the item's payments may not exceed its approved money.
        /// </summary>
        public static string CheckTsbFinalKind(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbApplySeq, int ptsbDecideSeq)
        {
            DataRow totals = new Pay.DAT.Pay04().CheckTsbFinalKindData(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbApplySeq, ptsbDecideSeq).Rows[0];
            decimal prePay = DBConver.ToDecimal(totals["TotalPrePayMoney"]);
            decimal cleared = DBConver.ToDecimal(totals["TotalPayOffsetMoney"]) + DBConver.ToDecimal(totals["TotaltsbReceiveMoney"]);
            decimal decided = DBConver.ToDecimal(totals["TotaltsbDecideDtlMoney"]);
            decimal paid = DBConver.ToDecimal(totals["TotaltsbpayDtlMoney"]);
            string msg = "";
            if (prePay > cleared)
                msg += "項次" + ptsbDecideSeq + "結清：預撥款尚有" + (prePay - cleared).ToString("N0") + "元未沖抵或繳回" + Environment.NewLine;
            if (paid > decided)
                msg += "項次" + ptsbDecideSeq + "結清：核銷合計" + paid.ToString("N0") + "超過核定金額" + decided.ToString("N0") + Environment.NewLine;
            return msg;
        }
    }
}
