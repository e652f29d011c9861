/*
 * Signs in to the running site as "admin" through SiteFixture and drives the payment list's pages
 * with the SiteClient helpers. It reads grid rows and dropdown options out of the returned HTML,
 * and it posts back the export button and reads the resulting .xls with NPOI. It also posts JSON
 * to ajax02 and then checks tsbPay and actPay with SQL. Payments seeds the same fixed scenario
 * under any application number. Open builds each page URL with MenuID and the row keys as
 * URL-encoded JSON.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;
using static Pay.Tests.SiteClient;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// What the payment list (Default.aspx) opens for its selected row, as "admin" (working year 114)
    /// uses it: the voucher numbers, the two print pages with their .xls export, and the pass flags
    /// its button sets through ajax02. Applications 960-969 of year 114 are this test's.
    /// </summary>
    [Collection("site")]
    public class PayPrintTests
    {
        /// <summary>
        /// Folder of the pages; every relative URL starts with it.
        /// </summary>
        const string Pages = "FrmPay_tsbPay/";
        readonly SiteFixture site;
        /// <summary>
        /// xUnit passes in the SiteFixture shared by the "site" collection.
        /// </summary>
        public PayPrintTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Application applyNo with one decision of two lines (line 2 printed with line 1: acmNo1 1).
        /// Payment 1 pays both lines; line 1 has voucher P0001 and offsets prepayment 1 by 300, whose
        /// voucher is V0021. Payment 2 pays line 1 only, with an estimate offset; line 1 is inspected.
        /// </summary>
        static void Payments(int applyNo)
        {
            // "PRT00" plus the application number, for example PRT00960, is the word number the
            // pages and sheets show.
            Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = applyNo, tsbApplyWordNum = "PRT00" + applyNo, tsbKindNum = "Case", tsbPlanCode = "0201", tsbBgtYear = 114, tsbMarkDate = new DateTime(2025, 1, 6), tsbPassFlag = "1" });
            Decide(114, applyNo, 1, "1", 1000m, 500m);
            Scalar("UPDATE tsbDecideDtl SET acmNo1 = 1 WHERE tsbYear = 114 AND tsbApplyNo = @applyNo AND tsbDecideSeq = 2", new { applyNo });
            Insert("tsbPay", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbMemo = "核銷一", tsbMoney = 1500m, tsbWorkUnitNo = "21", tsbPassFlag = "0" });
            Insert("tsbPay", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 2, tsbMemo = "核銷二", tsbMoney = 200m, tsbWorkUnitNo = "21", tsbPassFlag = "0" });
            // FK_DetailNo 11 appears as the -11 after the word number in the voucher grid. Mapping
            // 3 is what the offset's visa copy names as acpPayNo1.
            Insert("tsbPayDtl", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbPayeeName = "Payee 1", tsbOutlayYear = 114, tsbOutlayCode = "41", tsbMoney = 1000m, tsbPreMoney = 300m, tsbPayNoMapping = 3, tsbExchNo = "P0001", FK_DetailNo = 11, tsbExchMakeDate = new DateTime(2025, 2, 3) });
            Insert("tsbPayDtl", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbApplySeq = 2, tsbDecideSeq = 2, tsbPayeeName = "Payee 2", tsbOutlayYear = 114, tsbOutlayCode = "41", tsbMoney = 500m, tsbPayNoMapping = 4 });
            Insert("tsbPayDtl", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 2, tsbApplySeq = 1, tsbDecideSeq = 1, tsbPayeeName = "Payee 1", tsbOutlayYear = 114, tsbOutlayCode = "41", tsbMoney = 200m, tsbEstimateMoney = 50m, tsbPayNoMapping = 5 });
            PrePay(114, applyNo, 1, "1", 300m, 7);
            Insert("tsbPayOffset", new { tsbYear = 114, tsbApplyNo = applyNo, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 114, tsbPrePayNo = 1, tsbPreMoney = 300m, tsbApplyNoPre = applyNo, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1 });
            // Voucher copy of that offset: acpPayNo 7 is the prepayment's number and acpPayNo1 3
            // the line's mapping. FK_DetailNo 21 gives the -21 shown before V0021.
            Insert("actPayVisa1", new { acmYear = 114, acmNo = applyNo, acmNo1 = 1, acpPayYear = 114, acpPayNo = 7, acvNo = 1, acvNo1 = 1, acmNo2 = 1, acvNo2 = 1, acvSubNo = 1, acpPayNo1 = 3, acvSubNo1 = 1, FK_DetailNo = 21, acvExchNo = "V0021", acvExchMakeDate = new DateTime(2025, 2, 5) });
            Insert("tsbInspect", new { tsbYear = 114, tsbApplyNo = applyNo, tsbApplySeq = 1, tsbDecideNo = 1, tsbDecideSeq = 1, tsbAuditFlag = 1 });
        }

        /// <summary>The URL of page for a list row's keys, as the list's script opens it.</summary>
        static string Open(string page, int applyNo, int payNo)
        {
            // The keys use the list's column names; MenuID must be present, because a URL without
            // it gets the permission message, as the print test checks.
            return Pages + page + "?MenuID=tsbPayPrint&Keys=" + WebUtility.UrlEncode(JsonConvert.SerializeObject(new { BtsbYear = 114, BtsbApplyNo = applyNo, BtsbDecideNo = 1, CtsbPayNo = payNo, CtsbPayYear = 114, BtsbPrePayYear = 114 }));
        }

        static string[] Options(string page, string id)
        {
            // Takes the first select whose id ends with the given id, so ids with a container
            // prefix still match. When none is found, Value is empty and no options come back.
            var select = Regex.Match(page, "<select[^>]*id=\"[^\"]*" + id + "\".*?</select>", RegexOptions.Singleline).Value;
            // Each option becomes value|text; the pattern expects value to be the option's last
            // attribute.
            return Regex.Matches(select, "<option[^>]*value=\"([^\"]*)\">([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value + "|" + m.Groups[2].Value).ToArray();
        }

        [Fact]
        public void VoucherNumbersOfAPaymentAndOfThePrepaymentsItOffsets()
        {
            Payments(960);
            using (var client = site.SignIn("admin"))
            {
                var page = client.Get(Open("showExchNo.aspx", 960, 1));
                Assert.Equal(new[] { "1|Payee 1|1,000|PRT00960-11|P0001|2025/02/03|", "2|Payee 2|500||||" }, Grid(page, "GridView2").Select(r => string.Join("|", r)));
                // GridView1 lists the prepayment offset with its 300 and the voucher taken from
                // actPayVisa1.
                Assert.Equal(new[] { "1|1|300|(PRT00960-21)V0021|V0021|2025/02/05|" }, Grid(page, "GridView1").Select(r => string.Join("|", r)));
                // Payment 2 has no prepayment offset, so the page shows its 無沖銷預撥 text instead.
                Assert.Contains("無沖銷預撥", client.Get(Open("showExchNo.aspx", 960, 2)));

                // 967 carries 966 over: its payment offsets the prepayment of 966, which the carry-over query finds.
                Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = 966, tsbApplyWordNum = "PRT00966", tsbKindNum = "Case", IsTransfer = "2", tsbPassFlag = "1" });
                Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = 967, tsbApplyWordNum = "PRT00967", tsbLastApplyWordNum = "PRT00966", tsbKindNum = "Case", IsTransfer = "1", tsbPassFlag = "1" });
                Decide(114, 966, 1, "1", 800m);
                Decide(114, 967, 1, "1", 500m);
                Transfer(114, 966, "PRT00966", 966, "PRT00966");
                Transfer(114, 967, "PRT00967", 966, "PRT00966");
                PrePay(114, 966, 1, "1", 200m, 9);
                Payment(114, 967, 1, 1);
                PayDtl(114, 967, 1, 1, 1, 500m, 2);
                Insert("tsbPayOffset", new { tsbYear = 114, tsbApplyNo = 967, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbEstimateNo = 0, tsbPrePayYear = 114, tsbPrePayNo = 1, tsbPreMoney = 200m, tsbApplyNoPre = 966, tsbDecideNoPre = 1, tsbApplySeqPre = 1, tsbDecideSeqPre = 1 });
                // The offset is found through 966, but 966's prepayment has no actPayVisa1 copy,
                // so the voucher cells stay empty.
                Assert.Equal(new[] { "1|1|200||||" }, Grid(client.Get(Open("showExchNo.aspx", 967, 1)), "GridView1").Select(r => string.Join("|", r)));
            }
        }

        [Fact]
        public void PrintPagesListThePaymentsLinesAndExportBothReports()
        {
            Payments(961);
            using (var client = site.SignIn("admin"))
            {
                var page = client.Get(Open("PayPrint2.aspx", 961, 1));
                // One option for each line of payment 1; each value begins with the line sequence
                // and its mapping number (3 or 4).
                Assert.Equal(new[] { "1_3_1|1. [Payee 1]", "2_4_1|2. [Payee 2]" }, Options(page, "ddlPayDtl"));
                Assert.Contains("PRT00961", page);
                // The same URL without MenuID returns the permission message instead of the page.
                Assert.Contains("您沒有權限進入此單元", client.Get(Open("PayPrint2.aspx", 961, 1).Replace("MenuID=tsbPayPrint&", "")));

                page = client.Get(Open("PayPrintoffset.aspx", 961, 1));
                // The single offset option's value includes prepayment number 7 and line mapping 3
                // among its parts.
                Assert.Equal(new[] { "1_1_7_1_3|1 / 1" }, Options(page, "ddlPayoffset"));

                // 黏存單Log: one row a line of payment 1.
                var sheet = Export(client, Open("PayPrintoffset.aspx", 961, 1), page, "黏存單Log", "ReportPay02.xls");
                Assert.Equal(new[] {
                    "PRT00961|業務組|補助計畫|委辦補助|獎補助費|對國內團體之捐助|1000|核銷一|114年1月31日|1500|114",
                    "PRT00961|業務組|補助計畫|委辦補助|獎補助費|對國內團體之捐助|500|核銷一|114年1月31日|1500|114" }, sheet);

                // 支出憑證黏存單 of payment 2 (one line): the plan and outlay names and its marks.
                var url = Open("PayPrintoffset.aspx", 961, 2);
                sheet = Export(client, url, client.Get(url), "支出憑證黏存單", "ReportPay01.xls");
                // Payment 2 has one line, so the sheet has a single data row, ending in the marks
                // text.
                Assert.Equal(new[] { "PRT00961|補助計畫|委辦補助|獎補助費|對國內團體之捐助|200|核銷二| 就地審計案件  沖應付費用" }, sheet);

                // Opened without keys there is no payment to show.
                Assert.Empty(Options(client.Get(Pages + "PayPrintoffset.aspx?MenuID=tsbPayPrint"), "ddlPayoffset"));

                // 963 has no mark date yet, and no code table entry for its plan (0301) or outlay (51): the codes stand for the names.
                Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = 963, tsbApplyWordNum = "PRT00963", tsbKindNum = "Case", tsbPlanCode = "0301", tsbBgtYear = 114, tsbPassFlag = "1" });
                Decide(114, 963, 1, "1", 100m);
                Payment(114, 963, 1, 1, "核銷三");
                Insert("tsbPayDtl", new { tsbYear = 114, tsbApplyNo = 963, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbApplySeq = 1, tsbDecideSeq = 1, tsbOutlayYear = 114, tsbOutlayCode = "51", tsbMoney = 100m });
                url = Open("PayPrintoffset.aspx", 963, 1);
                // With the names missing, the codes appear in their cells, and Export's number
                // rewrite turns 0301 into 301.
                Assert.Equal(new[] { "PRT00963||301|301|51|51|100|核銷三||100|114" }, Export(client, url, client.Get(url), "黏存單Log", "ReportPay02.xls"));
            }
        }

        /// <summary>Presses the export button with the report kind; the data rows of the .xls file it sends (numbers as n.##).</summary>
        static string[] Export(HttpClient client, string url, string page, string kind, string fileName)
        {
            // Sets the FormView's radio list to the report kind and presses its export button in
            // one postback; the reply must carry the named .xls attachment.
            var response = client.PostBackResponse(url, page, "FormView1$RdbSelect", kind, "FormView1$btnExcel", "匯出Excel");
            Assert.Equal(fileName, response.Content.Headers.ContentDisposition.FileName);
            // HSSFWorkbook reads the binary .xls format; only the first sheet is checked.
            ISheet sheet = new HSSFWorkbook(response.Content.ReadAsStreamAsync().Result).GetSheetAt(0);
            decimal number;
            // Range(2, LastRowNum - 1) walks rows 2 through LastRowNum, skipping the two top rows.
            // Cells that parse as numbers under the invariant culture are rewritten as 0.##, so
            // 1,500.00 becomes 1500 and the code 0301 becomes 301.
            return Enumerable.Range(2, sheet.LastRowNum - 1).Select(r => string.Join("|", sheet.GetRow(r).Cells.Select(c =>
                decimal.TryParse(c.StringCellValue, NumberStyles.Number, CultureInfo.InvariantCulture, out number) ? number.ToString("0.##", CultureInfo.InvariantCulture) : c.StringCellValue))).ToArray();
        }

        [Fact]
        public void PassFlagsOfTwoPaymentsAreSetAndClearedAtOnce()
        {
            // Two payments of one line each, with actPay copies 11 and 12 whose pass flags must
            // follow tsbPay.
            Case(114, 962, "PRT00962", null, "1", 100m);
            foreach (var payNo in new[] { 1, 2 })
            {
                Payment(114, 962, 1, payNo);
                PayDtl(114, 962, 1, payNo, 1, 100m, 10 + payNo);
                Insert("actPay", new { acmYear = 114, acmNo = 962, acmNo1 = 1, acpPayYear = 114, acpPayNo = 10 + payNo });
            }
            using (var client = site.SignIn("admin"))
            {
                foreach (var pass in new[] { true, false })
                {
                    // Both payments go in one Array post, first with IsCheck true and then with
                    // false. The date is sent with an ROC-era year and is expected back stored as
                    // the matching Gregorian date.
                    var answer = client.PostJson(Pages + "ajax02.aspx", "Array", JsonConvert.SerializeObject(new[] { 1, 2 }.Select(payNo =>
                        new { ApplyNo = "962", DecideNo = "1", PayNo = payNo.ToString(), tsbPayYear = "114", IsCheck = pass.ToString(), tsbPassDTime = "114/03/05" })));
                    Assert.Equal("審核修改完成", (string)answer["msg"]);
                    // A cleared payment must read "0 " with a trailing space: a DBNull date
                    // becomes null through as DateTime?, and ?. then yields null.
                    Assert.Equal(new[] { 1, 2 }.Select(payNo => pass ? "1 2025-03-05" : "0 "), new[] { 1, 2 }.Select(payNo =>
                        Scalar("SELECT tsbPassFlag FROM tsbPay WHERE tsbYear = 114 AND tsbApplyNo = 962 AND tsbPayNo = @payNo", new { payNo }) + " " +
                        (Scalar("SELECT tsbPassDTime FROM tsbPay WHERE tsbYear = 114 AND tsbApplyNo = 962 AND tsbPayNo = @payNo", new { payNo }) as DateTime?)?.ToString("yyyy-MM-dd")));
                    // The accounting copies (actPay) follow, as the database has no triggers here.
                    Assert.Equal(pass ? 2 : 0, Convert.ToInt32(Scalar("SELECT COUNT(*) FROM actPay WHERE acmYear = 114 AND acmNo = 962 AND acpPassFlag = '1' AND acpPassDate = @date", new { date = new DateTime(2025, 3, 5) })));
                }
            }
        }
    }
}
