using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using codDepartNameT.Domain.DTOs;
using codDepartNameT.Interface.Service;
using MyLibrary;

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
            DataTable table = DataBaseExt.SelectQueryData("SELECT dptCode, dptName FROM codDepartName ORDER BY dptCode");
            return table.Rows.Cast<DataRow>().Select(r => new codDepartNameDTO { dptCode = r["dptCode"] as string, dptName = r["dptName"] as string }).ToList();
        }
    }
}
