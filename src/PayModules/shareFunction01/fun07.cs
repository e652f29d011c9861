using System.Data;
using System.Linq;
using PayModules;

namespace shareFunction01
{
    /// <summary>
    /// Payee numbers, vouchers and outlay codes of payment lines.
    /// </summary>
    public static class fun07
    {
        /// <summary>
        /// The next free payee number (acpPayNo, tsbPayNoMapping) of an application in a pay
        /// year: one above the largest held by its payment headers (actPay), payment lines and
        /// prepayment lines; 1 when there is none.
        /// </summary>
        public static int getMaxacpPayNo(int ptsbYear, int ptsbApplyNo, int ptsbPayYear)
        {
            DataRow row = ModuleSql.Query(@"SELECT
(SELECT MAX(acpPayNo) FROM actPay WHERE acmYear = @tsbYear AND acmNo = @tsbApplyNo AND acpPayYear = @tsbPayYear) AS actPay,
(SELECT MAX(tsbPayNoMapping) FROM tsbPayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbPayYear = @tsbPayYear) AS tsbPayDtl,
(SELECT MAX(tsbPayNoMapping) FROM tsbPrePayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbPrePayYear = @tsbPayYear) AS tsbPrePayDtl",
                new { tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbPayYear = ptsbPayYear }).Rows[0];
            return row.ItemArray.Max(v => DBConver.ToInt(v)) + 1;
        }

        /// <summary>
        /// The voucher number (acvExchNo) the accounting side has given the line's actPayVisa
        /// row, or "" while it has none. pAcmNo1 is the decision item's acmNo1 (null or 0: the
        /// line's own decide sequence).
        /// </summary>
        public static string ckeckacvExchNo(int ptsbYear, int ptsbApplyNo, int ptsbPayYear, int ptsbPayNoMapping, int ptsbApplySeq, int ptsbDecideSeq, int? pAcmNo1)
        {
            DataTable table = ModuleSql.Query(@"SELECT acvExchNo FROM actPayVisa
WHERE acmYear = @acmYear AND acmNo = @acmNo AND acpPayYear = @acpPayYear AND acpPayNo = @acpPayNo AND acvNo = @acvNo AND acmNo2 = @acmNo2 AND acmNo1 = @acmNo1",
                new { acmYear = ptsbYear, acmNo = ptsbApplyNo, acpPayYear = ptsbPayYear, acpPayNo = ptsbPayNoMapping, acvNo = ptsbApplySeq, acmNo2 = ptsbDecideSeq, acmNo1 = pAcmNo1 == null || pAcmNo1 == 0 ? ptsbDecideSeq : pAcmNo1.Value });
            return table.Rows.Cast<DataRow>().Select(r => (r["acvExchNo"] as string ?? "").Trim()).FirstOrDefault(s => s != "") ?? "";
        }

        /// <summary>Removes the actPayVisa row with these ten key values.</summary>
        public static void Delete_acvPayvisa(int pacmYear, int pacmNo, int pacpPayYear, int pacpPayNo, int pacvNo, int pacmNo1, int pacvNo1, int pacmNo2, int pacvNo2, int pacvSubNo)
        {
            ModuleSql.Query(@"DELETE FROM actPayVisa WHERE acmYear = @acmYear AND acmNo = @acmNo AND acpPayYear = @acpPayYear AND acpPayNo = @acpPayNo AND acvNo = @acvNo
AND acmNo1 = @acmNo1 AND acvNo1 = @acvNo1 AND acmNo2 = @acmNo2 AND acvNo2 = @acvNo2 AND acvSubNo = @acvSubNo",
                new { acmYear = pacmYear, acmNo = pacmNo, acpPayYear = pacpPayYear, acpPayNo = pacpPayNo, acvNo = pacvNo, acmNo1 = pacmNo1, acvNo1 = pacvNo1, acmNo2 = pacmNo2, acvNo2 = pacvNo2, acvSubNo = pacvSubNo });
        }

        /// <summary>Writes the outlay code a payment line chose back to its decision item.</summary>
        public static void Update_OutlayCode(string ptsbOutlayCode, int ptsbYear, int ptsbApplyNo, int ptsbApplySeq, int ptsbDecideNo, int ptsbDecideSeq)
        {
            ModuleSql.Query(@"UPDATE tsbDecideDtl SET tsbOutlayCode = @tsbOutlayCode
WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideNo = @tsbDecideNo AND tsbDecideSeq = @tsbDecideSeq",
                new { tsbOutlayCode = ptsbOutlayCode, tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbApplySeq = ptsbApplySeq, tsbDecideNo = ptsbDecideNo, tsbDecideSeq = ptsbDecideSeq });
        }

        /// <summary>
        /// Update_OutlayCode for a database without triggers: the accounting copies hold no
        /// outlay code, so there is nothing more to copy.
        /// </summary>
        public static void Update_OutlayCode_NoTrigger(string ptsbOutlayCode, int ptsbYear, int ptsbApplyNo, int ptsbApplySeq, int ptsbDecideNo, int ptsbDecideSeq)
        {
            Update_OutlayCode(ptsbOutlayCode, ptsbYear, ptsbApplyNo, ptsbApplySeq, ptsbDecideNo, ptsbDecideSeq);
        }
    }
}
