/*
 * Plain property bag with no behavior that carries the same payment and prepayment fields as
 * selectPrePay01, plus word-number text and the first exchange record's identifiers and dates.
 */
using System;

namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    public class showExchNoView
    {
        public DateTime? StsbMarkDate { get; set; }
        public Int32 StsbYear { get; set; }
        public Int32 StsbApplyNo { get; set; }
        public Int32 StsbDecideNo { get; set; }

        public Int32 StsbPrePayYear { get; set; }
        public Int32 StsbPrePayNo { get; set; }
        public Int32 StsbApplySeq { get; set; }
        public Int32 StsbDecideSeq { get; set; }
        public decimal? SBtsbMoney { get; set; }
        public Int32 StsbPayYear { get; set; }
        public Int32 StsbPayNo { get; set; }
        public decimal? StsbPreMoney { get; set; }
        public Int32 StsbDecideNoPre { get; set; }
        public Int32 StsbApplyNoPre { get; set; }
        public Int32 StsbApplySeqPre { get; set; }
        public Int32 StsbDecideSeqPre { get; set; }
        public decimal? Sbalance { get; set; }
        /// <summary>
        /// WordNumDetail and tsbApplyWordNum are display text, unlike the numeric keys above.
        /// </summary>
        public string WordNumDetail { get; set; }
        public string tsbApplyWordNum { get; set; }

        /// <summary>
        /// The suffix-1 fields describe a single exchange entry: visa and detail numbers, exchange
        /// number, and make and pass dates, which may be null.
        /// </summary>
        public Int32 SFK_VisaNo1 { get; set; }
        public Int32 SFK_DetailNo1 { get; set; }
        public string StsbExchNo1 { get; set; }
        public DateTime? StsbExchMakeDate1 { get; set; }
        public DateTime? StsbExchPassDate1 { get; set; }
    }
}
