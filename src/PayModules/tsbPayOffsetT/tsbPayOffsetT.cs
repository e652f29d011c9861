/*
 * Keeps the offsets of payment lines in table tsbPayOffset, split like the payment lines. The DTO
 * holds one row, the service inserts a list or saves a list over the row matched by a sixteen-part
 * old key, and the Biz class deletes every offset of one payment. That key is the payment's five
 * parts, the line's apply and decide seq, and the estimate and prepayment numbers with their
 * items. The trigger-free delete passes only offsets with a nonzero prepayment number to the
 * shared accounting cleanup, then deletes all of the payment's offsets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PayModules;
using tsbPayOffsetT.Domain.DTOs;
using tsbPayOffsetT.Interface.Service;

namespace tsbPayOffsetT.Domain.DTOs
{
    /// <summary>
    /// An offset of a payment line (沖抵, tsbPayOffset) against an estimate (tsbEstimateNo) or a
    /// prepayment (tsbPrePayYear, tsbPrePayNo), 0 for none; the *Est and *Pre columns name the
    /// estimate's or prepayment's own item. Each property is the column of the same name.
    /// </summary>
    [Serializable]
    public class tsbPayOffsetDTO
    {
        public int tsbYear { get; set; }
        public int tsbApplyNo { get; set; }
        public int tsbDecideNo { get; set; }
        public int tsbPayYear { get; set; }
        public int tsbPayNo { get; set; }
        public int tsbApplySeq { get; set; }
        public int tsbDecideSeq { get; set; }
        public int tsbEstimateNo { get; set; }
        /// <summary>
        /// Offsets with this nonzero are the only ones the trigger-free delete passes to the
        /// accounting cleanup.
        /// </summary>
        public int tsbPrePayNo { get; set; }
        public int tsbPrePayYear { get; set; }
        public string tsbPayeeNo { get; set; }
        public string tsbPayeeName { get; set; }
        public string tsbPlanCode { get; set; }
        public int? tsbOutlayYear { get; set; }
        public string tsbOutlayCode { get; set; }
        public string tsbBgtSourceCode { get; set; }
        public string tsbAccKind { get; set; }
        public string tsbBizCode { get; set; }
        public decimal? tsbEstimateMoney { get; set; }
        public decimal? tsbPreMoney { get; set; }
        public int tsbApplyNoEst { get; set; }
        public int tsbDecideNoEst { get; set; }
        public int tsbApplySeqEst { get; set; }
        public int tsbDecideSeqEst { get; set; }
        public int tsbApplyNoPre { get; set; }
        public int tsbDecideNoPre { get; set; }
        public int tsbApplySeqPre { get; set; }
        public int tsbDecideSeqPre { get; set; }
    }
}

namespace tsbPayOffsetT.Interface.Service
{
    public interface ItsbPayOffsetService
    {
        /// <summary>Inserts the offsets; returns how many.</summary>
        int NewData(List<tsbPayOffsetDTO> pDataModels);

        /// <summary>
        /// Writes the offsets over the one with these keys, an empty *Est or *Pre column counting
        /// as 0 (inserted when it is gone).
        /// </summary>
        int EditData(List<tsbPayOffsetDTO> pDataModels, int ptsbYearOld, int ptsbApplyNoOld, int ptsbDecideNoOld, int ptsbPayYearOld, int ptsbPayNoOld,
            int ptsbApplySeqOld, int ptsbDecideSeqOld, int ptsbEstimateNoOld, int ptsbApplyNoEstOld, int ptsbApplySeqEstOld, int ptsbDecideSeqEstOld,
            int ptsbPrePayNoOld, int ptsbPrePayYearOld, int ptsbApplyNoPreOld, int ptsbApplySeqPreOld, int ptsbDecideSeqPreOld);
    }
}

namespace tsbPayOffsetT.Service
{
    public class tsbPayOffsetService : ItsbPayOffsetService
    {
        public int NewData(List<tsbPayOffsetDTO> pDataModels)
        {
            return ModuleSql.Insert("tsbPayOffset", pDataModels);
        }

        /// <summary>
        /// Unlike the payment-line service, the old keys come in the DTO's column order: payment
        /// first, then line, estimate and prepayment.
        /// </summary>
        public int EditData(List<tsbPayOffsetDTO> pDataModels, int ptsbYearOld, int ptsbApplyNoOld, int ptsbDecideNoOld, int ptsbPayYearOld, int ptsbPayNoOld,
            int ptsbApplySeqOld, int ptsbDecideSeqOld, int ptsbEstimateNoOld, int ptsbApplyNoEstOld, int ptsbApplySeqEstOld, int ptsbDecideSeqEstOld,
            int ptsbPrePayNoOld, int ptsbPrePayYearOld, int ptsbApplyNoPreOld, int ptsbApplySeqPreOld, int ptsbDecideSeqPreOld)
        {
            // tsbDecideNoEst and tsbDecideNoPre are the only DTO columns of the estimate's or
            // prepayment's item left out of the match, so their old values play no part in which
            // row is found.
            return ModuleSql.Save("tsbPayOffset", pDataModels, new
            {
                tsbYear = ptsbYearOld, tsbApplyNo = ptsbApplyNoOld, tsbDecideNo = ptsbDecideNoOld, tsbPayYear = ptsbPayYearOld, tsbPayNo = ptsbPayNoOld,
                tsbApplySeq = ptsbApplySeqOld, tsbDecideSeq = ptsbDecideSeqOld, tsbEstimateNo = ptsbEstimateNoOld,
                tsbApplyNoEst = ptsbApplyNoEstOld, tsbApplySeqEst = ptsbApplySeqEstOld, tsbDecideSeqEst = ptsbDecideSeqEstOld,
                tsbPrePayNo = ptsbPrePayNoOld, tsbPrePayYear = ptsbPrePayYearOld,
                tsbApplyNoPre = ptsbApplyNoPreOld, tsbApplySeqPre = ptsbApplySeqPreOld, tsbDecideSeqPre = ptsbDecideSeqPreOld
            });
        }
    }
}

namespace tsbPayOffsetT.Biz
{
    public class tsbPayOffsetTBase01
    {
        /// <summary>
        /// Deletes the payment's offsets; a database trigger keeps the accounting copies
        /// (UseTriggerCopy = 1).
        /// </summary>
        public void Del_tsbPayOffsetDtl(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo)
        {
            ModuleSql.Query("DELETE FROM tsbPayOffset" + ModuleSql.PaymentWhere,
                ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo));
        }

        /// <summary>
        /// Deletes the payment's offsets and, as the trigger would, their accounting copies
        /// (actPayVisa1).
        /// </summary>
        public void Del_tsbPayOffsetDtl_NoTrigger(int ptsbYear, int ptsbApplyNo, int ptsbDecideNo, int ptsbPayYear, int ptsbPayNo)
        {
            // The tsbPrePayNo <> 0 filter keeps offsets with no prepayment out of the cleanup
            // loop; the DELETE run last has no such filter and removes them too. Example: a
            // payment with one offset against estimate 3 and one against prepayment 7 makes one
            // cleanup call, for the second, and then deletes both rows.
            DataTable offsets = ModuleSql.Query("SELECT tsbApplySeq, tsbDecideSeq, tsbPrePayYear, tsbPrePayNo, tsbApplyNoPre FROM tsbPayOffset" + ModuleSql.PaymentWhere + " AND tsbPrePayNo <> 0",
                ModuleSql.PaymentKeys(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo));
            // Each call gets the prepayment's apply no third, and the payment's own pay no where
            // the payment-line cleanup gets the line's mapping number.
            foreach (DataRow offset in offsets.Rows)
                shareFunction01.fun08.Delete_AP1_APV1(ptsbYear, ptsbApplyNo, DBConver.ToInt(offset["tsbApplyNoPre"]), ptsbDecideNo, ptsbPayYear, ptsbPayNo,
                    DBConver.ToInt(offset["tsbApplySeq"]), DBConver.ToInt(offset["tsbDecideSeq"]), DBConver.ToInt(offset["tsbPrePayNo"]), DBConver.ToInt(offset["tsbPrePayYear"]));
            // Runs only after every cleanup call returns; an exception from one leaves all offsets
            // of the payment in place.
            Del_tsbPayOffsetDtl(ptsbYear, ptsbApplyNo, ptsbDecideNo, ptsbPayYear, ptsbPayNo);
        }
    }
}
