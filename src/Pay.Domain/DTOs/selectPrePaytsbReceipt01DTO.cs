/*
 * Holds one record of a single Atsb group as auto-properties: int keys for apply, decide, pre-pay,
 * pay and receive steps, one decimal? amount, audit dates and users, two int AFK_ numbers, and an
 * exchange number with its two dates.
 */
using System;

namespace Pay.Domain.DTOs
{
    [Serializable]
    public class selectPrePaytsbReceipt01DTO
    {
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbApplyNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        public int AtsbApplySeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_SEQ
        public int AtsbDecideNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_NO
        public int AtsbDecideSeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_SEQ
        public int AtsbPrePayYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PRE_PAY_YEAR
        public int AtsbPrePayNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PRE_PAY_NO
        public int AtsbPayYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAY_YEAR
        public int AtsbPayNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PAY_NO
        public int AtsbReceiveSeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_RECEIVE_SEQ
        /// <summary>
        /// The receive amount is decimal?, so null is kept apart from 0m.
        /// </summary>
        public decimal? AtsbReceiveMoney { get; set; }//Atsb_自行收支_自行收支付款.ATSB_RECEIVE_MONEY
        public DateTime? AtsbCreateDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_D_TIME
        public string AtsbCreateUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_USER
        public DateTime? AtsbModifyDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_D_TIME
        public string AtsbModifyUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_USER
        public DateTime? AtsbReceiveDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_RECEIVE_DATE
        /// <summary>
        /// AFK_VisaNo and AFK_DetailNo are int here but int? in selectEstimate01DTO, so values
        /// copied in from there need a value for the null case.
        /// </summary>
        public int AFK_VisaNo { get; set; }//Atsb_自行收支_自行收支付款.AFK_VISA_NO
        public int AFK_DetailNo { get; set; }//Atsb_自行收支_自行收支付款.AFK_DETAIL_NO
        public string AtsbExchNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_EXCH_NO
        public DateTime? AtsbExchMakeDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_EXCH_MAKE_DATE
        public DateTime? AtsbExchPassDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_EXCH_PASS_DATE
    }
}
