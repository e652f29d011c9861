using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Xunit;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// The payment list (FrmPay_tsbPay/Default.aspx) as "admin" uses it: the menu "tsbPay" gives
    /// mode 2 (every unit), the working year is 114 (the year of admin's payroll period).
    /// Applications 901-913 of year 114 are this test's.
    /// </summary>
    [Collection("site")]
    public class DefaultPageTests
    {
        const string Url = "FrmPay_tsbPay/Default.aspx?MenuID=tsbPay";
        readonly SiteFixture site;
        public DefaultPageTests(SiteFixture site) { this.site = site; }

        /// <summary>Each listed row's cells as text: select link, word number, pay no, plan, name, unit, memo, money.</summary>
        static string[][] Rows(string page) { return SiteClient.Grid(page, "GridView1"); }

        [Fact]
        public void ListSearchesByWordNumberAndUnitPagesAndSelects()
        {
            for (int n = 1; n <= 12; n++)
            {
                Insert("tsbApply", new { tsbYear = 114, tsbApplyNo = 900 + n, tsbApplyWordNum = "DEF09" + n.ToString("00"), tsbKindNum = "Case", tsbPlanCode = "0201", tsbBgtYear = 114, tsbTrustSubsidyName = "Case " + n, tsbPassFlag = "1" });
                Insert("tsbDecide", new { tsbYear = 114, tsbApplyNo = 900 + n, tsbDecideNo = 1, tsbWorkUnitNo = n % 4 == 0 ? "14" : "21", tsbMoney = 1000m * n, tsbPassFlag = "1" });
                Insert("tsbPay", new { tsbYear = 114, tsbApplyNo = 900 + n, tsbDecideNo = 1, tsbPayYear = 114, tsbPayNo = 1, tsbMemo = "Memo " + n, tsbMoney = 100m * n, tsbPassFlag = "0" });
            }
            Case(114, 913, "DEN0913");
            Scalar("UPDATE tsbDecide SET tsbWorkUnitNo = 'ADM' WHERE tsbYear = 114 AND tsbApplyNo = 913", new { });
            Payment(114, 913, 1, 1);
            using (var client = site.SignIn("admin"))
            {
                // A menu without rights shows only its message, not even the rows of admin's own unit (ADM: 913).
                var refused = client.Get("FrmPay_tsbPay/Default.aspx?MenuID=none");
                Assert.Contains("您沒有權限進入此單元******", refused);
                Assert.Empty(Rows(refused));

                var page = client.PostBack(Url, client.Get(Url), "txtAtsbApplyWordNum", "DEF09", "btnSearch", "查詢");
                Assert.Contains("ItemsCount=\"12\"", page);
                Assert.Equal(Enumerable.Range(3, 10).Reverse().Select(n => "DEF09" + n.ToString("00")), Rows(page).Select(r => r[1]));
                Assert.Equal(new[] { "V", "DEF0912", "1", "[0201] 委辦補助", "Case 12", "會計室", "Memo 12", "1,200" }, Rows(page)[0].Take(8));

                // The second page keeps the search (held in the session); a row's link selects it on its page.
                page = client.Get(Url + "&pageIndex=1");
                Assert.Equal(new[] { "DEF0902|Memo 2|200", "DEF0901|Memo 1|100" }, Rows(page).Select(r => r[1] + "|" + r[6] + "|" + r[7]));
                var link = WebUtility.HtmlDecode(Regex.Matches(page, "href=\"([^\"]*selectedIndex[^\"]*)\"").Cast<Match>().Last().Groups[1].Value);
                Assert.Equal(new[] { "選取", "V" }, Rows(client.Get(link)).Select(r => r[0]));

                page = client.PostBack(Url, page, "txtAtsbApplyWordNum", "DEF09", "ddlCtsbWorkUnitNo", "14", "btnSearch", "查詢");
                Assert.Equal(new[] { "DEF0912", "DEF0908", "DEF0904" }, Rows(page).Select(r => r[1]));

                // A search from an address with two-digit indexes links to the rows of its first page.
                var far = Url + "&pageIndex=12&selectedIndex=12";
                link = WebUtility.HtmlDecode(Regex.Match(client.PostBack(far, client.Get(far), "txtAtsbApplyWordNum", "DEF09", "btnSearch", "查詢"), "href=\"([^\"]*selectedIndex[^\"]*)\"").Groups[1].Value);
                Assert.EndsWith("pageIndex=0&selectedIndex=0", link);
            }
        }
    }
}
