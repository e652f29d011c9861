/*
 * Turns raw time cards into payable hour buckets and exposes time entries, cards and summaries for
 * one payroll period. ComputeHrs and ComputeHrsPerEmployeeId drive the work: for each employee,
 * ComputeTimeSummary rewrites that employee's time cards in memory and saves them, and only then
 * does CreateTimeSummary run a stored procedure that reads the saved cards. ComputeTimeSummary
 * also lowers the employee's leave balances card by card, so cards are walked in date order and
 * the balance left after one card decides the next. The remaining methods are AutoMapper
 * conversions, simple EF queries and one stored-procedure read into TimeSummaryModel rows.
 */
using System;
using PAY.Common.Contracts;
using PAY.DataAccess.Model;
using PAY.DataAccess.Repository.Base;
using AutoMapper;
using System.Collections.Generic;
using System.Linq;
using PAY.Common.Entities;
using System.Data.SqlClient;
using System.Configuration;
using PAY.Common.Model;
using System.Data;

namespace PAY.DataAccess.Repository
{
    /// <summary>
    /// Most queries go through the inherited Context. CreateTimeSummary and GetTimeSummaryList open
    /// their own SqlConnection from the "DefaultConnection" configuration entry, not from the
    /// constructor's connection string.
    /// </summary>
    public class TimeEntryRepository : CrudRepository<PAY.Common.Entities.TimeEntry, PAY.DataAccess.Model.TimeEntry>, ITimeEntryRepository
    {
       
        /// <summary>
        /// The connection string is handed straight to CrudRepository; nothing else is set up here.
        /// </summary>
        public TimeEntryRepository(string connectionString) : base(connectionString)
        {
        }

        /// <summary>
        /// Returns true whenever it finishes; a failure for any employee ends the loop with an
        /// exception.
        /// </summary>
        public bool ComputeHrs(string periodId)
        {
            // Only employees whose EmploymentStatus is exactly "ACT" are computed. ToList loads
            // them all before the loop starts, so the loop does not hold a query open while each
            // employee is saved.
            foreach (var e in Context.Employees.Where(a=>a.EmploymentStatus=="ACT").ToList())
            {       
            
                // ComputeTimeSummary must run first because it saves the updated cards; the stored
                // procedure called next builds the summary from those saved rows.
                ComputeTimeSummary(periodId,e);
                CreateTimeSummary(periodId, e.EmpID);
            }
            return true;
        }

        /// <summary>
        /// Does the same two steps as ComputeHrs for one employee id, whatever that employee's
        /// status is. It returns true whenever it finishes.
        /// </summary>
        public bool ComputeHrsPerEmployeeId(string periodId, string employeeId)
        {
           var emp = Context.Employees.Where(a => a.EmpID == employeeId).FirstOrDefault();
            ComputeTimeSummary(periodId, emp);
            CreateTimeSummary(periodId, employeeId);
            return true;
        }

        /// <summary>
        /// Fills the derived hour columns on every card of the employee for the period, and takes
        /// approved leave out of the employee's balances. Balances are read and written on the
        /// tracked emp entity, so the single SaveChanges at the end stores cards and balances
        /// together.
        /// </summary>
        private bool ComputeTimeSummary(string periodId, DataAccess.Model.Employee emp)
        {
          

            double totalRegHrs = 0;
            double? computedHrs = 0.0;
            double? ND = 0;
            double late = 0;
            double undertime = 0;
            int breakHrs = 0;
            int gracePeriod = 0;
            int paidLeaveHrs = 0;
            string date = "";

            // The BreakHrs setting must exist and hold an integer text; it is read once and
            // subtracted from every long enough shift.
            breakHrs = Convert.ToInt32(Context.Settings.Where(a => a.Name == "BreakHrs").FirstOrDefault().Value.ToString());
            // GracePeriod is read with .Value, so the employee must have one. It is compared
            // against late minutes.
            gracePeriod = emp.GracePeriod.Value;
            // Cards are processed oldest first. This order matters because each leave card lowers
            // the balance that the following leave cards are checked against.
            foreach (var t in Context.TimeCards.Where(a=>a.EmpID==emp.EmpID && a.PayrollPeriod==periodId).OrderBy(a=>a.Date).ToList())
            {
               
                DateTime inTime, outTime, cutOff;
               
                // computedHrs and ND are reset for each card so that values from the previous card
                // never carry over. computedHrs stays null when the card has no positive span.
                computedHrs = null;
                ND = null;
                // The card date is kept as month-first text and later joined with shift times for
                // Convert.ToDateTime, which parses with the current culture.
                date = t.Date.Value.ToString("MM/dd/yyyy");
                paidLeaveHrs = 0;

                // The shift is looked up by the card's ShiftCode and is used only for late and
                // undertime. A card whose code has no shift reaches those steps with a null shift.
                var shift = Context.Shifts.Where(a => a.ShiftCode == t.ShiftCode).FirstOrDefault();

                //Compute Regular Hrs
                totalRegHrs = GetHours(t.TimeIn, t.TimeOut, "h");
                // Spans of 5 hours or more lose the break and are capped at 8 regular hours.
                // Example: in 08:00, out 18:00 gives 10 hours; with BreakHrs 1, TotalHrs is 9 and
                // computedHrs is 8.
                if (totalRegHrs >= 5)
                {               
                    t.TotalHrs = Math.Round(totalRegHrs - breakHrs,2);
                    if (t.TotalHrs >= 8)
                    {
                        computedHrs = 8;
                    }
                    else
                    {
                        computedHrs =  t.TotalHrs;
                    }
                }
                else if(totalRegHrs > 0)
                {
                    // Spans between 4 and 5 hours are cut to 4 with no break taken off, so 4.5
                    // hours becomes 4. Shorter positive spans are kept, rounded to 2 places. A
                    // zero or negative span, which includes a missing time, leaves TotalHrs
                    // untouched.
                    if (totalRegHrs > 4)
                    {
                        t.TotalHrs = 4;
                        computedHrs = 4;
                    }
                    else
                    {
                        t.TotalHrs = Math.Round(totalRegHrs,2);
                        computedHrs = t.TotalHrs;
                    }
                   
                }
                
                // Compute ND
                if (t.TimeIn!=null && t.TimeOut!=null)
                {
                    // When in and out fall on the same day, only time after 10 PM counts as ND.
                    // Example: out at 11:30 PM gives 1.5 ND hours. Leaving before 10 PM does not
                    // set NDHrs.
                    if (t.TimeOut.Value.Date == t.TimeIn.Value.Date)
                    {
                        cutOff = Convert.ToDateTime(t.TimeOut.Value.Date.ToString("MM/dd/yyyy") + "  10:00:00 PM");
                        if (t.TimeOut > cutOff)
                        {
                            ND = GetHours(cutOff, t.TimeOut, "h");
                            t.NDHrs = Math.Round(ND.Value,2);
                        }
                    }
                    else
                    {
                        // When the shift crosses midnight, the 6 AM cutoff is on the out date.
                        // Leaving after 6 AM gives a flat 8 ND hours.
                        cutOff = Convert.ToDateTime(t.TimeOut.Value.Date.ToString("MM/dd/yyyy") + "  06:00:00 AM");
                        if (t.TimeOut > cutOff)
                        {
                            ND = 8;
                        }
                        else
                        {
                            cutOff = t.TimeOut.Value.Date;
                            // Before 6 AM, ND is the hours since midnight plus the 2 hours from 10
                            // PM to midnight. Example: out at 3:00 AM gives 3 + 2 = 5.
                            ND = GetHours(cutOff, t.TimeOut, "h") + 2;
                        }
                        t.NDHrs = Math.Round(ND.Value , 2);
                    }
                }

               
                // Compute LWOP
                var leave = Context.LeaveRequests.Where(a=>a.LeaveDate==t.Date && a.IsApproved==1 && a.EmpId==emp.EmpID).FirstOrDefault();
                // Only an approved leave (IsApproved 1) for this employee on the card's own date
                // counts. When several match, the first one found is used.
                if(leave!=null)
                {
                    // A one-day leave is worth 8 hours. Any other NumberOfDays, for example 0.5,
                    // is worth 4 hours.
                    if(leave.NumberOfDays==1)
                    {
                        paidLeaveHrs = 8;
                    }
                    else
                    {
                        paidLeaveHrs = 4;
                    }

                }

                // Leave balance rules only apply when DayType names a leave type. A DayType that
                // matches no case leaves the bucket columns unchanged, and late and overtime are
                // still computed below.
                switch (t.DayType)
                {
                    case "REG":
                        t.Reg_Hrs = computedHrs;
                        t.Reg_NDHrs = t.NDHrs;
                        break;
                    // VL, SL and SIL cards also count any hours worked as regular and regular ND
                    // hours. The PL, ML, BL and SPL cases below do not.
                    case "VL":
                        t.Reg_Hrs = computedHrs;
                        t.Reg_NDHrs = t.NDHrs;
                        // A zero balance makes the whole leave unpaid. A balance that covers
                        // NumberOfDays makes it paid. Otherwise the leave is split into 4 paid
                        // hours and 4 unpaid hours. With no approved leave for the date, the
                        // unpaid leave hours are 0 and the balance is kept.
                        if (emp.VL==0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.VL>=leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;                   
                            t.VL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.VL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        // The balance drops by NumberOfDays on every card of this type that has an
                        // approved leave. If either side is null, the balance becomes null.
                        emp.VL = (leave == null ? emp.VL : emp.VL != null && leave.NumberOfDays != null ? emp.VL - leave.NumberOfDays : null);
                        break;

                    // Applies the same paid, split and unpaid rules as VL, checked against the SL
                    // balance and written to SL_Hrs.
                    case "SL":
                        t.Reg_Hrs = computedHrs;
                        t.Reg_NDHrs = t.NDHrs;
                        if (emp.SL == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.SL >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;                           
                            t.SL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.SL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.SL = (leave == null ? emp.SL : emp.SL != null && leave.NumberOfDays != null ? emp.SL - leave.NumberOfDays : null);
                        break;

                    // Applies the same rules as VL against the SIL balance, written to SIL_Hrs.
                    case "SIL":
                        t.Reg_Hrs = computedHrs;
                        t.Reg_NDHrs = t.NDHrs;
                        if (emp.SIL == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.SIL >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;                   
                            t.SIL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.SIL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.SIL = (leave == null ? emp.SIL : emp.SIL != null && leave.NumberOfDays != null ? emp.SIL - leave.NumberOfDays : null);
                        break;

                    // Applies the same rules as VL against the PL balance, but hours worked on a
                    // PL card are not copied into Reg_Hrs.
                    case "PL":
                        if (emp.PL == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.PL >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;                   
                            t.PL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.PL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.PL = (leave == null ? emp.PL : emp.PL != null && leave.NumberOfDays != null ? emp.PL - leave.NumberOfDays : null);
                        break;

                    case "ML":
                        if (emp.ML == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.ML >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;            
                            t.ML_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.ML_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.ML = (leave == null ? emp.ML : emp.ML != null && leave.NumberOfDays != null ? emp.ML - leave.NumberOfDays : null);
                        break;

                    // The BL day type is checked against the employee's BRL balance, and the
                    // result goes into BL_Hrs.
                    case "BL":
                        if (emp.BRL == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.BRL >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;            
                            t.BL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.BL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.BRL = (leave == null ? emp.BRL : emp.BRL != null && leave.NumberOfDays != null ? emp.BRL - leave.NumberOfDays : null);
                        break;

                    case "SPL":
                        if (emp.SPL == 0 || leave == null)
                        {
                            t.UnpaidLeave_Hrs = paidLeaveHrs;
                        }
                        else if (emp.SPL >= leave.NumberOfDays)
                        {
                            t.PaidLeave_Hrs = paidLeaveHrs;                   
                            t.SPL_Hrs = paidLeaveHrs;
                        }
                        else
                        {
                            t.PaidLeave_Hrs = 4;
                            t.SPL_Hrs = 4;
                            t.UnpaidLeave_Hrs = 4;
                        }
                        emp.SPL = (leave == null ? emp.SPL : emp.SPL != null && leave.NumberOfDays != null ? emp.SPL - leave.NumberOfDays : null);
                        break;

                    // A suspension day is always 8 unpaid hours, whatever was worked and whatever
                    // leave exists.
                    case "SUS":
                        t.UnpaidLeave_Hrs = 8;
                        break;

                    case "RD":
                        // Rest-day hours are recorded only when the card has positive TotalHrs. A
                        // null TotalHrs fails this test.
                        if(t.TotalHrs>0)
                        {
                            t.RD_Hrs = computedHrs;
                            t.RD_NDHrs = t.NDHrs;
                        }
                        break;
                    // Holiday day types credit a flat 8 hours to their own column and to
                    // HolidayHrs, even with no time worked. ND hours are copied to the matching
                    // holiday ND column.
                    case "SH":
                        t.SH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.SH_NDHrs = t.NDHrs;
                        break;
                    case "RH":
                        t.RH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.RH_NDHrs = t.NDHrs;
                        break;
                    case "HH":
                        t.HH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.HH_NDHrs = t.NDHrs;
                        break;
                    case "RDSH":
                        t.RDSH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.RDSH_NDHrs = t.NDHrs;
                        break;
                    case "RDRH":
                        t.RDRH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.RDRH_NDHrs = t.NDHrs;
                        break;
                    case "RDHH":
                        t.RDHH_Hrs = 8;
                        t.HolidayHrs = 8;
                        t.RDHH_NDHrs = t.NDHrs;
                        break;
                }

                // Compute Late
                inTime = Convert.ToDateTime(date + " " + shift.TimeFrom.ToString());
                // Late is measured in minutes from shift start to TimeIn. An early arrival gives a
                // negative value, and a missing TimeIn gives 0.
                late = GetHours(inTime, t.TimeIn, "m");
                // Minutes above the grace period are recorded in full, not reduced by it. Example:
                // shift 08:00, in 08:17, grace 15 gives Late 17. Within the grace period, Late is
                // not written at all.
                if (late > gracePeriod)
                {
                    t.Late = Math.Round(late);
                }

                // Compute Undertime
                outTime = Convert.ToDateTime(date + " " + shift.TimeTo.ToString());
                // Undertime is the minutes from TimeOut to shift end. Leaving after shift end
                // gives a negative value, which the check below filters out.
                undertime = GetHours(t.TimeOut, outTime, "m");
                // Undertime is recorded only on REG days.
                if (undertime > 0 && t.DayType=="REG")
                {
                    t.Undertime = Math.Round(undertime);
                }

                // Compute OT
                var overtime = Context.OvertimeRequests.Where(a => a.EmpId == emp.EmpID && a.OTDate == t.Date && a.IsApproved == 1).FirstOrDefault();
                // An approved overtime request for the card's date sets ApprovedOTHrs; without
                // one, any value already on the card is kept.
                if (overtime != null)
                {
                    t.ApprovedOTHrs = overtime.NumberOfHrs;
                }

                // Overtime is only worked out when approved hours and TotalHrs are both positive.
                // A null on either side makes the comparison false.
                if (t.ApprovedOTHrs > 0)
                {
                    if (t.TotalHrs > 0)
                    {
                        if (t.DayType == "REG")
                        {
                            // On REG days, only time past 8 hours is overtime, capped at the
                            // approved amount. Example: TotalHrs 10.5 with 3 approved gives 2.5;
                            // with 2 approved it gives 2.
                            if (t.TotalHrs > 8)
                            {
                                if (t.TotalHrs <= (t.ApprovedOTHrs + 8))
                                {
                                    t.RenderedOTHrs = t.TotalHrs - 8;
                                }
                                else
                                {
                                    t.RenderedOTHrs = t.ApprovedOTHrs;
                                }

                                t.Reg_OTHrs = t.RenderedOTHrs;
                            }

                        }
                        else
                        {
                            
                            // On other day types, every worked hour can be overtime, up to the
                            // approved hours. Example: TotalHrs 6 with 4 approved gives 4.
                            if (t.TotalHrs <= t.ApprovedOTHrs)
                            {
                                t.RenderedOTHrs = t.TotalHrs;
                            }
                            else
                            {
                                t.RenderedOTHrs = t.ApprovedOTHrs;
                            }

                            // Only rest-day and holiday types have their own OT column. On leave
                            // or suspension cards, the value stays only in RenderedOTHrs.
                            switch (t.DayType)
                            {
                                case "RD":
                                    t.RD_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "SH":
                                    t.SH_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "RH":
                                    t.RH_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "HH":
                                    t.HH_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "RDSH":
                                    t.RDSH_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "RDRH":
                                    t.RDRH_OTHrs = t.RenderedOTHrs;
                                    break;
                                case "RDHH":
                                    t.RDHH_OTHrs = t.RenderedOTHrs;
                                    break;
                            }

                        }
                    }
                }     
            }

            // One save stores every card change and the lowered leave balances together, after all
            // cards are processed.
            Context.SaveChanges();
            return true;
        }

        /// <summary>
        /// Returns end minus start in hours for "h" or minutes for "m", so the result is negative
        /// when end is earlier. It returns 0 when either time is missing or the tag is anything
        /// else.
        /// </summary>
        private double GetHours(DateTime? startTime, DateTime? endTime, string tag)
        {
            double hours = 0.0;

            if (startTime.HasValue && endTime.HasValue)
            {
                TimeSpan timeDifference = endTime.Value.Subtract(startTime.Value);

                switch (tag)
                {
                    case "h":
                        hours = timeDifference.TotalHours;
                        break;
                    case "m":
                        hours = timeDifference.TotalMinutes;
                        break;
                }
            }

            return hours;
        }

        /// <summary>
        /// Runs InsertTimeSummaryByEmployeeId for one employee and period and returns true once it
        /// finishes. The 1800-second timeout allows up to 30 minutes.
        /// </summary>
        private bool CreateTimeSummary(string payrollPeriod, string empId)
        {
 
            SqlConnection con = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString());

            con.Open();
            SqlCommand cmd = new SqlCommand("InsertTimeSummaryByEmployeeId", con);
            cmd.CommandTimeout = 1800;
            cmd.Parameters.AddWithValue("@PayrollPeriod", payrollPeriod);
            cmd.Parameters.AddWithValue("@EmpId", empId);
          
            cmd.CommandType = CommandType.StoredProcedure;
            // The finally block closes the connection even if the procedure throws; the exception
            // still reaches the caller.
            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                con.Close();
            }
            return true;
        }

        /// <summary>
        /// All the conversions below use the static AutoMapper Mapper, so maps for each pair of
        /// types must be set up before these methods are called.
        /// </summary>
        public override Common.Entities.TimeEntry ConvertToEntity(DataAccess.Model.TimeEntry model)
        {
            return Mapper.Map<Common.Entities.TimeEntry>(model);
        }

        public Common.Entities.TimeSummary ConvertToEntity(DataAccess.Model.TimeSummary model)
        {
            return Mapper.Map<Common.Entities.TimeSummary>(model);
        }

        public Common.Entities.TimeCard ConvertToEntity(DataAccess.Model.TimeCard model)
        {
            return Mapper.Map<Common.Entities.TimeCard>(model);
        }

        public override DataAccess.Model.TimeEntry ConvertToModel(Common.Entities.TimeEntry entity)
        {
            return Mapper.Map<PAY.DataAccess.Model.TimeEntry>(entity);
        }

        public  DataAccess.Model.TimeSummary ConvertToModel(Common.Entities.TimeSummary entity)
        {
            return Mapper.Map<PAY.DataAccess.Model.TimeSummary>(entity);
        }

        /// <summary>
        /// ToList runs the filter in the database before ConvertToEntity runs in memory. Sorting by
        /// Date happens after mapping.
        /// </summary>
        public List<Common.Entities.TimeCard> GetMyTimeCard(string empID, string periodId)
        {
            return Context.TimeCards.Where(a => a.EmpID == empID && a.PayrollPeriod==periodId).ToList().Select(a => ConvertToEntity(a)).OrderBy(a => a.Date).ToList();
        }

        public List<Common.Entities.TimeEntry> GetMyTimeEntries(string empID)
        {
            return Context.TimeEntries.Where(a => a.EmpID == empID).ToList().Select(a => ConvertToEntity(a)).OrderBy(a=>a.Date).ToList();
        }

        /// <summary>
        /// Keeps one entry per employee and date. The first call inserts the whole entry as the
        /// time-in; later calls for the same date only overwrite TimeOut and ignore the other
        /// fields.
        /// </summary>
        public bool SaveTimeRecord(Common.Entities.TimeEntry timeEntry)
        {
            var timeIn = Context.TimeEntries.Where(a => a.EmpID == timeEntry.EmpID && a.Date == timeEntry.Date).FirstOrDefault();
            if (timeIn == null)
            {
                Context.TimeEntries.Add(ConvertToModel(timeEntry));
            }
            else
            {
                timeIn.TimeOut = timeEntry.TimeOut;
            }


            Context.SaveChanges();
            return true;
        }

        /// <summary>
        /// Returns the mapped first summary row for the period and employee. When there is no row,
        /// the mapper is given null.
        /// </summary>
        public Common.Entities.TimeSummary GetTimeSummaryPerEmployeeId(string payrollPeriod, string empId)
        {
            var timeSumm = Context.TimeSummaries.Where(a => a.PayrollPeriod == payrollPeriod && a.EmpID == empId).FirstOrDefault();
            return ConvertToEntity(timeSumm);
        }

        /// <summary>
        /// Reads the GetTimeSummary result for a period into a flat list, one TimeSummaryModel per
        /// row of the first result table.
        /// </summary>
        public List<TimeSummaryModel> GetTimeSummaryList(string periodId)
        {
            var constr = ConfigurationManager.ConnectionStrings["DefaultConnection"].ToString();

            DataSet ds = new DataSet("TimeSummary");
            SqlConnection con = new SqlConnection(constr);
            con.Open();
            SqlCommand sqlCmd = new SqlCommand("GetTimeSummary", con);
            sqlCmd.CommandTimeout = 1800;
            sqlCmd.Parameters.AddWithValue("@PeriodId", periodId);
            sqlCmd.CommandType = CommandType.StoredProcedure;

            //Fill the DataSet using default values for DataTable names, etc
            SqlDataAdapter ada = new SqlDataAdapter(sqlCmd);
            try
            {
                // The connection is closed in finally whether or not Fill succeeds. The rows stay
                // in the DataSet after closing.
                ada.Fill(ds);
            }
            finally
            {
                con.Close();
            }
            List<TimeSummaryModel> summaryLists = new List<TimeSummaryModel>();

            foreach (DataRow dr in ds.Tables[0].Rows)
            {
                TimeSummaryModel summary = new TimeSummaryModel();
                summary.EmpID = dr["EmpID"].ToString();
                summary.FullName = dr["FullName"].ToString();
                summary.PayrollPeriod = dr["PayrollPeriod"].ToString();
                summary.RegHrs = Convert.ToDouble(dr["RegHrs"].ToString());
                summary.SH_Hrs = Convert.ToDouble(dr["SH_Hrs"].ToString());
                summary.RH_Hrs = Convert.ToDouble(dr["RH_Hrs"].ToString());
                summary.HH_Hrs = Convert.ToDouble(dr["HH_Hrs"].ToString());
                summary.RDSH_Hrs = Convert.ToDouble(dr["RDSH_Hrs"].ToString());
                summary.RDRH_Hrs = Convert.ToDouble(dr["RDRH_Hrs"].ToString());
                summary.RDHH_Hrs = Convert.ToDouble(dr["RDHH_Hrs"].ToString());
                summary.Late = Convert.ToDouble(dr["Late"].ToString());
                summary.UT = Convert.ToDouble(dr["UT"].ToString());
                summary.VL = Convert.ToDouble(dr["VL"].ToString());
                summary.SL = Convert.ToDouble(dr["SL"].ToString());
                summary.SIL = Convert.ToDouble(dr["SIL"].ToString());
                summary.SPL = Convert.ToDouble(dr["SPL"].ToString());
                summary.PL = Convert.ToDouble(dr["PL"].ToString());
                summary.ML = Convert.ToDouble(dr["ML"].ToString());
                summary.BL = Convert.ToDouble(dr["BL"].ToString());
                summary.RegOT_Hrs = Convert.ToDouble(dr["RegOT_Hrs"].ToString());
                summary.SH_OTHrs = Convert.ToDouble(dr["SH_OTHrs"].ToString());
                summary.RH_OTHrs = Convert.ToDouble(dr["RH_OTHrs"].ToString());
                summary.RD_OTHrs = Convert.ToDouble(dr["RD_OTHrs"].ToString());
                summary.HH_OTHrs = Convert.ToDouble(dr["HH_OTHrs"].ToString());
                summary.RDSH_OTHrs = Convert.ToDouble(dr["RDSH_OTHrs"].ToString());
                summary.RDRH_OTHrs = Convert.ToDouble(dr["RDRH_OTHrs"].ToString());
                summary.RDHH_OTHrs = Convert.ToDouble(dr["RDHH_OTHrs"].ToString());
                summary.Reg_NDHrs = Convert.ToDouble(dr["Reg_NDHrs"].ToString());
                summary.RD_NDHrs = Convert.ToDouble(dr["RD_NDHrs"].ToString());
                summary.SH_NDHrs = Convert.ToDouble(dr["SH_NDHrs"].ToString());
                summary.RH_NDHrs = Convert.ToDouble(dr["RH_NDHrs"].ToString());
                summary.HH_NDHrs = Convert.ToDouble(dr["HH_NDHrs"].ToString());
                summary.RDSH_NDHrs = Convert.ToDouble(dr["RDSH_NDHrs"].ToString());
                summary.RDRH_NDHrs = Convert.ToDouble(dr["RDRH_NDHrs"].ToString());
                summary.RDHH_NDHrs = Convert.ToDouble(dr["RDHH_NDHrs"].ToString());
                summaryLists.Add(summary);
            }


            return summaryLists;

               
        }
    }
}
