/*
 * Seeds cases, decisions, payments, payment lines, prepayments, offsets, receipts and estimates
 * through the TsbPayData helpers and raw Insert calls. It then checks what PayBase01's list
 * queries return: how many rows, which payment or application each row belongs to, and which
 * amount lands in which column. Passing 0 where a payment number or decision line is expected
 * widens a query to all of them. Decisions, prepayments and refunds flagged "0" drop out of the
 * lists. The carry-over variants also reach the other applications that Transfer rows link into
 * one chain.
 */
using System;
using System.Data;
using System.Linq;
using Pay.Biz;
using Xunit;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// Rules of the tsbPay business layer that the payment pages rest on, run on the stand-in.
    /// Year 201 is theirs; each test has application numbers of its own.
    /// </summary>
    [Collection("site")]
    public class PayBase01Tests
    {
        /// <summary>
        /// xUnit creates a new instance of the class for each test, so every test works with its
        /// own PayBase01.
        /// </summary>
        readonly PayBase01 biz = new PayBase01();

        /// <summary>
        /// Reads a money column as 0 when the query leaves it DBNull, so an empty column compares
        /// as zero instead of failing in Convert.ToDecimal.
        /// </summary>
        static decimal Money(object value) { return value is DBNull ? 0 : Convert.ToDecimal(value); }

        [Fact]
        public void ModifyDataListsApprovedDecisionDetailsWithThePaymentAndItsOffsets()
        {
            Case(201, 1, "T2010001", null, "1", 1000m, 500m);
            // A second decision, seeded with "0" where Case passes "1"; the query for decision 2
            // expects no rows.
            Decide(201, 1, 2, "0", 700m);
            Payment(201, 1, 1, 1);
            Payment(201, 1, 1, 2);
            PayDtl(201, 1, 1, 1, 1, 300m, 7);
            PayDtl(201, 1, 1, 2, 2, 200m);
            PrePay(201, 1, 1, "1", 400m, 5);
            Insert("tsbPayOffset", new { tsbYear = 201, tsbApplyNo = 1, tsbDecideNo = 1, tsbPayYear = 201, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPreMoney = 100m });

            var one = biz.getData_PayModify01DTO(201, 1, 1, 1);
            Assert.Equal(2, one.Rows.Count);
            Assert.All(one.Rows.Cast<DataRow>(), r => Assert.Equal(1, Convert.ToInt32(r["CtsbPayNo"])));
            Assert.Equal(4, biz.getData_PayModify01DTO(201, 1, 1, 0).Rows.Count);
            Assert.Equal(0, biz.getData_PayModify01DTO(201, 1, 2, 0).Rows.Count);

            // Only the line that payment 1 actually pays is listed: B is its paid 300, C the
            // decided 1000, and D the 100 offset against prepayment 1.
            var lines = biz.getData_PayModify02DTO(201, 1, 1, 1);
            Assert.Equal(1, lines.Rows.Count);
            Assert.Equal(300m, Money(lines.Rows[0]["BtsbMoney"]));
            Assert.Equal(1000m, Money(lines.Rows[0]["CtsbMoney"]));
            Assert.Equal(100m, Money(lines.Rows[0]["DtsbPreMoney"]));

            // The print form pairs the offset with the prepayment's number 5 and the paid line's
            // mapping 7.
            var print = biz.getData_PayModify02DTO_ForPrint_PayOffset(201, 1, 1, 1);
            Assert.Equal(1, print.Rows.Count);
            Assert.Equal(5, Convert.ToInt32(print.Rows[0]["acpPayNo"]));
            Assert.Equal(7, Convert.ToInt32(print.Rows[0]["acpPayNo1"]));
        }

        [Fact]
        public void PrePayListCarriesOffsetsAlsoFromOtherApplicationsAndOnlyReturnsAgainstThePrePay()
        {
            Case(201, 11, "T2010011", null, "1", 1000m);
            Case(201, 12, "T2010012", null, "1", 900m);
            // Prepayment 1 (flag "1", 1000) is the one listed; prepayment 2, flagged "0", never
            // appears.
            PrePay(201, 11, 1, "1", 1000m);
            PrePay(201, 11, 2, "0", 500m);
            // Offsets of 400 from application 11 itself and 200 from application 12, whose
            // tsbApplyNoPre of 11 points back at this prepayment.
            Insert("tsbPayOffset", new { tsbYear = 201, tsbApplyNo = 11, tsbDecideNo = 1, tsbPayYear = 201, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPreMoney = 400m });
            Insert("tsbPayOffset", new { tsbYear = 201, tsbApplyNo = 12, tsbDecideNo = 1, tsbPayYear = 201, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPreMoney = 200m, tsbApplyNoPre = 11, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1 });
            // The first receipt has payment year and number 0; the second, 50, is tied to payment
            // 1 and is left out of the return list below.
            Insert("tsbReceipt", new { tsbYear = 201, tsbApplyNo = 11, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPayYear = 0, tsbPayNo = 0, tsbReceiveSeq = 1, tsbReceiveMoney = 100m });
            Insert("tsbReceipt", new { tsbYear = 201, tsbApplyNo = 11, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPayYear = 201, tsbPayNo = 1, tsbReceiveSeq = 1, tsbReceiveMoney = 50m });

            // Each row repeats the prepayment's 1000 and carries one offset, so 11's 400 plus 12's
            // 200 give the 600 summed below.
            var list = biz.getData_selectPrePay01DTO(201, 11, 1, 201, 1, 1).Rows.Cast<DataRow>().ToList();
            Assert.Equal(2, list.Count);
            Assert.All(list, r => Assert.Equal(1000m, Money(r["BtsbMoney"])));
            Assert.Equal(new[] { 11, 12 }, list.Select(r => Convert.ToInt32(r["CtsbApplyNo"])).OrderBy(n => n));
            Assert.Equal(600m, list.Sum(r => Money(r["CtsbPreMoney"])));

            // Only the 100 recorded with payment number 0 counts as a return against the
            // prepayment.
            var returns = biz.getData_selectPrePaytsbReceipt(201, 11, 1, 201, 1, 1);
            Assert.Equal(1, returns.Rows.Count);
            Assert.Equal(100m, Money(returns.Rows[0]["AtsbReceiveMoney"]));
        }

        [Fact]
        public void CarriedOverApplicationSharesThePrePaysEstimatesAndReturnsOfItsChain()
        {
            // Application 22 names 21 as its previous word number, and both Transfer rows lead to
            // 21, joining them into one chain.
            Case(201, 21, "T2010021", null, "1", 1000m);
            Case(201, 22, "T2010022", "T2010021", "1", 600m);
            Transfer(201, 21, "T2010021", 21, "T2010021");
            Transfer(201, 22, "T2010022", 21, "T2010021");
            PrePay(201, 21, 1, "1", 1000m);
            PrePay(201, 22, 1, "1", 300m);
            // The return is recorded on 21 only, yet the query asked for 22 must still find it.
            Insert("tsbReceipt", new { tsbYear = 201, tsbApplyNo = 21, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbPrePayYear = 201, tsbPrePayNo = 1, tsbPayYear = 0, tsbPayNo = 0, tsbReceiveSeq = 1, tsbReceiveMoney = 100m });
            foreach (var applyNo in new[] { 21, 22 })
                Insert("tsbEstimate", new { tsbYear = 201, tsbEstimateNo = applyNo, tsbApplyNo = applyNo, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbEstimateMoney = 50m, tsbPassFlag = "1" });

            // By default the carry-over query lists the prepayments of both 21 and 22; passing
            // false limits it to 22's own.
            Assert.Equal(new[] { 21, 22 }, biz.getData_selectPrePay01DTO_forCarryOver(201, 22, 1, 201, 1, 1, "T2010022").Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["BtsbApplyNo"])).OrderBy(n => n));
            Assert.Equal(new[] { 22 }, biz.getData_selectPrePay01DTO_forCarryOver(201, 22, 1, 201, 1, 1, "T2010022", false).Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["BtsbApplyNo"])));
            // Passing true makes the estimate query return one row for each application's estimate
            // in the chain.
            Assert.Equal(2, biz.getData_selectEstimate01DTO_forCarryOver(201, 22, 1, 1, 1, "T2010022", true).Rows.Count);
            var returns = biz.getData_selectPrePaytsbReceipt_forCarryOver(201, 22, 1, 201, 1, 1, "T2010022");
            Assert.Equal(1, returns.Rows.Count);
            Assert.Equal(21, Convert.ToInt32(returns.Rows[0]["AtsbApplyNo"]));
        }

        [Fact]
        public void EstimateListCarriesOffsetsApprovedRefundsAndTheDecidedMoneyInUse()
        {
            Case(201, 31, "T2010031", null, "1", 1000m, 800m);
            Insert("tsbEstimate", new { tsbYear = 201, tsbEstimateNo = 1, tsbApplyNo = 31, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbEstimateMoney = 600m, tsbPassFlag = "1" });
            Insert("tsbEstimate", new { tsbYear = 201, tsbEstimateNo = 2, tsbApplyNo = 31, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 2, tsbEstimateMoney = 70m, tsbPassFlag = "1" });
            Insert("tsbPayOffset", new { tsbYear = 201, tsbApplyNo = 31, tsbDecideNo = 1, tsbPayYear = 201, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 1, tsbPrePayYear = 0, tsbPrePayNo = 0, tsbEstimateMoney = 250m });
            // A refund of 50 is approved on estimate 1; the 30 on estimate 2 is flagged "0" and is
            // not listed.
            Insert("tsbEstimateOverAgainst", new { tsbYear = 201, tsbEstimateNo = 1, tsbApplyNo = 31, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbEstiOverAgainstMoney = 50m, tsbPassFlag = "1" });
            Insert("tsbEstimateOverAgainst", new { tsbYear = 201, tsbEstimateNo = 2, tsbApplyNo = 31, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbEstiOverAgainstMoney = 30m, tsbPassFlag = "0" });
            Payment(201, 31, 1, 1);
            Payment(201, 31, 1, 2);
            PayDtl(201, 31, 1, 1, 1, 250m);
            PayDtl(201, 31, 1, 2, 1, 100m);

            var estimates = biz.getData_selectEstimate01DTO(201, 31, 1, 1, 1);
            Assert.Equal(1, estimates.Rows.Count);
            Assert.Equal(600m, Money(estimates.Rows[0]["AtsbEstimateMoney"]));
            Assert.Equal(250m, Money(estimates.Rows[0]["BtsbEstimateMoney"]));
            Assert.Equal(2, biz.getData_selectEstimate01DTO(201, 31, 1, 1, 0).Rows.Count);

            var refunds = biz.getData_selectEstimateOverAgainst(201, 31, 1, 1, 0);
            Assert.Equal(1, refunds.Rows.Count);
            Assert.Equal(50m, Money(refunds.Rows[0]["AtsbEstiOverAgainstMoney"]));

            // fees of the other payments (250) and the estimates of the line (600)
            Assert.Equal(850m, decimal.Parse(biz.gettsbInterest_DecideMoney(201, 31, 1, 1, 1, 2, 201)));
        }
    }
}
