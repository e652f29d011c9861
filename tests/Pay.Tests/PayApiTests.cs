using System;
using System.Data.SqlClient;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Pay.Tests
{
    /// <summary>
    /// The PAY Web API through the running site, after signing in as a user the test stored.
    /// </summary>
    [Collection("site")]
    public class PayApiTests
    {
        readonly SiteFixture site;
        public PayApiTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void SignedInUserReadsSavesAndApprovesStoredRowsThroughTheApi()
        {
            var key = Guid.NewGuid().ToString("N").Substring(0, 8);
            string empId = "T" + key, lrNo = "LR" + key, periodId = Guid.NewGuid().ToString();
            Execute("INSERT INTO dbo.PayrollPeriods (RecordId, Ctr, Description, DateFrom, DateTo) VALUES (@Id, 90, @Desc, '2025-03-01', '2025-03-15')",
                "@Id", new Guid(periodId), "@Desc", "Period " + key);
            Execute("INSERT INTO dbo.Employees (EmpID, Lastname, Firstname, Position, EmploymentStatus, ShiftCode, GracePeriod, Restday, Location) VALUES (@EmpID, @Lastname, 'Ana', 'MGR', 'ACT', 'DAY', 15, '6,7', 'MNL')",
                "@EmpID", empId, "@Lastname", "Cruz" + key);
            Execute("INSERT INTO dbo.AspNetUsers (Id, EmailConfirmed, PhoneNumberConfirmed, TwoFactorEnabled, LockoutEnabled, AccessFailedCount, UserName, EmpID, PeriodId, PeriodDesc) VALUES (@Id, 0, 0, 0, 0, 0, @UserName, @EmpID, @PeriodId, @PeriodDesc)",
                "@Id", Guid.NewGuid().ToString(), "@UserName", "user" + key, "@EmpID", empId, "@PeriodId", periodId, "@PeriodDesc", "Period " + key);
            Execute("INSERT INTO dbo.LeaveRequests (RecordId, EmpId, LeaveRequestNo, DateFiled, LeaveDate, NumberOfDays, LeaveType, IsApproved) VALUES (NEWID(), @EmpId, @No, '2025-03-01', '2025-03-05', 1, 'VL', 0)",
                "@EmpId", empId, "@No", lrNo);

            using (var client = site.NewClient())
            {
                Assert.Contains("Unknown user name.", client.Post("Account/Login", "userName", "nobody" + key));
                // The layout shows the signed-in user's current period.
                Assert.Contains("Period " + key, client.Post("Account/Login", "userName", "user" + key));

                Assert.Equal("Cruz" + key, (string)JObject.Parse(client.Get("api/Employee/GetEmployeeDetails/" + empId))["Lastname"]);
                Assert.Equal("\"6,7\"", client.Get("api/Employee/GetRestDay/" + empId));

                // An unsorted grid leaves the last segment empty; approval is a GET with a bare bool answer.
                var leave = Assert.Single(JArray.Parse(client.Get("api/LeaveRequest/GetLeaveRequestByEmpId/" + empId + "/none/none/10/0/")));
                Assert.Equal(lrNo, (string)leave["LeaveRequestNo"]);
                Assert.Equal("true", client.Get("api/LeaveRequest/SaveApproval/" + lrNo + "/ok/1/" + empId));
                Assert.Equal(1, (int)Assert.Single(JArray.Parse(client.Get("api/LeaveRequest/GetLeaveRequestDetail/" + lrNo)))["IsApproved"]);

                // A JSON body saved through the API comes back on the admin page of the session's period.
                var adjustment = new JObject { ["PayrollPeriod"] = periodId, ["EmpID"] = empId, ["AccountID"] = 201, ["Amount"] = 150.5 };
                Assert.Equal("true", SiteClient.Body(client.PostAsync("api/PayrollAdjustment/SaveAdjustment/", new StringContent(adjustment.ToString(), Encoding.UTF8, "application/json")).Result, "SaveAdjustment"));
                var records = (JArray)client.PostJson("admin/PayrollAdjustment/GetPayAdjustmentList")["Records"];
                Assert.Equal(150.5, (double)Assert.Single(records)["Amount"]);
            }
        }

        /// <summary>Runs one statement on the run's PAY database with the given (name, value) parameters.</summary>
        void Execute(string sql, params object[] parameters)
        {
            using (var conn = new SqlConnection("Data Source=127.0.0.1," + site.SqlPort + ";Initial Catalog=PAY;User ID=pay;Password=pay"))
            using (var cmd = new SqlCommand(sql, conn))
            {
                for (int i = 0; i < parameters.Length; i += 2) cmd.Parameters.AddWithValue((string)parameters[i], parameters[i + 1]);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }
    }
}
