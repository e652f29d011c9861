namespace Pay.Web.FrmPay_tsbPay
{
    public partial class selectPrePay
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.TextBox txtReturnData;

        protected global::System.Web.UI.WebControls.TextBox txtMessage;

        protected global::System.Web.UI.WebControls.TextBox txtTotaltsbPreMoney;

        protected global::System.Web.UI.WebControls.Label lbltitle;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::System.Web.UI.WebControls.Panel divPagination;

        protected global::System.Web.UI.WebControls.Button btnReturnSelectData;
    }
}
