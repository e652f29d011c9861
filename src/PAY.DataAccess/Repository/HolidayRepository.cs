/*
 * Reads and adds holiday records. Queries filter Context.Holidays and convert the rows with the
 * AutoMapper maps. GetHolidayPerEmployee first looks up the employee's Location, then returns
 * holidays for that location together with those marked "ALL".
 */
using AutoMapper;
using PAY.Common.Contracts;
using PAY.DataAccess.Repository.Base;
using System.Data.Entity;
using System.Collections.Generic;
using System.Linq;
using System;

namespace PAY.DataAccess.Repository
{
    using PAY.Common.Entities;
    using PAY.Common.Model;
    using PAY.DataAccess.Model;

    public class HolidayRepository : CrudRepository<Common.Entities.Holiday, Model.Holiday>, IHolidayRepository
    {
        public HolidayRepository(string connectionString)
            : base(connectionString)
        {
        }

        public override Common.Entities.Holiday ConvertToEntity(Model.Holiday model)
        {
            return Mapper.Map<Common.Entities.Holiday>(model);
        }
        public override Model.Holiday ConvertToModel(Common.Entities.Holiday entity)
        {
            return Mapper.Map<Model.Holiday>(entity);
        }
        public List<Common.Entities.Holiday> GetHolidayListByYear(string year)
        {
            // Year is compared as a string, and it must match the value SaveHoliday stores.
            return (from a in Context.Holidays.Where(a => a.Year == year).ToList()
                    select ConvertToEntity(a)).ToList();
        }
        public List<Common.Entities.Holiday> GetHolidayPerEmployee(string empId, string dtFrom, string dtTo)
        {
            // Both bounds are parsed from text with Convert.ToDateTime using the current culture,
            // and both are inclusive.
            var from = Convert.ToDateTime(dtFrom);
            var to = Convert.ToDateTime(dtTo);
            var emp = Context.Employees.Where(a => a.EmpID == empId).FirstOrDefault();
            // This assumes the employee exists; a missing EmpID makes emp null, and this line
            // throws.
            string location = emp.Location;
            return (from a in Context.Holidays.Where(a => a.HolidayDate >= @from && a.HolidayDate <= to  && (a.ApplicableTo == location || a.ApplicableTo =="ALL")).ToList()
                    select ConvertToEntity(a)).ToList();
        }
        public bool SaveHoliday(Common.Entities.Holiday holiday)
        {
            var data = ConvertToModel(holiday);
            // Year is stored as the four-digit year string of HolidayDate, which is what
            // GetHolidayListByYear matches against.
            var year = Convert.ToDateTime(data.HolidayDate).Year.ToString();
            data.Year = year;
            // Every save gets a new RecordId, so saving the same holiday twice adds two rows.
            data.RecordId = Guid.NewGuid();
            Context.Holidays.Add(data);
            Context.SaveChanges();
            return true;
        }
    }
}
