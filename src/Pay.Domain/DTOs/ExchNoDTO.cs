/*
 * Holds one flattened record as plain auto-properties with no logic, split into Atsb, Btsb and
 * Ctsb groups whose trailing comments name source columns. Nothing here validates or links the
 * groups, and unset members keep the C# defaults: 0 for int, null for string and for the int?,
 * decimal? and DateTime? members. The Ctsb block from CtsbYear through CtsbDecideSeqPre has the
 * same suffixes and types as the Dtsb block of PayModify02DTO_exchNo, so moving values between
 * them means mapping one prefix onto the other by hand.
 */
using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// Formatter-based runtime serialization writes out the backing field of every property; the
    /// types used here are string, int, decimal and DateTime or their nullables, so they serialize
    /// with no extra work, but adding a member of a type not marked serializable would make
    /// serializing an instance throw.
    /// </summary>
    [Serializable]
    public class ExchNoDTO
    {
        /// <summary>
        /// WordNumDetail and tsbApplyWordNum start as null; the same pair, with the same names and
        /// types, closes PayModify02DTO_exchNo.
        /// </summary>
        public string WordNumDetail { get; set; }
        public string tsbApplyWordNum { get; set; }
        /// <summary>
        /// The Atsb key numbers are int, not int?, so they cannot hold null; an instance built
        /// without setting them reads AtsbYear = 0 and AtsbApplyNo = 0, which cannot be told apart
        /// from a stored 0.
        /// </summary>
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbApplyNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        public int AtsbDecideNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_NO
        /// <summary>
        /// PayModify02DTO_exchNo carries AtsbPayYear and AtsbPayNo at this point, while this class
        /// carries the PrePay pair, so the two Atsb groups do not line up one for one.
        /// </summary>
        public int AtsbPrePayYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PRE_PAY_YEAR
        public int AtsbPrePayNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PRE_PAY_NO
        /// <summary>
        /// Dates are DateTime?, so an unset date is null rather than DateTime.MinValue, and reading
        /// .Value while it is null throws InvalidOperationException.
        /// </summary>
        public DateTime? AtsbMarkDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_DATE
        public string AtsbMarkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_UNIT_NO
        public string AtsbMarkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_USER_NO
        public string AtsbWorkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_UNIT_NO
        public string AtsbWorkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_USER_NO
        /// <summary>
        /// Amounts are decimal?, so a missing amount stays null instead of becoming 0m; lifted
        /// arithmetic carries the null, e.g. AtsbMoney 1500m plus BtsbMoney null gives null, not
        /// 1500m.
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
        public int BtsbYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_YEAR
        public int BtsbApplyNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO
        public int BtsbDecideNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO
        public int BtsbPrePayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_PAY_YEAR
        public int BtsbPrePayNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_PAY_NO
        public int BtsbApplySeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_SEQ
        public int BtsbDecideSeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_SEQ
        public string BtsbPayeeNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAYEE_NO
        public string BtsbPayeeName { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAYEE_NAME
        /// <summary>
        /// Unlike the int Btsb keys above, the outlay year is int?, so copying it into an int needs
        /// a value for the null case, e.g. BtsbOutlayYear ?? 0.
        /// </summary>
        public int? BtsbOutlayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_OUTLAY_YEAR
        public string BtsbOutlayCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_OUTLAY_CODE
        public string BtsbBgtSourceCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BGT_SOURCE_CODE
        public string BtsbAccKind { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ACC_KIND
        public string BtsbBizCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BIZ_CODE
        public decimal? BtsbMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MONEY
        public string BtsbMemo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MEMO
        public string BtsbPlanCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PLAN_CODE
        /// <summary>
        /// The exchange number is a string, and its make and pass dates are separate DateTime?
        /// values; the same trio appears again, with the Ctsb prefix and a 1 suffix, at the end of
        /// this class.
        /// </summary>
        public string BtsbExchNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_NO
        public DateTime? BtsbExchMakeDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_MAKE_DATE
        public DateTime? BtsbExchPassDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_EXCH_PASS_DATE
        public int CtsbYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_YEAR
        public int CtsbApplyNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_NO
        public int CtsbDecideNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_NO
        public int CtsbPayYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAY_YEAR
        public int CtsbPayNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAY_NO
        public int CtsbApplySeq { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_SEQ
        public int CtsbDecideSeq { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_SEQ
        public int CtsbEstimateNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_ESTIMATE_NO
        public int CtsbPrePayNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PRE_PAY_NO
        public int CtsbPrePayYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PRE_PAY_YEAR
        public string CtsbPayeeNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAYEE_NO
        public string CtsbPayeeName { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAYEE_NAME
        public string CtsbPlanCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PLAN_CODE
        public int? CtsbOutlayYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_OUTLAY_YEAR
        public string CtsbOutlayCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_OUTLAY_CODE
        public string CtsbBgtSourceCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_BGT_SOURCE_CODE
        public string CtsbAccKind { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_ACC_KIND
        public string CtsbBizCode { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_BIZ_CODE
        public decimal? CtsbEstimateMoney { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_ESTIMATE_MONEY
        public decimal? CtsbPreMoney { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PRE_MONEY
        /// <summary>
        /// The Est and Pre properties are two more sets of apply and decide numbers and sequences
        /// beside CtsbApplyNo and CtsbDecideNo; all eight are int, so an unset set reads as zeros.
        /// </summary>
        public int CtsbApplyNoEst { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_NO_EST
        public int CtsbDecideNoEst { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_NO_EST
        public int CtsbApplySeqEst { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_SEQ_EST
        public int CtsbDecideSeqEst { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_SEQ_EST
        public int CtsbDecideNoPre { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_NO_PRE
        public int CtsbApplyNoPre { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_NO_PRE
        public int CtsbApplySeqPre { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_SEQ_PRE
        public int CtsbDecideSeqPre { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_SEQ_PRE
        /// <summary>
        /// CFK_VisaNo1 and CFK_DetailNo1 are int here, while the BFK_ pair in PayModify02DTO_exchNo
        /// is int?; a null from there cannot be assigned here until a value is chosen for it.
        /// </summary>
        public int CFK_VisaNo1 { get; set; }//Ctsb_自行收支_自行收支付款.CFK_VISA_NO_1
        public int CFK_DetailNo1 { get; set; }//Ctsb_自行收支_自行收支付款.CFK_DETAIL_NO_1
        public string CtsbExchNo1 { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_EXCH_NO_1
        public DateTime? CtsbExchMakeDate1 { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_EXCH_MAKE_DATE_1
        public DateTime? CtsbExchPassDate1 { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_EXCH_PASS_DATE_1
    }
}
