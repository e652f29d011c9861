/*
 * Reads the department (unit) code table. The service runs one parameterless SELECT ordered by
 * dptCode through DataBaseExt and turns the rows into codDepartNameDTO objects with ToList<T>; the
 * column names are the same as the DTO's property names.
 */
using System;
using System.Collections.Generic;
using codDepartNameT.Domain.DTOs;
using codDepartNameT.Interface.Service;
using MyLibrary;
using shareFunction01;

namespace codDepartNameT.Domain.DTOs
{
    /// <summary>One unit (department) from codDepartName: its code and name.</summary>
    [Serializable]
    public class codDepartNameDTO
    {
        public string dptCode { get; set; }
        public string dptName { get; set; }
    }
}

namespace codDepartNameT.Interface.Service
{
    public interface IcodDepartNameService
    {
        /// <summary>Every unit, in code order.</summary>
        IEnumerable<codDepartNameDTO> SelectAllData();
    }
}

namespace codDepartNameT.Service
{
    public class codDepartNameService : IcodDepartNameService
    {
        public IEnumerable<codDepartNameDTO> SelectAllData()
        {
            // There is no filter, so every unit comes back. Keep the selected columns named like
            // the DTO's properties.
            return DataBaseExt.SelectQueryData("SELECT dptCode, dptName FROM codDepartName ORDER BY dptCode").ToList<codDepartNameDTO>();
        }
    }
}
