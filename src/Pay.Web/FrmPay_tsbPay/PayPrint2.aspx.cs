/*
 * Builds a read-only print view of one payment record. On the first request it checks login and
 * menu permission, reads the record keys from the "Keys" query parameter as JSON, and loads the
 * detail rows. In PreRender it loads the header rows, binds them to FormView1, fills the
 * "ddlPayDtl" list from the detail rows, and copies header fields into labels. Keys, the mode and
 * the loaded lists are kept in ViewState so they survive postbacks. InitAllKeys must run before
 * either data fetch, because both read Keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ToolsFun;
using Pay.Domain;
using Pay.Interface.Service;
using System.Transactions;
using MyLibrary;
using System.Data.SqlClient;
using Pay.Domain.DTOs;
using System.Data;
using Unity;
using shareFunction01;
using tsbDecideDtlT.Domain.DTOs;
using tsbDecideDtlT.Interface.Service;
using codPlanCodeT.Interface.Service;
using codDepartNameT.Interface.Service;
using codOutlayCodeT.Interface.Service;
using tsbPayT.Interface.Service;
using tsbPayDtlT.Interface.Service;
using tsbPayOffsetT.Interface.Service;
using codPlanCodeT.Domain.DTOs;
using codDepartNameT.Domain.DTOs;
using codOutlayCodeT.Domain.DTOs;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class PayPrint2 : Core.BaseForm.basePage
    {
        /// <summary>
        /// Set in Page_PreInit from Session["default_Year"]; it stays 0 when that entry is missing
        /// or not an integer, because the exception is swallowed.
        /// </summary>
        public int default_Year = 0;
        #region Object
        [Dependency]
        public tsbPayT.Interface.Service.ItsbPayService _ItsbPayService { get; set; }
        [Dependency]
        public ItsbPayDtlService _ItsbPayDtlService { get; set; }
        [Dependency]
        public ItsbPayOffsetService _ItsbPayOffsetService { get; set; }
        [Dependency]
        public IcodPlanCodeService _codePlanCodeService { get; set; }
        [Dependency]
        public IcodDepartNameService _codDepartNameService { get; set; }
        [Dependency]
        public IcodOutlayCodeService _codOutlayCodeService { get; set; }
        #endregion

        #region PageParameter
        /// <summary>
        /// Holds the "mod" value taken from the menu's mode string on the first request.
        /// </summary>
        public string Mod
        {
            get { return this.ViewState["Mod"] != null ? this.ViewState["Mod"] as string : null; }
            set { this.ViewState["Mod"] = value; }
        }
        /// <summary>
        /// Identifies the payment being printed by year, apply number, decide number and pay
        /// number; both fetches filter on these four fields.
        /// </summary>
        public tsbPay Keys
        {
            get { return this.ViewState["Keys"] != null ? this.ViewState["Keys"] as tsbPay : null; }
            set { this.ViewState["Keys"] = value; }
        }
        /// <summary>
        /// Deserialized separately from the same JSON as Keys, so it is a distinct instance that
        /// starts with equal values.
        /// </summary>
        public tsbPay KeysOld
        {
            get { return this.ViewState["KeysOld"] != null ? this.ViewState["KeysOld"] as tsbPay : null; }
            set { this.ViewState["KeysOld"] = value; }
        }
        public List<PayModify01DTO> PayModify01DTO
        {
            get { return this.ViewState["PayModify01DTO"] != null ? this.ViewState["PayModify01DTO"] as List<PayModify01DTO> : null; }
            set { this.ViewState["PayModify01DTO"] = value; }
        }
        /// <summary>
        /// Stored under the ViewState key "PayModify02DTO", not under the property's own name.
        /// </summary>
        public List<PayModify02DTO> tmpLS_PayModify02DTO
        {
            get { return this.ViewState["PayModify02DTO"] != null ? this.ViewState["PayModify02DTO"] as List<PayModify02DTO> : null; }
            set { this.ViewState["PayModify02DTO"] = value; }
        }

        public List<codOutlayCodeDTO> tmpLS_codOutlayCode
        {
            get { return this.ViewState["codOutlayCodeDTO"] != null ? this.ViewState["codOutlayCodeDTO"] as List<codOutlayCodeDTO> : null; }
            set { this.ViewState["codOutlayCodeDTO"] = value; }
        }
        public List<codPlanCodeDTO> tmpLS_codPlanCodeDTO
        {
            get { return this.ViewState["codPlanCodeDTO"] != null ? this.ViewState["codPlanCodeDTO"] as List<codPlanCodeDTO> : null; }
            set { this.ViewState["codPlanCodeDTO"] = value; }
        }
        public List<codDepartNameDTO> tmpLS_codDepartName
        {
            get { return this.ViewState["codDepartNameDTO"] != null ? this.ViewState["codDepartNameDTO"] as List<codDepartNameDTO> : null; }
            set { this.ViewState["codDepartNameDTO"] = value; }
        }
        #endregion

        #region "Page"
        protected void Page_PreInit(object sender, EventArgs e)
        {
            try
            {
                default_Year = int.Parse(Session["default_Year"].ToString());
            }
            catch { }

        }
        protected void Page_Load(object sender, EventArgs e)
        {
            // Runs on every request, postbacks included, before anything else on the page.
            DB.sysMenu.DAT.sysMenuBZ.CheckLogin(-1, DB.sysMenu.DAT.sysMenuBZ.AutoExitType.LogOut, true);
            if (!IsPostBack)
            {
                string vMenuID = Request.QueryString["MenuID"];
                if (vMenuID != null)
                {
                    System.Collections.SortedList tmpSysdata = DB.SystemData.DAT.SysDataDT.GetMenuModeDT(vMenuID, null);
                    // string.Concat turns a missing or null PK_MnuNo into an empty string, so that
                    // case is treated as no permission and the response ends.
                    if (string.IsNullOrEmpty(string.Concat(tmpSysdata["PK_MnuNo"])))
                    {
                        WebMsgFun.Show("您沒有權限進入此單元。");
                        Response.End();
                    }
                    else
                    {
                        // Example: mnuMode "a=1&mod=Edit" splits into "a=1" and "mod=Edit"; the
                        // first segment containing "mod" is kept, and the text after its '=' gives
                        // Mod "Edit".
                        String[] sysmenutmp = tmpSysdata["mnuMode"].ToString().Split(new char[] { '&' });
                        String wkmod = sysmenutmp.Where(x => x.Contains("mod")).ToList()[0];
                        if (wkmod.Length > 0)
                            this.Mod = wkmod.Split(new char[] { '=' })[1].ToString();
                    }
                }
                else
                {
                    WebMsgFun.Show("您沒有權限進入此單元。");
                    Response.End();
                }
            }
            // Must run before the fetch below and before ReLoad, since both read Keys.
            InitAllKeys();
            if (!IsPostBack)
            {
                // Loads the detail rows for the four key fields and keeps them in ViewState for
                // use in Page_PreRender.
                DataTable dt1 = new Pay.Biz.PayBase01().getData_PayModify02DTO_ForPrint(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo, Keys.CtsbPayNo);
                tmpLS_PayModify02DTO = shareFunction01.DataToEntity.ToList<PayModify02DTO>(dt1);
                DataTable dt2 = shareFunction01.DataToEntity.LinqQueryToDataTable<PayModify02DTO>(tmpLS_PayModify02DTO);
            }
        }

        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                // Fills PayModify01DTO before the lines below read it.
                this.ReLoad(Keys);
                // The null-conditional guards an empty result: with no header rows the label is
                // left unchanged.
                if (!string.IsNullOrEmpty(PayModify01DTO.FirstOrDefault()?.AtsbApplyWordNum))
                    (FormView1.FindControl("lbltsbApplyWordNum") as Label).Text = PayModify01DTO.FirstOrDefault().AtsbApplyWordNum;
                //ddlPayDtl
                foreach (var d in tmpLS_PayModify02DTO)
                {
                    ListItem mylist = new ListItem();
                    mylist.Text = (d.BtsbDecideSeq.ToString() + ". [" + d.BtsbPayeeName + "]");
                    // Each item Value has the form "seq_mapping_x", where x is CacmNo1, or the seq
                    // again when CacmNo1 converts to 0. Example: seq 3, mapping 7 and CacmNo1 0
                    // give "3_7_3"; CacmNo1 12 gives "3_7_12".
                    if ((DBConver.ToInt(d.CacmNo1)) == 0)
                        mylist.Value = (d.BtsbDecideSeq.ToString() + "_" + d.BtsbPayNoMapping.ToString() + "_" + d.BtsbDecideSeq.ToString());
                    else
                        mylist.Value = (d.BtsbDecideSeq.ToString() + "_" + d.BtsbPayNoMapping.ToString() + "_" + d.CacmNo1.ToString());

                    DropDownList ddlList = FormView1.FindControl("ddlPayDtl") as DropDownList;
                    // ListItem equality compares both Text and Value, so a detail row whose text
                    // and value match an existing item is not added twice.
                    if (!(ddlList.Items).Contains(mylist))
                    {
                        ddlList.Items.Add(mylist);
                    }
                }
                // The year, number and pay labels are filled only when the first header row has an
                // apply word number.
                if (!string.IsNullOrEmpty(PayModify01DTO.FirstOrDefault()?.AtsbApplyWordNum))
                {
                    (FormView1.FindControl("lbltsbApplyWordNum") as Label).Text = PayModify01DTO.FirstOrDefault().AtsbApplyWordNum;
                    lbltsbYear.Text = PayModify01DTO.FirstOrDefault().AtsbYear.ToString();
                    lbltsbApplyNo.Text = PayModify01DTO.FirstOrDefault().AtsbApplyNo.ToString();
                    lbltsbDecideNo.Text = PayModify01DTO.FirstOrDefault().BtsbDecideNo.ToString();
                    lbltsbPayNo.Text = PayModify01DTO.FirstOrDefault().CtsbPayNo.ToString();
                    lbltsbPayYear.Text = PayModify01DTO.FirstOrDefault().CtsbPayYear.ToString();
                }
            }
        }
        #endregion

        #region "Funtion"

        private void InitAllKeys()
        {
            // On postback the instances restored from ViewState are kept; on the first request
            // empty ones are created, then replaced if the query string carries keys.
            Keys = Keys != null ? Keys : new tsbPay();
            KeysOld = KeysOld != null ? KeysOld : new tsbPay();

            if (!IsPostBack)
            {
                // The "Keys" query parameter holds the tsbPay key fields serialized as JSON.
                string vKey = this.QueryString.GetValue<string, string>("Keys", true);
                if (!string.IsNullOrEmpty(vKey))
                {
                    this.Keys = JsonConvertExt.GetDeserializeData<tsbPay>(vKey);
                    this.KeysOld = JsonConvertExt.GetDeserializeData<tsbPay>(vKey);
                }
            }
        }

        /// <summary>
        /// Fetches the header rows matching the given keys, stores them in PayModify01DTO, and
        /// binds them to FormView1 so its templated controls exist before Page_PreRender looks them
        /// up with FindControl.
        /// </summary>
        public void ReLoad(tsbPay pKeys = null)
        {
            DataTable dt1 = new Pay.Biz.PayBase01().getData_PayModify01DTO_ForPrint(pKeys.BtsbYear, pKeys.BtsbApplyNo, pKeys.BtsbDecideNo, pKeys.CtsbPayNo);
            PayModify01DTO = shareFunction01.DataToEntity.ToList<PayModify01DTO>(dt1).ToList();

            FormView1.DataSource = PayModify01DTO;
            FormView1.DataBind();
        }

        /// <summary>
        /// Writes a 1-based running number into the first cell of each data row, so RowIndex 0
        /// shows "1"; header, footer and empty rows are left unchanged.
        /// </summary>
        protected void GridView1_RowCreated(object sender, GridViewRowEventArgs e)
        {
            switch (e.Row.RowType)
            {
                case DataControlRowType.Header:
                    break;
                case DataControlRowType.Footer:
                    break;
                case DataControlRowType.DataRow:
                    TableCellCollection tcHeader = e.Row.Cells;
                    tcHeader[0].Text = (e.Row.RowIndex + 1).ToString();
                    break;
                case DataControlRowType.EmptyDataRow:
                    break;
            }
        }
        #endregion
    }
}
