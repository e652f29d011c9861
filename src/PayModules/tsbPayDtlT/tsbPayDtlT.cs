/*
 * Keeps the lines of a payment in table tsbPayDtl. The DTO holds one row, the service inserts a
 * list of rows or saves a list over the row found by its old key, and the Biz class deletes every
 * line of one payment. The trigger-free delete first reads each line's item and mapping number. It
 * passes them to the shared accounting cleanup one line at a time, and only then deletes the lines
 * with the same payment-key filter as the plain delete.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PayModules;
using tsbPayDtlT.Domain.DTOs;
using tsbPayDtlT.Interface.Service;

namespace tsbPayDtlT.Domain.DTOs
{
    /// <summary>
    /// A payment line (核銷明細, tsbPayDtl): the payment's key with the decision item
    /// (tsbApplySeq, tsbDecideSeq); each property is the column of the same name.
    /// </summary>
    [Serializable]
    public class tsbPayDtlDTO
    {
        public int tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        public int tsbPayYear { get; set; }
        public int tsbPayNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideSeq { get; set; }
        public string tsbPayeeNo { get; set; }
        public string tsbPayeeName { get; set; }
        public int? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        public decimal? tsbMoney { get; set; }
        public decimal? tsbEstimateMoney { get; set; }
        public decimal? tsbFee { get; set; }
        public decimal? tsbPreMoney { get; set; }
        public decimal? tsbCash { get; set; }
        public string tsbMemo { get; set; }
        public string tsbFinalKind { get; set; }
        public DateTime? tsbFinalDate { get; set; }
        public int? FK_VisaNo { get; set; }
        public int? FK_DetailNo { get; set; }
        public string tsbPlanCode { get; set; }
        public string tsbExchNo { get; set; }
        public DateTime? tsbExchMakeDate { get; set; }
        public DateTime? tsbExchPassDate { get; set; }
        public string tsbBgtDepCode { get; set; }
        public string tsbtemp { get; set; }
        /// <summary>
        /// Nullable; the trigger-free delete passes it on as null when the column is NULL instead
        /// of converting it.
        /// </summary>
        public int? tsbPayNoMapping { get; set; }
        public string tsbGroupNo { get; set; }
    }
}

namespace tsbPayDtlT.Interface.Service
{
    public interface ItsbPayDtlService
    {
        /// <summary>Inserts the lines; returns how many.</summary>
        int NewData(List<tsbPayDtlDTO> pDataModels);

        /// <summary>Writes the lines over the one with these keys (inserted when it is gone).</summary>
        int EditData(List<tsbPayDtlDTO> pDataModels, int ptsbYearOld, int ptsbDecideNoOld, int ptsbApplyNoOld, int ptsbPayNoOld, int ptsbApplySeqOld, int ptsbPayYearOld, int ptsbDecideSeqOld);
    }
}

namespace tsbPayDtlT.Service
{
    public class tsbPayDtlService : ItsbPayDtlService
    {
        public int NewData(List<tsbPayDtlDTO> pDataModels)
        {
            return ModuleSql.Insert("tsbPayDtl", pDataModels);
        }

        /// <summary>
        /// The old keys arrive as year, decide no, apply no, pay no, apply seq, pay year, decide
        /// seq, which is not the DTO's column order. The anonymous object below pairs each with its
        /// column by name, so callers must pass them in this signature's order, not the DTO's.
        /// </summary>
        public int EditData(List<tsbPayDtlDTO> pDataModels, int ptsbYearOld, int ptsbDecideNoOld, int ptsbApplyNoOld, int ptsbPayNoOld, int ptsbApplySeqOld, int ptsbPayYearOld, int ptsbDecideSeqOld)
        {
            return ModuleSql.Save("tsbPayDtl", pDataModels, new
            {
                tsbYear = ptsbYearOld, tsbApplyNo = ptsbApplyNoOld, tsbDecideNo = ptsbDecideNoOld, tsbPayYear = ptsbPayYearOld, tsbPayNo = ptsbPayNoOld,
                tsbApplySeq = ptsbApplySeqOld, tsbDecideSeq = ptsbDecideSeqOld
            });
        }
    }
}

namespace tsbPayDtlT.Biz
{
    public class tsbPayDtlTBase01
    {
        /// <summary>
        /// Deletes the payment's lines; a database trigger keeps the accounting copies
        /// (UseTriggerCopy = 1).
        /// </summary>
        public void Del_tsbPayDtl(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo)
        {
            ModuleSql.Query("DELETE FROM tsbPayDtl" + ModuleSql.PaymentWhere,
                ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo));
        }

        /// <summary>
        /// Deletes the payment's lines and, as the trigger would, their accounting copies
        /// (actPayVisa, and actPay once empty).
        /// </summary>
        public void Del_tsbPayDtl_NoTrigger(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo)
        {
            // The line items and mapping numbers are read first because the DELETE run last
            // removes them; the other key parts of each cleanup call come from the arguments.
            DataTable lines = ModuleSql.Query("SELECT tsbApplySeq, tsbDecideSeq, tsbPayNoMapping FROM tsbPayDtl" + ModuleSql.PaymentWhere,
                ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo));
            // With no lines the loop makes no calls and the delete below finds nothing to remove.
            foreach (DataRow line in lines.Rows)
                shareFunction01.fun08.Delete_AP_APV(ptsbYear, ptsbApplyNo, DBConver.ToInt(line["tsbApplySeq"]), ptsbDecideNo, DBConver.ToInt(line["tsbDecideSeq"]), ptsbPayYear,
                    line["tsbPayNoMapping"] is DBNull ? (int?)null : DBConver.ToInt(line["tsbPayNoMapping"]));
            // Runs only after every cleanup call returns; if one throws, the exception leaves all
            // the payment's lines in place.
            Del_tsbPayDtl(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo);
        }
    }
}
