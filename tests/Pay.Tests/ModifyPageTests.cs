using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// A payment of a decision through FrmPay_tsbPay/Modify.aspx as "admin" (menu tsbPay, mode 2,
    /// working year 114). In a browser the page's script fills the line editor from ajax01 and
    /// from the pickers' windows; here the test posts what that script would. Applications
    /// 1101-1104 of year 114 are this test's: items 1 (60,000) and 2 (40,000), a prepayment of
    /// 30,000 on item 1 and an estimate of 20,000 on item 2.
    /// </summary>
    [Collection("site")]
    public class ModifyPageTests
    {
        readonly SiteFixture site;
        public ModifyPageTests(SiteFixture site) { this.site = site; }

        static void Decision(int applyNo)
        {
            Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = applyNo, tsbApplyWordNum = "MOD" + applyNo, tsbKindNum = "Case", tsbPlanCode = "0201", tsbBgtYear = 114, tsbTrustSubsidyName = "Case " + applyNo, tsbPassFlag = "1" });
            Insert("tsbDecide", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbMoney = 100000m, tsbMemo = "Decision " + applyNo, tsbPassFlag = "1" });
            for (int seq = 1; seq <= 2; seq++)
                Insert("tsbDecideDtl", new { tsbYear = 114, tsbApplyNo = applyNo, tsbApplySeq = seq, tsbDecideNo = 1, tsbDecideSeq = seq, tsbPayeeNo = "P" + seq, tsbPayeeName = "Payee " + seq, tsbOutlayYear = 114, tsbOutlayCode = "41", tsbBgtSourceCode = "1", tsbAccKind = "1", tsbBizCode = "03", tsbPlanCode = "0201", tsbMoney = seq == 1 ? 60000m : 40000m });
            PrePay(114, applyNo, 1, "1", 30000m, 1);
            Estimate(applyNo, 1, 20000m);
        }

        static void Estimate(int applyNo, int estimateNo, decimal money)
        {
            Insert("tsbEstimate", new { tsbYear = 114, tsbEstimateNo = estimateNo, tsbApplyNo = applyNo, tsbApplySeq = 2, tsbDecideNo = 1, tsbDecideSeq = 2, tsbPayeeNo = "P2", tsbPayeeName = "Payee 2", tsbEstimateMoney = money, tsbPassFlag = "1", tsbEstimateDate = new DateTime(2025, 6, 30) });
        }

        static string Keys(object keys) { return WebUtility.UrlEncode(JsonConvert.SerializeObject(keys)); }

        static string Modify(int applyNo, int payNo, string formStatus)
        {
            return "FrmPay_tsbPay/Modify.aspx?MenuID=tsbPay&formStatus=" + formStatus + "&Keys=" + Keys(new { BtsbYear = 114, BtsbApplyNo = applyNo, BtsbDecideNo = 1, CtsbPayNo = payNo, CtsbPayYear = payNo == 0 ? 0 : 114 });
        }

        static string PrePayPicker(int applyNo, int payNo)
        {
            return "FrmPay_tsbPay/selectPrePay.aspx?Keys=" + Keys(new { BtsbYear = 114, BtsbApplyNo = applyNo, BtsbDecideNo = 1, BtsbPrePayYear = 114, BtsbApplySeq = 1, BtsbDecideSeq = 1, CtsbPayNo = payNo });
        }

        static string EstimatePicker(int applyNo, int payNo)
        {
            return "FrmPay_tsbPay/selectEstimate.aspx?Keys=" + Keys(new { AtsbYear = 114, AtsbApplyNo = applyNo, AtsbDecideNo = 1, AtsbApplySeq = 2, AtsbDecideSeq = 2, BtsbPayNo = payNo });
        }

        /// <summary>Posts the page's form as a browser does (its enabled fields with their values), with the fields (name, value, ...) set.</summary>
        static string Submit(HttpClient client, string url, string page, params string[] fields)
        {
            var names = fields.Where((f, i) => i % 2 == 0).ToList();
            var form = Regex.Matches(page, "<input\\b[^>]*>").Cast<Match>().Select(m => m.Value)
                .Where(t => !t.Contains("disabled") && !Regex.IsMatch(t, "type=\"(submit|button|checkbox|radio)\"") || Regex.IsMatch(t, "type=\"(checkbox|radio)\"") && t.Contains("checked") && !t.Contains("disabled"))
                .Select(t => new[] { Attr(t, "name"), Attr(t, "value") })
                .Concat(Regex.Matches(page, "<select\\b([^>]*)>(.*?)</select>", RegexOptions.Singleline).Cast<Match>().Where(m => !m.Groups[1].Value.Contains("disabled") && m.Groups[2].Value.Contains("<option"))
                    .Select(m => new[] { Attr(m.Groups[1].Value, "name"), Attr((Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*>").Success ? Regex.Match(m.Groups[2].Value, "<option[^>]*selected[^>]*>") : Regex.Match(m.Groups[2].Value, "<option[^>]*>")).Value, "value") }))
                .Where(f => f[0] != "" && !names.Contains(f[0])).SelectMany(f => f);
            return client.PostBack(url, "", form.Concat(fields).ToArray());
        }

        static string Attr(string tag, string name) { return WebUtility.HtmlDecode(Regex.Match(tag, name + "=\"([^\"]*)\"").Groups[1].Value); }

        /// <summary>The value of the input whose name ends with name.</summary>
        static string Field(string page, string name) { return Attr(Regex.Match(page, "<input\\b[^>]*name=\"[^\"]*" + Regex.Escape(name) + "\"[^>]*>").Value, "value"); }

        static string[] Alerts(string page) { return Regex.Matches(page, "alert\\(\"([^\"]*)\"\\)").Cast<Match>().Select(m => Regex.Unescape(m.Groups[1].Value)).ToArray(); }

        /// <summary>The rows of the page's GridView1 as text, cells joined with "|".</summary>
        static string[] Grid(string page) { return SiteClient.Grid(page, "GridView1").Select(r => string.Join("|", r)).ToArray(); }

        /// <summary>Ticks a picker's first row, enters the amount and presses 確定; the page that comes back.</summary>
        static string Pick(HttpClient client, string url, string amountBox, decimal amount)
        {
            var page = client.Get(url);
            var row = Regex.Match(page, "name=\"([^\"]*GridView1\\$ctl02\\$)chkSelect\"").Groups[1].Value;
            return Submit(client, url, page, row + "chkSelect", "on", row + amountBox, amount.ToString(), Regex.Match(page, "name=\"([^\"]*btnReturnSelectData)\"").Groups[1].Value, "確定");
        }

        /// <summary>
        /// The line editor's fields as the page's script sets them for decision item seq (from
        /// ajax01) of payment payNo, with the offsets that the pickers gave (their answer pages).
        /// </summary>
        static string[] Line(HttpClient client, int applyNo, int payNo, int seq, decimal money, string prePay = null, string estimate = null, bool final = false, string payeeName = null)
        {
            var d = client.PostJson("FrmPay_tsbPay/ajax01.aspx", "ApplyNo", applyNo.ToString(), "DecideNo", "1", "DecideSeq", seq.ToString())["tsbDecideDtlDTO"];
            decimal pre = prePay == null ? 0 : decimal.Parse(Field(prePay, "txtTotaltsbPreMoney")), est = estimate == null ? 0 : decimal.Parse(Field(estimate, "txtTotaltsbEstimateMoney"));
            var fields = new[] {
                "txtEStsbYear", "114", "txtEStsbApplyNo", applyNo.ToString(), "txtEStsbDecideNo", "1", "txtEStsbPayYear", "114", "txtEStsbPayNo", payNo.ToString(),
                "txtEStsbApplySeq", (string)d["tsbApplySeq"], "txtEStsbDecideSeq", seq.ToString(), "ddlApplyDtlData", seq.ToString(),
                "txtEtsbPayeeNo", (string)d["tsbPayeeNo"], "txtEtsbPayeeName", payeeName ?? (string)d["tsbPayeeName"], "ddloulOutlayCode", (string)d["tsbOutlayCode"], "txtESTotaltsbPayMoney", money.ToString(),
                "txtselectPrepayData", prePay == null ? "" : Field(prePay, "txtReturnData"), "txtESTotaltsbPreMoney", pre.ToString(), "txtESTotaltsbCash", (money - pre).ToString(),
                "txtEselectEstimateData", estimate == null ? "" : Field(estimate, "txtReturnData"), "txtESTotaltsbEstimateMoney", est.ToString(), "txtESTotaltsbFee", (money - est).ToString() };
            return final ? fields.Concat(new[] { "chkEStsbFinalKind", "on" }).ToArray() : fields;
        }

        static string Saved(string page)
        {
            Assert.Empty(Alerts(page));
            Assert.Contains("alert('資料更新成功！')", page);
            return page;
        }

        [Fact]
        public void CreateEditViewAndDeleteAPaymentWithOffsets()
        {
            Decision(1101);
            // Item 2 also has a prepayment that no payment offsets: a line that settles item 2 is refused.
            Insert("tsbPrePay", new { tsbYear = 114, tsbApplyNo = 1101, tsbDecideNo = 1, tsbPrePayYear = 114, tsbPrePayNo = 2, tsbMoney = 1000m, tsbPassFlag = "1" });
            Insert("tsbPrePayDtl", new { tsbYear = 114, tsbApplyNo = 1101, tsbDecideNo = 1, tsbPrePayYear = 114, tsbPrePayNo = 2, tsbApplySeq = 2, tsbDecideSeq = 2, tsbMoney = 1000m });
            using (var client = site.SignIn("admin"))
            {
                var url = Modify(1101, 0, "Add");
                var page = client.Get(url);
                Assert.Equal("1", Field(page, "txtCtsbPayNo"));
                // A line of 5,000 that offsets 10,000 of prepayment is refused and stays in the editor, and the page's
                // script fills the outlay list again with the code posted; corrected to 60,000, it is added.
                var refused = Submit(client, url, page, Line(client, 1101, 1, 1, 5000m, prePay: Pick(client, PrePayPicker(1101, 1), "txtStsbPreMoney", 10000m)).Concat(new[] { "btnAddDtl", "新增明細" }).ToArray());
                Assert.Equal(new[] { "該值不可為負值，請移至繳回單元進行" }, Alerts(refused));
                page = Submit(client, url, refused, "ddloulOutlayCode", Regex.Match(refused, @"fillOutlay\(r\.codOutlayCodeItem, '(\d*)'\)").Groups[1].Value,
                    "txtESTotaltsbPayMoney", "60000", "txtESTotaltsbCash", "50000", "btnAddDtl", "新增明細");
                // The payee name entered on the line goes with its estimate offset too.
                page = Submit(client, url, page, Line(client, 1101, 1, 2, 40000m, estimate: Pick(client, EstimatePicker(1101, 1), "txtPayofftsbEstimateMoney", 5000m), payeeName: "Payee 2 Branch").Concat(new[] { "btnAddDtl", "新增明細" }).ToArray());
                Assert.Equal("100000", Field(page, "txtCtsbMoney"));
                Saved(Submit(client, url, page, "btnSave", "存檔"));
                Assert.Equal("Payee 2 Branch", Scalar("SELECT tsbPayeeName FROM tsbPayOffset WHERE tsbYear = 114 AND tsbApplyNo = 1101 AND tsbEstimateNo = 1", new { }));
                Assert.Equal(2, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM actPayVisa WHERE acmYear = 114 AND acmNo = 1101", new { })));

                // Viewing is the read-only Delete mode without formStatus1: no save or delete, the lines with their offsets.
                var view = client.Get(Modify(1101, 1, "Delete"));
                Assert.Contains("核銷資料檢視作業", view);
                Assert.DoesNotContain("btnSave", view);
                Assert.DoesNotContain("btnDelete", view);
                Assert.Equal(new[] { "1|選取|1|Payee 1|41|60,000|0|10,000|60,000|50,000|0", "2|選取|2|Payee 2|41|40,000|5,000|0|35,000|40,000|0" }, Grid(view));
                Assert.Equal(100000m, Convert.ToDecimal(Scalar("SELECT tsbMoney FROM tsbPay WHERE tsbYear = 114 AND tsbApplyNo = 1101 AND tsbPayNo = 1", new { })));

                // Edit: item 2 may not be settled while its prepayment is open (each line is checked, not only the last saved);
                // then item 1 takes 50,000 with 25,000 of the prepayment, which this payment's own 10,000 no longer holds.
                url = Modify(1101, 1, "Edit");
                page = client.Get(url);
                Assert.Contains("核銷資料修改作業", page);
                var settle = Submit(client, url, page, Line(client, 1101, 1, 2, 40000m, estimate: Pick(client, EstimatePicker(1101, 1), "txtPayofftsbEstimateMoney", 5000m), final: true, payeeName: "Payee 2 Office").Concat(new[] { "btnModifyDtl", "修改明細" }).ToArray());
                Assert.Contains("項次2結清：預撥款尚有1,000元未沖抵或繳回", Alerts(Submit(client, url, settle, "btnSave", "存檔")).Single());
                // Once that 1,000 is returned, item 2 settles with the save: its estimate offset takes the payee entered, and
                // its voucher line the settling adjustment (40,000 approved - 40,000 paid - 1,000 returned), though it is not the last saved.
                Insert("tsbReceipt", new { tsbYear = 114, tsbApplyNo = 1101, tsbApplySeq = 2, tsbDecideNo = 1, tsbDecideSeq = 2, tsbPrePayYear = 114, tsbPrePayNo = 2, tsbPayYear = 0, tsbPayNo = 0, tsbReceiveSeq = 1, tsbReceiveMoney = 1000m });
                page = Submit(client, url, settle, Line(client, 1101, 1, 1, 50000m, prePay: Pick(client, PrePayPicker(1101, 1), "txtStsbPreMoney", 25000m)).Concat(new[] { "btnModifyDtl", "修改明細" }).ToArray());
                Saved(Submit(client, url, page, "btnSave", "存檔"));
                Assert.Equal(new[] { "1|選取|1|Payee 1|41|50,000|0|25,000|50,000|25,000|0", "2|選取|2|Payee 2 Office|41|40,000|5,000|0|35,000|40,000|1" }, Grid(client.Get(Modify(1101, 1, "Delete"))));
                Assert.Equal("Payee 2 Office", Scalar("SELECT tsbPayeeName FROM tsbPayOffset WHERE tsbYear = 114 AND tsbApplyNo = 1101 AND tsbEstimateNo = 1", new { }));
                Assert.Equal(-1000m, Convert.ToDecimal(Scalar("SELECT acvAdjustMoney FROM actPayVisa WHERE acmYear = 114 AND acmNo = 1101 AND acmNo2 = 2", new { })));
                Assert.Equal(90000m, Convert.ToDecimal(Scalar("SELECT tsbMoney FROM tsbPay WHERE tsbYear = 114 AND tsbApplyNo = 1101 AND tsbPayNo = 1", new { })));

                url = Modify(1101, 1, "Delete") + "&formStatus1=Delete";
                page = client.Get(url);
                Assert.Contains("核銷資料刪除作業", page);
                Assert.Contains("alert('刪除成功！')", Submit(client, url, page, "btnDelete", "刪除"));
                foreach (var table in new[] { "tsbPay", "tsbPayDtl", "tsbPayOffset" })
                    Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM " + table + " WHERE tsbYear = 114 AND tsbApplyNo = 1101", new { })));
                Assert.Equal(0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM actPayVisa WHERE acmYear = 114 AND acmNo = 1101", new { })));
            }
        }

        [Fact]
        public void PickersListOnlyRowsWithABalanceAndRefuseMore()
        {
            Decision(1102);
            // Another payment (9) drew 10,000 of prepayment 1, all of prepayment 2 and all of estimate 2.
            PrePay(114, 1102, 2, "1", 5000m, 2);
            Estimate(1102, 2, 7000m);
            Insert("tsbPayOffset", new { tsbYear = 114, tsbApplyNo = 1102, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 9, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 114, tsbPrePayNo = 1, tsbPreMoney = 10000m, tsbApplyNoPre = 1102, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1 });
            Insert("tsbPayOffset", new { tsbYear = 114, tsbApplyNo = 1102, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 9, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 114, tsbPrePayNo = 2, tsbPreMoney = 5000m, tsbApplyNoPre = 1102, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1 });
            Insert("tsbPayOffset", new { tsbYear = 114, tsbApplyNo = 1102, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 9, tsbApplySeq = 2, tsbDecideSeq = 2, tsbEstimateNo = 2, tsbPrePayYear = 0, tsbPrePayNo = 0, tsbEstimateMoney = 7000m, tsbApplyNoEst = 1102, tsbDecideNoEst = 1, tsbApplySeqEst = 2, tsbDecideSeqEst = 2 });
            using (var client = site.SignIn("admin"))
            {
                // Prepayment: | no. | date | money | balance | amount; estimate: | no. | date | money | balance | amount | ...
                Assert.Equal(new[] { "|1||30,000|20,000|" }, Grid(client.Get(PrePayPicker(1102, 1))));
                Assert.Equal("|1|", Grid(client.Get(EstimatePicker(1102, 1))).Single().Substring(0, 3));
                Assert.Contains("|20,000|", Grid(client.Get(EstimatePicker(1102, 1))).Single());

                var over = Pick(client, PrePayPicker(1102, 1), "txtStsbPreMoney", 20001m);
                Assert.Equal(new[] { "輸入金額不可大於餘額" }, Alerts(over));
                Assert.Equal("", Field(over, "txtReturnData"));
                Assert.Equal(new[] { "輸入金額不可大於餘額" }, Alerts(Pick(client, EstimatePicker(1102, 1), "txtPayofftsbEstimateMoney", 20001m)));

                var all = Pick(client, PrePayPicker(1102, 1), "txtStsbPreMoney", 20000m);
                Assert.Equal("20000", Field(all, "txtTotaltsbPreMoney"));
                var picked = JArray.Parse(Field(all, "txtReturnData")).Single();
                Assert.Equal(new[] { "1", "114", "1102", "1", "20000" }, new[] { "tsbPrePayNo", "tsbPrePayYear", "tsbApplyNoPre", "tsbDecideSeqPre", "tsbPreMoney" }.Select(k => (string)picked[k]));
                Assert.Contains("parent.$('#selectPrePay').data('kendoWindow').close()", all);
                // An estimate comes back with its own item keys (item 2), also as the Est keys.
                var estimate = JArray.Parse(Field(Pick(client, EstimatePicker(1102, 1), "txtPayofftsbEstimateMoney", 100m), "txtReturnData")).Single();
                Assert.Equal(new[] { "1", "2", "2", "1102", "2", "2" }, new[] { "tsbEstimateNo", "tsbApplySeq", "tsbDecideSeq", "tsbApplyNoEst", "tsbApplySeqEst", "tsbDecideSeqEst" }.Select(k => (string)estimate[k]));

                // 21 estimates with a balance: 20 on the first page, the last on the second.
                Decision(1104);
                for (int no = 2; no <= 21; no++) Estimate(1104, no, 100m);
                var first = client.Get(EstimatePicker(1104, 1));
                var second = Submit(client, EstimatePicker(1104, 1), first, "__EVENTTARGET", Regex.Match(first, @"__doPostBack\(&#39;([^&]*GridView1)&#39;,&#39;Page\$2&#39;\)").Groups[1].Value, "__EVENTARGUMENT", "Page$2");
                Assert.Equal(new[] { 20, 1 }, new[] { first, second }.Select(p => Regex.Matches(p, "id=\"[^\"]*lblStsbEstimateNo").Count));
            }
        }

        [Fact]
        public void Ajax01AnswersTheDecisionItemAndItsOutlayCodes()
        {
            Decision(1103);
            using (var client = site.SignIn("admin"))
            {
                var answer = client.PostJson("FrmPay_tsbPay/ajax01.aspx", "ApplyNo", "1103", "DecideNo", "1", "DecideSeq", "2");
                Assert.True((bool)answer["success"]);
                Assert.Equal(new[] { "114", "1103", "2", "P2", "Payee 2", "41", "40000" }, new[] { "tsbYear", "tsbApplyNo", "tsbDecideSeq", "tsbPayeeNo", "tsbPayeeName", "tsbOutlayCode", "tsbMoney" }
                    .Select(k => (string)answer["tsbDecideDtlDTO"][k]).Select(v => v.EndsWith(".0000") ? v.Substring(0, v.Length - 5) : v));
                Assert.Contains("41", answer["codOutlayCodeItem"].Select(i => (string)i["Ivalue"]));
                Assert.All(answer["codOutlayCodeItem"], i => Assert.StartsWith("41", (string)i["Ivalue"]));
                Assert.Equal("查無資料", (string)client.PostJson("FrmPay_tsbPay/ajax01.aspx", "ApplyNo", "1103", "DecideNo", "1", "DecideSeq", "9")["msg"]);
            }
        }
    }
}
