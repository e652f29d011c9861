/*
 * Shows the payment records (tsbPay) for the session year in a paged, searchable grid, and sets
 * what the user may do from the menu mode. Page_Load checks the user's menu rights and stores the
 * mode in Mod. It then builds PageBar from the query string. On the first request it also fills
 * the dropdowns, restores or clears the filters saved in Session, and caches the department and
 * plan-code lists in ViewState. The search handlers only rewrite SearchValue and reset paging; the
 * query itself runs later in Page_PreRender through ReLoad, BindGridData and BindPagination. The
 * formatting methods turn stored codes into display text using the cached lists.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using MyLibrary;
using shareFunction01;
using ToolsFun;
using System.Text.RegularExpressions;
using System.Data.SqlClient;
using Unity;
using Pay.Web.ViewModels.FrmPay_tsbPay;
using Pay.Domain.DTOs;
using Core.Model;
using codPlanCodeT.Domain.DTOs;
using codDepartNameT.Domain.DTOs;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Default : Core.BaseForm.basePage
    {
        #region 屬性
        /// <summary>
        /// Holds the rows of the current page as set by ReLoad; RowDataBound handles data rows only
        /// when this is non-null and non-empty.
        /// </summary>
        private IEnumerable<tsbPayDTO> _PaytsbPay { get; set; }
        /// <summary>
        /// Marked with Unity's Dependency attribute, so the container fills it by property
        /// injection rather than this class creating it.
        /// </summary>
        [Dependency]
        public Pay.Interface.Service.ItsbPayService _PaytsbPayService { set; get; }
        /// <summary>
        /// Working copy of the department list; the lasting copy sits in ViewState under
        /// "codDepartName", and DepParNameFormat reloads this field from there.
        /// </summary>
        public List<codDepartNameT.Domain.DTOs.codDepartNameDTO> _codDepartName;
        [Dependency]
        public codPlanCodeT.Interface.Service.IcodPlanCodeService _codePlanCodeService { get; set; }
        [Dependency]
        public codDepartNameT.Interface.Service.IcodDepartNameService _codDepartNameService { get; set; }


        /// <summary>
        /// Stored in ViewState so the list survives postbacks; it returns null when never set,
        /// which PlanCodeFormat takes as the cue to reload it from the service.
        /// </summary>
        public List<codPlanCodeDTO> tmpLS_codPlanCode
        {
            get
            {
                return this.ViewState["codPlanCodeDTO"] != null ? this.ViewState["codPlanCodeDTO"] as List<codPlanCodeDTO> : null;
            }
            set { this.ViewState["codPlanCodeDTO"] = value; }
        }
        /// <summary>
        /// Menu mode returned by checkMenu for this user. Modes "2" and "3" enable the unit
        /// dropdown; only "2" shows btnsetPass and lets a search keep a chosen unit instead of the
        /// user's own.
        /// </summary>
        public string Mod
        {
            get { return this.ViewState["Mod"] != null ? this.ViewState["Mod"] as string : null; }
            set { this.ViewState["Mod"] = value; }
        }
        private int Year
        {
            get { return DBConver.ToInt(Session["default_Year"]); }
            set { Session["default_Year"] = value; }
        }

        /// <summary>
        /// Kept in Session rather than ViewState, so the filters outlive the page and can be
        /// restored when a select or paging link reloads it with a query string.
        /// </summary>
        private Dictionary<string, string> SearchValue
        {
            set { this.Session["SearchValue"] = value; }
            get { return this.Session["SearchValue"] != null ? (Dictionary<string, string>)this.Session["SearchValue"] : null; }
        }

        /// <summary>
        /// 取得及設置頁面設定
        /// </summary>
        public DefaultPageSettingViewModel PageSetting { get; set; }

        /// <summary>
        /// 設置分頁設定
        /// </summary>
        private PageBar PageBar { get; set; }
        #endregion

        #region 參數
        private bool isRefresh { get; set; }
        #endregion
        // 頁面載入Pre
        protected void Page_PreRender(object sender, EventArgs e)
        {
            // PreRender runs after the click handlers, so this query sees SearchValue and PageBar
            // exactly as the handlers left them.
            ReLoad(false);
            BindGridData();
            BindPagination();
            // Mod is non-empty here because Page_Load ends the response when the user has no mode.
            if (Mod.Equals("2") || Mod.Equals("3"))
            {
                ddlCtsbWorkUnitNo.Enabled = true;
                if (Mod.Equals("2"))
                    btnsetPass.Visible = true;
                else
                    btnsetPass.Visible = false;

            }
            else
            {
                ddlCtsbWorkUnitNo.Enabled = false;
                btnsetPass.Visible = false;
                // In every other mode the pass-flag checkbox of each row is disabled as well as
                // the unit filter.
                foreach (GridViewRow row in this.GridView1.Rows)
                {
                    row.SetControlsEnable("chkCtsbPassFlag", false);
                }
            }
            foreach (GridViewRow Row in this.GridView1.Rows)
            {
                Label lbl = (Row.FindControl("lblAtsbLastApplyWordNum") as Label);
                // A label that renders only as "()" has no value inside, so it is blanked.
                if (lbl.Text == "()")
                    lbl.Text = "";

            }


        }

        private void BindSearchData()
        {
            pnlSearch.SetControlsValue(SearchValue);
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            DB.sysMenu.DAT.sysMenuBZ.CheckMenuID(autoExitType: DB.sysMenu.DAT.sysMenuBZ.AutoExitType.ShowMessege);
            var menuID = Request.QueryString["MenuID"];
            short UserNo = DBConver.ToShort(Session["default_UserSysNo"]);
            // An empty result from checkMenu means this user has no rights to this MenuID.
            using (var da = new ShareTable.DAO.sysMenuBaseDAO())
                Mod = da.checkMenu(menuID, UserNo);

            // A user with no rights gets a message and the page stops here, as on the other pages.
            if (string.IsNullOrWhiteSpace(Mod))
            {
                ToolsFun.WebMsgFun.Show("您沒有權限進入此單元******。");
                Response.End();
            }
            hdfMenuID.Value = menuID;
            #region 頁面設定
            if (PageSetting == null)
            {
                // At run time the page object is a generated subclass of Default, so BaseType.Name
                // gives "Default" as the settings key.
                PageSetting = WebPage.GetPageSettingsByModel<DefaultPageSettingViewModel>(this.GetType().BaseType.Name);
            }
            // Rebuilt on every request from the pageIndex and selectedIndex query values;
            // ItemsCount stays 0 until ReLoad sets it.
            PageBar = new PageBar
            {
                PageSize = PageSetting.PageSize,
                PageIndex = QueryString.GetValue("pageIndex", true).GetInt(),
                ItemsCount = 0,
                SelectedIndex = QueryString.GetValue("selectedIndex", true).GetInt()                
            };

            #endregion

            if (!IsPostBack)
            {
              string RptMenuID;
              using (var da = new ShareTable.DAO.sysMenuBaseDAO())
                  RptMenuID = da.getMenuMode(menuID, "RptMenuID");
              hdfRptMenuID.Value = RptMenuID;
               

                BindControlsData();
                // Any of selectedIndex, WIN or pageIndex in the query (pageIndex in any letter
                // case) marks a return to the list, so the saved filters are put back into the
                // controls.
                if (Request.Url.Query.IndexOf("selectedIndex") > -1 | Request.Url.Query.IndexOf("WIN") > -1 | Request.Url.Query.ToLower().IndexOf("pageindex") > -1)
                {
                    SetSearchValue(SearchValue);
                }
                else
                {
                    // A fresh visit clears the saved filters in place, in the same Session
                    // dictionary, so the check at the end of Page_Load rebuilds them from the
                    // empty controls.
                    if (SearchValue != null && SearchValue.Count > 0 && PageBar.PageIndex == 0)
                        SearchValue.Clear();
                    else
                        SetSearchValue(SearchValue);
                }
                _codDepartName = _codDepartNameService.SelectAllData().ToList();
                // Both lists are cached in ViewState so the formatting methods need not query the
                // services again on later postbacks.
                this.ViewState["codDepartName"] = _codDepartName; tmpLS_codPlanCode = _codePlanCodeService.SelectAllData().ToList();
            }
            // Guarantees ReLoad gets a dictionary: when none is saved or it was just cleared, the
            // filters are read from the current controls.
            if (SearchValue == null || SearchValue.Count == 0)
                SearchValue = GetSearchData();
        }

        public void ReLoad(bool isResetIndex = false)
        {
            var tmpCount = 0;
            // The year filter always comes from the session year and overrides any year value in
            // the search panel.
            if (SearchValue.ContainsKey("BtsbYear") == true)
                SearchValue["BtsbYear"] =  Session["default_Year"].ToString();
            else
                  SearchValue.Add("BtsbYear", Session["default_Year"].ToString());
            
            // Sorting is fixed to apply word number, then pay number, both descending; the total
            // row count comes back through the out value for the pager.
            _PaytsbPay = _PaytsbPayService.SelectDataWithSearchByPage(SearchValue, " AtsbApplyWordNum DESC ,CtsbPayNo DESC ", PageBar.PageIndex, PageBar.PageSize, out tmpCount);
          
            PageBar.ItemsCount = tmpCount;
        }

        public void BindGridData()
        {
            GridView1.DataSource = _PaytsbPay;
            GridView1.DataBind();
        }

        private void BindPagination()
        {
            // The pager state is written as attributes on divPagination rather than rendered as
            // server-side pager controls.
            divPagination.Attributes.Add("PageIndex", PageBar.PageIndex.ToString());
            divPagination.Attributes.Add("PageSize", PageBar.PageSize.ToString());
            divPagination.Attributes.Add("ItemsCount", PageBar.ItemsCount.ToString());
         divPagination.Attributes.Add("SelectedIndex", PageBar.SelectedIndex.ToString());
           

        }

        protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            GridView gridView = (GridView)sender;
            GridViewRow gvRow = e.Row;

            var tmpModel = gvRow.DataItem as tsbPayDTO;
            // Only data rows get a select link and tooltip; header and footer rows pass through
            // unchanged.
            if ((gvRow.RowType == DataControlRowType.DataRow) && _PaytsbPay != null && _PaytsbPay.Count() > 0)
            {
                if ((gvRow.RowState & DataControlRowState.Selected) == DataControlRowState.Selected)
                    gvRow.SetControlValue("hlkSelect", "V");

                //串明細查詢所需參數
                String lastURL = Server.HtmlDecode(Server.UrlDecode(Request.RawUrl));
                string sSelectedIndexURL = "";

                HyperLink lnkSelect = (HyperLink)gvRow.FindControl("hlkSelect");
                if (lnkSelect != null)
                {
                    // The whole value of "selectedIndex=" is replaced by the row index.
                    var regMatch = new Regex(@"selectedIndex=[^&]*");
                    // Example: "/Default.aspx?MenuID=5&pageIndex=2&WIN=0" on row 3 loses "&WIN=0"
                    // and gains "&selectedIndex=3" through the else branch; a URL that already has
                    // selectedIndex=7 gets that value replaced with 3.
                    if (regMatch.IsMatch(lastURL))
                    {
                        sSelectedIndexURL = regMatch.Replace(lastURL.Replace("&WIN=0", ""), "selectedIndex=" + e.Row.RowIndex);

                    }
                    else
                    {
                        string _tmpLastURL = lastURL.Replace("&WIN=0", "");
                        // "&" is used when the URL already has a query string, otherwise "?"
                        // starts one.
                        string _tmpSymbol = ((lastURL.IndexOf("?") > -1) ? "&" : "?");
                        string _tmpAdd = string.Format("selectedIndex={0}", gvRow.RowIndex);

                        sSelectedIndexURL = _tmpLastURL + _tmpSymbol + _tmpAdd;
                    }

                    // On the first page, any pageIndex value left in the link is reset to 0.
                    if (this.PageBar.PageIndex == 0)
                    {
                        var regMatch2 = new Regex(@"pageIndex=[^&]*");
                        if (regMatch2.IsMatch(sSelectedIndexURL))
                            sSelectedIndexURL = regMatch2.Replace(sSelectedIndexURL, "pageIndex=0");

                    }

                    lnkSelect.NavigateUrl = sSelectedIndexURL;

                }
                // The row whose index equals the selectedIndex from the query is marked with "V"
                // even when the grid has no selected row.
                if (this.PageBar.SelectedIndex == e.Row.RowIndex)
                    lnkSelect.Text = "V";
                // The tooltip joins the record's key fields with underscores, e.g. year 112, apply
                // 5, decide 1, pay 3, pay year 112 gives "112_5_1_3_112".
                string copy = tmpModel.BtsbYear + "_" + tmpModel.BtsbApplyNo + "_" + tmpModel.BtsbDecideNo + "_" + tmpModel.CtsbPayNo + "_" + tmpModel.CtsbPayYear;
                gvRow.SetControlToolTip(copy.ToString());

            }
        }



        /// <summary>
        /// 查詢
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void btnSearch_Click(object sender, EventArgs e)
        {
            try
            {
                #region 若要做特殊的轉換，自行撰寫
                SearchValue = GetSearchData();

                // Outside mode "2" the unit filter is forced to the user's own UnitNo in both the
                // dropdown and the filters, so these users search only their own unit.
                if (Mod != "2")
                {
                    ddlCtsbWorkUnitNo.SelectedValue = this.UnitNo;
                    SearchValue["CtsbWorkUnitNo"]  = this.UnitNo;
                }


                // This search also resets the pass-flag and mark-date filters; btnSearch2 keeps
                // them.
                ddlCtsbPassFlag.SelectedIndex = 0;
                ddlCtsbMarkDate.SelectedIndex = 0;
                SearchValue["CtsbMarkDate"] = "";
                SearchValue["CtsbPassFlag"] = "";
                // A new search starts again at the first page with row 0 selected.
                PageBar.PageIndex = 0;
                PageBar.SelectedIndex = 0;
                #endregion
            }
            catch (Exception ex)
            {
                string errorMsg = "資料查詢發生錯誤！" + Environment.NewLine;
                // Only one level is unwrapped: the inner exception's message replaces the outer
                // one when present.
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    errorMsg += ex.Message.ToErrorMsg();
                }
                else
                {
                    errorMsg += ex.Message.ToErrorMsg();
                }

                JavaScriptExt.Alert(errorMsg);
            }
        }
        protected void btnSearch2_Click(object sender, EventArgs e)
        {
            try
            {
                #region 若要做特殊的轉換，自行撰寫
                // Takes every panel value as entered, including pass flag and mark date, and only
                // resets paging.
                SearchValue = GetSearchData();
                PageBar.PageIndex = 0;
                PageBar.SelectedIndex = 0;
                #endregion
            }
            catch (Exception ex)
            {
                string errorMsg = "資料查詢發生錯誤！" + Environment.NewLine;
                if (ex.InnerException != null)
                {
                    ex = ex.InnerException;
                    errorMsg += ex.Message.ToErrorMsg();
                }
                else
                {
                    errorMsg += ex.Message.ToErrorMsg();
                }

                JavaScriptExt.Alert(errorMsg);
            }
        }

        public Dictionary<string, string> GetSearchData()
        {
            Dictionary<string, string> Search1 = new Dictionary<string, string>();
            Dictionary<string, string> Search2 = new Dictionary<string, string>();
            // Keys are kept as the panel returns them; each value goes through CleanInput into a
            // new dictionary.
            pnlSearch.GetControlsValue(Search1);
            foreach (var item in Search1)
            {
                Search2.Add(item.Key, fun01.CleanInput(item.Value));
            }
            return Search2;
        }

        /// <summary>
        /// 設置預設查詢值
        /// </summary>
        /// <param name="Search"></param>
        public void SetSearchValue(Dictionary<string, string> Search)
        {
            if (Search != null)
            {
                foreach (Control ct in pnlSearch.Controls)
                {
                    // The first three characters of the ClientID are cut off, e.g.
                    // "ddlCtsbPassFlag" becomes "CtsbPassFlag". The first key that contains this
                    // name wins; with no match, ss is the default pair and its Value is null.
                    string ControlName = ct.ClientID.Substring(3);
                    var ss = Search.FirstOrDefault(x => x.Key.Contains(ControlName));
                    if (ct is TextBox)
                        ((TextBox)ct).Text = ss.Value;
                    if (ct is DropDownList)
                        ((DropDownList)ct).SelectedValue = ss.Value;
                }
            }
        }

        protected void btnSearchClear_Click(object sender, EventArgs e)
        {
            // Unit, month and pass-flag filters keep their values; only these four controls are
            // cleared.
            txtAtsbApplyWordNum.Text = ""; txtCtsbWorkUserNo.Text = ""; txtCtsbMemo.Text = "";
            ddlAtsbPlanCode.SelectedValue = "";
        }

        private void BindControlsData()
        {
            ddlAtsbPlanCode.Items.Clear();
            ddlAtsbPlanCode.Enabled = true;
                int? tmpSelectYear = this.Session["default_Year"].atoi() ;
                // Only plan codes whose codCodeVer equals the session year are offered.
                IEnumerable<codPlanCodeDTO> _codePlan = _codePlanCodeService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear );
                
                // The leading item has an empty value, meaning no plan-code filter.
                ddlAtsbPlanCode.Items.Add(new ListItem("...............", ""));

                foreach (var item in _codePlan)
                {
                    item.plnPlanName = "[" + item.plnPlanCode + "] " + item.plnPlanName;
                    ListItem tmpListItem = new ListItem(item.plnPlanName, item.plnPlanCode);

                    // Items whose plnLevelEnd is not 99 get the value "0" instead of their code;
                    // items with 99 keep their code, and those at plnLevel 2 are indented with a
                    // full-width space.
                    if (item.plnLevelEnd != 99)
                        tmpListItem.Value = "0";
                    else if (item.plnLevel == 2 )
                        tmpListItem.Text = "　" + tmpListItem.Text;

                    ddlAtsbPlanCode.Items.Add(tmpListItem);
                }
            
            ddlCtsbWorkUnitNo.Items.Clear();
            ddlCtsbWorkUnitNo.Enabled = true;
            IEnumerable<codDepartNameDTO> _codeDepart = _codDepartNameService.SelectAllData();

            ddlCtsbWorkUnitNo.Items.Add(new ListItem("...............", ""));

            foreach (var item in _codeDepart)
            {
                ListItem tmpListItem = new ListItem(item.dptName, item.dptCode);
                ddlCtsbWorkUnitNo.Items.Add(tmpListItem);
            }
            // Outside mode "2" the user's own unit is preselected, matching what btnSearch
            // enforces.
            if (Mod !="2")
                  ddlCtsbWorkUnitNo.SelectedValue = this.UnitNo;

            ddlCtsbMarkDate.Items.Clear();
            ddlCtsbMarkDate.Enabled = true;
            Dictionary<string, string> tmpListMonth = new Dictionary<string, string>();
            tmpListMonth.Add("", "...............");
            for (int i = 1; i < 13; i++)
            {
                // The session year plus 1911 gives the Gregorian year, e.g. 112 gives keys
                // "2023/01" to "2023/12" shown as "1月" to "12月".
                tmpListMonth.Add((this.Session["default_Year"].atoi() + 1911) +  "/" +  i.ToString().PadLeft(2,'0'), i + "月");
            }
            
            ddlCtsbMarkDate.BindListControlByDictData(tmpListMonth);
        }

        public void SetDropDownValue(string objName, string text, string value, IEnumerable<object> dataSource)
        {
            // Does nothing when no control of that name in pnlSearch is a DropDownList.
            DropDownList ddl = pnlSearch.FindControl(objName) as DropDownList;
            if (ddl != null)
            {
                ddl.DataSource = dataSource;
                ddl.DataValueField = value;
                ddl.DataTextField = text;
                ddl.DataBind();
            }
        }


        #region 特殊字串轉換
        public string DepParNameFormat(string tsbWorkUnitNo)
        {
            // Empty codes show as empty; a code missing from the department list is shown as the
            // raw code.
            if (tsbWorkUnitNo.Equals(""))
                return "";
            else
            {
                // The ViewState copy is used first, and it is refilled from the service only when
                // missing.
                _codDepartName = this.ViewState["codDepartName"] as List<codDepartNameT.Domain.DTOs.codDepartNameDTO>;
                if (_codDepartName == null)
                {
                    _codDepartName = _codDepartNameService.SelectAllData().ToList();
                    this.ViewState["codDepartName"] = _codDepartName;
                }
                var codDeparNameEntity = _codDepartName.Where(x => x.dptCode == tsbWorkUnitNo).FirstOrDefault();
                if (codDeparNameEntity == null)
                    return tsbWorkUnitNo;
                return codDeparNameEntity.dptName;
         
            }
        }

        public string PlanCodeFormat(string tsbPlanCode, string BgtYear)
        {
            int selectYear = this.Session["default_Year"].atoi();
            // Plans are matched on both code and codCodeVer equal to the record's budget year, so
            // a code reused across years gets the name from its own year.
            int tmpBgtYear = BgtYear.atoi();

            if (tsbPlanCode.Equals(""))
                return "";
            else
            {
                if (tmpLS_codPlanCode == null )
                {                   
                    tmpLS_codPlanCode = _codePlanCodeService.SelectAllData().ToList();
                }
                var codPlanEntity = tmpLS_codPlanCode.Where(x => x.plnPlanCode == tsbPlanCode  & x.codCodeVer == tmpBgtYear).FirstOrDefault();
                // Example: code "A01" and year "112" with a match gives "[A01] name"; with no
                // match the bare "A01" is shown.
                if (codPlanEntity == null)
                    return tsbPlanCode;
                else
                    return "[" + tsbPlanCode + "] " + codPlanEntity.plnPlanName;
            }
        }

        public string PassDateFormat(string tmptsbPassDTime, string tmptsbPassFlag)
        {
            // With no pass time, flag "0" shows today's date in ROC form and any other flag shows
            // nothing; a stored time is parsed and shown in ROC form.
            if (tmptsbPassDTime.Equals(""))
            {
                if (tmptsbPassFlag.Equals("0"))
                    return fun01.Converto_ROCstring(DateTime.Today);
                else
                    return "";
            }

            else
                return fun01.Converto_ROCstring( Convert.ToDateTime(tmptsbPassDTime));
           
        }
        #endregion





    }
}
