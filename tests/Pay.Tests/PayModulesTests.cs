/*
 * Exercises the shared modules fun03, fun05, fun07 and fun08 together with the table-level Biz and
 * Service classes that saving a payment uses. The checks cover choosing the next payment and
 * accounting numbers, finding returns that block deleting lines, and the consistency messages
 * given before a save. They also cover the accounting copies kept in actPay, actPayVisa and
 * actPayVisa1. Rows are seeded through TsbPayData and read back with Scalar and Count. Each copy
 * test first adds copies for lines or offsets, then removes them directly, then adds them again
 * and removes them together with the lines or offsets they belong to.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Pay.Biz;
using shareFunction01;
using Xunit;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// Rules of the modules the payment pages call (PayModules), run on the stand-in. Year 210
    /// is theirs; each test has application numbers of its own.
    /// </summary>
    [Collection("site")]
    public class PayModulesTests
    {
        /// <summary>
        /// Builds the SQL by concatenating the table and condition exactly as given, so callers
        /// pass a complete literal condition and an empty parameter object.
        /// </summary>
        static int Count(string table, string where) { return Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + table + " WHERE " + where, new { })); }

        [Fact]
        public void NextPayNumberAndPayeeNumberFollowTheLargestInUse()
        {
            // With no payments the next number is 1. After payments 1 and 3 on decision 1 and
            // payment 5 on decision 2, it is 4: the largest on decision 1 plus one, with decision
            // 2 ignored. Another pay year starts again at 1.
            var biz = new tsbPayT.Biz.tsbPayTBase01();
            Assert.Equal(1, biz.getMaxPayNo(210, 1, 1, 210));
            Payment(210, 1, 1, 1);
            Payment(210, 1, 1, 3);
            Payment(210, 1, 2, 5);
            Assert.Equal(4, biz.getMaxPayNo(210, 1, 1, 210));
            Assert.Equal(1, biz.getMaxPayNo(210, 1, 1, 211));
            // ChekMaxPayNo is true for 3, the largest number in use, and false for 2, which was
            // never used.
            Assert.True(biz.ChekMaxPayNo(210, 1, 1, 210, 3));
            Assert.False(biz.ChekMaxPayNo(210, 1, 1, 210, 2));

            // The next accounting number is the largest among line mappings (2), prepayment
            // numbers (4) and actPay rows (7), plus one: first 1, then 5, then 8.
            Assert.Equal(1, fun07.getMaxacpPayNo(210, 1, 210));
            PayDtl(210, 1, 1, 1, 1, 100m, 2);
            PrePay(210, 1, 1, "1", 100m, 4);
            Assert.Equal(5, fun07.getMaxacpPayNo(210, 1, 210));
            Insert("actPay", new { acmYear = 210, acmNo = 1, acmNo1 = 1, acpPayYear = 210, acpPayNo = 7 });
            Assert.Equal(8, fun07.getMaxacpPayNo(210, 1, 210));
        }

        [Fact]
        public void ReturnsAgainstThePaymentBlockDeletingItsLines()
        {
            Insert("tsbReceipt", new { tsbYear = 210, tsbApplyNo = 3, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 2, tsbPrePayYear = 210, tsbPrePayNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbReceiveSeq = 1, tsbReceiveMoney = 10m });
            Insert("tsbReceipt", new { tsbYear = 210, tsbApplyNo = 3, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 2, tsbPrePayYear = 210, tsbPrePayNo = 1, tsbPayYear = 0, tsbPayNo = 0, tsbReceiveSeq = 1, tsbReceiveMoney = 10m });
            // True only for the keys carried by the return tied to payment 1; changing the last
            // key to 2, or the decision line to 1, finds nothing.
            Assert.True(fun03.ChekhaveReceipt_ForPrePay(210, 3, 1, 1, 2, 210, 1));
            Assert.False(fun03.ChekhaveReceipt_ForPrePay(210, 3, 1, 1, 2, 210, 2));
            Assert.False(fun03.ChekhaveReceipt_ForPrePay(210, 3, 1, 1, 1, 210, 1));
        }

        [Fact]
        public void SaveChecksFindPaymentsOutOfStepWithLinesOffsetsApprovalsAndPrepayments()
        {
            Case(210, 7, "T2100007", null, "1", 1000m, 500m);
            Insert("tsbPay", new { tsbYear = 210, tsbApplyNo = 7, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbMoney = 800m });
            Insert("tsbPayDtl", new { tsbYear = 210, tsbApplyNo = 7, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbMoney = 600m, tsbPreMoney = 100m });
            Insert("tsbPayDtl", new { tsbYear = 210, tsbApplyNo = 7, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = 2, tsbDecideSeq = 2, tsbMoney = 200m });
            Insert("tsbPayOffset", new { tsbYear = 210, tsbApplyNo = 7, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 210, tsbPrePayNo = 1, tsbPreMoney = 100m });
            Assert.Equal("", fun05.ChekALL(210, 7));

            Scalar("UPDATE tsbPay SET tsbMoney = 900 WHERE tsbYear = 210 AND tsbApplyNo = 7", new { });
            Scalar("UPDATE tsbPayOffset SET tsbPreMoney = 50 WHERE tsbYear = 210 AND tsbApplyNo = 7", new { });
            Scalar("UPDATE tsbDecideDtl SET tsbMoney = 150 WHERE tsbYear = 210 AND tsbApplyNo = 7 AND tsbDecideSeq = 2", new { });
            var faults = fun05.ChekALL(210, 7).Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal(3, faults.Length);
            Assert.Contains("900", faults[0]);
            Assert.Contains("項次1", faults[1]);
            Assert.Contains("核定項次2", faults[2]);

            PrePay(210, 7, 1, "1", 300m);
            Assert.Contains("250", fun05.CheckTsbFinalKind(210, 7, 1, 1, 1));
            Insert("tsbReceipt", new { tsbYear = 210, tsbApplyNo = 7, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbPrePayYear = 210, tsbPrePayNo = 1, tsbPayYear = 0, tsbPayNo = 0, tsbReceiveSeq = 1, tsbReceiveMoney = 250m });
            Assert.Equal("", fun05.CheckTsbFinalKind(210, 7, 1, 1, 1));
            Assert.Contains("超過核定金額", fun05.CheckTsbFinalKind(210, 7, 1, 2, 2));
        }

        [Fact]
        public void LineCopiesAreKeyedAsTheAdjustmentAndVoucherChecksReadThemAndGoWithTheLines()
        {
            Case(210, 4, "T2100004", null, "1", 1000m, 500m);
            Scalar("UPDATE tsbDecideDtl SET acmNo1 = 1 WHERE tsbYear = 210 AND tsbApplyNo = 4 AND tsbDecideSeq = 2", new { });
            Payment(210, 4, 1, 1);
            PayDtl(210, 4, 1, 1, 1, 600m, 3);
            PayDtl(210, 4, 1, 1, 2, 200m, 3);
            // Both lines carry mapping 3, which appears as acpPayNo in the copies.
            foreach (int seq in new[] { 1, 2 })
                fun08.Add_AP_APV(new shareFunction01.tsbPayDtlDTO { tsbYear = 210, tsbApplyNo = 4, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = seq, tsbDecideSeq = seq, tsbPayNoMapping = 3 });
            Assert.Equal(1, Count("actPay", "acmYear = 210 AND acmNo = 4 AND acmNo1 = 1 AND acpPayYear = 210 AND acpPayNo = 3"));
            Assert.Equal(1, Count("actPayVisa", "acmYear = 210 AND acmNo = 4 AND acmNo1 = 1 AND acvNo1 = 2 AND acmNo2 = 2 AND acvSubNo = 2"));

            // Adjust money is written line by line; the 700 total matches the decided 1500 less
            // the paid 800.
            new PayBase01().UpdateActPayVisaAdjustMoney(210, 4, 1, 1, 1, 1, 210, 3, "1", true);
            new PayBase01().UpdateActPayVisaAdjustMoney(210, 4, 1, 2, 2, 1, 210, 3, "1", true);
            Assert.Equal(700m, Convert.ToDecimal(Scalar("SELECT SUM(acvAdjustMoney) FROM actPayVisa WHERE acmYear = 210 AND acmNo = 4", new { })));

            Assert.Equal("", fun07.ckeckacvExchNo(210, 4, 210, 3, 2, 2, 1));
            Scalar("UPDATE actPayVisa SET acvExchNo = 'V-7' WHERE acmYear = 210 AND acmNo = 4 AND acmNo2 = 2", new { });
            Assert.Equal("V-7", fun07.ckeckacvExchNo(210, 4, 210, 3, 2, 2, 1));
            Assert.Equal("", fun07.ckeckacvExchNo(210, 4, 210, 3, 1, 1, null));

            fun07.Delete_acvPayvisa(210, 4, 210, 3, 1, 1, 1, 1, 1, 1);
            Assert.Equal(1, Count("actPayVisa", "acmYear = 210 AND acmNo = 4"));
            fun08.Delete_AP_APV(210, 4, 2, 1, 2, 210, 3);
            Assert.Equal(0, Count("actPay", "acmYear = 210 AND acmNo = 4"));

            fun08.Add_AP_APV(new shareFunction01.tsbPayDtlDTO { tsbYear = 210, tsbApplyNo = 4, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbPayNoMapping = 3 });
            new tsbPayDtlT.Biz.tsbPayDtlTBase01().Del_tsbPayDtl_NoTrigger(210, 4, 1, 210, 1);
            Assert.Equal(0, Count("tsbPayDtl", "tsbYear = 210 AND tsbApplyNo = 4") + Count("actPayVisa", "acmYear = 210 AND acmNo = 4") + Count("actPay", "acmYear = 210 AND acmNo = 4"));
        }

        [Fact]
        public void OffsetCopyIsKeyedAsTheVoucherListReadsItAndGoesWithTheOffsets()
        {
            Case(210, 5, "T2100005", null, "1", 1000m);
            // Prepayment number 2 and line mapping 3 become the keys of the actPayVisa1 copy.
            PrePay(210, 5, 1, "1", 400m, 2);
            Payment(210, 5, 1, 1);
            PayDtl(210, 5, 1, 1, 1, 300m, 3);
            var offset = new shareFunction01.tsbPayOffsetDTO
            {
                tsbYear = 210, tsbApplyNo = 5, tsbDecideNo = 1, tsbPayYear = 210, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1,
                tsbPrePayYear = 210, tsbPrePayNo = 1, tsbPreMoney = 300m, tsbApplyNoPre = 5, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1
            };
            // The offset is saved first and then copied into actPayVisa1; the exchange number set
            // on that copy is what the voucher list shows as CtsbExchNo1.
            new tsbPayOffsetT.Service.tsbPayOffsetService().NewData(new List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO> { offset });
            fun08.Add_AP1_APV1(offset);
            Scalar("UPDATE actPayVisa1 SET acvExchNo = 'R-9' WHERE acmYear = 210 AND acmNo = 5", new { });
            DataTable list = new Pay.DAT.PayExchNo().getData_selectPrePay01DTO_ExchNo(210, 5, 1, 210, 1);
            Assert.Equal("R-9", list.Rows.Cast<DataRow>().Single()["CtsbExchNo1"]);

            // Deleting by the offset's keys removes the copy; a fresh copy is then removed along
            // with the offsets by the no-trigger delete.
            fun08.Delete_AP1_APV1(210, 5, 5, 1, 210, 1, 1, 1, 1, 210);
            Assert.Equal(0, Count("actPayVisa1", "acmYear = 210 AND acmNo = 5"));
            fun08.Add_AP1_APV1(offset);
            new tsbPayOffsetT.Biz.tsbPayOffsetTBase01().Del_tsbPayOffsetDtl_NoTrigger(210, 5, 1, 210, 1);
            Assert.Equal(0, Count("actPayVisa1", "acmYear = 210 AND acmNo = 5") + Count("tsbPayOffset", "tsbYear = 210 AND tsbApplyNo = 5"));
        }
    }
}
