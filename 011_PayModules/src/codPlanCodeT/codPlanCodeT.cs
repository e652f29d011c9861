using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Service;
using MyLibrary;

namespace codPlanCodeT.Domain.DTOs
{
    /// <summary>
    /// One plan code (分項計畫) of a year's code version (codCodeVer, ROC year) from codPlanCode.
    /// plnLevelEnd 99 marks a leaf plan.
    /// </summary>
    [Serializable]
    public class codPlanCodeDTO
    {
        public int codCodeVer { get; set; }
        public string plnPlanCode { get; set; }
        public string plnPlanName { get; set; }
        public int plnLevel { get; set; }
        public int plnLevelEnd { get; set; }
    }
}

namespace codPlanCodeT.Interface.Service
{
    public interface IcodPlanCodeService
    {
        /// <summary>Every plan code of every year, in code order.</summary>
        IEnumerable<codPlanCodeDTO> SelectAllData();
    }
}

namespace codPlanCodeT.Service
{
    public class codPlanCodeService : IcodPlanCodeService
    {
        public IEnumerable<codPlanCodeDTO> SelectAllData()
        {
            DataTable table = DataBaseExt.SelectQueryData("SELECT codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd FROM codPlanCode ORDER BY codCodeVer, plnPlanCode");
            return table.Rows.Cast<DataRow>().Select(r => new codPlanCodeDTO
            {
                codCodeVer = DBConver.ToInt(r["codCodeVer"]),
                plnPlanCode = r["plnPlanCode"] as string,
                plnPlanName = r["plnPlanName"] as string,
                plnLevel = DBConver.ToInt(r["plnLevel"]),
                plnLevelEnd = DBConver.ToInt(r["plnLevelEnd"])
            }).ToList();
        }
    }
}
