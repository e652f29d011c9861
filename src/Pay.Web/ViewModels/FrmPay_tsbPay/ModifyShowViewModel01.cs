/*
 * Plain property bag for one payment row with no behavior. It holds the row's key numbers (year,
 * apply, decide, pay year and number, sequences), classification codes, payee, and nullable money
 * amounts.
 */
using System;
namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    public class ModifyShowViewModel01
    {
        public Int32 StsbYear { get; set; }
        public Int32 StsbApplyNo { get; set; }
        public Int32 StsbDecideNo { get; set; }
        public Int32 StsbPayYear { get; set; }
        public Int32 StsbPayNo { get; set; }
        public Int32 StsbApplySeq { get; set; }
        public Int32 StsbDecideSeq { get; set; }
        public string StsbAccKind { get; set; }
        public string StsbBgtSourceCode { get; set; }
        public string StsbBgtDepCode { get; set; }
        public string StsbPlanCode { get; set; }
        public string StsbBizCode { get; set; }
        public string StsbPayeeNo { get; set; }
        public string StsbPayeeName { get; set; }
        public string StsbOutlayCode { get; set; }
        /// <summary>
        /// Money fields are nullable, so an absent amount stays null rather than becoming 0.
        /// </summary>
        public decimal? STotaltsbPayMoney { get; set; }
        public string StsbFinalKind { get; set; }
        public decimal? STotaltsbEstimateMoney { get; set; }
        public decimal? STotaltsbPreMoney { get; set; }
        public string Stsbtemp { get; set; }
        public string StsbGroupNo { get; set; }

        /// <summary>
        /// These single amounts sit beside the STotal values above. Nothing in this class relates
        /// them; the filler sets both.
        /// </summary>
        public decimal? StsbEstimateMoney { get; set; }
        public decimal? StsbFee { get; set; }
        public decimal? StsbPreMoney { get; set; }
        public decimal? StsbCash { get; set; }
    }
}
