/*
 * Carries one flattened record in Atsb, Btsb, Ctsb and Dtsb groups plus two trailing strings, all
 * as plain auto-properties with no logic or cross-checks. Much of its shape matches ExchNoDTO
 * under shifted prefixes: the Dtsb block here lines up name for name with the Ctsb block there,
 * and the closing WordNumDetail and tsbApplyWordNum pair is shared. The Btsb group is the widest,
 * with several amounts, final-kind fields, the BFK_ pair, the exchange number with its dates, and
 * mapping and group fields.
 */
using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// Runtime serialization writes every backing field; the member types here are strings, numbers
    /// and dates or their nullables, which need no extra work to serialize.
    /// </summary>
    [Serializable]
    public class PayModify02DTO_exchNo
    {
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbApplyNo { get; set; }// Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        public int AtsbDecideNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_NO
        public int AtsbPayYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAY_YEAR
        public int AtsbPayNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAY_NO
        /// <summary>
        /// As with CtspPayMonth in PayModify01DTO, the month and day use the Atsp spelling and are
        /// int? parts beside the int AtsbPayYear.
        /// </summary>
        public int? AtspPayMonth { get; set; }//Atsb_自行收支_自行收支付款.ATSP_PAY_MONTH
        public int? AtspPayDay { get; set; }//Atsb_自行收支_自行收支付款.ATSP_PAY_DAY
        public DateTime? AtsbMarkDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_DATE
        public string AtsbMarkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_UNIT_NO
        public string AtsbMarkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_USER_NO
        public string AtsbWorkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_UNIT_NO
        public string AtsbWorkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_USER_NO
        /// <summary>
        /// Amounts are decimal?, so null stays distinct from 0m and turns any + or - it takes part
        /// in into null.
        /// </summary>
        public decimal? AtsbMoney { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MONEY
        public string AtsbMemo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MEMO
        public string AtsbSubMemo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_SUB_MEMO
        public DateTime? AtsbCreateDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_D_TIME
        public string AtsbCreateUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_USER
        public DateTime? AtsbModifyDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_D_TIME
        public string AtsbModifyUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_USER
        public string AtsbPassFlag { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_FLAG
        public DateTime? AtsbPassDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_D_TIME
        public string AtsbPassUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_USER
        public string AtsbProdVisaKind { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PROD_VISA_KIND
        public string AisEtcPayment { get; set; }//Atsb_自行收支_自行收支付款.AIS_ETC_PAYMENT
        public string AtsbGroupNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_GROUP_NO
        public string AtsbEtcPayWordNum { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ETC_PAY_WORD_NUM
        /// <summary>
        /// These Btsb keys use PayYear and PayNo where the Btsb group of ExchNoDTO uses PrePayYear
        /// and PrePayNo, so the two groups do not copy across by name for those fields.
        /// </summary>
        public int BtsbYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_YEAR
        public int BtsbApplyNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO
        public int BtsbDecideNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO
        public int BtsbPayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAY_YEAR
        public int BtsbPayNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAY_NO
        public int BtsbApplySeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_SEQ
        public int BtsbDecideSeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_SEQ
        public string BtsbPayeeNo { get; set; }
        public string BtsbPayeeName { get; set; }
        public int? BtsbOutlayYear { get; set; }
        public string BtsbOutlayCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_OUTLAY_CODE
        public string BtsbBgtSourceCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BGT_SOURCE_CODE
        public string BtsbAccKind { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ACC_KIND
        public string BtsbBizCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BIZ_CODE
        /// <summary>
        /// BtsbMoney, BtsbEstimateMoney, BtsbFee, BtsbPreMoney and BtsbCash are five separate
        /// decimal? values; this class computes and checks no relation among them.
        /// </summary>
        public decimal? BtsbMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MONEY
        public decimal? BtsbEstimateMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ESTIMATE_MONEY
        public decimal? BtsbFee { get; set; }//Btsb_自行收支_自行收支付款.BTSB_FEE
        public decimal? BtsbPreMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_MONEY
        public decimal? BtsbCash { get; set; }//Btsb_自行收支_自行收支付款.BTSB_CASH
        public string BtsbMemo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MEMO
        public string BtsbFinalKind { get; set; }//Btsb_自行收支_自行收支付款.BTSB_FINAL_KIND
        public DateTime? BtsbFinalDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_FINAL_DATE
        /// <summary>
        /// BFK_VisaNo and BFK_DetailNo are int?, unlike the int AFK_ pair of
        /// selectPrePaytsbReceipt01DTO and the int CFK_ pair of ExchNoDTO, so a null here has no
        /// direct int counterpart there.
        /// </summary>
        public int? BFK_VisaNo { get; set; }//Btsb_自行收支_自行收支付款.BFK_VISA_NO
        public int? BFK_DetailNo { get; set; }//Btsb_自行收支_自行收支付款.BFK_DETAIL_NO
        public string BtsbPlanCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PLAN_CODE
        /// <summary>
        /// The exchange number is a string, and its make and pass dates are independent DateTime?
        /// values, so either date can be null while the number is set.
        /// </summary>
        public string BtsbExchNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_NO
        public DateTime? BtsbExchMakeDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_MAKE_DATE
        public DateTime? BtsbExchPassDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_PASS_DATE
        public string BtsbBgtDepCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BGT_DEP_CODE
        public string Btsbtemp { get; set; }
        /// <summary>
        /// BtsbPayNoMapping is int? and separate from the int BtsbPayNo above; setting one leaves
        /// the other unchanged.
        /// </summary>
        public int? BtsbPayNoMapping { get; set; }
        public string BtsbGroupNo { get; set; }
        /// <summary>
        /// The Ctsb group holds no int keys, only two decimal? amounts, five strings and CacmNo1.
        /// </summary>
        public decimal? CtsbMoney { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MONEY
        public decimal? CtsbMoney1 { get; set; }
        public string CtsbCaseKind { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_CASE_KIND
        public string CtsbAccKind { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_ACC_KIND
        public string CtsbBgtSourceCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_BGT_SOURCE_CODE
        public string CtsbBgtDepCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_BGT_DEP_CODE
        public string CtsbPlanCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PLAN_CODE
        /// <summary>
        /// CacmNo1 is int? like DacmNo1 in PayModify01DTO, so it can be null where the int keys
        /// read 0.
        /// </summary>
        public int? CacmNo1 { get; set; }//Ctsb_自行收支_自行收支付款.Cacm_No_1
        public int DtsbYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_YEAR
        public int DtsbApplyNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_NO
        public int DtsbDecideNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_NO
        public int DtsbPayYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAY_YEAR
        public int DtsbPayNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAY_NO
        public int DtsbApplySeq { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_SEQ
        public int DtsbDecideSeq { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_SEQ
        public int DtsbEstimateNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_ESTIMATE_NO
        public int DtsbPrePayNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PRE_PAY_NO
        public int DtsbPrePayYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PRE_PAY_YEAR
        public string DtsbPayeeNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAYEE_NO
        public string DtsbPayeeName { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAYEE_NAME
        public string DtsbPlanCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PLAN_CODE
        public int? DtsbOutlayYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_OUTLAY_YEAR
        public string DtsbOutlayCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_OUTLAY_CODE
        public string DtsbBgtSourceCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_SOURCE_CODE
        public string DtsbAccKind { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_ACC_KIND
        public string DtsbBizCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BIZ_CODE
        public decimal? DtsbEstimateMoney { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_ESTIMATE_MONEY
        public decimal? DtsbPreMoney { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PRE_MONEY
        /// <summary>
        /// As in ExchNoDTO, the Est and Pre sets are eight more int apply and decide numbers and
        /// sequences, which read as zeros when unset.
        /// </summary>
        public int DtsbApplyNoEst { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_NO_EST
        public int DtsbDecideNoEst { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_NO_EST
        public int DtsbApplySeqEst { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_SEQ_EST
        public int DtsbDecideSeqEst { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_SEQ_EST
        public int DtsbDecideNoPre { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_NO_PRE
        public int DtsbApplyNoPre { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_NO_PRE
        public int DtsbApplySeqPre { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_SEQ_PRE
        public int DtsbDecideSeqPre { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_SEQ_PRE
        /// <summary>
        /// This pair has the same names and types as the pair that opens ExchNoDTO.
        /// </summary>
        public string WordNumDetail { get; set; }
        public string tsbApplyWordNum { get; set; }
    }
}
