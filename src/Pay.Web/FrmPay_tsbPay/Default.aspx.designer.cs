namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Default
    {
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;

        protected global::System.Web.UI.WebControls.Panel pnlSearch;

        protected global::System.Web.UI.WebControls.TextBox txtAtsbApplyWordNum;

        protected global::System.Web.UI.WebControls.DropDownList ddlAtsbPlanCode;

        protected global::System.Web.UI.WebControls.TextBox txtCtsbWorkUserNo;

        protected global::System.Web.UI.WebControls.TextBox txtCtsbMemo;

        protected global::System.Web.UI.WebControls.DropDownList ddlCtsbMarkDate;

        protected global::System.Web.UI.WebControls.DropDownList ddlCtsbWorkUnitNo;

        protected global::System.Web.UI.WebControls.DropDownList ddlCtsbPassFlag;

        protected global::System.Web.UI.WebControls.Button btnSearch;

        protected global::System.Web.UI.WebControls.Button btnSearch2;

        protected global::System.Web.UI.WebControls.Button btnSearchClear;

        protected global::System.Web.UI.WebControls.Label Label1;

        protected global::System.Web.UI.WebControls.Button btnsetPass;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfMenuID;

        protected global::System.Web.UI.HtmlControls.HtmlInputHidden hdfRptMenuID;

        protected global::System.Web.UI.WebControls.GridView GridView1;

        protected global::System.Web.UI.WebControls.Panel divPagination;
    }
}
