/*
 * Holds one flattened record across Atsb, Btsb, Ctsb and Dtsb groups as auto-properties with no
 * behaviour, and nothing ties one group's numbers to another's. The Btsb and Ctsb groups have the
 * same property names and types as those of tsbPay, so a copy by property name carries them over
 * field for field. Of the Atsb fields, only AtsbApplyWordNum, AtsbPlanCode, AtsbTrustSubsidyName
 * and AtsbBgtYear have counterparts there, and the Dtsb group has none.
 */
using System;

namespace Pay.Domain.DTOs
{
    /// <summary>
    /// Runtime serialization covers the backing field of each property; the types here are string,
    /// int, decimal and DateTime or their nullables, which serialize without extra work.
    /// </summary>
    [Serializable]
    public class PayModify01DTO
    {
        public int AtsbYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_YEAR
        public int AtsbApplyNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_NO
        /// <summary>
        /// AtsbTSBYear is int? while AtsbYear is int, so only this one can be null; the two are
        /// separate values, and neither is derived from the other.
        /// </summary>
        public int? AtsbTSBYear { get; set; }
        public string AtsbTrustSubsidyName { get; set; }//Atsb_自行收支_自行收支付款.ATSB_TRUST_SUBSIDY_NAME
        public string AtsbPlanCode { get; set; }//Atsb_自行收支_自行收支付款.ATSB_PLAN_CODE
        /// <summary>
        /// AtsbBgtYear and AtsbBgtMonth are separate int? values, not a DateTime, so either can be
        /// null on its own, and no range is enforced: a month of 13 is stored as given.
        /// </summary>
        public int? AtsbBgtYear { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_YEAR
        public int? AtsbBgtMonth { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_MONTH
        public string AtsbBgtUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_BGT_UNIT_NO

        public string AtsbApplyWordNum { get; set; }//Atsb_自行收支_自行收支付款.ATSB_APPLY_WORD_NUM
        public DateTime? AtsbMarkDate { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_DATE
        public string AtsbMarkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_UNIT_NO
        public string AtsbMarkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_MARK_USER_NO
        public string AtsbWorkUnitNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_UNIT_NO
        public string AtsbWorkUserNo { get; set; }//Atsb_自行收支_自行收支付款.ATSB_WORK_USER_NO
        /// <summary>
        /// A null amount is not 0m: adding AtsbMoney 200m, BtsbMoney null and CtsbMoney 300m with +
        /// yields null, so a total over them comes out as a number only when each part is non-null.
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
        /// <summary>
        /// AIsTransfer and AIsInterest are strings, not bool, so any text or null can be stored,
        /// and a comparison against one spelling does not match other spellings.
        /// </summary>
        public string AIsTransfer { get; set; }
        public string AIsInterest { get; set; }
        /// <summary>
        /// The Btsb keys are int and read 0 when unset, and the group repeats its own year, apply
        /// and decide numbers rather than sharing the Atsb ones; the class does not check that the
        /// two sets agree.
        /// </summary>
        public int BtsbYear { get; set; }//Btsb_自行收支_自行收支付款.BTSB_YEAR
        public int BtsbApplyNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_APPLY_NO
        public int BtsbDecideNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO
        public DateTime? BtsbDecideDate { get; set; }//Btsb_自行收支_自行收支付款.BTSB_DECIDE_DATE
        public string BtsbMarkUnitNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MARK_UNIT_NO
        public string BtsbMarkUserNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MARK_USER_NO
        public string BtsbWorkUnitNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_WORK_UNIT_NO
        public string BtsbWorkUserNo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_WORK_USER_NO
        public decimal? BtsbMoney { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MONEY
        public string BtsbMemo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MEMO
        public string BtsbSubMemo { get; set; }//Btsb_自行收支_自行收支付款.BTSB_SUB_MEMO
        public DateTime? BtsbCreateDTime { get; set; }//Btsb_自行收支_自行收支付款.BTSB_CREATE_D_TIME
        public string BtsbCreateUser { get; set; }//Btsb_自行收支_自行收支付款.BTSB_CREATE_USER
        public DateTime? BtsbModifyDTime { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MODIFY_D_TIME
        public string BtsbModifyUser { get; set; }//Btsb_自行收支_自行收支付款.BTSB_MODIFY_USER
        public string BtsbPassFlag { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PASS_FLAG
        public DateTime? BtsbPassDTime { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PASS_D_TIME
        public string BtsbPassUser { get; set; }//Btsb_自行收支_自行收支付款.BTSB_PASS_USER
        public string BtsbDecideFlag { get; set; }
        public int CtsbYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_YEAR
        public int CtsbApplyNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_APPLY_NO
        public int CtsbDecideNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_DECIDE_NO
        public int CtsbPayYear { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAY_YEAR
        public int CtsbPayNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PAY_NO
        /// <summary>
        /// CtspPayMonth and CtspPayDay keep the Ctsp spelling used in their trailing comments, so a
        /// lookup by the name prefix Ctsb passes over them; with the int CtsbPayYear they form a
        /// year, month and day held as three integers, and only the year is non-nullable.
        /// </summary>
        public int? CtspPayMonth { get; set; }//Ctsb_自行收支_自行收支付款.CTSP_PAY_MONTH
        public int? CtspPayDay { get; set; }//Ctsb_自行收支_自行收支付款.CTSP_PAY_DAY
        public DateTime? CtsbMarkDate { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MARK_DATE
        public string CtsbMarkUnitNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MARK_UNIT_NO
        public string CtsbMarkUserNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MARK_USER_NO
        public string CtsbWorkUnitNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_WORK_UNIT_NO
        public string CtsbWorkUserNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_WORK_USER_NO
        public decimal? CtsbMoney { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MONEY
        public string CtsbMemo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MEMO
        public string CtsbSubMemo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_SUB_MEMO
        public DateTime? CtsbCreateDTime { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_CREATE_D_TIME
        public string CtsbCreateUser { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_CREATE_USER
        public DateTime? CtsbModifyDTime { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MODIFY_D_TIME
        public string CtsbModifyUser { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_MODIFY_USER
        public string CtsbPassFlag { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PASS_FLAG
        public DateTime? CtsbPassDTime { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PASS_D_TIME
        public string CtsbPassUser { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PASS_USER
        public string CtsbProdVisaKind { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_PROD_VISA_KIND
        public string CisEtcPayment { get; set; }//Ctsb_自行收支_自行收支付款.CIS_ETC_PAYMENT
        public string CtsbGroupNo { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_GROUP_NO
        public string CtsbEtcPayWordNum { get; set; }//Ctsb_自行收支_自行收支付款.CTSB_ETC_PAY_WORD_NUM
        /// <summary>
        /// Unlike the Btsb and Ctsb groups, the Dtsb group carries ApplySeq and DecideSeq besides
        /// the apply and decide numbers; these keys are int and read 0 when unset.
        /// </summary>
        public int DtsbYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_YEAR
        public int DtsbApplyNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_NO
        public int DtsbApplySeq { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_APPLY_SEQ
        public int DtsbDecideNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_NO
        public int DtsbDecideSeq { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_DECIDE_SEQ
        public string DtsbBgtKind { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_KIND
        public int? DtsbBgtYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_YEAR
        public int? DtsbBgtMonth { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_MONTH
        public string DtsbPayeeNo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAYEE_NO
        public string DtsbPayeeName { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PAYEE_NAME
        public int? DtsbOutlayYear { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_OUTLAY_YEAR
        public string DtsbOutlayCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_OUTLAY_CODE
        public string DtsbBgtSourceCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_SOURCE_CODE
        public string DtsbAccKind { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_ACC_KIND
        public string DtsbBizCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BIZ_CODE
        public decimal? DtsbMoney { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_MONEY
        /// <summary>
        /// DtsbMoney and DtsbMoney1 are two independent decimal? amounts; neither is computed from
        /// the other here.
        /// </summary>
        public decimal? DtsbMoney1 { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_MONEY1
        public string DtsbMemo { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_MEMO
        public DateTime? DtsbContractDTime { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_CONTRACT_D_TIME
        public string DtsbPlanCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_PLAN_CODE
        public string DtsbCaseKind { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_CASE_KIND
        public string DtsbBgtDepCode { get; set; }//Dtsb_自行收支_自行收支付款.DTSB_BGT_DEP_CODE
        /// <summary>
        /// Unlike the int keys of the Dtsb group, DacmNo1 is int?, so an instance can show it as
        /// null while DtsbYear and the other keys still read 0.
        /// </summary>
        public int? DacmNo1 { get; set; }//Dtsb_自行收支_自行收支付款.Dacm_No_1
    }
}
