/*
 * Drives the admin pages of the payroll site over HTTP as the signed-in "admin" user, posting what
 * each page's forms and scripts post and checking the HTML or JSON that comes back. Each test
 * signs in through the shared SiteFixture and disposes its client when done. Tests that need time
 * data call Initialize, which records one clock-in for MNL0001 and initializes the Period period
 * at most once per run, using a static flag. SaveEmployee builds the multipart form that the
 * employee page submits. Rows written by one test stay visible to others, so list checks look for
 * unique values rather than fixed counts.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;
using static Pay.Tests.SiteClient;

namespace Pay.Tests
{
    /// <summary>
    /// The Admin pages' jobs, signed in as the sample user "admin" (employee MNL0001, current
    /// period January 1-15, 2025), calling each page's endpoints as its scripts and forms do.
    /// </summary>
    [Collection("site")]
    public class AdminTests
    {
        /// <summary>
        /// RecordId of admin's current payroll period. It is passed as recordId or periodId, and
        /// the PayrollPeriod field of adjustments and summaries is compared against it.
        /// </summary>
        const string Period = "6f1c2a4e-0b1d-4c55-9a1e-3f0a2b7c9d01";
        /// <summary>
        /// Static because xUnit builds a new AdminTests instance for each test, and an instance
        /// field would start false in every one of them.
        /// </summary>
        static bool initialized;
        /// <summary>
        /// Supplied by xUnit to every class in the "site" collection; it provides SignIn, NewClient
        /// and Sql.
        /// </summary>
        readonly SiteFixture site;
        public AdminTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Once a run: MNL0001 clocks 08:00-17:00 on 2 January (through the API, as the MySpace
        /// time log does), then the period is initialized from the payroll period page.
        /// </summary>
        void Initialize(HttpClient client)
        {
            if (initialized) return;
            // RecordId is a new Guid on every call, so only the flag keeps this day from being
            // posted twice. The 08:00-17:00 entry on 2 January is the one later read back as 8
            // hours of TotalHrs, RegHrs or Reg_Hrs.
            client.PostBody("api/TimeEntry/SaveTimeRecord", new { RecordId = Guid.NewGuid(), EmpID = "MNL0001", Date = "2025-01-02", TimeIn = "2025-01-02T08:00:00", TimeOut = "2025-01-02T17:00:00" });
            // The endpoint answers a JSON object whose "Result" is "success" when the period is
            // initialized.
            Assert.Equal("success", (string)client.PostJson("Admin/PayrollPeriod/InitializePeriod", "recordId", Period)["Result"]);
            // Set only after both steps pass, so a failed assertion leaves it false and the next
            // test that calls Initialize runs them again.
            initialized = true;
        }

        /// <summary>
        /// mode is "New" or "Edit". The optional picture goes in the "file" part, named face.png.
        /// The method returns the page that the save answers with.
        /// </summary>
        static string SaveEmployee(HttpClient client, string mode, string id, string lastname, string firstname, HttpContent picture = null)
        {
            var form = new MultipartFormDataContent();
            // Flat name/value list of 14 pairs, with names at even indexes. Codes such as FIN must
            // exist in the form's option lists; FIN shows as Finance in the details test.
            string[] fields = { "EditMode", mode, "EmployeeDetail.EmpID", id, "EmployeeDetail.Lastname", lastname, "EmployeeDetail.Firstname", firstname,
                "EmployeeDetail.Department", "FIN", "EmployeeDetail.Position", "STF", "EmployeeDetail.EmploymentStatus", "ACT", "EmployeeDetail.ShiftCode", "DAY",
                "EmployeeDetail.Location", "CEB", "EmployeeDetail.Approver", "MNL0001", "EmployeeDetail.DateHired", "2024-03-01",
                "EmployeeDetail.Restday", "6,7", "EmployeeDetail.GracePeriod", "15", "EmployeeDetail.VL", "15" };
            // Steps by two so that fields[i] names the part and fields[i + 1] gives its value.
            for (int i = 0; i < fields.Length; i += 2) form.Add(new StringContent(fields[i + 1]), fields[i]);
            if (picture != null) form.Add(picture, "file", "face.png");
            // .Result blocks until the post completes; the page text from SiteClient.Body is what
            // callers assert on.
            return SiteClient.Body(client.PostAsync("admin/Employee/SaveEmployeeDetails", form).Result, "SaveEmployeeDetails");
        }

        [Fact]
        public void AdminHomeLinksEachAdminPage()
        {
            using (var client = site.SignIn("admin"))
            {
                var home = client.Get("Admin/Home");
                foreach (var page in new[] { "Employee", "Holiday", "LeaveRequest", "OvertimeRequest", "Lookup", "PayrollAdjustment/PayAdjustment", "PayrollPeriod", "TimeSummary" })
                {
                    // Matches the exact attribute text, so casing or a trailing slash on any of
                    // the eight links fails the test.
                    Assert.Contains("href=\"/Admin/" + page + "\"", home);
                    client.Get("Admin/" + page);
                }
                // Depends on Period still being admin's current period; the payroll period test
                // restores it in a finally block.
                Assert.Contains("Payroll period: January 1-15, 2025", client.Get("Admin/Employee/Payslip"));
            }
        }

        [Fact]
        public void EmployeeListPagesSortsAndFilters()
        {
            using (var client = site.SignIn("admin"))
            {
                // The two last names sit at opposite ends of the alphabet, so the sort and the
                // filter below have rows to tell apart.
                SaveEmployee(client, "New", "LST01", "Zamora", "Ana");
                SaveEmployee(client, "New", "LST02", "Abad", "Ben");
                Assert.Contains("admin/Employee/GetEmployeeList", client.Get("Admin/Employee"));

                // A page size of 100 is taken as the whole list, which holds only while fewer than
                // 100 employees exist.
                var all = Records(client.PostJson("admin/Employee/GetEmployeeList?jtStartIndex=0&jtPageSize=100&jtSorting=Lastname%20ASC")).Select(r => (string)r["Lastname"]).ToList();
                // The server's order must match an ordinal, case-insensitive ascending sort of the
                // same names.
                Assert.Equal(all.OrderBy(n => n, StringComparer.OrdinalIgnoreCase), all);
                Assert.Contains("Zamora", all);
                // Start 1 with size 2 must give the 2nd and 3rd names of the full list. For [Abad,
                // Cruz, Santos, Zamora] that is [Cruz, Santos].
                var page = client.PostJson("admin/Employee/GetEmployeeList?jtStartIndex=1&jtPageSize=2&jtSorting=Lastname%20ASC");
                Assert.Equal(all.Skip(1).Take(2), Records(page).Select(r => (string)r["Lastname"]));
                // TotalRecordCount counts every matching row, not just the page; LST01, LST02 and
                // MNL0001 make at least 3.
                Assert.True((int)page["TotalRecordCount"] >= 3);
                page = client.PostJson("admin/Employee/GetEmployeeList?jtStartIndex=0&jtPageSize=1&jtSorting=Lastname%20DESC");
                // One row sorted descending must be the last name of the ascending list.
                Assert.Equal(all.Last(), (string)Records(page).Single()["Lastname"]);

                // "amor" sits inside "Zamora", so the filter matches a contained value, not only a
                // prefix.
                var filtered = client.PostJson("admin/Employee/GetEmployeeList?jtStartIndex=0&jtPageSize=10&jtSorting=Lastname%20ASC", "field", "Lastname", "filterValue", "amor");
                Assert.Equal("LST01", (string)Records(filtered).Single()["EmpID"]);
                // With a filter set, the total counts only the rows that match.
                Assert.Equal(1, (int)filtered["TotalRecordCount"]);
                // No last name contains "#". The request also carries no jtSorting, so this checks
                // that the list still answers without it.
                Assert.Empty(Records(client.PostJson("admin/Employee/GetEmployeeList?jtStartIndex=0&jtPageSize=10", "field", "Lastname", "filterValue", "#")));
            }
        }

        [Fact]
        public void EmployeeDetailsAreAddedAndEditedWithPictureAndBenefits()
        {
            using (var client = site.SignIn("admin"))
            {
                var form = client.Get("Admin/Employee/EmployeeDetails");
                Assert.Contains("value=\"New\"", form);
                // A new form proposes an ID made of "MNL" and today's date formatted MMddyy.
                Assert.Contains("value=\"MNL" + DateTime.Today.ToString("MMddyy") + "\"", form);
                Assert.Contains("<option value=\"FIN\">Finance</option>", form);
                Assert.Contains("<option value=\"MNL0001\">Santos, Maria</option>", form);

                // The test compares these bytes only with the downloaded file.
                var picture = new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 1, 2, 3 };
                var page = SaveEmployee(client, "New", "EMP01", "Cruz", "Juan", new ByteArrayContent(picture));
                // After a New save the form comes back in Edit mode, with the saved values and
                // selections rendered again.
                Assert.Contains("value=\"Edit\"", page);
                Assert.Contains("value=\"Cruz\"", page);
                Assert.Contains("<option selected=\"selected\" value=\"FIN\">Finance</option>", page);
                Assert.Contains("<option selected=\"selected\" value=\"MNL0001\">Santos, Maria</option>", page);
                Assert.Contains("value=\"2024-03-01\"", page);
                // The picture is stored under Content/Pictures with the EmpID as its name and .png
                // as its extension, whatever the uploaded name was.
                Assert.Contains("src=\"/Content/Pictures/EMP01.png\"", page);
                // The download must equal the upload byte for byte.
                Assert.Equal(picture, client.GetByteArrayAsync("Content/Pictures/EMP01.png").Result);
                // Only picture types are saved, and a name without a dot is refused too.
                foreach (var name in new[] { "face.aspx", "face" })
                {
                    // A minimal form: only EditMode, EmpID and the file, under a refused name.
                    var upload = new MultipartFormDataContent { { new StringContent("New"), "EditMode" }, { new StringContent("EMP02"), "EmployeeDetail.EmpID" }, { new ByteArrayContent(picture), "file", name } };
                    Assert.Equal(HttpStatusCode.BadRequest, client.PostAsync("admin/Employee/SaveEmployeeDetails", upload).Result.StatusCode);
                }
                // Shows that the refused .aspx upload was not stored under EMP02's name.
                Assert.Equal(HttpStatusCode.NotFound, client.GetAsync("Content/Pictures/EMP02.aspx").Result.StatusCode);

                // This edit posts no picture, yet the existing picture link has to remain.
                page = SaveEmployee(client, "Edit", "EMP01", "Dela Cruz", "Juan");
                Assert.Contains("value=\"Dela Cruz\"", page);
                Assert.Contains("src=\"/Content/Pictures/EMP01.png\"", page);

                // Account 102 comes back as "PhilHealth" in the benefit list below.
                page = client.Post("Admin/Employee/SaveBenefit", "EmpBenefit.EmpID", "EMP01", "EmpBenefit.AccountId", "102", "EmpBenefit.Amount", "450.5", "EmpBenefit.PayPeriod", "2");
                Assert.Contains("admin/Employee/LoadEmployeeBenefits/", page);
                // Single requires EMP01 to have exactly one benefit.
                var benefit = Records(client.PostJson("admin/Employee/LoadEmployeeBenefits/EMP01")).Single();
                Assert.Equal("PhilHealth", (string)benefit["AccountName"]);
                Assert.Equal(450.5, (double)benefit["Amount"]);
                Assert.Equal("2", (string)benefit["PayPeriod"]);
            }
        }

        [Fact]
        public void EmployeeTimeCardShowsThePeriodAndComputesItsHours()
        {
            using (var client = site.SignIn("admin"))
            {
                Initialize(client);
                var page = client.Get("admin/Employee/TimeEntry/MNL0001/Santos,%20Maria%20R");
                Assert.Contains("Santos, Maria R. (MNL0001)", page);
                Assert.Contains("\"" + Period + "\"", page);

                var cards = Records(client.PostJson("admin/Employee/GetTimeEntry/MNL0001/" + Period));
                // One card per day of January 1-15, so index 0 is 1 January and index 1 is 2
                // January.
                Assert.Equal(15, cards.Count);
                var card = cards[1];
                // The JSON date is converted to local time before the calendar day is compared.
                Assert.Equal(new DateTime(2025, 1, 2), ((DateTime)card["Date"]).ToLocalTime());
                Assert.Equal("08:00 AM", (string)card["TimeInString"]);
                Assert.Equal("05:00 PM", (string)card["TimeOutString"]);
                // A day with no time record shows this dash placeholder instead of a time.
                Assert.Equal("-------------", (string)cards[2]["TimeInString"]);

                // The endpoint answers the JSON literal true, which is read here as the string
                // "true".
                Assert.Equal("true", (string)client.PostJson("Admin/Employee/ComputeHrsPerEmployeeId", "periodId", Period, "employeeId", "MNL0001"));
                // TotalHrs stays unset until ComputeHrsPerEmployeeId has run; then the 08:00-17:00
                // day counts as 8.
                Assert.Equal(8, (double)Records(client.PostJson("admin/Employee/GetTimeEntry/MNL0001/" + Period))[1]["TotalHrs"]);
                var summary = client.PostJson("admin/Employee/GetTimeSummaryPerEmployeeId", "payrollPeriod", Period, "empId", "MNL0001");
                Assert.Equal("MNL0001", (string)summary["EmpID"]);
                Assert.Equal(8, (double)summary["RegHrs"]);
            }
        }

        [Fact]
        public void HolidaysAreAddedAndListedByYearAndInFull()
        {
            using (var client = site.SignIn("admin"))
            {
                var page = client.Get("Admin/Holiday");
                Assert.Contains("<option value=\"RH\">Regular holiday</option>", page);
                Assert.Contains("<option value=\"ALL\">ALL</option>", page);

                // A 2026 date keeps this holiday apart from the 2025 period data. The save answers
                // with the add form again.
                page = client.Post("Admin/Holiday/SaveHoliday", "Holiday.HolidayDate", "2026-06-12", "Holiday.Description", "Independence Day",
                    "Holiday.HolidayType", "RH", "Holiday.ApplicableTo", "ALL");
                Assert.Contains("Add a holiday", page);
                // Single with a predicate tolerates other 2026 holidays but fails if this
                // description appears twice.
                var holiday = Records(client.PostJson("admin/Holiday/GetHolidayListByYear/2026")).Single(h => (string)h["Description"] == "Independence Day");
                Assert.Equal("2026", (string)holiday["Year"]);
                Assert.Equal("RH", (string)holiday["HolidayType"]);
                Assert.Equal(new DateTime(2026, 6, 12), ((DateTime)holiday["HolidayDate"]).ToLocalTime());
                // The by-year list leaves out other years, while the full list below includes the
                // holiday.
                Assert.DoesNotContain(Records(client.PostJson("admin/Holiday/GetHolidayListByYear/2027")), h => (string)h["Description"] == "Independence Day");
                Assert.Contains(Records(client.PostJson("admin/Holiday/GetHolidayList")), h => (string)h["Description"] == "Independence Day");
            }
        }

        [Fact]
        public void LeaveRequestsOfAnEmployeeArePaged()
        {
            using (var client = site.SignIn("admin"))
            {
                // Three one-day leaves on March 3, 4 and 5 share one LeaveRequestNo and are posted
                // together as one array.
                var leaves = new[] { 3, 4, 5 }.Select(d => new { EmpId = "ADMLV", LeaveRequestNo = "LR09001", LeaveDate = "2025-03-0" + d, NumberOfDays = 1, LeaveType = "VL", DateFiled = "2025-02-20" });
                Assert.Equal("true", client.PostBody("api/LeaveRequest/SaveLeaveRequest/ADMLV", leaves));
                Assert.Contains("value=\"ADMLV\"", client.Get("Admin/LeaveRequest?empId=ADMLV"));

                var page = client.PostJson("admin/LeaveRequest/GetLeaveRequestByEmpId/ADMLV?jtStartIndex=0&jtPageSize=2");
                Assert.Equal(3, (int)page["TotalRecordCount"]);
                // No jtSorting is sent, yet rows come latest leave date first: 5 and 4 on page
                // one, then 3 from start index 2.
                Assert.Equal(new[] { 5, 4 }, Records(page).Select(r => ((DateTime)r["LeaveDate"]).ToLocalTime().Day));
                page = client.PostJson("admin/LeaveRequest/GetLeaveRequestByEmpId/ADMLV?jtStartIndex=2&jtPageSize=2");
                Assert.Equal(3, ((DateTime)Records(page).Single()["LeaveDate"]).ToLocalTime().Day);
            }
        }

        [Fact]
        public void OvertimeRequestsOfAnEmployeeArePagedAndSorted()
        {
            using (var client = site.SignIn("admin"))
            {
                // Each overtime is posted separately, and d completes the number: 3 gives OT09003.
                foreach (var d in new[] { 3, 4, 5 })
                    Assert.Equal("true", client.PostBody("api/Overtime/SaveOvertimeRequest", new { EmpId = "ADMOT", OTRequestNo = "OT0900" + d, DateFrom = "2025-03-0" + d + "T18:00:00", DateTo = "2025-03-0" + d + "T20:00:00", NumberOfHrs = 2, DateFiled = "2025-03-01" }));
                Assert.Contains("value=\"ADMOT\"", client.Get("Admin/OvertimeRequest?empId=ADMOT"));

                var page = client.PostJson("admin/OvertimeRequest/GetOvertimeRequestByEmpId/ADMOT?jtStartIndex=0&jtPageSize=2&jtSorting=OTRequestNo%20DESC");
                Assert.Equal(3, (int)page["TotalRecordCount"]);
                // Sorted by OTRequestNo descending, start 0 with size 2 gives OT09005 and OT09004,
                // and start 2 gives OT09003.
                Assert.Equal(new[] { "OT09005", "OT09004" }, Records(page).Select(r => (string)r["OTRequestNo"]));
                page = client.PostJson("admin/OvertimeRequest/GetOvertimeRequestByEmpId/ADMOT?jtStartIndex=2&jtPageSize=2&jtSorting=OTRequestNo%20DESC");
                Assert.Equal("OT09003", (string)Records(page).Single()["OTRequestNo"]);
            }
        }

        [Fact]
        public void LookupListsAnswerByTag()
        {
            using (var client = site.SignIn("admin"))
            {
                Assert.Contains("GetEmployeeStatusList", client.Get("Admin/Lookup"));
                // Pairs of lookup action and a code that its list must contain.
                var expected = new[] { "GetDepartment", "ADM", "GetPayrollTerms", "SM", "GetShiftSchedule", "DAY", "GetPositionList", "MGR",
                    "GetEmployeeType", "REG", "GetHolidayType", "RH", "GetMaritalStatusList", "S", "GetEmployeeStatusList", "ACT" };
                for (int i = 0; i < expected.Length; i += 2)
                    Assert.Contains(Records(client.PostJson("Admin/Lookup/" + expected[i])), r => (string)r["Code"] == expected[i + 1]);
            }
        }

        [Fact]
        public void PayrollAdjustmentIsAddedToTheCurrentPeriod()
        {
            using (var client = site.SignIn("admin"))
            {
                var form = client.Get("Admin/PayrollAdjustment/PayAdjustment");
                Assert.Contains("<option value=\"201\">Allowance</option>", form);
                form = client.Post("Admin/PayrollAdjustment/SaveAdjustment", "PayAdjustment.EmpID", "MNL0001", "PayAdjustment.EmpName", "Santos, Maria",
                    "PayAdjustment.AccountID", "201", "PayAdjustment.AccountName", "Allowance", "PayAdjustment.Description", "Rice allowance",
                    "PayAdjustment.Amount", "1500", "PayAdjustment.Remarks", "January");
                // The save answers with the form, where the posted employee is now selected.
                Assert.Contains("<option selected=\"selected\" value=\"MNL0001\">Santos, Maria</option>", form);

                var adjustment = Records(client.PostJson("admin/PayrollAdjustment/GetPayAdjustmentList")).Single(a => (string)a["Description"] == "Rice allowance");
                // No period was posted, so the adjustment must have been filed under admin's
                // current period.
                Assert.Equal(Period, (string)adjustment["PayrollPeriod"]);
                Assert.Equal("Santos, Maria", (string)adjustment["EmpName"]);
                Assert.Equal(201, (int)adjustment["AccountID"]);
                Assert.Equal(1500, (double)adjustment["Amount"]);
            }
        }

        [Fact]
        public void PayrollPeriodsAreInitializedComputedAndSetAsCurrent()
        {
            // A new id each run keeps this insert from colliding with a row from an earlier run.
            var second = Guid.NewGuid().ToString();
            // Adds an uninitialized second period directly in the database; @p0 is bound to
            // second.
            site.Sql("INSERT INTO dbo.PayrollPeriods (RecordId, Ctr, Description, DateFrom, DateTo, PayrollDate, IsClosed, IsLocked, IsInitialized) VALUES (@p0, 2, 'January 16-31, 2025', '2025-01-16', '2025-01-31', '2025-02-05', 0, 0, 0)", second);
            using (var client = site.SignIn("admin"))
            {
                var periods = Records(client.PostJson("Admin/PayrollPeriod/GetPayrollList"));
                Assert.Equal("January 1-15, 2025", (string)periods.Single(p => (string)p["RecordId"] == Period)["Description"]);
                Assert.Contains(periods, p => (string)p["RecordId"] == second);

                Initialize(client);
                // Initializing the period gives MNL0001 one time card per day, 15 in all.
                Assert.Equal(15, Records(client.PostJson("admin/Employee/GetTimeEntry/MNL0001/" + Period)).Count);
                Assert.Equal("success", (string)client.PostJson("Admin/PayrollPeriod/ComputeHrs", "recordId", Period)["Result"]);
                // The GET form of ComputeHrs answers the same JSON; it is parsed from the raw page
                // text.
                Assert.Equal("success", (string)JToken.Parse(client.Get("Admin/PayrollPeriod/ComputeHrs?recordId=" + Period))["Result"]);
                // This endpoint reports the computed hours as Reg_Hrs, unlike the TotalHrs checked
                // in the time card test.
                Assert.Equal(8, (double)Records(client.PostJson("admin/Employee/GetTimeEntry/MNL0001/" + Period))[1]["Reg_Hrs"]);

                // SetPeriod changes admin's stored period, and other tests expect Period to be
                // current. The finally block restores it even when an assertion here fails.
                try
                {
                    Assert.Equal("success", (string)client.PostJson("Admin/PayrollPeriod/SetPeriod", "recordId", second, "periodDesc", "January 16-31, 2025")["Result"]);
                    Assert.Contains("Current period: January 16-31, 2025", client.Get("Admin/PayrollPeriod"));
                    // SetPeriod stores the chosen id in the PeriodId column of admin's AspNetUsers
                    // row.
                    Assert.Equal(second, site.Sql("SELECT PeriodId FROM dbo.AspNetUsers WHERE UserName = 'admin'"));
                }
                finally
                {
                    // Restores the original period; the answer is not checked here.
                    client.PostJson("Admin/PayrollPeriod/SetPeriod", "recordId", Period, "periodDesc", "January 1-15, 2025");
                }
            }
        }

        [Fact]
        public void TimeSummaryListsTheCurrentPeriod()
        {
            using (var client = site.SignIn("admin"))
            {
                Initialize(client);
                // Computes hours first so that RegHrs is filled in; that result is checked in the
                // time card test.
                client.PostJson("Admin/Employee/ComputeHrsPerEmployeeId", "periodId", Period, "employeeId", "MNL0001");
                Assert.Contains("admin/TimeSummary/GetTimeSummaryList", client.Get("Admin/TimeSummary/TimeSummaryList"));
                // The list takes no period argument, and the PayrollPeriod check below shows its
                // rows belong to admin's current period.
                var row = Records(client.PostJson("admin/TimeSummary/GetTimeSummaryList")).Single(r => (string)r["EmpID"] == "MNL0001");
                Assert.Equal("Santos, Maria", (string)row["FullName"]);
                Assert.Equal(Period, (string)row["PayrollPeriod"]);
                Assert.Equal(8, (double)row["RegHrs"]);
            }
        }
    }
}
