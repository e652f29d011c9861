/*
 * Holds one record of a single Atsb group as auto-properties with no logic: int keys and sequence
 * numbers, code and payee strings, one decimal? amount with its date, pass and audit fields, and a
 * trailing set of APK_, AF_ and Atran_F_ fields.
 */
using System;

namespace Pay.Domain.DTOs
{
    [Serializable]
    public class selectEstimateOverAgainst01DTO
    {
        /// <summary>
        /// The key and sequence numbers are int, so they read 0 until set and cannot hold null.
        /// </summary>
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbEstimateNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_NO
        public int AtsbApplyNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        public int AtsbApplySeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_SEQ
        public int AtsbDecideNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_NO
        public int AtsbDecideSeq { get; set; }//Atsb_自行收支_自行收支付款.ATSB_DECIDE_SEQ
        public string AtsbEstimateType { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTIMATE_TYPE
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
        public string AtsbBgtDepCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_DEP_CODE
        /// <summary>
        /// The amount is decimal?, so null stays distinct from 0m, and any + or - that includes it
        /// yields null.
        /// </summary>
        public decimal? AtsbEstiOverAgainstMoney { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTI_OVER_AGAINST_MONEY
        public string AtsbPassFlag { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_FLAG
        public DateTime? AtsbPassDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_D_TIME
        public string AtsbPassUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PASS_USER
        public DateTime? AtsbEstiOverAgainstDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_ESTI_OVER_AGAINST_DATE
        public DateTime? AtsbCreateDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_D_TIME
        public string AtsbCreateUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_CREATE_USER
        public DateTime? AtsbModifyDTime { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_D_TIME
        public string AtsbModifyUser { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MODIFY_USER
        /// <summary>
        /// The fields from APK_Year down are nullable numbers and dates or strings, unlike the int
        /// keys above, so an instance can hold them all as null while the keys read 0.
        /// </summary>
        public int? APK_Year { get; set; }
        public string AF_ExchNo { get; set; }
        public string APK_MainNo { get; set; }
        public int? APK_DetailNo { get; set; }
        public string Atran_F_MarkCode { get; set; }
        public DateTime? Atran_F_MarkDate { get; set; }
        public string Atran_F_PassCode { get; set; }
        public DateTime? Atran_F_PassDate { get; set; }
    }
}
