/*
 * Builds payroll periods and the per-day time cards for each period. It also records which period
 * a user is working in. Records come from the Entity Framework context supplied by the
 * CrudRepository base. AutoMapper converts between the persistence model types and the PAY.Common
 * entities. InitializePeriod reads employees, time entries, holidays and approved leave, and
 * queues one time card per active employee per day. It writes them all in a single SaveChanges.
 * SetCurrentPeriod then lets a user select a period by its RecordId string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PAY.Common.Contracts;
using PAY.Common.Entities;
using AutoMapper;
using PAY.DataAccess.Repository.Base;
using EntityState = System.Data.Entity.EntityState;

namespace PAY.DataAccess.Repository
{
    public class PayrollPeriodRepository : CrudRepository<PayrollPeriod, Model.PayrollPeriod>, IPayrollPeriodRepository
    {
        public PayrollPeriodRepository(string connectionString) : base(connectionString)
        {
        }

        public override PayrollPeriod ConvertToEntity(Model.PayrollPeriod model)
        {
            return Mapper.Map<PayrollPeriod>(model);
        }

        public override Model.PayrollPeriod ConvertToModel(PayrollPeriod entity)
        {
            return Mapper.Map<Model.PayrollPeriod>(entity);
        }
        /// <summary>
        /// Sorting by Ctr runs in the database. The first ToList materializes the rows so the
        /// AutoMapper conversion runs in memory, since LINQ to Entities cannot translate it to SQL.
        /// </summary>
        public List<PayrollPeriod> GetPayrollList()
        {
            return Context.PayrollPeriods.OrderBy(a=>a.Ctr).ToList().Select(a => ConvertToEntity(a)).ToList();
        }

        /// <summary>
        /// Returns true once SaveChanges completes. Any failure surfaces as an exception rather
        /// than as false.
        /// </summary>
        public bool InitializePeriod(string recordId)
        {
         
            var payrollPeriod = Context.PayrollPeriods.Where(a=>a.RecordId.ToString() == recordId).FirstOrDefault();
            var startDate = Convert.ToDateTime(payrollPeriod.DateFrom);
            var endDate = Convert.ToDateTime(payrollPeriod.DateTo);

            // Only employees whose EmploymentStatus is "ACT" get cards. Each gets one card per
            // calendar day from DateFrom through DateTo, both ends inclusive.
            foreach (var emp in Context.Employees.Where(a=>a.EmploymentStatus == "ACT").ToList())
            {                
                var dateToday =startDate;
                while (dateToday <= endDate) {
                    var timeCard = new Model.TimeCard();
                    timeCard.RecordId = Guid.NewGuid();
                    timeCard.EmpID = emp.EmpID;
                    timeCard.ShiftCode = emp.ShiftCode;
                    timeCard.Day = dateToday.ToString("ddd");
                    timeCard.Date = dateToday;

                    var timeEntry = Context.TimeEntries.Where(a=>a.EmpID == emp.EmpID && a.Date == dateToday).FirstOrDefault();
                    if (timeEntry != null) {
                        timeCard.TimeIn = timeEntry.TimeIn;
                        timeCard.TimeOut = timeEntry.TimeOut;
                        // Day type is decided in layers, each later check overriding the earlier
                        // ones: a time entry gives "REG", then rest day, then holiday, then
                        // approved leave. A day with no time entry and none of the other matches
                        // gets no DayType from this method.
                        timeCard.DayType = "REG";
                    }

                 

                    //Check if restday
                    var dayOfWeek = (int)dateToday.DayOfWeek;
                    // DayOfWeek numbers Sunday as 0. Mapping it to 7 makes Restday use 1 for
                    // Monday through 7 for Sunday. A Restday of "67" therefore marks Saturday and
                    // Sunday.
                    if (dayOfWeek == 0)
                    {
                        dayOfWeek = 7;
                    }
                    // This is a substring check on the Restday text, so any digit present in it
                    // counts as a rest day.
                    if (emp.Restday.Contains(dayOfWeek.ToString()))
                    {
                        timeCard.DayType = "RD";
                    }

                    //Check if holiday
                    var holidayList = Context.Holidays.Where(a=>a.HolidayDate == dateToday && (a.ApplicableTo == "ALL" || a.ApplicableTo == emp.Location)).ToList();
                    var dayType = "";

                    // Holidays match when they apply to "ALL" or to the employee's Location. Two
                    // or more matches on one date give "HH", and a single match gives its
                    // HolidayType.
                    if (holidayList != null && holidayList.Count > 0) {
                        if (holidayList.Count > 1)
                        {
                            dayType = "HH";
                        }
                        else
                        {
                            dayType = holidayList[0].HolidayType;
                        }

                        if (timeCard.DayType == "RD")
                        {
                            // A holiday on a rest day keeps the "RD" prefix, so a double holiday
                            // on a rest day becomes "RDHH".
                            timeCard.DayType = timeCard.DayType + dayType;
                        }
                        else {
                            timeCard.DayType = dayType;
                        }
                      
                    }

                    //Check if leave
                    var leaveDtl = Context.LeaveRequests.Where(a=>a.LeaveDate == dateToday && a.IsApproved == 1 && a.EmpId == emp.EmpID).FirstOrDefault();

                    if (leaveDtl != null) {
                        // Approved leave (IsApproved == 1) replaces any day type set above.
                        timeCard.DayType = leaveDtl.LeaveType;
                    }
                    timeCard.PayrollPeriod = recordId;
                    dateToday = dateToday.AddDays(1);
                    Context.TimeCards.Add(timeCard);
                }
            }
            // Nothing is written until this point, so every queued card for every employee is
            // saved together.
            Context.SaveChanges();
           
            return true;
        }


        /// <summary>
        /// Copies the period's RecordId and Description onto the AspNetUsers record matched by
        /// userId.
        /// </summary>
        public bool SetCurrentPeriod(string recordId,string userId)
        {
            var user = Context.AspNetUsers.Where(a=>a.Id == userId).FirstOrDefault();
            var payrollPeriod = Context.PayrollPeriods.Where(a => a.RecordId.ToString() == recordId).FirstOrDefault();

            user.PeriodId = payrollPeriod.RecordId.ToString();
            user.PeriodDesc = payrollPeriod.Description;

            Context.SaveChanges();
            return true;
        }

    }
}
