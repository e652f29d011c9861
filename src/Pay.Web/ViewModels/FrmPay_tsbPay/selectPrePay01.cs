/*
 * Plain property bag with no behavior that pairs a payment's keys with the keys of a linked
 * prepayment, which carry the Pre suffix.
 */
using System;

namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    public class selectPrePay01
    {
        public DateTime? StsbMarkDate { get; set; }
        public Int32 StsbYear { get; set; }
        public Int32 StsbApplyNo { get; set; }
        public Int32 StsbDecideNo { get; set; }

        public Int32 StsbPrePayYear { get; set; }
        public Int32 StsbPrePayNo { get; set; }
        public Int32 StsbApplySeq { get; set; }
        public Int32 StsbDecideSeq { get; set; }
        /// <summary>
        /// Amounts and Sbalance are only stored here. The class derives nothing from them, and each
        /// may be null.
        /// </summary>
        public decimal? SBtsbMoney { get; set; }
        public Int32 StsbPayYear { get; set; }
        public Int32 StsbPayNo { get; set; }
        public decimal? StsbPreMoney { get; set; }
        public Int32 StsbDecideNoPre { get; set; }
        public Int32 StsbApplyNoPre { get; set; }
        public Int32 StsbApplySeqPre { get; set; }
        public Int32 StsbDecideSeqPre { get; set; }
        public decimal? Sbalance { get; set; }

    }
}
