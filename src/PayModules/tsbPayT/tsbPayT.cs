using System;
using System.Collections.Generic;
using PayModules;
using tsbPayT.Domain.DTOs;
using tsbPayT.Interface.Service;

namespace tsbPayT.Domain.DTOs
{
    /// <summary>
    /// A payment (核銷, tsbPay): its key is (tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear,
    /// tsbPayNo); each property is the column of the same name.
    /// </summary>
    [Serializable]
    public class tsbPayDTO
    {
        public int tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        public int tsbPayYear { get; set; }
        public int tsbPayNo { get; set; }
        public int? tspPayMonth { get; set; }
        public int? tspPayDay { get; set; }
        public DateTime? tsbMarkDate { get; set; }
        public string tsbMarkUnitNo { get; set; }
        public string tsbMarkUserNo { get; set; }
        public string tsbWorkUnitNo { get; set; }
        public string tsbWorkUserNo { get; set; }
        public decimal? tsbMoney { get; set; }
        public string tsbMemo { get; set; }
        public string tsbSubMemo { get; set; }
        public DateTime? tsbCreateDTime { get; set; }
        public string tsbCreateUser { get; set; }
        public DateTime? tsbModifyDTime { get; set; }
        public string tsbModifyUser { get; set; }
        public string tsbPassFlag { get; set; }
        public string tsbProdVisaKind { get; set; }
        public string isEtcPayment { get; set; }
        public string tsbGroupNo { get; set; }
        public string tsbEtcPayWordNum { get; set; }
    }
}

namespace tsbPayT.Interface.Service
{
    public interface ItsbPayService
    {
        /// <summary>Inserts the payments; returns how many.</summary>
        int NewData(List<tsbPayDTO> pDataModels);

        /// <summary>Writes the payments over the one with these keys (inserted when it is gone).</summary>
        int EditData(List<tsbPayDTO> pDataModels, int ptsbPayYearOld, int ptsbApplyNoOld, int ptsbYearOld, int ptsbDecideNoOld, int ptsbPayNoOld);

        /// <summary>Deletes the payment with these keys; its lines and offsets are not touched.</summary>
        int DeleteDataByKeys(int ptsbPayYear, int ptsbApplyNo, int ptsbYear, int ptsbDecideNo, int ptsbPayNo);
    }
}

namespace tsbPayT.Service
{
    public class tsbPayService : ItsbPayService
    {
        public int NewData(List<tsbPayDTO> pDataModels)
        {
            return ModuleSql.Insert("tsbPay", pDataModels);
        }

        public int EditData(List<tsbPayDTO> pDataModels, int ptsbPayYearOld, int ptsbApplyNoOld, int ptsbYearOld, int ptsbDecideNoOld, int ptsbPayNoOld)
        {
            return ModuleSql.Save("tsbPay", pDataModels, new { tsbYear = ptsbYearOld, tsbApplyNo = ptsbApplyNoOld, tsbDecideNo = ptsbDecideNoOld, tsbPayYear = ptsbPayYearOld, tsbPayNo = ptsbPayNoOld });
        }

        public int DeleteDataByKeys(int ptsbPayYear, int ptsbApplyNo, int ptsbYear, int ptsbDecideNo, int ptsbPayNo)
        {
            var keys = ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo);
            const string where = " FROM tsbPay" + ModuleSql.PaymentWhere;
            int rows = DBConver.ToInt(ModuleSql.Scalar("SELECT COUNT(*)" + where, keys));
            ModuleSql.Query("DELETE" + where, keys);
            return rows;
        }
    }
}

namespace tsbPayT.Biz
{
    public class tsbPayTBase01
    {
        /// <summary>
        /// The next payment number of a decision in a pay year: one above the largest there
        /// (1 for the first payment).
        /// </summary>
        public int getMaxPayNo(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear)
        {
            return DBConver.ToInt(ModuleSql.Scalar("SELECT MAX(tsbPayNo) FROM tsbPay WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbDecideNo = @tsbDecideNo AND tsbPayYear = @tsbPayYear",
                new { tsbYear = ptsbYear, tsbApplyNo = ptsbApplyNo, tsbDecideNo = ptsbDecideNo, tsbPayYear = ptsbPayYear })) + 1;
        }

        /// <summary>True when exactly one payment holds this number, as after a good insert.</summary>
        public bool ChekMaxPayNo(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo)
        {
            return DBConver.ToInt(ModuleSql.Scalar("SELECT COUNT(*) FROM tsbPay" + ModuleSql.PaymentWhere,
                ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo))) == 1;
        }
    }
}
