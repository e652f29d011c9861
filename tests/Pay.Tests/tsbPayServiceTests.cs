using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using PAY.DataAccess;
using Pay.Interface.AutoMapperProfile;
using Pay.Repository;
using Pay.Service;
using Xunit;
using static Pay.Tests.TsbPayData;

namespace Pay.Tests
{
    /// <summary>
    /// The payment list's search and paging, through tsbPayService and its repository on the
    /// stand-in. Year 202 is theirs.
    /// </summary>
    [Collection("site")]
    public class tsbPayServiceTests
    {
        /// <summary>
        /// Runs once, before the first test in the class uses the service.
        /// </summary>
        static tsbPayServiceTests()
        {
            // The program's mapper set-up, as Application_Start runs it.
            new EfAutoMapperConfiguration(new tsbPayProfile()).Configure();
        }

        static tsbPayService Service()
        {
            var setting = ConfigurationManager.ConnectionStrings["tsbPayConnection"];
            return new tsbPayService(new tsbPayRepository(setting.ConnectionString, setting.ProviderName));
        }

        [Fact]
        public void SearchListsApprovedCasesOncePerPaymentFilteredAndPaged()
        {
            // Cases 1 and 2 are approved. Case 3 is not, and case 4 has kind Other; the test
            // expects neither of them in the list.
            Case(202, 1, "T2020001", null, "1", 100m, 200m);
            Case(202, 2, "T2020002", null, "1", 300m);
            Case(202, 3, "T2020003", null, "0", 300m);
            Insert("tsbApply", new { tsbYear = 202, tsbApplyNo = 4, tsbApplyWordNum = "T2020004", tsbKindNum = "Other", tsbPassFlag = "1" });
            Decide(202, 4, 1, "1", 100m);
            Payment(202, 1, 1, 1, "O'Neil");
            Payment(202, 1, 1, 2);
            PayDtl(202, 1, 1, 1, 1, 50m, null, "Alpha");
            PayDtl(202, 1, 1, 1, 2, 60m, null, "Beta");
            PayDtl(202, 1, 1, 2, 1, 70m, null, "Gamma");
            const string order = " AtsbApplyWordNum DESC ,CtsbPayNo DESC ";
            int total;

            // Three rows are expected: case 1 once per payment, and case 2, which has no payment,
            // once with pay number 0. Sorted by word number and then pay number descending, the
            // first two are T2020002/0 and T2020001/2.
            var page = Service().SelectDataWithSearchByPage(new Dictionary<string, string> { { "BtsbYear", "202" } }, order, 0, 2, out total).ToList();
            Assert.Equal(3, total);
            Assert.Equal(new[] { "T2020002/0", "T2020001/2" }, page.Select(p => p.AtsbApplyWordNum + "/" + p.CtsbPayNo));
            var last = Service().SelectDataWithSearchByPage(new Dictionary<string, string> { { "BtsbYear", "202" } }, order, 1, 2, out total).Single();
            Assert.Equal(1, last.CtsbPayNo);
            // The row's money is the decision's 300, not the 110 from payment 1's detail lines.
            Assert.Equal(100m + 200m, last.BtsbMoney);

            // Lower-case beta is expected to find payee Beta, and the memo filter is expected to
            // match a partial value that holds a quote.
            var byPayee = Service().SelectDataWithSearchByPage(new Dictionary<string, string> { { "BtsbYear", "202" }, { "DtsbPayeeName", "beta" } }, order, 0, 10, out total).Single();
            Assert.Equal(1, byPayee.CtsbPayNo);
            var byMemo = Service().SelectDataWithSearchByPage(new Dictionary<string, string> { { "BtsbYear", "202" }, { "CtsbMemo", "O'Nei" } }, order, 0, 10, out total).Single();
            Assert.Equal("O'Neil", byMemo.CtsbMemo);
        }
    }
}
