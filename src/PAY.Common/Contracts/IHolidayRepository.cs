/*
 * Holiday lookups by year and by employee, plus a save. The year and the date range arrive as
 * strings, whose format the implementation decides.
 */
using PAY.Common.Entities;
using System;
using System.Collections.Generic;

namespace PAY.Common.Contracts
{
    public interface IHolidayRepository : IRepository<Holiday>, IDisposable
    {
        List<Entities.Holiday> GetHolidayListByYear(string year);
        bool SaveHoliday(Entities.Holiday holiday);
        List<Holiday> GetHolidayPerEmployee(string empId, string dtFrom, string dtTo);

    }
}
