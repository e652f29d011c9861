namespace Pay.Web.FrmPay_tsbPay
{
    public partial class PayPrintoffset
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        protected global::System.Web.UI.WebControls.Label lbltitle;
        protected global::System.Web.UI.WebControls.Label lbltsbYear;
        protected global::System.Web.UI.WebControls.Label lbltsbApplyNo;
        protected global::System.Web.UI.WebControls.Label lbltsbDecideNo;
        protected global::System.Web.UI.WebControls.Label lbltsbPayNo;
        protected global::System.Web.UI.WebControls.Label lbltsbPayYear;
        protected global::System.Web.UI.WebControls.FormView FormView1;
    }
}
