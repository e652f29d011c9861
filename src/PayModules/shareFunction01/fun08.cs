using PayModules;

namespace shareFunction01
{
    /// <summary>
    /// The accounting copies of payment lines and offsets that the code keeps itself when the
    /// database has no triggers (UseTriggerCopy = 0). AP/APV: a line's payment header (actPay,
    /// one per payee number tsbPayNoMapping) and its voucher line (actPayVisa). AP1/APV1: the
    /// treasury voucher line (actPayVisa1) of an offset against a prepayment. The keys are the
    /// ones Pay.DAT's queries read them by.
    /// </summary>
    public static class fun08
    {
        /// <summary>
        /// Removes the line's actPayVisa row, and its actPay header once no voucher line is left
        /// under it. The decide number is not part of these keys.
        /// </summary>
        public static void Delete_AP_APV(int ptsbYear, int ptsbApplyNo, int ptsbApplySeq, int ptsbDecideNo, int ptsbDecideSeq, int ptsbPayYear, int? ptsbPayNoMapping)
        {
            ModuleSql.Query(@"DELETE FROM actPayVisa
WHERE acmYear = @acmYear AND acmNo = @acmNo AND acpPayYear = @acpPayYear AND acpPayNo = @acpPayNo AND acvNo = @acvNo AND acmNo2 = @acmNo2;
DELETE FROM actPay
WHERE acmYear = @acmYear AND acmNo = @acmNo AND acpPayYear = @acpPayYear AND acpPayNo = @acpPayNo
AND (SELECT COUNT(*) FROM actPayVisa V WHERE V.acmYear = actPay.acmYear AND V.acmNo = actPay.acmNo AND V.acmNo1 = actPay.acmNo1
     AND V.acpPayYear = actPay.acpPayYear AND V.acpPayNo = actPay.acpPayNo) = 0",
                new { acmYear = ptsbYear, acmNo = ptsbApplyNo, acpPayYear = ptsbPayYear, acpPayNo = ptsbPayNoMapping, acvNo = ptsbApplySeq, acmNo2 = ptsbDecideSeq });
        }

        /// <summary>
        /// Writes the line's actPay header, not passed, when its payee number has none yet, and
        /// its actPayVisa row with no adjustment. acmNo1 is the decision item's acmNo1, or its
        /// decide sequence when that is empty or 0; an item merged into another (acmNo1 not its
        /// own sequence) is told apart by its sequence in acvNo1 and acvSubNo, else these are 1.
        /// Nothing is written for a line without a payee number.
        /// </summary>
        public static void Add_AP_APV(tsbPayDtlDTO pData)
        {
            if (pData.tsbPayNoMapping == null) return;
            int? acmNo1 = AcmNo1(pData.tsbYear, pData.tsbApplyNo, pData.tsbApplySeq, pData.tsbDecideNo, pData.tsbDecideSeq);
            int visaAcmNo1 = acmNo1 == null || acmNo1 == 0 ? pData.tsbDecideSeq : acmNo1.Value;
            int subNo = visaAcmNo1 == pData.tsbDecideSeq ? 1 : pData.tsbDecideSeq;
            var header = new { acmYear = pData.tsbYear, acmNo = pData.tsbApplyNo, acmNo1 = visaAcmNo1, acpPayYear = pData.tsbPayYear, acpPayNo = pData.tsbPayNoMapping };
            if (DBConver.ToInt(ModuleSql.Scalar("SELECT COUNT(*) FROM actPay WHERE acmYear = @acmYear AND acmNo = @acmNo AND acmNo1 = @acmNo1 AND acpPayYear = @acpPayYear AND acpPayNo = @acpPayNo", header)) == 0)
                ModuleSql.Insert("actPay", new { header.acmYear, header.acmNo, header.acmNo1, header.acpPayYear, header.acpPayNo, acpPassFlag = "0", acpUnitPassFlag = "0" });
            ModuleSql.Insert("actPayVisa", new
            {
                header.acmYear, header.acmNo, header.acmNo1, header.acpPayYear, header.acpPayNo,
                acvNo = pData.tsbApplySeq, acvNo1 = subNo, acmNo2 = pData.tsbDecideSeq, acvNo2 = 1, acvSubNo = subNo, acvAdjustMoney = 0m
            });
        }

        /// <summary>
        /// Removes the actPayVisa1 row of an offset against a prepayment: the prepayment's
        /// application (ptsbApplyNoPre, or the offset's own when 0), its year and payee number, and
        /// the paying line's payee number.
        /// </summary>
        public static void Delete_AP1_APV1(int ptsbYear, int ptsbApplyNo, int ptsbApplyNoPre, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo, int ptsbApplySeq, int ptsbDecideSeq, int ptsbPrePayNo, int ptsbPrePayYear)
        {
            int applyNoPre = ptsbApplyNoPre == 0 ? ptsbApplyNo : ptsbApplyNoPre;
            ModuleSql.Query(@"DELETE FROM actPayVisa1
WHERE acmYear = @tsbYear AND acmNo = @tsbApplyNoPre AND acpPayYear = @tsbPrePayYear AND acvNo = @tsbApplySeq AND acmNo2 = @tsbDecideSeq AND acvSubNo1 = @acvSubNo1
AND acpPayNo = (SELECT TOP 1 tsbPayNoMapping FROM tsbPrePayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNoPre AND tsbDecideNo = @tsbDecideNo
    AND tsbPrePayYear = @tsbPrePayYear AND tsbPrePayNo = @tsbPrePayNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideSeq = @tsbDecideSeq)
AND acpPayNo1 = (SELECT TOP 1 tsbPayNoMapping FROM tsbPayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbDecideNo = @tsbDecideNo
    AND tsbPayYear = @tsbPayYear AND tsbPayNo = @tsbPayNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideSeq = @tsbDecideSeq)",
                new
                {
                    tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbApplyNoPre = applyNoPre, tsbDecideNo = ptsbDecideNo, tsbPayYear = ptsbPayYear, tsbPayNo = ptsbPayNo,
                    tsbApplySeq = ptsbApplySeq, tsbDecideSeq = ptsbDecideSeq, tsbPrePayNo = ptsbPrePayNo, tsbPrePayYear = ptsbPrePayYear,
                    acvSubNo1 = ptsbApplyNo == applyNoPre ? 1 : applyNoPre
                });
        }

        /// <summary>
        /// Writes the actPayVisa1 row of an offset against a prepayment (an estimate offset has
        /// none): keyed by the prepayment's application, year and payee number, with the paying
        /// line's payee number in acpPayNo1 and, for another application's prepayment, that
        /// application in acvSubNo1. Nothing is written while either payee number is missing.
        /// </summary>
        public static void Add_AP1_APV1(tsbPayOffsetDTO pData)
        {
            if (pData.tsbPrePayNo == 0) return;
            int applyNoPre = pData.tsbApplyNoPre == 0 ? pData.tsbApplyNo : pData.tsbApplyNoPre;
            var keys = new
            {
                pData.tsbYear, pData.tsbApplyNo, tsbApplyNoPre = applyNoPre, pData.tsbDecideNo, pData.tsbPayYear, pData.tsbPayNo,
                pData.tsbApplySeq, pData.tsbDecideSeq, pData.tsbPrePayNo, pData.tsbPrePayYear
            };
            object prePayNoMapping = ModuleSql.Scalar(@"SELECT tsbPayNoMapping FROM tsbPrePayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNoPre AND tsbDecideNo = @tsbDecideNo
AND tsbPrePayYear = @tsbPrePayYear AND tsbPrePayNo = @tsbPrePayNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideSeq = @tsbDecideSeq", keys);
            object payNoMapping = ModuleSql.Scalar(@"SELECT tsbPayNoMapping FROM tsbPayDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbDecideNo = @tsbDecideNo
AND tsbPayYear = @tsbPayYear AND tsbPayNo = @tsbPayNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideSeq = @tsbDecideSeq", keys);
            if (prePayNoMapping == null || payNoMapping == null) return;
            int decideNoPre = pData.tsbDecideNoPre == 0 ? pData.tsbDecideNo : pData.tsbDecideNoPre;
            int applySeqPre = pData.tsbApplySeqPre == 0 ? pData.tsbApplySeq : pData.tsbApplySeqPre;
            int decideSeqPre = pData.tsbDecideSeqPre == 0 ? pData.tsbDecideSeq : pData.tsbDecideSeqPre;
            int acmNo1 = AcmNo1(pData.tsbYear, applyNoPre, applySeqPre, decideNoPre, decideSeqPre) ?? decideSeqPre;
            int subNo = acmNo1 == decideSeqPre ? 1 : decideSeqPre;
            ModuleSql.Insert("actPayVisa1", new
            {
                acmYear = pData.tsbYear, acmNo = applyNoPre, acmNo1, acpPayYear = pData.tsbPrePayYear, acpPayNo = DBConver.ToInt(prePayNoMapping),
                acvNo = pData.tsbApplySeq, acvNo1 = subNo, acmNo2 = pData.tsbDecideSeq, acvNo2 = 1, acvSubNo = subNo,
                acpPayNo1 = DBConver.ToInt(payNoMapping), acvSubNo1 = pData.tsbApplyNo == applyNoPre ? 1 : applyNoPre
            });
        }

        /// <summary>The decision item's acmNo1 (the item its voucher is merged into), or null.</summary>
        internal static int? AcmNo1(int pYear, int pApplyNo, int pApplySeq, int pDecideNo, int pDecideSeq)
        {
            object value = ModuleSql.Scalar("SELECT acmNo1 FROM tsbDecideDtl WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbApplySeq = @tsbApplySeq AND tsbDecideNo = @tsbDecideNo AND tsbDecideSeq = @tsbDecideSeq",
                new { tsbYear = pYear, tsbApplyNo = pApplyNo, tsbApplySeq = pApplySeq, tsbDecideNo = pDecideNo, tsbDecideSeq = pDecideSeq });
            return value == null ? (int?)null : DBConver.ToInt(value);
        }
    }
}
