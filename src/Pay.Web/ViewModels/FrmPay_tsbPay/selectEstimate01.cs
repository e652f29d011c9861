/*
 * Plain property bag with no behavior that pairs a payment's keys with the keys of a linked
 * estimate, which carry the Est suffix.
 */
using System;

namespace Pay.Web.ViewModels.FrmPay_tsbPay
{
    public class selectEstimate01
    {
        public Int32 StsbYear { get; set; }
        public Int32 StsbApplyNo { get; set; }
        public Int32 StsbDecideNo { get; set; }
        public Int32 StsbEstimateNo { get; set; }
        public Int32 StsbApplySeq { get; set; }
        public Int32 StsbDecideSeq { get; set; }
        public DateTime? StsbEstimateDate { get; set; }
        /// <summary>
        /// The two estimate amounts and Sbalance are stored independently; this class does not
        /// compute the balance.
        /// </summary>
        public decimal? SAtsbEstimateMoney { get; set; }
        public Int32 StsbPayYear { get; set; }
        public Int32 StsbPayNo { get; set; }
        public decimal? SBtsbEstimateMoney { get; set; }
        public Int32 StsbApplyNoEst { get; set; }
        public Int32 StsbDecideNoEst { get; set; }
        public Int32 StsbApplySeqEst { get; set; }
        public Int32 StsbDecideSeqEst { get; set; }
        public decimal? Sbalance { get; set; }

    }
}
