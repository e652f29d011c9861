namespace Pay.Web.FrmPay_tsbPay
{
  public partial class Modify
  {
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Label lbltitle;
    protected global::System.Web.UI.WebControls.FormView FormView1;
    protected global::System.Web.UI.WebControls.Panel Panel2;
    protected global::System.Web.UI.WebControls.TextBox txtESTotaltsbEstimateMoney;
    protected global::System.Web.UI.WebControls.TextBox txtESTotaltsbFee;
    protected global::System.Web.UI.WebControls.TextBox txtEselectEstimateData;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbYear;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbApplyNo;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbDecideNo;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbPayYear;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbPayNo;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbApplySeq;
    protected global::System.Web.UI.WebControls.TextBox txtEStsbDecideSeq;
    protected global::System.Web.UI.WebControls.DropDownList ddlApplyDtlData;
    protected global::System.Web.UI.WebControls.TextBox txtEtsbPayeeName;
    protected global::System.Web.UI.WebControls.TextBox txtEtsbPayeeNo;
    protected global::System.Web.UI.WebControls.DropDownList ddlAtsbPlanCode;
    protected global::System.Web.UI.WebControls.DropDownList ddloulOutlayCode;
    protected global::System.Web.UI.WebControls.DropDownList ddlEcodAccKindName;
    protected global::System.Web.UI.WebControls.DropDownList ddlEcodBgtOrigin;
    protected global::System.Web.UI.WebControls.DropDownList ddlEcodDepartName;
    protected global::System.Web.UI.WebControls.DropDownList ddlcodBiz;
    protected global::System.Web.UI.WebControls.TextBox txtEDectsbMoney;
    protected global::System.Web.UI.WebControls.TextBox txtESTotaltsbPayMoney;
    protected global::System.Web.UI.WebControls.TextBox txtselectPrepayData;
    protected global::System.Web.UI.WebControls.TextBox txtESTotaltsbPreMoney;
    protected global::System.Web.UI.WebControls.TextBox txtESTotaltsbCash;
    protected global::System.Web.UI.WebControls.TextBox txtEtsbGroupNo;
    protected global::System.Web.UI.WebControls.CheckBox chkEStsbFinalKind;
    protected global::System.Web.UI.WebControls.TextBox txtEtsbtemp;
    protected global::System.Web.UI.WebControls.Button btnAddDtl;
    protected global::System.Web.UI.WebControls.Button btnModifyDtl;
    protected global::System.Web.UI.WebControls.Button btnDeleteDtl;
    protected global::System.Web.UI.WebControls.GridView GridView1;
    protected global::System.Web.UI.WebControls.Panel divPagination;
    protected global::System.Web.UI.WebControls.Panel Panel1;
    protected global::System.Web.UI.WebControls.Button btnDelete;
    protected global::System.Web.UI.WebControls.Button btnSave;
    protected global::System.Web.UI.WebControls.Button btnClose;
  }
}
