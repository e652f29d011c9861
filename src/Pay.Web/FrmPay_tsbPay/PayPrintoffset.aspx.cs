/*
 * The page prints and exports the documents for one payment record, chosen by a JSON key passed in
 * the query string. Page_PreInit reads the session's default year. Page_Load then checks login and
 * menu permission, caches the outlay, plan and department code tables, restores the key and loads
 * the detail rows. Page_PreRender calls ReLoad to load and bind the application rows, then fills
 * the offset drop-down and header labels. All of this state is kept in ViewState, so
 * btnExcel_Click can build its sheet on a postback by turning codes into names with the lookup
 * helpers.
 */
using System;
using System.Collections;
using System.Data;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using ToolsFun;
using Core.BaseForm;
using MyLibrary;
using Unity;
using Pay.Interface.Service;
using Pay.Domain.DTOs;
using shareFunction01;
using Pay.Domain;
using codOutlayCodeT.Domain.DTOs;
using codOutlayCodeT.Interface.Service;
using tsbInspectT.Domain.DTOs;
using Pay.Biz;
using codPlanCodeT.Interface.Service;
using ExcelHelper;
using codDepartNameT.Interface.Service;
using codPlanCodeT.Domain.DTOs;
using codDepartNameT.Domain.DTOs;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class PayPrintoffset : basePage
    {
        /// <summary>
        /// The Dependency attribute marks these properties for Unity property injection. The three
        /// code-table services must be set before Page_Load runs, because the first request reads
        /// from them there.
        /// </summary>
        [Dependency]
        public tsbPayT.Interface.Service.ItsbPayService _ItsbPayService { get; set; }
        [Dependency]
        public tsbPayDtlT.Interface.Service.ItsbPayDtlService _ItsbPayDtlService { get; set; }
        [Dependency]
        public tsbPayOffsetT.Interface.Service.ItsbPayOffsetService _ItsbPayOffsetService { get; set; }
        [Dependency]
        public IcodPlanCodeService _codePlanCodeService { get; set; }
        [Dependency]
        public IcodDepartNameService _codDepartNameService { get; set; }
        [Dependency]
        public IcodOutlayCodeService _codOutlayCodeService { get; set; }

        /// <summary>
        /// Each ViewState property returns null when its key is absent or holds another type, since
        /// it uses an "as" cast. Values set on the first request survive postbacks this way.
        /// </summary>
        public string Mod
        {
            get { return ViewState["Mod"] != null ? (ViewState["Mod"] as string) : null; }
            set { ViewState["Mod"] = value; }
        }
        /// <summary>
        /// The payment key of the current record. Its year, application number, decision number and
        /// payment number are passed to every PayBase01 query on this page.
        /// </summary>
        public Pay.Domain.tsbPay Keys
        {
            get { return ViewState["Keys"] != null ? (ViewState["Keys"] as Pay.Domain.tsbPay) : null; }
            set { ViewState["Keys"] = value; }
        }
        /// <summary>
        /// A second copy of the key, deserialised separately from the same query-string JSON in
        /// InitAllKeys.
        /// </summary>
        public Pay.Domain.tsbPay KeysOld
        {
            get { return ViewState["KeysOld"] != null ? (ViewState["KeysOld"] as Pay.Domain.tsbPay) : null; }
            set { ViewState["KeysOld"] = value; }
        }
        /// <summary>
        /// The application rows filled by ReLoad. Its first element supplies the header labels and
        /// every export's application-level fields, so btnExcel_Click expects at least one row to
        /// be stored here.
        /// </summary>
        public List<PayModify01DTO> PayModify01DTO
        {
            get { return ViewState["PayModify01DTO"] != null ? (ViewState["PayModify01DTO"] as List<PayModify01DTO>) : null; }
            set { ViewState["PayModify01DTO"] = value; }
        }
        /// <summary>
        /// The detail rows loaded once in Page_Load. Their count decides the voucher layout, and
        /// each one becomes a row in the log sheet.
        /// </summary>
        public List<PayModify02DTO> tmpLS_PayModify02DTO
        {
            get { return ViewState["PayModify02DTO"] != null ? (ViewState["PayModify02DTO"] as List<PayModify02DTO>) : null; }
            set { ViewState["PayModify02DTO"] = value; }
        }
        /// <summary>
        /// Cached code tables. The lookup helpers reload a table from its service when it is
        /// missing, so they also work if ViewState was not filled.
        /// </summary>
        public List<codOutlayCodeDTO> tmpLS_codOutlayCode
        {
            get { return ViewState["codOutlayCodeDTO"] != null ? (ViewState["codOutlayCodeDTO"] as List<codOutlayCodeDTO>) : null; }
            set { ViewState["codOutlayCodeDTO"] = value; }
        }
        public List<codPlanCodeDTO> tmpLS_codPlanCodeDTO
        {
            get { return ViewState["codPlanCodeDTO"] != null ? (ViewState["codPlanCodeDTO"] as List<codPlanCodeDTO>) : null; }
            set { ViewState["codPlanCodeDTO"] = value; }
        }
        public List<codDepartNameDTO> tmpLS_codDepartName
        {
            get { return ViewState["codDepartNameDTO"] != null ? (ViewState["codDepartNameDTO"] as List<codDepartNameDTO>) : null; }
            set { ViewState["codDepartNameDTO"] = value; }
        }
        //檢查開啟會計年度與作業年度相同-Star
        public int default_Year = 0;
        /// <summary>
        /// Any failure to read or parse the session year is swallowed, and the field then stays 0.
        /// The lookup helpers read Session["default_Year"] directly instead of this field.
        /// </summary>
        protected void Page_PreInit(object sender, EventArgs e)
        {
            //檢查開啟會計年度與作業年度是否相同
            try
            {
                this.default_Year = int.Parse(Session["default_Year"].ToString());
            }
            catch { }
            //檢查開啟會計年度與作業年度是否相同-End
        }
        /// <summary>
        /// Permission checks and code-table caching happen only on the first request. InitAllKeys
        /// runs on every request, and it must come before the detail query because that query reads
        /// Keys.
        /// </summary>
        protected void Page_Load(object sender, EventArgs e)
        {
            //權限檢查-Start
            DB.sysMenu.DAT.sysMenuBZ.CheckLogin(-1, DB.sysMenu.DAT.sysMenuBZ.AutoExitType.TopWindow, true);
            //權限檢查-End
            if (!IsPostBack)
            {
                //代入QueryString -Start
                string MenuID = Request.QueryString["MenuID"];
                if (MenuID != null)
                {
                    // Concatenating with "" turns a missing PK_MnuNo into an empty string. A
                    // missing entry and an empty value are therefore both refused.
                    SortedList mList = DB.SystemData.DAT.SysDataDT.GetMenuModeDT(MenuID, null);
                    if (string.IsNullOrEmpty(mList["PK_MnuNo"] + ""))
                    {
                        WebMsgFun.Show("您沒有權限進入此單元。");
                        // Response.End stops the rest of the page from processing, so an
                        // unauthorised caller never reaches the data loads below.
                        Response.End();
                    }
                    else
                    {
                        String[] wkModes = mList["mnuMode"].ToString().Split('&');
                        // Only the first '&' segment that contains "mod" is used, and Mod becomes
                        // the text after its first '='. For example, "a=1&mod=E" gives "E". With no
                        // such segment Mod stays unset.
                        string wkmod = wkModes.Where(x => x.Contains("mod")).FirstOrDefault() ?? "";
                        if (wkmod.Length > 0)
                            Mod = wkmod.Split('=')[1].ToString();
                    }
                }
                else
                {
                    WebMsgFun.Show("您沒有權限進入此單元。");
                    Response.End();
                }
                //代入QueryString -End

                tmpLS_codOutlayCode = _codOutlayCodeService.SelectAllData().ToList();
                tmpLS_codPlanCodeDTO = _codePlanCodeService.SelectAllData().ToList();
                tmpLS_codDepartName = _codDepartNameService.SelectAllData().ToList();
            }


            //創建新的KeyList物件以及舊KeyList物件。
            //這個物件在整個網頁內容都是存在的 ，除非重新整理['or'轉換網頁跳回]。
            InitAllKeys();
            if (!IsPostBack)
            {
                // The query takes the year, application number, decision number and payment number
                // from the restored key.
                DataTable DT1 = new PayBase01().getData_PayModify02DTO_ForPrint(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo,Keys.CtsbPayNo);
                tmpLS_PayModify02DTO = DT1.ToList<PayModify02DTO>();
            }
        }
        /// <summary>
        /// PreRender runs after Load, so Keys and the detail list are already set. ReLoad must bind
        /// FormView1 first, because the template controls found below exist only after DataBind.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ReLoad(Keys);


                DataTable DT1 = new PayBase01().getData_PayModify02DTO_ForPrint_PayOffset(
                    Keys.BtsbYear
                    , Keys.BtsbApplyNo
                    , Keys.BtsbDecideNo, Keys.CtsbPayNo);

                foreach (DataRow dr in DT1.Rows)
                {
                    ListItem Item = new ListItem();
                    // Text shows the decision sequence and prepayment number as integers. Value
                    // joins five raw fields with underscores, so the values 3, 1, X, 7 and Y give
                    // "3_1_X_7_Y".
                    Item.Text = DBConver.ToInt(dr["tsbDecideSeq"]).ToString() + " / " + DBConver.ToInt(dr["tsbPrePayNo"]).ToString();
                    Item.Value = dr["tsbDecideSeq"].ToString() + "_" + dr["tsbPrePayNo"].ToString() + "_" + dr["acpPayNo"].ToString() + "_" + dr["tsbPayNo"].ToString() + "_" + dr["acpPayNo1"].ToString();

                    DropDownList ddlLS_tsb_PayOffset = this.FormView1.FindControl("ddlPayoffset") as DropDownList;
                    // ListItemCollection.Contains compares items by Text and Value. A repeated row
                    // with the same five fields is therefore added only once.
                    if (!ddlLS_tsb_PayOffset.Items.Contains(Item))
                    {
                        ddlLS_tsb_PayOffset.Items.Add(Item);
                    }
                }

                // The header labels are filled only when there is an application row and the first
                // one has a word number.
                if (!string.IsNullOrEmpty(PayModify01DTO.FirstOrDefault()?.AtsbApplyWordNum))
                {
                    Label lbltsbApplyWordNum = this.FormView1.FindControl("lbltsbApplyWordNum") as Label;
                    lbltsbApplyWordNum.Text = PayModify01DTO.FirstOrDefault().AtsbApplyWordNum;
                    // These labels are page-level fields, not template controls, so they are set
                    // directly without FindControl.
                    lbltsbYear.Text = PayModify01DTO.FirstOrDefault().AtsbYear.ToString();
                    lbltsbApplyNo.Text = PayModify01DTO.FirstOrDefault().AtsbApplyNo.ToString();
                    lbltsbDecideNo.Text = PayModify01DTO.FirstOrDefault().BtsbDecideNo.ToString();
                    lbltsbPayNo.Text = PayModify01DTO.FirstOrDefault().CtsbPayNo.ToString();
                    lbltsbPayYear.Text = PayModify01DTO.FirstOrDefault().CtsbPayYear.ToString();
                }
            }
        }

        /// <summary>
        /// 初始化所有全域物件，將所有Keys都從ViewState取出 ，如果不存在就給他一個NEW()
        /// </summary>
        private void InitAllKeys()
        {
            // Values already in ViewState are kept. When no key is stored, an empty tsbPay is the
            // fallback, and the queries then run with its default field values.
            Keys = Keys != null ? Keys : new Pay.Domain.tsbPay();
            KeysOld = KeysOld != null ? KeysOld : new Pay.Domain.tsbPay();

            //只在第一次讀取網頁時才動態填入
            if (!this.IsPostBack)
            {
                //傳送進來的QueryString
                string Key = MyLibrary.DictionaryExt.GetValue<string, string>(QueryString, "Keys", true);
                if (!string.IsNullOrEmpty(Key))
                {
                    // Deserialising twice creates two separate objects, so changes made to Keys do
                    // not reach KeysOld.
                    Keys = JsonConvertExt.GetDeserializeData<Pay.Domain.tsbPay>(Key);
                    KeysOld = JsonConvertExt.GetDeserializeData<Pay.Domain.tsbPay>(Key);
                }
            }
        }
        /// <summary>
        /// The parameter defaults to null, but its fields are read at once, so callers must pass a
        /// key; Page_PreRender passes Keys. The rows go to PayModify01DTO before binding, which
        /// makes them available to later postbacks.
        /// </summary>
        public void ReLoad(Pay.Domain.tsbPay pKeys = null)
        {
            DataTable DT1 = new PayBase01().getData_PayModify01DTO_ForPrint(pKeys.BtsbYear, pKeys.BtsbApplyNo, pKeys.BtsbDecideNo,pKeys.CtsbPayNo);
            PayModify01DTO = DT1.ToList<PayModify01DTO>().ToList();
            FormView1.DataSource = PayModify01DTO;
            FormView1.DataBind();
        }

        /// <summary>
        /// Only data rows are changed: the first cell gets a 1-based number from the zero-based
        /// RowIndex, so the first row shows "1". Header, footer and empty rows are left as they
        /// are.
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
                    TableCellCollection tcc = e.Row.Cells;
                    tcc[0].Text = (e.Row.RowIndex + 1).ToString();
                    break;
                case DataControlRowType.EmptyDataRow:
                    break;
            }
        }
        /// <summary>
        /// The radio choice picks the sheet. The voucher sheet (ReportPay01) always has one row.
        /// The log sheet (ReportPay02) has one row per detail row. Both read the lists that
        /// ViewState holds from the first request.
        /// </summary>
        protected void btnExcel_Click(object sender, EventArgs e)
        {
            RadioButtonList RdbSelect = this.FormView1.FindControl("RdbSelect") as RadioButtonList;

            if (RdbSelect.SelectedValue.Equals("支出憑證黏存單"))
            {
                #region 支出憑證
                DataTable dtExcel = new DataTable();
                dtExcel.Columns.Add("AtsbApplyWordNum");
                dtExcel.Columns.Add("tsbPlanCode");
                dtExcel.Columns.Add("AtsbPlanCode");
                dtExcel.Columns.Add("tsbOutlayCode01");
                dtExcel.Columns.Add("tsbOutlayCode03");
                dtExcel.Columns.Add("CtsbMoney");
                dtExcel.Columns.Add("tsbMemo");
                dtExcel.Columns.Add("Mark");

                DataRow nRow = dtExcel.NewRow();
                PayModify01DTO tmpinfo1 = PayModify01DTO.FirstOrDefault();

                int AIsTransfer = DBConver.ToInt(tmpinfo1.AIsTransfer);

                nRow["AtsbApplyWordNum"] = tmpinfo1.AtsbApplyWordNum;
                // With exactly one detail row, the voucher shows plan and outlay names. Zero rows
                // or several rows take the else branch, which writes "詳清單" and blanks the code
                // cells.
                if (tmpLS_PayModify02DTO.Count == 1)
                {
                    // Transferred applications look up plan names by budget year. Otherwise the
                    // full name uses AtsbYear and the level-1 name uses CtsbYear.
                    if (AIsTransfer > 0)
                    {
                        nRow["AtsbPlanCode"] = PlanCodeFormat(tmpinfo1.AtsbPlanCode, DBConver.ToInt(tmpinfo1.AtsbBgtYear));
                        nRow["tsbPlanCode"] = getPlanCodeLevel(tmpinfo1.AtsbPlanCode, DBConver.ToInt(tmpinfo1.AtsbBgtYear), 1);
                    }
                    else
                    {
                        nRow["AtsbPlanCode"] = PlanCodeFormat(tmpinfo1.AtsbPlanCode, tmpinfo1.AtsbYear);
                        nRow["tsbPlanCode"] = getPlanCodeLevel(tmpinfo1.AtsbPlanCode, tmpinfo1.CtsbYear, 1);
                    }

                    PayModify02DTO tmpinfo2 = tmpLS_PayModify02DTO.FirstOrDefault();                    
                    //AddOutlayCode，1筆put，2筆以上detail
                    nRow["tsbOutlayCode01"] =  getOutlayLevel(tmpinfo2.BtsbOutlayCode, tmpinfo2.BtsbYear, 1);
                    nRow["tsbOutlayCode03"] = OutlayFormat(tmpinfo2.BtsbOutlayCode, DBConver.ToInt(tmpinfo2.BtsbOutlayYear));
                   
                }
                else
                {
                    nRow["tsbPlanCode"] = "詳清單";
                    nRow["AtsbPlanCode"] = "";
                    nRow["tsbOutlayCode01"] = "";
                    nRow["tsbOutlayCode03"] = "";
                    
                }

                string Check = "";
                //-----需要抓取tsbInspect---星號---------------
                DataTable tsbInspect = new PayBase01().Chk_HavetsbInspect(tmpinfo1.CtsbYear, tmpinfo1.CtsbApplyNo, tmpinfo1.CtsbDecideNo);
                if (tsbInspect.Rows.Count > 0)
                {
                    List<tsbInspectDTO> linq_tsbInspect = tsbInspect.ToList<tsbInspectDTO>().ToList();

                    int Cnt = 0;
                    foreach (PayModify02DTO tmpinfo in tmpLS_PayModify02DTO)
                    {
                        tsbInspectDTO[] ttinfo = linq_tsbInspect.Where(x => x.tsbDecideSeq == tmpinfo.BtsbDecideSeq && x.tsbApplySeq == tmpinfo.BtsbApplySeq).ToArray();
                        if (ttinfo.Count() > 0)
                            Cnt += ttinfo.Count();
                    }

                    if (Cnt > 0)
                        Check += " 就地審計案件";
                }

                // Sum skips null amounts and returns 0 for an empty list, so each marker is added
                // only when its amounts total more than zero. Markers join in order, for example "
                // 就地審計案件  沖預付費用".
                decimal? Money1 = tmpLS_PayModify02DTO.Sum(x => x.BtsbPreMoney);
                    if (Money1 > 0)
                        Check += "  沖預付費用";

                 decimal? Money2 = tmpLS_PayModify02DTO.Sum(x => x.BtsbEstimateMoney);
                    if (Money2 > 0)
                        Check += "  沖應付費用";

                    nRow["Mark"] = Check;
                //------------------------------------------

                nRow["CtsbMoney"] = tmpinfo1.CtsbMoney;
                // The memo prefers the payment-level memo, falls back to the decision-level memo,
                // and becomes "" when both are null.
                if (tmpinfo1.CtsbMemo != null)
                    nRow["tsbMemo"] = tmpinfo1.CtsbMemo;
                else
                    nRow["tsbMemo"] = tmpinfo1.BtsbMemo == null ? "" : tmpinfo1.BtsbMemo;

                dtExcel.Rows.Add(nRow);
                //-----------------add---------------------
                if (dtExcel.Rows.Count > 0)
                {
                    string tempFileName = "ReportPay01";

                    // The clicking button's ClientID picks the template file. "btnExcel" gives
                    // ReportPay01.xls, and any other button gives ReportPay01P.xls.
                    if (((Button)sender).ClientID.ToString() == "btnExcel")

                        ShowExcelObj.ShowExcel(dtExcel, tempFileName + ".xls", null, true, null, true, null, 1, 0, "1", null, null, null);
                    else
                        ShowExcelObj.ShowExcel(dtExcel, tempFileName + "P.xls", null, true, null, true, null, 1, 0, "1", null, null, null);
                    
                }
                #endregion
            }
            else
            {
                #region  黏存單Log
                DataTable dtExcel = new DataTable();
                dtExcel.Columns.Add("AtsbApplyWordNum");
                dtExcel.Columns.Add("BtsbWorkUnitNo");
                dtExcel.Columns.Add("tsbPlanCode");
                dtExcel.Columns.Add("AtsbPlanCode");
                dtExcel.Columns.Add("tsbOutlayCode01");
                dtExcel.Columns.Add("tsbOutlayCode03");
                dtExcel.Columns.Add("BtsbMoney");
                dtExcel.Columns.Add("tsbMemo");
                dtExcel.Columns.Add("CtsbMarkDate");
                dtExcel.Columns.Add("TotalMoney");
                dtExcel.Columns.Add("AtsbYear");

                PayModify01DTO tmpinfo1 = PayModify01DTO.FirstOrDefault();

                int AIsTransfer = DBConver.ToInt(tmpinfo1.AIsTransfer);
                // The total is computed once over all detail rows and repeated on every sheet row.
                // Details of 100 and 250 put "350" on both rows.
                var Money = tmpLS_PayModify02DTO.Sum(x => x.BtsbMoney);

                foreach (PayModify02DTO tmpinfo2 in tmpLS_PayModify02DTO)
                {
                    DataRow mRow = dtExcel.NewRow();


                    mRow["AtsbApplyWordNum"] = tmpinfo1.AtsbApplyWordNum;
                    // The work unit is the payment-level unit, so every row shows the same
                    // department name.
                    mRow["BtsbWorkUnitNo"] = DepParNameFormat(tmpinfo1.CtsbWorkUnitNo);
                    if (AIsTransfer > 0)
                    {
                        mRow["tsbPlanCode"] = getPlanCodeLevel(tmpinfo1.AtsbPlanCode, DBConver.ToInt(tmpinfo1.AtsbBgtYear), 1);
                        mRow["AtsbPlanCode"] = PlanCodeFormat(tmpinfo1.AtsbPlanCode, DBConver.ToInt(tmpinfo1.AtsbBgtYear));
                        // When AtsbBgtYear is null it becomes 0 here, and getOutlayLevel then
                        // falls back to the session default year.
                        mRow["tsbOutlayCode01"] = getOutlayLevel(tmpinfo2.BtsbOutlayCode, tmpinfo1.AtsbBgtYear ?? 0, 1);
                    }
                    else
                    {
                        mRow["tsbPlanCode"] = getPlanCodeLevel(tmpinfo1.AtsbPlanCode, tmpinfo1.AtsbYear, 1);
                        mRow["AtsbPlanCode"] = PlanCodeFormat(tmpinfo1.AtsbPlanCode, tmpinfo1.AtsbYear);
                        mRow["tsbOutlayCode01"] = getOutlayLevel(tmpinfo2.BtsbOutlayCode, tmpinfo2.BtsbYear, 1);
                    }
                    mRow["tsbOutlayCode03"] = OutlayFormat(tmpinfo2.BtsbOutlayCode, DBConver.ToInt(tmpinfo2.BtsbOutlayYear));
                    mRow["BtsbMoney"] = tmpinfo2.BtsbMoney.ToString();

                    if (tmpinfo1.CtsbMemo != null)
                        mRow["tsbMemo"] = tmpinfo1.CtsbMemo;
                    else
                        mRow["tsbMemo"] = tmpinfo1.BtsbMemo == null ? "" : tmpinfo1.BtsbMemo;

                    // The date is written in the Taiwan calendar, using the last day of the mark
                    // date's month. For example, 2023-02-10 gives year 112 and month 2, so it
                    // prints "112年2月28日". An application with no mark date yet leaves it blank.
                    if (tmpinfo1.AtsbMarkDate != null)
                    {
                        System.Globalization.TaiwanCalendar cal = new System.Globalization.TaiwanCalendar();
                        int Cyear = cal.GetYear(Convert.ToDateTime(tmpinfo1.AtsbMarkDate));
                        int Cmonth = cal.GetMonth(Convert.ToDateTime(tmpinfo1.AtsbMarkDate));
                        int day = cal.GetDaysInMonth(Cyear, Cmonth);

                        mRow["CtsbMarkDate"] = Cyear + "年" + Cmonth + "月" + day + "日";
                    }
                    mRow["TotalMoney"] = Money.ToString();
                    // The AtsbYear column is filled from the payment-level CtsbYear.
                    mRow["AtsbYear"] = tmpinfo1.CtsbYear;

                    dtExcel.Rows.Add(mRow);
                }
                if (dtExcel.Rows.Count > 0)
                {
                    string tempFileName = "ReportPay02";

                    // The same button check as the voucher branch picks ReportPay02.xls or
                    // ReportPay02P.xls.
                    if (((Button)sender).ClientID.ToString() == "btnExcel")
                        ShowExcelObj.ShowExcel(dtExcel, tempFileName + ".xls", null, true, null, true, null, 1, 0, "1", null, null, null);
                    else
                        ShowExcelObj.ShowExcel(dtExcel, tempFileName + "P.xls", null, true, null, true, null, 1, 0, "1", null, null, null);
                }
#endregion
            }
        }

        /// <summary>
        /// This returns the outlay name whose code exactly matches for the given code year, or the
        /// code itself when the code table has no such entry. An empty code shows an alert and
        /// returns "".
        /// </summary>
        public string OutlayFormat(string tsbOutlayCode, int tmptsbYear)
        {
            // The outlay code must not be null, because Equals is called on it. An empty code
            // alerts the browser with a script message rather than throwing.
            if (tsbOutlayCode.Equals(""))
            {
                JavaScriptExt.Alert("用途別代碼空值");
                return "";
            }
            else
            {
                if (tmpLS_codOutlayCode == null)
                    tmpLS_codOutlayCode = _codOutlayCodeService.SelectAllData().ToList();
                // Both the version and the code must match exactly. Unlike getOutlayLevel, a year
                // of 0 is not replaced with the session year, so it finds only version-0 rows.
                var codOutlayCode = tmpLS_codOutlayCode.Where(x => x.codCodeVer == tmptsbYear && x.oulOutlayCode == tsbOutlayCode).FirstOrDefault();
                return codOutlayCode != null ? codOutlayCode.oulOutlayName : tsbOutlayCode;
            }
        }

        /// <summary>
        /// This returns the name of the outlay category at the given level that contains the code.
        /// For example, code "5103010" with a level-1 row "51" in the same version returns that
        /// row's name. The first match in list order wins, and an empty code alerts and returns "".
        /// </summary>
        public string getOutlayLevel(string tsbOutlayCode, int tmpoulYear, int tmpLevel)
        {
            if (tsbOutlayCode.Equals(""))
            {
                JavaScriptExt.Alert("用途別代碼空值");
                return "";
            }
            else
            {
                // A null table is reloaded from the service before searching, so the lookup still
                // works after ViewState loses the list.
                if (tmpLS_codOutlayCode == null)
                    tmpLS_codOutlayCode = _codOutlayCodeService.SelectAllData().ToList();

                // A table row matches when the given code starts with that row's code at the
                // requested level. A year of 0 falls back to the session's default year. With no
                // matching row the code itself is returned.
                var codOutlayCode = tmpLS_codOutlayCode.Where(x => x.codCodeVer == (tmpoulYear != 0 ? tmpoulYear : int.Parse(Session["default_Year"].ToString())) && tsbOutlayCode.Contains(x.oulOutlayCode) && tsbOutlayCode.StartsWith(x.oulOutlayCode) && x.oulLevel == tmpLevel).FirstOrDefault();
                return codOutlayCode != null ? codOutlayCode.oulOutlayName : tsbOutlayCode;
            }

         
        }
        /// <summary>
        /// This returns the plan name whose code exactly matches for the given year, or the code
        /// itself when the code table has no such entry. An empty code returns "" without an
        /// alert, unlike the other lookups.
        /// </summary>
        public string PlanCodeFormat(string tsbPlanCode, int tmpYear)
        {
            // PlanCodeFormat needs a non-null code, because Equals is called on it.
            if (tsbPlanCode.Equals(""))
                return "";
            else
            {
                if (tmpLS_codPlanCodeDTO == null)
                    tmpLS_codPlanCodeDTO = _codePlanCodeService.SelectAllData().ToList();

                // The first row whose code and version both match exactly gives the name. Unlike
                // getPlanCodeLevel, there is no session-year fallback.
                var codplanCode = tmpLS_codPlanCodeDTO.Where(x=>x.plnPlanCode==tsbPlanCode && x.codCodeVer == tmpYear).FirstOrDefault();
                return codplanCode != null ? codplanCode.plnPlanName : tsbPlanCode;
            }
        }

        /// <summary>
        /// This returns the name of the ancestor plan at the given level, reading
        /// Session["default_Year"] as an integer when the year is 0. For example, code "2101" with
        /// a level-1 row "21" in the same version returns that row's name. An empty code alerts the
        /// browser and returns "".
        /// </summary>
        public string getPlanCodeLevel(string tsbPlanCode, int tmpplanYear, int tmpLevel)
        {
            if (tsbPlanCode.Equals(""))
            {
                JavaScriptExt.Alert("計畫代碼空值");
                return "";
            }
            else
            {
                if (tmpLS_codPlanCodeDTO == null)
                    tmpLS_codPlanCodeDTO = _codePlanCodeService.SelectAllData().ToList();

                // This matches plan codes by prefix at the requested level. A year of 0 means the
                // session default year. With no matching row the code itself is returned.
                var planCode = tmpLS_codPlanCodeDTO.Where(x => x.codCodeVer == (tmpplanYear != 0 ? tmpplanYear : int.Parse(Session["default_Year"].ToString())) && tsbPlanCode.Contains(x.plnPlanCode) && tsbPlanCode.StartsWith(x.plnPlanCode) && x.plnLevel == tmpLevel).FirstOrDefault();
                return planCode != null ? planCode.plnPlanName : tsbPlanCode;
            } 
        }

        /// <summary>
        /// An empty or null unit code returns "". Otherwise the department name is read from the
        /// first row with an exactly equal code, so the code is expected to exist in the table.
        /// </summary>
        public string DepParNameFormat(string tsbWorkUnitNo)
        {
            if (string.IsNullOrEmpty(tsbWorkUnitNo))
                return "";
            else
            {
                // This helper reloads when the cached list is empty, where the other helpers
                // reload when it is null.
                if (tmpLS_codDepartName.Count < 1)
                    tmpLS_codDepartName = _codDepartNameService.SelectAllData().ToList();
 
                var codDepartName = tmpLS_codDepartName.Where(x => x.dptCode == tsbWorkUnitNo).FirstOrDefault();

                return codDepartName.dptName;
            }
        }
    }
}
