/*
 * Holds one record across Atsb, Btsb and Ctsb groups as auto-properties with no logic, in the
 * Pay.Domain namespace rather than Pay.Domain.DTOs. Its Atsb group has no year or number keys,
 * only word-number, plan, name, year and kind fields. The Btsb and Ctsb groups match those of
 * PayModify01DTO in name and type, so a copy by property name carries them over field for field,
 * while AtsbLastApplyWordNum and AtsbKindNum have no counterpart there.
 */
using System;

namespace Pay.Domain
{
	//11.核准付款{支用}(tsbPay)
	[Serializable]
    public class tsbPay
	{
		/// <summary>
		/// AtsbApplyWordNum and AtsbLastApplyWordNum are independent strings; setting one does not
		/// update the other.
		/// </summary>
		public string AtsbApplyWordNum { get; set; } //Atsb_自行收支_自行收支付款.ATSB_APPLY_WORD_NUM
	    public string AtsbLastApplyWordNum { get; set; } //Atsb_自行收支_自行收支付款.ATSB_LAST_APPLY_WORD_NUM
		public string AtsbPlanCode { get; set; } //Atsb_自行收支_自行收支付款.ATSB_PLAN_CODE
		public string AtsbTrustSubsidyName { get; set; } //Atsb_自行收支_自行收支付款.ATSB_TRUST_SUBSIDY_NAME
		/// <summary>
		/// AtsbBgtYear is int? and can be null, while the BtsbYear and CtsbYear below are int and
		/// read 0 when unset.
		/// </summary>
		public int? AtsbBgtYear { get; set; } //Atsb_自行收支_自行收支付款.ATSB_BGT_YEAR
		public string AtsbKindNum { get; set; } //Atsb_自行收支_自行收支付款.ATSB_KIND_NUM
		public int BtsbYear { get; set; } //已由Btsb發出的年度(併自行收支)
		public int BtsbApplyNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_APPLY_NO
		public int BtsbDecideNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_DECIDE_NO
		public DateTime? BtsbDecideDate { get; set; } //Btsb_自行收支_自行收支付款.BTSB_DECIDE_DATE
		public string BtsbMarkUnitNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MARK_UNIT_NO
		public string BtsbMarkUserNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MARK_USER_NO
		public string BtsbWorkUnitNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_WORK_UNIT_NO
		public string BtsbWorkUserNo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_WORK_USER_NO
		/// <summary>
		/// BtsbMoney and CtsbMoney are decimal?, so null stays distinct from 0m, and adding them
		/// gives null when either is null.
		/// </summary>
		public decimal? BtsbMoney { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MONEY
		public string BtsbMemo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MEMO
		public string BtsbSubMemo { get; set; } //Btsb_自行收支_自行收支付款.BTSB_SUB_MEMO
		public DateTime? BtsbCreateDTime { get; set; } //Btsb_自行收支_自行收支付款.BTSB_CREATE_D_TIME
		public string BtsbCreateUser { get; set; } //Btsb_自行收支_自行收支付款.BTSB_CREATE_USER
		public DateTime? BtsbModifyDTime { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MODIFY_D_TIME
		public string BtsbModifyUser { get; set; } //Btsb_自行收支_自行收支付款.BTSB_MODIFY_USER
		public string BtsbPassFlag { get; set; } //Btsb_自行收支_自行收支付款.BTSB_PASS_FLAG
		public DateTime? BtsbPassDTime { get; set; } //Btsb_自行收支_自行收支付款.BTSB_PASS_D_TIME
		public string BtsbPassUser { get; set; } //Btsb_自行收支_自行收支付款.BTSB_PASS_USER
		public string BtsbDecideFlag { get; set; } //Btsb_自行收支_自行收支付款.BTSB_DECIDE_FLAG
		public int CtsbYear { get; set; } //已由Ctsb發出的年度(併自行收支)
		public int CtsbApplyNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_APPLY_NO
		public int CtsbDecideNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_DECIDE_NO
		public int CtsbPayYear { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PAY_YEAR
		public int CtsbPayNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PAY_NO
		/// <summary>
		/// The month and day keep the Ctsp spelling and are int? parts beside the int CtsbPayYear,
		/// so a date built from them needs both to have values.
		/// </summary>
		public int? CtspPayMonth { get; set; } //Ctsb_自行收支_自行收支付款.CTSP_PAY_MONTH
		public int? CtspPayDay { get; set; } //Ctsb_自行收支_自行收支付款.CTSP_PAY_DAY
		public DateTime? CtsbMarkDate { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MARK_DATE
		public string CtsbMarkUnitNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MARK_UNIT_NO
		public string CtsbMarkUserNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MARK_USER_NO
		public string CtsbWorkUnitNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_WORK_UNIT_NO
		public string CtsbWorkUserNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_WORK_USER_NO
		public decimal? CtsbMoney { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MONEY
		public string CtsbMemo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MEMO
		public string CtsbSubMemo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_SUB_MEMO
		public DateTime? CtsbCreateDTime { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_CREATE_D_TIME
		public string CtsbCreateUser { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_CREATE_USER
		public DateTime? CtsbModifyDTime { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MODIFY_D_TIME
		public string CtsbModifyUser { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_MODIFY_USER
		public string CtsbPassFlag { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PASS_FLAG
		public DateTime? CtsbPassDTime { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PASS_D_TIME
		public string CtsbPassUser { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PASS_USER
		/// <summary>
		/// These four strings have the same names in PayModify01DTO, while ExchNoDTO and
		/// PayModify02DTO_exchNo carry them as AtsbProdVisaKind, AisEtcPayment, AtsbGroupNo and
		/// AtsbEtcPayWordNum.
		/// </summary>
		public string CtsbProdVisaKind { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_PROD_VISA_KIND
		public string CisEtcPayment { get; set; } //Ctsb_自行收支_自行收支付款.CIS_ETC_PAYMENT
		public string CtsbGroupNo { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_GROUP_NO
		public string CtsbEtcPayWordNum { get; set; } //Ctsb_自行收支_自行收支付款.CTSB_ETC_PAY_WORD_NUM
        
    }
}
