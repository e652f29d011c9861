using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using codOutlayCodeT.DAT;
using codOutlayCodeT.Domain.DTOs;
using codOutlayCodeT.Interface.Service;
using MyLibrary;
using PayModules;
using shareFunction01;

namespace codOutlayCodeT.Domain.DTOs
{
    /// <summary>
    /// One outlay code (用途別) of a year's code version (codCodeVer, ROC year) from
    /// codOutlayCode; oulLevel 1 is the top level.
    /// </summary>
    [Serializable]
    public class codOutlayCodeDTO
    {
        public int codCodeVer { get; set; }
        public string oulOutlayCode { get; set; }
        public string oulOutlayName { get; set; }
        public int oulLevel { get; set; }
    }
}

namespace codOutlayCodeT.Interface.Service
{
    public interface IcodOutlayCodeService
    {
        /// <summary>Every outlay code of every year, in code order.</summary>
        IEnumerable<codOutlayCodeDTO> SelectAllData();
    }
}

namespace codOutlayCodeT.Service
{
    public class codOutlayCodeService : IcodOutlayCodeService
    {
        public IEnumerable<codOutlayCodeDTO> SelectAllData()
        {
            return DataBaseExt.SelectQueryData("SELECT codCodeVer, oulOutlayCode, oulOutlayName, oulLevel FROM codOutlayCode ORDER BY codCodeVer, oulOutlayCode").ToList<codOutlayCodeDTO>();
        }
    }
}

namespace codOutlayCodeT.DAT
{
    public class codOutlayCodeT01
    {
        /// <summary>An option of an outlay-code list: its text and value.</summary>
        public class DDLOutlayCodeItem
        {
            public string IText { get; set; }
            public string Ivalue { get; set; }
        }

        /// <summary>The year's outlay codes that start with pOutlayCode, as "code name" options.</summary>
        public List<DDLOutlayCodeItem> GetOutlayCodeItems(int pYear, string pOutlayCode)
        {
            DataTable table = ModuleSql.Query("SELECT oulOutlayCode, oulOutlayName FROM codOutlayCode WHERE codCodeVer = @codCodeVer AND oulOutlayCode LIKE @oulOutlayCode ORDER BY oulOutlayCode",
                new { codCodeVer = pYear, oulOutlayCode = (pOutlayCode ?? "").Trim() + "%" });
            return table.Rows.Cast<DataRow>().Select(r => new DDLOutlayCodeItem { IText = r["oulOutlayCode"] + " " + r["oulOutlayName"], Ivalue = r["oulOutlayCode"].ToString() }).ToList();
        }
    }
}

namespace codOutlayCodeT.Biz
{
    public class codOutlayCodeTBase01
    {
        /// <summary>
        /// The outlay codes a payment line of a decision item may take: the item's code and the
        /// codes under it, of the item's outlay year. The budget department does not narrow the
        /// list, as the code table holds none.
        /// </summary>
        public List<codOutlayCodeT01.DDLOutlayCodeItem> getoutlayDDLItemlist(string ptsbOutlayCode, string ptsbBgtDepCode, int ptsbOutlayYear)
        {
            return new codOutlayCodeT01().GetOutlayCodeItems(ptsbOutlayYear, ptsbOutlayCode);
        }
    }
}
