/*
 * Holds one flattened record in Atsb and Btsb groups as auto-properties with no logic. The Atsb
 * group mixes int keys, payee and code strings, three decimal? amounts, pass and audit fields, the
 * nullable AFK_ pair and three string Keys fields. The Btsb group has the same suffixes and types
 * as the Ctsb block of ExchNoDTO and the Dtsb block of PayModify02DTO_exchNo.
 */
using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// Runtime serialization covers each backing field, and the member types here need no extra
    /// work to serialize.
    /// </summary>
    [Serializable]
    public class selectEstimate01DTO
    {
        /// <summary>
        /// The Atsb keys are int, so an instance built without setting them reads AtsbYear = 0,
        /// AtsbEstimateNo = 0 and so on, which cannot be told apart from stored zeros.
        /// </summary>
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbEstimateNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_NO
        public int AtsbApplyNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        public int AtsbApplySeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_SEQ
        public int AtsbDecideNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_NO
        public int AtsbDecideSeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_SEQ
        public string AtsbBgtKind { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_KIND
        /// <summary>
        /// The year and month are separate int? values, either of which can be null on its own, and
        /// no range is checked.
        /// </summary>
        public int? AtsbBgtYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_YEAR
        public int? AtsbBgtMonth { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_MONTH
        public string AtsbPayeeNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAYEE_NO
        public string AtsbPayeeName { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAYEE_NAME
        public string AtsbPlanCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PLAN_CODE
        public int? AtsbOutlayYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_OUTLAY_YEAR
        public string AtsbOutlayCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_OUTLAY_CODE
        public string AtsbBgtSourceCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_SOURCE_CODE
        public string AtsbAccKind { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ACC_KIND
        public string AtsbBizCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BIZ_CODE
        /// <summary>
        /// AtsbEstimateMoney, AtsbEstimateUnPay and AtsbPreMoney are independent decimal? values;
        /// nothing here derives AtsbEstimateUnPay from the other two, and a null in any of them
        /// stays null through + or -.
        /// </summary>
        public decimal? AtsbEstimateMoney { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_MONEY
        public decimal? AtsbEstimateUnPay { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_UN_PAY
        public decimal? AtsbPreMoney { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PRE_MONEY
        public string AtsbPassFlag { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_FLAG
        public DateTime? AtsbPassDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_D_TIME
        public string AtsbPassUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_USER
        public DateTime? AtsbEstimateDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_DATE
        public DateTime? AtsbCreateDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_D_TIME
        public string AtsbCreateUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_USER
        public DateTime? AtsbModifyDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_D_TIME
        public string AtsbModifyUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_USER
        public string AtsbEstimateType { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_TYPE
        /// <summary>
        /// AFK_VisaNo and AFK_DetailNo are int? here but int in selectPrePaytsbReceipt01DTO, so
        /// copying them there needs a value for the null case, e.g. AFK_VisaNo ?? 0.
        /// </summary>
        public int? AFK_VisaNo { get; set; }
        public int? AFK_DetailNo { get; set; }
        /// <summary>
        /// AtsbApplyKeys, AtsbDecideKeys and AtsbPrePayKeys are plain strings; their content is not
        /// parsed or checked in this class.
        /// </summary>
        public string AtsbApplyKeys { get; set; }
        public string AtsbDecideKeys { get; set; }
        public string AtsbPrePayKeys { get; set; }
        public int BtsbYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_YEAR
        public int BtsbApplyNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO
        public int BtsbDecideNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO
        public int BtsbPayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAY_YEAR
        public int BtsbPayNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAY_NO
        public int BtsbApplySeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_SEQ
        public int BtsbDecideSeq { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_SEQ
        public int BtsbEstimateNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ESTIMATE_NO
        public int BtsbPrePayNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_PAY_NO
        public int BtsbPrePayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_PAY_YEAR
        public string BtsbPayeeNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAYEE_NO
        public string BtsbPayeeName { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PAYEE_NAME
        public string BtsbPlanCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PLAN_CODE
        public int? BtsbOutlayYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_OUTLAY_YEAR
        public string BtsbOutlayCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_OUTLAY_CODE
        public string BtsbBgtSourceCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BGT_SOURCE_CODE
        public string BtsbAccKind { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ACC_KIND
        public string BtsbBizCode { get; set; }//Btsb_自行收支_自行收支付款.BTSB_BIZ_CODE
        public decimal? BtsbEstimateMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_ESTIMATE_MONEY
        public decimal? BtsbPreMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PRE_MONEY
        /// <summary>
        /// The Est and Pre sets are eight int apply and decide numbers and sequences beside
        /// BtsbApplyNo and BtsbDecideNo, and they read as zeros when unset.
        /// </summary>
        public int BtsbApplyNoEst { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO_EST
        public int BtsbDecideNoEst { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO_EST
        public int BtsbApplySeqEst { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_SEQ_EST
        public int BtsbDecideSeqEst { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_SEQ_EST
        public int BtsbDecideNoPre { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO_PRE
        public int BtsbApplyNoPre { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO_PRE
        public int BtsbApplySeqPre { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_SEQ_PRE
        public int BtsbDecideSeqPre { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_SEQ_PRE
    }
}
