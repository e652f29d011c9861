/*
 * Time data contract: save clock entries, read an employee's entries and period time cards,
 * compute hours for a period or for one employee, and read per-period summaries.
 */
using System;
using System.Collections.Generic;
using PAY.Common.Entities;
using PAY.Common.Model;

namespace PAY.Common.Contracts
{
    public interface ITimeEntryRepository : IRepository<TimeEntry>, IDisposable
    {
        bool SaveTimeRecord(TimeEntry timeEntry);
        List<TimeEntry> GetMyTimeEntries(string empID);
        List<TimeCard> GetMyTimeCard(string empID, string periodId);
        /// <summary>
        /// The compute calls return only a bool, so any hours they produce are read back through
        /// GetMyTimeCard or the summary getters.
        /// </summary>
        bool ComputeHrs(string periodId);
        bool ComputeHrsPerEmployeeId(string periodId, string employeeId);
        TimeSummary GetTimeSummaryPerEmployeeId(string payrollPeriod, string empId);
        List<TimeSummaryModel> GetTimeSummaryList(string periodId);
    }
}
