/*
 * Uses a client that never signs in to check that the root, About and Contact pages answer with
 * their views' text.
 */
using Xunit;

namespace Pay.Tests
{
    [Collection("site")]
    public class HomeTests
    {
        readonly SiteFixture site;
        public HomeTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void RootPagesAnswerWithTheirViews()
        {
            using (var client = site.NewClient())
            {
                // GetStringAsync throws on a non-success status, so each call also checks that the
                // page answered.
                Assert.Contains("<title>Home Page - PAY</title>", client.GetStringAsync("/").Result);
                Assert.Contains("Your application description page.", client.GetStringAsync("/Home/About").Result);
                Assert.Contains("Your contact page.", client.GetStringAsync("/Home/Contact").Result);
            }
        }
    }
}
