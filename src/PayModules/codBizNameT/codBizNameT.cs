using System;
using System.Collections.Generic;
using codBizNameT.Domain.DTOs;
using codBizNameT.Interface.Service;
using MyLibrary;
using shareFunction01;

namespace codBizNameT.Domain.DTOs
{
    /// <summary>One business (業務別) of a year's code version (codCodeVer, ROC year) from codBizName.</summary>
    [Serializable]
    public class codBizNameDTO
    {
        public int codCodeVer { get; set; }
        public string BizCode { get; set; }
        public string BizName { get; set; }
    }
}

namespace codBizNameT.Interface.Service
{
    public interface IcodBizNameService
    {
        /// <summary>Every business of every year, in code order.</summary>
        IEnumerable<codBizNameDTO> SelectAllData();
    }
}

namespace codBizNameT.Service
{
    public class codBizNameService : IcodBizNameService
    {
        public IEnumerable<codBizNameDTO> SelectAllData()
        {
            return DataBaseExt.SelectQueryData("SELECT codCodeVer, BizCode, BizName FROM codBizName ORDER BY codCodeVer, BizCode").ToList<codBizNameDTO>();
        }
    }
}
