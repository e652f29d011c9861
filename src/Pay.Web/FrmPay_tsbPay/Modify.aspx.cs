/*
 * Add, edit, view and delete screen for one payment record tied to an approval, with its form
 * bound from PayModify01DTO rows. Page_Load checks login and menu rights, reads Mod from the
 * menu's mode string and calls InitAllKeys, which restores Keys from ViewState or from the "Keys"
 * query JSON. In Add mode, InitAllKeys also takes the next pay number. On the first request,
 * PreRender calls ReLoad, which loads the rows, binds FormView1 and so runs FormView1_DataBound to
 * fill the dropdowns. Keys, rows and settings survive postbacks in ViewState, which is
 * Deflate-compressed into the hidden field __TMBMVSTATE.
 */
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using codAccKindNameT.Interface.Service;
using codBgtOriginT.Interface.Service;
using codBizNameT.Interface.Service;
using codDepartNameT.Interface.Service;
using codOutlayCodeT.Domain.DTOs;
using codOutlayCodeT.Interface.Service;
using codPlanCodeT.Interface.Service;
using Core.BaseForm;
using DB.SystemData.DAT;
using DB.sysMenu.DAT;
using ICSharpCode.SharpZipLib.Zip.Compression;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;
using Unity;
using MyLibrary;
using Pay.Biz;
using Pay.Domain.DTOs;
using Pay.Interface.Service;
using Pay.Web.ViewModels.FrmPay_tsbPay;
using shareFunction01;
using tsbDecideDtlT.Domain.DTOs;
using tsbDecideDtlT.Interface.Service;
using tsbPayDtlT.Domain.DTOs;
using tsbPayDtlT.Interface.Service;
using tsbPayOffsetT.Interface.Service;
using tsbPayT.Domain.DTOs;
using tsbPayT.Interface.Service;

#endregion

using Pay.Domain;

namespace Pay.Web.FrmPay_tsbPay
{
  public partial class Modify : basePage
  {
    #region Local references

    /// <summary>
    /// Data source of GridView1 in Edit and Delete modes; as a plain field it lasts only for one
    /// request.
    /// </summary>
    private List<ModifyShowViewModel01> tmpLS_ModifyShowViewModel01;

    /// <summary>
    /// These fields, unlike the ViewState properties below, are not carried across postbacks.
    /// </summary>
    private Domain.DTOs.tsbPayDTO _tsbPayDTO;
    private List<tsbPayT.Domain.DTOs.tsbPayDTO> tmpLS_tsbPayDTO;
    private List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO> tmpLS_tsbPayDtlDTO;
    private List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO> tmpLS_tsbPayDtlDTO2;
    private List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO> tmpLS_tsbPayOffsetDTO;
    private tsbDecideDtlDTO tmptsbDecideDtlDTO;

    #endregion

    #region Dependency

    /// <summary>
    /// Unity sets these public properties when the container builds up the page, so each must keep
    /// a public setter.
    /// </summary>
    [Dependency]
    public tsbPayT.Interface.Service.ItsbPayService _ItsbPayService { get; set; }

    [Dependency]
    public ItsbPayDtlService _ItsbPayDtlService { get; set; }

    [Dependency]
    public ItsbPayOffsetService _ItsbPayOffsetService { get; set; }

    [Dependency]
    public ItsbDecideDtlService _tsbDecideDtlService { get; set; }

    [Dependency]
    public IcodPlanCodeService _codePlanCodeService { get; set; }

    [Dependency]
    public IcodDepartNameService _codDepartNameService { get; set; }

    [Dependency]
    public IcodOutlayCodeService _codOutlayCodeService { get; set; }

    [Dependency]
    public IcodBgtOriginService _codBgtOriginService { get; set; }

    [Dependency]
    public IcodAccKindNameService _codAccKindNameService { get; set; }

    [Dependency]
    public IcodBizNameService _IcodBizNameService { get; set; }

    #endregion

    #region ViewState

    /// <summary>
    ///   1:新增 2:修改
    /// </summary>
    public string Mod
    {
      // Holds the value after "mod=" in the menu's mode string; PreRender compares it with "2" and
      // "3" to unlock the work unit and user fields.
      get { return ViewState["Mod"] != null ? (string) ViewState["Mod"] : null; }
      set { ViewState["Mod"] = value; }
    }

    /// <summary>
    /// Keys of the record on screen; since it is stored in ViewState, Domain.tsbPay must be
    /// serializable by LosFormatter.
    /// </summary>
    public Domain.tsbPay Keys
    {
      get { return ViewState["Keys"] != null ? (Domain.tsbPay) ViewState["Keys"] : null; }
      set { ViewState["Keys"] = value; }
    }

    /// <summary>
    /// Copy of the keys as first parsed from the query string; the Add-mode pay number is written
    /// only to Keys, not here.
    /// </summary>
    public Domain.tsbPay KeysOld
    {
      get
      {
        return ViewState["KeysOld"] != null ? (Domain.tsbPay) ViewState["KeysOld"] : null;
      }
      set { ViewState["KeysOld"] = value; }
    }

    /// <summary>
    /// AIsTransfer of the first loaded row, "0" when null; "1" or "2" makes Render take the outlay
    /// year from the data instead of the session.
    /// </summary>
    public string CarryOver
    {
      get { return ViewState["CarryOver"] != null ? (string) ViewState["CarryOver"] : null; }
      set { ViewState["CarryOver"] = value; }
    }

    public ModifyPageSettingViewModel PageSetting
    {
      get
      {
        return ViewState["PageSetting"] != null
          ? (ModifyPageSettingViewModel) ViewState["PageSetting"]
          : null;
      }
      set { ViewState["PageSetting"] = value; }
    }

    /// <summary>
    /// Rows bound to FormView1, set by ReLoad and read by PreRender, Render and
    /// FormView1_DataBound.
    /// </summary>
    public List<PayModify01DTO> PayModify01DTO
    {
      get
      {
        return ViewState["PayModify01DTO"] != null
          ? (List<PayModify01DTO>) ViewState["PayModify01DTO"]
          : null;
      }
      set { ViewState["PayModify01DTO"] = value; }
    }

    public List<PayModify02DTO> tmpLS_PayModify02DTO
    {
      get
      {
        return ViewState["PayModify02DTO"] != null
          ? (List<PayModify02DTO>) ViewState["PayModify02DTO"]
          : null;
      }
      set { ViewState["PayModify02DTO"] = value; }
    }

    /// <summary>
    /// All outlay codes, loaded once on the first request and kept in ViewState, which adds to the
    /// page size the compression below reduces.
    /// </summary>
    public List<codOutlayCodeDTO> tmpLS_codOutlayCode
    {
      get
      {
        return ViewState["codOutlayCodeDTO"] != null
          ? (List<codOutlayCodeDTO>) ViewState["codOutlayCodeDTO"]
          : null;
      }
      set { ViewState["codOutlayCodeDTO"] = value; }
    }

    #endregion

    #region ViewState 壓縮相關

    /// <summary>
    /// LosFormatter yields base64 text; it is decoded to bytes, deflated and re-encoded so the
    /// hidden field carries the smaller form. LoadPageStateFromPersistenceMedium must undo these
    /// steps in reverse order.
    /// </summary>
    protected override void SavePageStateToPersistenceMedium(object pViewState)
    {
      var formater = new LosFormatter(true, string.Empty);
      var sWrite = new StringWriter();
      formater.Serialize(sWrite, pViewState);

      var strFromSer = sWrite.ToString();
      var mybyteArray = Convert.FromBase64String(strFromSer);

      mybyteArray = Compress(mybyteArray);

      var mybyteArrayOut = Convert.ToBase64String(mybyteArray);
      ClientScript.RegisterHiddenField("__TMBMVSTATE", mybyteArrayOut);
    }

    protected override object LoadPageStateFromPersistenceMedium()
    {
      // A postback without __TMBMVSTATE hands null to Convert.FromBase64String, which throws; the
      // field comes only from SavePageStateToPersistenceMedium.
      var strCompressioniewState = Request.Form.Get("__TMBMVSTATE");
      var mybyteArray = Convert.FromBase64String(strCompressioniewState);
      mybyteArray = DeCompress(mybyteArray);

      var formater = new LosFormatter(true, string.Empty);
      // The inflated bytes are turned back into base64 because LosFormatter.Deserialize takes its
      // string form.
      return formater.Deserialize(Convert.ToBase64String(mybyteArray));
    }

    /// <summary>
    ///   数据压缩位byte[]
    /// </summary>
    /// <param name="pBytes"> 压缩前的原始byte[]数组 </param>
    /// <returns> 压缩后的byte[]数组 </returns>
    public static byte[] Compress(byte[] pBytes)
    {
      // Close must come before ToArray: it flushes the last deflate block, and
      // MemoryStream.ToArray still works on a closed stream.
      var ms = new MemoryStream();
      var deflater = new Deflater(Deflater.BEST_COMPRESSION);
      var compStream = new DeflaterOutputStream(ms, deflater, 1024*128);
      compStream.Write(pBytes, 0, pBytes.Length);
      compStream.Close();
      return ms.ToArray();
    }

    /// <summary>
    ///   解压byte[]数据为原始数组
    /// </summary>
    /// <param name="pBytes"> 被压缩的byte[]数组 </param>
    /// <returns> 解压后的原始byte[]数组 </returns>
    public static byte[] DeCompress(byte[] pBytes)
    {
      // Reads 4 KB at a time until Read returns 0 and appends each chunk, giving back exactly the
      // bytes that Compress took in.
      InflaterInputStream decompStream = null;
      var mStream = new MemoryStream(pBytes);
      decompStream = new InflaterInputStream(mStream);
      var sb = new MemoryStream();
      int c;
      var data = new byte[1024*4];
      while (true)
      {
        c = decompStream.Read(data, 0, data.Length);
        if (c <= 0)
          break;

        sb.Write(data, 0, c);
      }
      decompStream.Close();
      return sb.ToArray();
    }

    #endregion

    #region Event Handlers

    /// <summary>
    /// If the session value is missing or not an integer, the exception is swallowed and
    /// default_Year keeps its earlier value.
    /// </summary>
    protected void Page_PreInit(object sender, EventArgs e)
    {
      try
      {
        default_Year = int.Parse(Session["default_Year"].ToString());
      }
      catch
      {
      }
    }


    /// <summary>
    ///   Not refer btnSubmit.Visible !!
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
      // Runs on every request, postbacks included, before any data is read.
      sysMenuBZ.CheckLogin(-1, sysMenuBZ.AutoExitType.CloseWin, true);

      if (!IsPostBack)
      {
        // SetControlsVisible compares this with "Delete" to choose the delete or the view layout
        // when the form is not editable.
        sFormStatus1 = Request.QueryString["formStatus1"];

        var mnuID = Request.QueryString["MenuID"];
        if (mnuID != null)
        {
          // An empty PK_MnuNo on the menu row means no rights; Response.End stops the request
          // there.
          var tmpSL = SysDataDT.GetMenuModeDT(mnuID);
          if (string.IsNullOrEmpty(tmpSL["PK_MnuNo"] + ""))
          {
            //不可使用 WebScriptFun.Alert 會有權限問題
            ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
            Response.End();
          }
          else
          {
            // For a mode string such as "x=1&mod=2", the first entry containing "mod" is "mod=2",
            // so Mod becomes "2".
            var mnu_Modes = tmpSL["mnuMode"].ToString().Split('&');
            var myMode = mnu_Modes.Where(x => x.Contains("mod")).ToList()[0];
            if (myMode.Length > 0)
              Mod = myMode.Split('=')[1];
          }
        }
        else
        {
          ToolsFun.WebMsgFun.Show("您沒有權限進入此單元。");
          Response.End();
        }

        tmpLS_codOutlayCode = _codOutlayCodeService.SelectAllData().ToList();
      }

      // Runs on every request so Keys is never null; it must come before the load below, which
      // reads Keys.CtsbPayNo.
      InitAllKeys();
      if (!IsPostBack)
      {
        var tmpDT = new PayBase01().getData_PayModify02DTO(Keys.BtsbYear, Keys.BtsbApplyNo,
                                                           Keys.BtsbDecideNo, Keys.CtsbPayNo);
        tmpLS_PayModify02DTO = tmpDT.ToList<PayModify02DTO>();

        setShowData(tmpLS_PayModify02DTO);
      }

      // Page settings load once; GetType() is the page class generated from the markup, whose
      // BaseType is this class, so the lookup name is its name.
      if (PageSetting == null)
      {
        PageSetting = WebPage.GetPageSettingsByModel<ModifyPageSettingViewModel>(GetType().BaseType.Name);
      }
    }

    protected override void Render(HtmlTextWriter writer)
    {
      // Each outlay code of the chosen year is registered as a valid posted value of
      // ddloulOutlayCode, so values put into the list in the browser pass event validation.
      // RegisterForEventValidation may only be called during Render, hence this override.
      int? tmpSelectYear = ToolsFun.StrFun.atoi(Session["default_Year"]);
      // With CarryOver null, "0" is used and the session year stays.
      if ((CarryOver ?? "0") == "1" | (CarryOver ?? "0") == "2")
      {
        tmpSelectYear = PayModify01DTO.FirstOrDefault().DtsbOutlayYear;
      }

      var tmpCodOutlayCode = _codOutlayCodeService.SelectAllData().Where(x => x.codCodeVer == tmpSelectYear);
      foreach (var PDTO in tmpCodOutlayCode)
      {
        Page.ClientScript.RegisterForEventValidation(ddloulOutlayCode.UniqueID, PDTO.oulOutlayCode);
      }


      base.Render(writer);
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
      // Binding happens in PreRender, after Page_Load, so Keys and an Add-mode pay number are set
      // first; Edit and Delete also bind the grid.
      if (!IsPostBack)
      {
        if (FormStatus == PageFormStatus.Edit || FormStatus == PageFormStatus.Delete)
        {
          ActionForEdit();
          GridView1.DataSource = tmpLS_ModifyShowViewModel01;
          GridView1.DataBind();
        }
        else
        {
          ActionForNew();
        }
      }
      // Edit and Add enable everything; the fields disabled below stay read-only in every mode.
      SetControlsEnable(FormStatus == PageFormStatus.Edit || FormStatus == PageFormStatus.Add);
      SetControlsVisible();
      FormView1.SetControlsEnable("txtAtsbApplyNo", false);
      FormView1.SetControlsEnable("txtAtsbApplyWordNum", false);
      FormView1.SetControlsEnable("txtBtsbMoney", false);
      FormView1.SetControlsEnable("txtBtsbDecideDate", false);
      FormView1.SetControlsEnable("ddlAtsbKindID", false);
      FormView1.SetControlsEnable("txtAtsbTrustSubsidyName", false);
      FormView1.SetControlsEnable("ddlAtsbPlanCode", false);
      FormView1.SetControlsEnable("txtCtsbPayNo", false);
      FormView1.SetControlsEnable("txtBtsbDecideNo", false);
      FormView1.SetControlsEnable("txtDtsbApplySeq", false);
      FormView1.SetControlsEnable("ddlBtsbPayeeKind", false);

      // The work unit and work user are editable only when Mod is "2" or "3".
      if (Mod.Equals("2") || Mod.Equals("3"))
      {
        FormView1.SetControlsEnable("ddlCtsbWorkUnitNo", true);
        FormView1.SetControlsEnable("txtCtsbWorkUserNo", true);
      }
      else
      {
        FormView1.SetControlsEnable("ddlCtsbWorkUnitNo", false);
        FormView1.SetControlsEnable("txtCtsbWorkUserNo", false);
      }
      var IsLastPayment = false;
      if (IsLastPayment) ((CheckBox) FormView1.FindControl("chkIstsbInterest")).Checked = true;
      else ((CheckBox) FormView1.FindControl("chkIstsbInterest")).Checked = false;

      FormView1.SetControlsEnable("chkIstsbInterest", false);


      #region 請購卡條碼資料

      // The pay kind is "1" when CtsbProdVisaKind is "1", else "2" when CisEtcPayment is "1", else
      // "0"; visa kind wins when both are set.
      string m = "0";
      var visaKind = PayModify01DTO.FirstOrDefault().CtsbProdVisaKind;
      var isEtcPayment = PayModify01DTO.FirstOrDefault().CisEtcPayment;

      if (visaKind == "1") m = "1"; else if (isEtcPayment == "1") m = "2";
      RadioButtonList RdbCPayKind = (RadioButtonList) FormView1.FindControl("RdbCPayKind");

      // Set only on the first request so the user's choice survives postbacks.
      if (!IsPostBack)
        RdbCPayKind.SelectedValue = m;

      if (FormStatus == PageFormStatus.Edit || FormStatus == PageFormStatus.Add) RdbCPayKind.Enabled = true;
      else RdbCPayKind.Enabled = false;
      #endregion

      var txtCtsbMemo = ((TextBox) FormView1.FindControl("txtCtsbMemo"));
      // HTML attributes checked in the browser: memo required and at most 120 characters.
      txtCtsbMemo.Attributes.Add("required", "");
      txtCtsbMemo.Attributes.Add("maxLength", "120");

      var txtCtsbWorkUserNo = ((TextBox) FormView1.FindControl("txtCtsbWorkUserNo"));
      txtCtsbWorkUserNo.Attributes.Add("required", "");

      var CtsbMarkDate = ((TextBox) FormView1.FindControl("txtCtsbMarkDate"));
      CtsbMarkDate.Attributes.Add("required", "");
      CtsbMarkDate.Attributes.Add("date", "true");
    }

    #endregion

    #region Core Methods

    /// <summary>
    ///   Init Entity for key value.
    /// </summary>
    private void InitAllKeys()
    {
      //Init Keys
      Keys = Keys != null ? Keys : new Domain.tsbPay();
      // Both start as empty objects so later code reads them without null checks; on the first
      // request the "Keys" query value replaces them.
      KeysOld = KeysOld != null ? KeysOld : new Domain.tsbPay();
      if (!IsPostBack)
      {
        var paramKeys = QueryString.GetValue("Keys");
        if (!string.IsNullOrEmpty(paramKeys))
        {
          Keys = JsonConvertExt.GetDeserializeData<Domain.tsbPay>(paramKeys);
          KeysOld = JsonConvertExt.GetDeserializeData<Domain.tsbPay>(paramKeys);

          if (FormStatus == PageFormStatus.Add)
          {
            // getMaxPayNo returning 0 means no pay number; the alert is shown and CtsbPayNo keeps
            // the value parsed from the query.
            int payNo = new tsbPayT.Biz.tsbPayTBase01().getMaxPayNo(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo,
                                                                   Keys.CtsbPayYear);
            if (payNo.Equals(0))
            {
              JavaScriptExt.Alert("無法取得預撥號，請聯絡管理員");
              return;
            }
            Keys.CtsbPayNo = payNo;
          }
        }
      }
    }

    public void ActionForNew()
    {
      ReLoad(Keys);
    }

    public void ActionForEdit()
    {
      ReLoad(Keys);
    }

    /// <summary>
    /// In Add mode, rows are fetched with pay number 0 and filled with defaults: the new pay
    /// number, session year, unit and user, today's mark date, and the approval memo. Otherwise the
    /// rows of the existing pay number are fetched. Binding FormView1 at the end runs
    /// FormView1_DataBound.
    /// </summary>
    public void ReLoad(Domain.tsbPay pKeys = null)
    {
      if (FormStatus == PageFormStatus.Add)
      {
        #region 為了新增進來的參數處理

        var tmpDT = new PayBase01().getData_PayModify01DTO(pKeys.BtsbYear, pKeys.BtsbApplyNo, pKeys.BtsbDecideNo, 0);
        PayModify01DTO =
          tmpDT.ToList<PayModify01DTO>().ToList();


        foreach (var item in PayModify01DTO)
        {
          item.CtsbPayNo = Keys.CtsbPayNo;
          item.CtsbYear = ToolsFun.StrFun.atoi(Session["default_Year"]);
          item.CtsbMemo = item.BtsbMemo;
          item.CtsbMarkDate = DateTime.Today;
          item.CtsbMarkUnitNo = Session["default_UnitNo"].ToString();
          item.CtsbMarkUserNo = Session["default_UserName"].ToString();
          item.CtsbWorkUnitNo = Session["default_UnitNo"].ToString();
          item.CtsbWorkUserNo = Session["default_UserName"].ToString();
          item.CtsbCreateUser = Session["default_UserName"].ToString();
        }

        #endregion
      }
      else
      {
        var tmpDT = new PayBase01().getData_PayModify01DTO(pKeys.BtsbYear, pKeys.BtsbApplyNo, pKeys.BtsbDecideNo,
                                                           pKeys.CtsbPayNo);
        PayModify01DTO =
          tmpDT.ToList<PayModify01DTO>().ToList();
      }
      // No rows ends the response with a message before CarryOver reads the first row.
      if (PayModify01DTO == null | PayModify01DTO.Count == 0)
      {
        Response.Write("無相關資料，請確認是否已登打核定資料");
        Response.End();
      }
        CarryOver = PayModify01DTO.FirstOrDefault().AIsTransfer ?? "0";

        FormView1.DataSource =
          PayModify01DTO;
        FormView1.DataBind();
    }

    /// <summary>
    ///   設定控制項啟用
    /// </summary>
    /// <param name="isEnable"> true:啟用控制項 false:禁用控制項 </param>
    private void SetControlsEnable(bool isEnable)
    {
      // Panel2 holds the detail area, so it follows the form's enabled state.
      FormView1.SetControlsEnable(isEnable);
      Panel2.SetControlsEnable(isEnable);
    }

    /// <summary>
    ///   設定控制項顯示或隱藏
    /// </summary>
    private void SetControlsVisible()
    {
      // Edit and Add hide the delete button; other modes hide the detail buttons and Panel2, then
      // show delete only when sFormStatus1 is "Delete", else hide save and the phrase picker.
      if (FormStatus == PageFormStatus.Edit || FormStatus == PageFormStatus.Add)
      {
        // Only on the first Add request, so a unit picked later is not overwritten on postback.
        if (!IsPostBack && FormStatus == PageFormStatus.Add) FormView1.SetControlValue("ddlCtsbWorkUnitNo", Session["default_UnitNo"].ToString());
        if (FormStatus == PageFormStatus.Edit) lbltitle.Text = "核銷資料修改作業";

        Panel1.SetControlVisible("btnDelete", false);
      }
      else
      {
        form1.SetControlVisible("btnAddDtl", false);
        form1.SetControlVisible("btnModifyDtl", false);
        form1.SetControlVisible("btnDeleteDtl", false);
        Panel2.Visible = false;

        if (sFormStatus1 == "Delete")
        {
          Panel1.SetControlVisible("btnDelete", true);
          Panel1.SetControlVisible("btnSave", false);
          lbltitle.Text = "核銷資料刪除作業";
        }
        else
        {
          Panel1.SetControlVisible("btnDelete", false);
          Panel1.SetControlVisible("btnSave", false);
          lbltitle.Text = "核銷資料檢視作業";
          ToolsFun.WebScriptFun.Write("js:document.getElementById('btnChoosePhrase').style.display='none';");
        }
      }
    }

    #endregion

    protected void FormView1_DataBound(object sender, EventArgs e)
    {

      // Fills the bound controls, then sets the plan code from the first row; the work unit comes
      // from the session in Add mode and from the stored row otherwise.
      if (PayModify01DTO.Count > 0)
      {
        BindControlsData(PayModify01DTO);
        if (FormStatus == PageFormStatus.Add)
        {

          FormView1.SetControlValue("ddlCtsbWorkUnitNo", Session["default_UnitNo"].ToString());

          FormView1.SetControlValue("ddlAtsbPlanCode", PayModify01DTO.FirstOrDefault().AtsbPlanCode);
        }
        else
        {
          var dt = PayModify01DTO.LinqQueryToDataTable();


          FormView1.SetControlValue("ddlAtsbPlanCode", PayModify01DTO.FirstOrDefault().AtsbPlanCode);
          FormView1.SetControlValue("ddlCtsbWorkUnitNo", PayModify01DTO.FirstOrDefault().CtsbWorkUnitNo);
        }
      }
    }
  }
}
