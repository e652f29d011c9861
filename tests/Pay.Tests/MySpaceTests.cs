/*
 * Drives the self-service pages end to end over HTTP through the shared site fixture: it seeds a
 * manager and a staff member once, then files, approves, rejects, clocks and computes as the
 * pages' scripts and forms do. The helpers read request numbers and anti-forgery tokens out of
 * rendered HTML and post them back, so each request uses the number of the form just fetched. The
 * staff member's leave, overtime and time records build up across tests, so assertions compare
 * counts before and after, use lower bounds or pick rows by request number. Where a test changes
 * shared rows, such as payroll periods or leave balances, it deletes or restores them in finally
 * blocks so other tests see the seeded values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;
using static Pay.Tests.SiteClient;

namespace Pay.Tests
{
    /// <summary>
    /// The MySpace pages' jobs, signed in as a staff member (MSSTF, in Cebu, rest days Saturday and
    /// Sunday) or as the manager who approves the staff member's requests (MSMGR), calling each
    /// page's endpoints as its scripts and forms do.
    /// </summary>
    [Collection("site")]
    public class MySpaceTests
    {
        /// <summary>The staff member's current period, which the time card test adds and initializes.</summary>
        const string Period = "2d7e5c1a-94b3-4f0e-b6a8-0c5d3e2f1a77";
        /// <summary>
        /// Static, so the seeding below runs only once even though xUnit builds a new instance for
        /// every test; the tests in this collection run one at a time, so the flag is not raced.
        /// </summary>
        static bool seeded;
        readonly SiteFixture site;

        /// <summary>
        /// Seeds the two employees and their sign-ins before the first test. Each array holds, in
        /// order, the employee id, last name, first name, position, approver and user name.
        /// </summary>
        public MySpaceTests(SiteFixture site)
        {
            this.site = site;
            if (seeded) return;
            // The manager has no approver, and the staff member's approver is the manager's id.
            // Team pages and approvals in later tests rely on that link.
            foreach (var e in new[] { new[] { "MSMGR", "Tan", "Rosa", "MGR", null, "msmgr" }, new[] { "MSSTF", "Torres", "Carlo", "STF", "MSMGR", "msstaff" } })
            {
                // A null approver is passed as DBNull.Value, because a plain null cannot be sent
                // as a SQL parameter value. Restday '6,7', Location 'CEB' and VL 15 are the values
                // the leave, holiday and profile tests expect.
                site.Sql("INSERT INTO dbo.Employees (EmpID, Lastname, Firstname, Department, Position, Approver, EmploymentStatus, EmploymentType, ShiftCode, GracePeriod, Restday, Location, VL, DateHired) " +
                    "VALUES (@p0, @p1, @p2, 'FIN', @p3, @p4, 'ACT', 'REG', 'DAY', 15, '6,7', 'CEB', 15, '2023-05-02')", e[0], e[1], e[2], e[3], (object)e[4] ?? DBNull.Value);
                // Every sign-in gets the constant Period as its current period. The time card test
                // initializes that period, and the time entry page shows it.
                site.Sql("INSERT INTO dbo.AspNetUsers (Id, EmailConfirmed, PhoneNumberConfirmed, TwoFactorEnabled, LockoutEnabled, AccessFailedCount, UserName, EmpID, PeriodId, PeriodDesc) " +
                    "VALUES (@p0, 0, 0, 0, 0, 0, @p1, @p2, @p3, 'February 3-5, 2025')", Guid.NewGuid().ToString(), e[5], e[0], Period);
            }
            // Set only after both employees are inserted. If an insert throws, the flag stays
            // false and the next test's constructor tries again.
            seeded = true;
        }

        /// <summary>
        /// Casts the JSON value to DateTime and converts it to local time, so it can be compared
        /// with the local DateTime values the tests build.
        /// </summary>
        static DateTime Date(JToken value) { return ((DateTime)value).ToLocalTime(); }

        /// <summary>The anti-forgery token of a team page, which its script posts with a decision.</summary>
        static string Token(string page) { return Regex.Match(page, "name=\"__RequestVerificationToken\" type=\"hidden\" value=\"([^\"]*)\"").Groups[1].Value; }

        /// <summary>The leave form's request number; files the given days (day count codes) under it as the form's script does.</summary>
        static string FileLeave(HttpClient staff, params object[] dayAndCode)
        {
            // Scrapes the next request number from the form's table cell, which the save must
            // reuse. If the pattern is not found, lrNo is an empty string.
            var lrNo = Regex.Match(staff.Get("MySpace/LeaveRequest"), @"Request no\.</td><td>(LR\d+)<").Groups[1].Value;
            // Reads the arguments as (day, code) pairs, so an odd trailing day is dropped. Code 1
            // counts as a whole day and any other code as 0.5. For example, (day A, 1, day B, 2)
            // gives 1 + 0.5 = 1.5 days, the total the approver test checks.
            var rows = Enumerable.Range(0, dayAndCode.Length / 2).Select(i => (int)dayAndCode[2 * i + 1]).Select((code, i) => new
            {
                EmpId = "MSSTF", LeaveRequestNo = lrNo, LeaveDate = (string)dayAndCode[2 * i], NumberOfDays = code == 1 ? 1 : 0.5, Halfday = code,
                LeaveType = "VL", Remarks = "Family trip", DateFiled = "2025-03-03"
            });
            // The save endpoint replies with the literal body "true" on success. Any other reply
            // fails the test before the number is returned.
            Assert.Equal("true", staff.PostBody("MySpace/LeaveRequest/SaveLeaveRequest", rows));
            return lrNo;
        }

        /// <summary>Files an overtime request on the overtime form; returns its number.</summary>
        static string FileOvertime(HttpClient staff, string day)
        {
            // The overtime form carries its next request number in a hidden input, which is read
            // here and sent back with the save.
            var otNo = Regex.Match(staff.Get("MySpace/Overtime"), "name=\"OTRequest.OTRequestNo\" type=\"hidden\" value=\"(OT\\d+)\"").Groups[1].Value;
            // The 17:30 to 20:30 window on the given day matches the 3 hours claimed. The history
            // test later reads those 3 hours and the 17:30 start back.
            var next = staff.Post("MySpace/Overtime/SaveOvertimeRequest", "OTRequest.EmpId", "MSSTF", "OTRequest.OTRequestNo", otNo, "OTRequest.DateFiled", "2025-03-03",
                "OTRequest.DateFrom", day + "T17:30", "OTRequest.DateTo", day + "T20:30", "OTRequest.NumberOfHrs", "3", "OTRequest.Remarks", "Month end");
            // A successful save renders a fresh form, so the old number no longer appears in it.
            // That is how the save is confirmed.
            Assert.DoesNotContain("value=\"" + otNo + "\"", next);
            return otNo;
        }

        [Fact]
        public void MySpaceHomeAndTimeLinkEachPage()
        {
            using (var staff = site.SignIn("msstaff"))
            {
                // Checks that the home page links to each page, then fetches each one as well. The
                // Time page must in turn link to the log and entry subpages, and the log page must
                // offer clocking in.
                var home = staff.Get("MySpace/Home");
                foreach (var page in new[] { "Employee/EmployeeDetails", "Holiday", "LeaveRequest", "LeaveRequest/TeamLeaveRequest", "Overtime", "Overtime/TeamOvertimeRequest", "Time" })
                {
                    Assert.Contains("href=\"/MySpace/" + page + "\"", home);
                    staff.Get("MySpace/" + page);
                }
                var time = staff.Get("MySpace/Time");
                Assert.Contains("href=\"/MySpace/Time/TimeLog\"", time);
                Assert.Contains("href=\"/MySpace/Time/TimeEntry\"", time);
                Assert.Contains("Clock in", staff.Get("MySpace/Time/TimeLog"));
            }
        }

        [Fact]
        public void ProfileShowsMyDetailsWithTheirDescriptions()
        {
            using (var staff = site.SignIn("msstaff"))
            {
                var profile = staff.Get("MySpace/Employee/EmployeeDetails");
                // Expects the code values from the seed to be shown with their descriptions
                // (department, position, location), along with the approver, the hire date and a
                // VL balance of 15. The compute test restores that balance for this check.
                foreach (var text in new[] { "<td>MSSTF</td>", "Torres, Carlo", "<td>Finance</td>", "<td>Staff</td>", "<td>Cebu</td>", "<td>MSMGR</td>", "<td>2023-05-02</td>", "VL 15," })
                    Assert.Contains(text, profile);
            }
        }

        [Fact]
        public void HolidayListShowsTheHolidaysAdded()
        {
            using (var admin = site.SignIn("admin"))
            using (var staff = site.SignIn("msstaff"))
            {
                // The holiday applies to every location, so the staff member's list must include
                // it. The page must name the list endpoint that its script calls.
                admin.Post("Admin/Holiday/SaveHoliday", "Holiday.HolidayDate", "2025-08-21", "Holiday.Description", "Ninoy Aquino Day", "Holiday.HolidayType", "SH", "Holiday.ApplicableTo", "ALL");
                Assert.Contains("myspace/Holiday/GetHolidayList", staff.Get("MySpace/Holiday"));
                var holiday = Records(staff.PostJson("myspace/Holiday/GetHolidayList")).Single(h => (string)h["Description"] == "Ninoy Aquino Day");
                Assert.Equal(new DateTime(2025, 8, 21), Date(holiday["HolidayDate"]));
            }
        }

        [Fact]
        public void LeaveFormFilesOneRowPerDayAndHistoryIsPaged()
        {
            using (var admin = site.SignIn("admin"))
            using (var staff = site.SignIn("msstaff"))
            {
                // One holiday for the staff member's location and one for another location in the
                // same week. Only the first may come back from the per-employee lookup below.
                admin.Post("Admin/Holiday/SaveHoliday", "Holiday.HolidayDate", "2025-03-12", "Holiday.Description", "Cebu Charter Day", "Holiday.HolidayType", "SH", "Holiday.ApplicableTo", "CEB");
                admin.Post("Admin/Holiday/SaveHoliday", "Holiday.HolidayDate", "2025-03-13", "Holiday.Description", "Manila Day", "Holiday.HolidayType", "SH", "Holiday.ApplicableTo", "MNL");

                var form = staff.Get("MySpace/LeaveRequest");
                // The form embeds the employee's rest days, the seeded '6,7', for its script.
                Assert.Contains("(\"6,7\"", form);
                var types = (JArray)staff.PostJson("MySpace/LeaveRequest/GetLeaveType");
                // The leave types end with a "[Select]" placeholder entry, and the day counts are
                // exactly the codes 0 to 3.
                Assert.Equal("[Select]", (string)types.Last()["Code"]);
                Assert.Contains(types, t => (string)t["Code"] == "VL");
                Assert.Equal(new[] { "0", "1", "2", "3" }, ((JArray)staff.PostJson("MySpace/LeaveRequest/GetDayCount")).Select(c => (string)c["Code"]));
                // Only holidays of the employee's location (or of all) fall in the range.
                var holidays = (JArray)staff.PostJson("MySpace/LeaveRequest/GetHolidayPerEmployee", "dtFrom", "2025-03-10", "dtTo", "2025-03-16");
                Assert.Equal(new DateTime(2025, 3, 12), Date(holidays.Single()["HolidayDate"]));

                // The 12th is a holiday and the 15th and 16th are rest days: the form files the rest.
                var before = (int)staff.PostJson("myspace/LeaveRequest/GetLeaveRequestByEmpId/MSSTF?jtStartIndex=0&jtPageSize=3")["TotalRecordCount"];
                // The skipped holiday and rest days are not sent. The other-location holiday day
                // is filed with code 2 and the last day with code 3, so both count as half days.
                var lrNo = FileLeave(staff, "2025-03-10", 1, "2025-03-11", 1, "2025-03-13", 2, "2025-03-14", 3);
                // After a save the form moves on to a new number, so the used number no longer
                // appears.
                Assert.DoesNotContain(lrNo, staff.Get("MySpace/LeaveRequest"));

                // History is ordered by leave date, newest first. With a page size of 3 the first
                // page holds the three latest of the four days, and the record at index 3 is the
                // earliest day, still pending (IsApproved 0). This relies on no other leave of
                // this employee being dated later than these four.
                var page = staff.PostJson("myspace/LeaveRequest/GetLeaveRequestByEmpId/MSSTF?jtStartIndex=0&jtPageSize=3");
                Assert.Equal(before + 4, (int)page["TotalRecordCount"]);
                Assert.Equal(new[] { 14, 13, 11 }, Records(page).Select(r => Date(r["LeaveDate"]).Day));
                // The newest day was filed with code 3, so it counts as 0.5.
                Assert.Equal(0.5, (double)Records(page)[0]["NumberOfDays"]);
                var last = Records(staff.PostJson("myspace/LeaveRequest/GetLeaveRequestByEmpId/MSSTF?jtStartIndex=3&jtPageSize=3"))[0];
                Assert.Equal(new object[] { lrNo, 10, "VL", 0 }, new object[] { (string)last["LeaveRequestNo"], Date(last["LeaveDate"]).Day, (string)last["LeaveType"], (int)last["IsApproved"] });
            }
        }

        [Fact]
        public void ApproverSeesTeamLeaveDetailsAndApprovesWithANote()
        {
            using (var staff = site.SignIn("msstaff"))
            using (var manager = site.SignIn("msmgr"))
            {
                var lrNo = FileLeave(staff, "2025-02-17", 1, "2025-02-18", 2);
                var team = manager.Get("MySpace/LeaveRequest/TeamLeaveRequest");
                Assert.Contains("MySpace/LeaveRequest/GetTeamLeaveRequest", team);
                // The team list shows the manager's reports' pending requests with one row per
                // request. Two days filed as codes 1 and 2 add up to 1.5.
                var request = Records(manager.PostJson("MySpace/LeaveRequest/GetTeamLeaveRequest")).Single(r => (string)r["LeaveRequestNo"] == lrNo);
                Assert.Equal("Torres, Carlo", (string)request["FullName"]);
                Assert.Equal(1.5, (double)request["NumberOfDays"]);
                // Nobody reports to the staff member, so their team list is empty.
                Assert.Empty(Records(staff.PostJson("MySpace/LeaveRequest/GetTeamLeaveRequest")));

                // The detail returns one row per filed day, two here.
                Assert.Equal(2, ((JArray)manager.PostJson("MySpace/LeaveRequest/GetLeaveRequestDetail", "lrNo", lrNo)).Count);
                // Approval code 1 is posted with the token scraped from the team page. Every day
                // of the request then carries the approver's id and note, and the request leaves
                // the pending team list.
                Assert.Equal("success", (string)manager.PostJson("MySpace/LeaveRequest/SaveApproval", "lrNo", lrNo, "note", "Enjoy the trip", "approval", "1", "__RequestVerificationToken", Token(team))["status"]);
                foreach (var day in (JArray)manager.PostJson("MySpace/LeaveRequest/GetLeaveRequestDetail", "lrNo", lrNo))
                    Assert.Equal(new object[] { 1, "MSMGR", "Enjoy the trip" }, new object[] { (int)day["IsApproved"], (string)day["ApprovedBy"], (string)day["ApprovalNote"] });
                Assert.DoesNotContain(Records(manager.PostJson("MySpace/LeaveRequest/GetTeamLeaveRequest")), r => (string)r["LeaveRequestNo"] == lrNo);
            }
        }

        [Fact]
        public void ComputeCountsOnlyTheApprovedLeaveOfThePeriod()
        {
            // A period of its own, separate from Period, so the time card test's cards and summary
            // stay untouched.
            const string period = "5b0e1f3c-7d2a-4e69-8c41-2a9f6d0b3e15";
            using (var admin = site.SignIn("admin"))
            using (var staff = site.SignIn("msstaff"))
            using (var manager = site.SignIn("msmgr"))
            {
                // A leave on 20 January is approved; the one on the 21st is still pending.
                var approved = FileLeave(staff, "2025-01-20", 1);
                FileLeave(staff, "2025-01-21", 1);
                // One token from a single team page load serves all three decisions in this test.
                var token = Token(manager.Get("MySpace/LeaveRequest/TeamLeaveRequest"));
                manager.PostJson("MySpace/LeaveRequest/SaveApproval", "lrNo", approved, "note", "ok", "approval", "1", "__RequestVerificationToken", token);
                // One approved request for PL, ML, BL and SPL on 22-25 January, with one day of PL and five of each other leave.
                var lrNo = Regex.Match(staff.Get("MySpace/LeaveRequest"), @"Request no\.</td><td>(LR\d+)<").Groups[1].Value;
                // Day numbers are built as "2" + (2 + i), giving 22 to 25. Each request type gets
                // one full day, and this save's reply is not checked.
                staff.PostBody("MySpace/LeaveRequest/SaveLeaveRequest", new[] { "PL", "ML", "BL", "SPL" }.Select((type, i) => new
                    { EmpId = "MSSTF", LeaveRequestNo = lrNo, LeaveDate = "2025-01-2" + (2 + i), NumberOfDays = 1, Halfday = 1, LeaveType = type, DateFiled = "2025-01-06" }));
                manager.PostJson("MySpace/LeaveRequest/SaveApproval", "lrNo", lrNo, "note", "ok", "approval", "1", "__RequestVerificationToken", token);
                // Sets the balances the compute draws on. The BL leave type is paid from the BRL
                // column, and SIL gets a balance with no leave filed against it, as a control.
                site.Sql("UPDATE dbo.Employees SET PL = 1, ML = 5, BRL = 5, SPL = 5, SIL = 5 WHERE EmpID = 'MSSTF'");
                // The period row only needs to exist while it is initialized. It is deleted in
                // finally so tests that list periods never see it.
                site.Sql("INSERT INTO dbo.PayrollPeriods (RecordId, Ctr, Description, DateFrom, DateTo, IsClosed, IsLocked, IsInitialized) VALUES (@p0, 51, 'January 20-25, 2025', '2025-01-20', '2025-01-25', 0, 0, 0)", new Guid(period));
                try { admin.PostJson("Admin/PayrollPeriod/InitializePeriod", "recordId", period); }
                finally { site.Sql("DELETE FROM dbo.PayrollPeriods WHERE RecordId = @p0", new Guid(period)); }

                // Computing takes the approved days from the balances, which the profile test reads: they are put back.
                try
                {
                    Assert.Equal("true", (string)admin.PostJson("Admin/Employee/ComputeHrsPerEmployeeId", "periodId", period, "employeeId", "MSSTF"));
                    // Cards run in date order from the first day of the period. Card 0 is the
                    // approved VL day paid 8 hours, and card 1 is the pending day, with no day
                    // type and no paid hours.
                    var cards = Records(admin.PostJson("admin/Employee/GetTimeEntry/MSSTF/" + period));
                    Assert.Equal(new object[] { "VL", 8.0, null, null }, new object[] { (string)cards[0]["DayType"], (double?)cards[0]["PaidLeave_Hrs"], (string)cards[1]["DayType"], (double?)cards[1]["PaidLeave_Hrs"] });
                    // VL drops from 15 to 14 for the one approved day. The pending day is not
                    // counted.
                    Assert.Equal(14.0, Convert.ToDouble(site.Sql("SELECT VL FROM dbo.Employees WHERE EmpID = 'MSSTF'")));
                    // Each other leave is paid from and taken off its own balance.
                    Assert.Equal(new double?[] { 8, 8, 8, 8 }, new[] { "PL_Hrs", "ML_Hrs", "BL_Hrs", "SPL_Hrs" }.Select((hours, i) => (double?)cards[2 + i][hours]));
                    // PL goes from 1 to 0 and ML, BRL and SPL each go from 5 to 4. SIL stays at 5
                    // because no SIL leave was filed.
                    Assert.Equal(new[] { 0.0, 4, 4, 4, 5 }, new[] { "PL", "ML", "BRL", "SPL", "SIL" }.Select(balance => Convert.ToDouble(site.Sql("SELECT " + balance + " FROM dbo.Employees WHERE EmpID = 'MSSTF'"))));
                    // Once the leave is rejected its VL card has no approved leave: computing again keeps the balance.
                    manager.PostJson("MySpace/LeaveRequest/SaveApproval", "lrNo", approved, "note", "Cancelled", "approval", "2", "__RequestVerificationToken", token);
                    Assert.Equal("true", (string)admin.PostJson("Admin/Employee/ComputeHrsPerEmployeeId", "periodId", period, "employeeId", "MSSTF"));
                    Assert.Equal(14.0, Convert.ToDouble(site.Sql("SELECT VL FROM dbo.Employees WHERE EmpID = 'MSSTF'")));
                }
                finally { site.Sql("UPDATE dbo.Employees SET VL = 15, PL = NULL, ML = NULL, BRL = NULL, SPL = NULL, SIL = NULL WHERE EmpID = 'MSSTF'"); }
            }
        }

        [Fact]
        public void OvertimeFormFilesARequestAndHistoryIsPaged()
        {
            using (var staff = site.SignIn("msstaff"))
            {
                var first = FileOvertime(staff, "2025-05-05");
                var second = FileOvertime(staff, "2025-05-06");
                // The history is the session's employee's, whatever the URL names.
                var page = staff.PostJson("myspace/Overtime/GetOvertimeRequestByEmpId/MNL0001?jtStartIndex=0&jtPageSize=1");
                Assert.True((int)page["TotalRecordCount"] >= 2);
                // With page size 1, index 0 holds the later-dated second request and index 1 the
                // first. The 3 hours and 17:30 start come from FileOvertime.
                var latest = Records(page).Single();
                Assert.Equal(new object[] { second, "MSSTF", 3.0, new DateTime(2025, 5, 6, 17, 30, 0), 0 },
                    new object[] { (string)latest["OTRequestNo"], (string)latest["EmpId"], (double)latest["NumberOfHrs"], Date(latest["DateFrom"]), (int)latest["IsApproved"] });
                Assert.Equal(first, (string)Records(staff.PostJson("myspace/Overtime/GetOvertimeRequestByEmpId/MSSTF?jtStartIndex=1&jtPageSize=1")).Single()["OTRequestNo"]);
                // Filtering Remarks by a value that no filed remark contains returns an empty
                // page.
                Assert.Empty(Records(staff.PostJson("myspace/Overtime/GetOvertimeRequestByEmpId/MSSTF?jtStartIndex=0&jtPageSize=1", "field", "Remarks", "filterValue", "#")));
            }
        }

        [Fact]
        public void ApproverSeesTeamOvertimeDetailsAndRejectsWithANote()
        {
            using (var staff = site.SignIn("msstaff"))
            using (var manager = site.SignIn("msmgr"))
            {
                var otNo = FileOvertime(staff, "2025-04-01");
                var team = manager.Get("MySpace/Overtime/TeamOvertimeRequest");
                Assert.Contains("MySpace/Overtime/GetTeamOvertimeRequest", team);
                Assert.Equal("Torres, Carlo", (string)Records(manager.PostJson("MySpace/Overtime/GetTeamOvertimeRequest")).Single(r => (string)r["OTRequestNo"] == otNo)["FullName"]);
                var detail = manager.PostJson("MySpace/Overtime/GetOvertimeDetails", "otNo", otNo);
                // OTDate is the calendar day of the request's start time.
                Assert.Equal(new DateTime(2025, 4, 1), Date(detail["OTDate"]));

                // A decision posted without the page's token (as from another site) is refused.
                var forged = new FormUrlEncodedContent(new Dictionary<string, string> { { "otNo", otNo }, { "note", "ok" }, { "approval", "1" } });
                Assert.False(manager.PostAsync("MySpace/Overtime/SaveApproval", forged).Result.IsSuccessStatusCode);
                // Unlike the leave endpoint, the overtime approval reports its outcome under the
                // key "success". Code 2 records a rejection, with the approver and note, and drops
                // the request from the pending team list.
                Assert.Equal("success", (string)manager.PostJson("MySpace/Overtime/SaveApproval", "otNo", otNo, "note", "Not in the 2025/26 budget", "approval", "2", "__RequestVerificationToken", Token(team))["success"]);
                detail = manager.PostJson("MySpace/Overtime/GetOvertimeDetails", "otNo", otNo);
                Assert.Equal(new object[] { 2, "MSMGR", "Not in the 2025/26 budget" }, new object[] { (int)detail["IsApproved"], (string)detail["ApprovedBy"], (string)detail["ApprovalNote"] });
                Assert.DoesNotContain(Records(manager.PostJson("MySpace/Overtime/GetTeamOvertimeRequest")), r => (string)r["OTRequestNo"] == otNo);
            }
        }

        [Fact]
        public void TimeLogClocksInAndOut()
        {
            using (var staff = site.SignIn("msstaff"))
            {
                // Clocking is done with one call per log type for the same date. IN and OUT fill
                // TimeIn and TimeOut of that day's single TimeEntries row, which is read back
                // directly from the database.
                Assert.Equal("SUCCESS", (string)staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "IN", "t", "2025-02-10 08:10:00", "dte", "2025-02-10")["success"]);
                staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "OUT", "t", "2025-02-10 17:45:00", "dte", "2025-02-10");
                Assert.Equal(new DateTime(2025, 2, 10, 8, 10, 0), site.Sql("SELECT TimeIn FROM dbo.TimeEntries WHERE EmpID = 'MSSTF' AND Date = '2025-02-10'"));
                Assert.Equal(new DateTime(2025, 2, 10, 17, 45, 0), site.Sql("SELECT TimeOut FROM dbo.TimeEntries WHERE EmpID = 'MSSTF' AND Date = '2025-02-10'"));
            }
        }

        [Fact]
        public void TimeCardShowsMyCurrentPeriodAndItsSummary()
        {
            using (var admin = site.SignIn("admin"))
            using (var staff = site.SignIn("msstaff"))
            {
                // This day runs 08:00 to 17:30, a 9.5-hour span. Less the hour's break that is 8.5
                // total hours, of which the test expects 8.0 regular.
                staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "IN", "t", "2025-02-04 08:00:00", "dte", "2025-02-04");
                staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "OUT", "t", "2025-02-04 17:30:00", "dte", "2025-02-04");
                // 08:00 to 16:30 less the hour's break is 7.5 regular hours.
                staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "IN", "t", "2025-02-03 08:00:00", "dte", "2025-02-03");
                staff.PostJson("MySpace/Time/SaveTimeRecord", "logType", "OUT", "t", "2025-02-03 16:30:00", "dte", "2025-02-03");
                // The period exists while the admin initializes it; other tests list the periods.
                site.Sql("INSERT INTO dbo.PayrollPeriods (RecordId, Ctr, Description, DateFrom, DateTo, IsClosed, IsLocked, IsInitialized) VALUES (@p0, 50, 'February 3-5, 2025', '2025-02-03', '2025-02-05', 0, 0, 0)", new Guid(Period));
                try { admin.PostJson("Admin/PayrollPeriod/InitializePeriod", "recordId", Period); }
                finally { site.Sql("DELETE FROM dbo.PayrollPeriods WHERE RecordId = @p0", new Guid(Period)); }
                // Hours are computed after the period row is gone. The cards made by initializing
                // stay, and this call fills their hours.
                admin.PostJson("Admin/Employee/ComputeHrsPerEmployeeId", "periodId", Period, "employeeId", "MSSTF");

                Assert.Contains("February 3-5, 2025 (MSSTF)", staff.Get("MySpace/Time/TimeEntry"));
                var cards = Records(staff.PostJson("myspace/Time/GetTimeEntry"));
                // One card per day of the period, in date order, including the day with no logs.
                Assert.Equal(new[] { 3, 4, 5 }, cards.Select(c => Date(c["Date"]).Day));
                Assert.Equal(new object[] { "08:00 AM", "05:30 PM", 8.5, 8.0 },
                    new object[] { (string)cards[1]["TimeInString"], (string)cards[1]["TimeOutString"], (double)cards[1]["TotalHrs"], (double)cards[1]["Reg_Hrs"] });
                Assert.Equal(new[] { 7.5, 7.5 }, new[] { (double)cards[0]["TotalHrs"], (double)cards[0]["Reg_Hrs"] });
                // A day with no clock-in shows a dash placeholder in place of a time.
                Assert.Equal("-------------", (string)cards[2]["TimeInString"]);
                var summary = staff.PostJson("myspace/Time/GetTimeSummaryPerEmployeeId");
                Assert.Equal("MSSTF", (string)summary["EmpID"]);
                // Regular hours add up across the period: 8.0 + 7.5 = 15.5.
                Assert.Equal(15.5, (double)summary["RegHrs"]);
            }
        }
    }
}
