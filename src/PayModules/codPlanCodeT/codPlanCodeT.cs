using System;
using System.Collections.Generic;
using codPlanCodeT.Domain.DTOs;
using codPlanCodeT.Interface.Service;
using MyLibrary;
using shareFunction01;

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
            return DataBaseExt.SelectQueryData("SELECT codCodeVer, plnPlanCode, plnPlanName, plnLevel, plnLevelEnd FROM codPlanCode ORDER BY codCodeVer, plnPlanCode").ToList<codPlanCodeDTO>();
        }
    }
}
