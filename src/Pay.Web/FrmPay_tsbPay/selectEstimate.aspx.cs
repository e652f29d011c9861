/*
 * Lets the user pick estimate rows from a grid in a pop-up window, enter an amount for each, and
 * send the picks back as JSON in a text box before the window closes. Page_Load checks the login
 * and, on the first request, reads the key DTO from the JSON "Keys" query-string value; on
 * postbacks the DTO comes from ViewState. On the first render the other-payee checkbox is preset
 * from the database, then ReLoad queries the estimate and offset tables, setShowData turns them
 * into balance rows, and BindGridData shows them. The source lists persist in ViewState but the
 * grid rows are held only in a field, so every handler that rebinds calls ReLoad first.
 */
using Pay.Domain.DTOs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ToolsFun;
using DB.sysMenu.DAT;
using MyLibrary;
using System.Data;
using Pay.Biz;
using Pay.DAT;
using Pay.Web.ViewModels.FrmPay_tsbPay;
using Pay.Web.ViewModels;
using Newtonsoft.Json;


namespace Pay.Web.FrmPay_tsbPay
{
    public partial class selectEstimate : Core.BaseForm.basePage
    {
        /// <summary>
        /// Holds the apply row's IsTransfer value as text; ReLoad sets it and uses "1" or "2" to
        /// choose the carry-over queries.
        /// </summary>
        public string CarryOver
        {
            get { return this.ViewState["CarryOver"] != null ? this.ViewState["CarryOver"] as string : null; }
            set { this.ViewState["CarryOver"] = value; }
        }

        /// <summary>
        /// Keys of the apply, decision and payment this pop-up works on, read once from the query
        /// string and then carried in ViewState, so the DTO type must be serializable.
        /// </summary>
        public selectEstimate01DTO Keys
        {
            get { return this.ViewState["Keys"] != null ? this.ViewState["Keys"] as selectEstimate01DTO : null; }
            set { this.ViewState["Keys"] = value; }
        }
        public string Mod
        {
            get { return this.ViewState["Mod"] != null ? this.ViewState["Mod"] as string : null; }
            set { this.ViewState["Mod"] = value; }
        }

        private Dictionary<string, string> SearchValue
        {
            get { return this.ViewState["SearchValue"] != null ? (Dictionary<string, string>)this.ViewState["SearchValue"] : null; }
            set { this.ViewState["SearchValue"] = value; }
        }
        /// <summary>
        /// Estimate rows as ReLoad read them, kept in ViewState so the return button can look up
        /// the full row behind each ticked grid line on a postback.
        /// </summary>
        public List<selectEstimate01DTO> tmpLS_selectEstimate01DTO
        {
            get { return this.ViewState["selectEstimate01DTO"] != null ? this.ViewState["selectEstimate01DTO"] as List<selectEstimate01DTO> : null; }
            set { this.ViewState["selectEstimate01DTO"] = value; }
        }

        /// <summary>
        /// Offset rows as ReLoad read them, summed per estimate in setShowData to lower each
        /// balance.
        /// </summary>
        public List<selectEstimateOverAgainst01DTO> tmpLS_selectEstimateOverAgainst01DTO
        {
            get { return this.ViewState["selectEstimateOverAgainst01DTO"] != null ? this.ViewState["selectEstimateOverAgainst01DTO"] as List<selectEstimateOverAgainst01DTO> : null; }
            set { this.ViewState["selectEstimateOverAgainst01DTO"] = value; }
        }

        /// <summary>
        /// Grid rows built by setShowData; as a plain field it is empty at the start of every
        /// request, so ReLoad must rebuild it before BindGridData runs.
        /// </summary>
        private List<selectEstimate01> tmpLS_selectEstimate01;


        /// <summary>
        /// Runs after Page_Load, so Keys is already set. The checkbox is preset before ReLoad
        /// because ReLoad reads chkPayOther.Checked to choose its queries; postbacks skip this and
        /// leave rebinding to the event handlers.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!this.IsPostBack)
            {
                DataTable HaveOtherPayee = new Pay03().check_HaveOtherPayee(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, Keys.AtsbDecideSeq, Keys.BtsbPayNo);
                if (HaveOtherPayee.Rows.Count > 0) chkPayOther.Checked = true;
                ReLoad();
                BindGridData();
            }
        }

        private void BindSearchData()
        {
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            sysMenuBZ.CheckLogin(-1, sysMenuBZ.AutoExitType.Close, true);
            if (!this.IsPostBack)
            {
            }
            // Called on every request, postback or not, so Keys is not null by the time PreRender
            // or the event handlers read it.
            InitAllKeys();
        }

        private void InitAllKeys()
        {
            // Keeps the ViewState copy on postbacks; otherwise starts from a new DTO, so a missing
            // query string still leaves an object to read.
            Keys = Keys != null ? Keys : new selectEstimate01DTO();

            if (!IsPostBack)
            {
                // First request only: the Keys query-string value is JSON that replaces the new
                // DTO; an empty or missing value leaves the new DTO in place.
                string jsonKeys = QueryString.GetValue("Keys", true);
                if (!string.IsNullOrEmpty(jsonKeys))
                {
                    Keys = jsonKeys.GetDeserializeData<selectEstimate01DTO>();

                }

            }
        }

        /// <summary>
        /// Reads the apply row and, if one exists, loads the estimate and offset tables, stores
        /// them in ViewState and rebuilds the grid rows. With no apply row nothing is loaded, the
        /// grid field stays empty and BindGridData shows no rows.
        /// </summary>
        public void ReLoad(bool isResetIndex = false)
        {
            DataTable dtApply = new PayBase01().Get_tsbapplyRow(Keys.AtsbYear, Keys.AtsbApplyNo);
            Boolean HaveOtherPayee = false;
            if (chkPayOther.Checked) HaveOtherPayee = true;
            if (dtApply.Rows.Count > 0)
            {

                DataTable dtEstimate01DTO = new DataTable();
                DataTable dt_selectEstimateOverAgainst = new DataTable();
                // IsTransfer "1" or "2" selects the carry-over queries, which also take the apply
                // word number and a false flag; any other value, including an empty string from a
                // null column, uses the ordinary queries.
                CarryOver = dtApply.Rows[0]["IsTransfer"].ToString();
                if (CarryOver.Equals("1") | CarryOver.Equals("2"))
                {
                    dtEstimate01DTO = new PayBase01().getData_selectEstimate01DTO_forCarryOver(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, Keys.AtsbDecideSeq, dtApply.Rows[0]["tsbApplyWordNum"].ToString(), false);
                    dt_selectEstimateOverAgainst = new PayBase01().getData_selectEstimateOverAgainst_forCarryOver(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, Keys.AtsbDecideSeq, dtApply.Rows[0]["tsbApplyWordNum"].ToString(), false);
                }
                else
                {
                    // With the other-payee box ticked, the decision sequence argument is 0 instead
                    // of Keys.AtsbDecideSeq.
                    if (HaveOtherPayee)
                    {
                        dtEstimate01DTO = new PayBase01().getData_selectEstimate01DTO(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, 0);
                        dt_selectEstimateOverAgainst = new PayBase01().getData_selectEstimateOverAgainst(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, 0);
                    }
                    else
                    {
                        dtEstimate01DTO = new PayBase01().getData_selectEstimate01DTO(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, Keys.AtsbDecideSeq);
                        dt_selectEstimateOverAgainst = new PayBase01().getData_selectEstimateOverAgainst(Keys.AtsbYear, Keys.AtsbApplyNo, Keys.AtsbDecideNo, Keys.AtsbApplySeq, Keys.AtsbDecideSeq);
                    }
                }


                // Both tables are mapped to DTO lists and stored in ViewState before setShowData
                // reads the lists passed in.
                tmpLS_selectEstimate01DTO = shareFunction01.DataToEntity.ToList<selectEstimate01DTO>(dtEstimate01DTO).ToList();
                tmpLS_selectEstimateOverAgainst01DTO = shareFunction01.DataToEntity.ToList<selectEstimateOverAgainst01DTO>(dt_selectEstimateOverAgainst).ToList();
                setShowData(tmpLS_selectEstimate01DTO, tmpLS_selectEstimateOverAgainst01DTO);

            }
        }


        public void BindGridData()
        {
            // Binds the rows setShowData built in this request; GridView paging then shows the
            // page set by PageIndex.
            GridView1.DataSource = tmpLS_selectEstimate01;
            GridView1.DataBind();
        }

        public Dictionary<string, string> GetSearchData()
        {
            Dictionary<string, string> search = new Dictionary<string, string>();
            return search;
        }

        /// <summary>
        /// Collects each ticked row on the grid page on display, since GridView1.Rows holds only
        /// that page, checks its amount and builds one dictionary per row. The first bad amount
        /// raises an alert and returns at once, leaving the output text boxes as they were.
        /// </summary>
        protected void btnReturnSelectData_Click(object sender, EventArgs e)
        {
            List<Dictionary<string, string>> datarow = new List<Dictionary<string, string>>();
            decimal TotaltsbEstimateMoney = 0;
            foreach (GridViewRow row in GridView1.Rows)
            {

                Dictionary<string, string> rtnData = new Dictionary<string, string>();
                row.GetControlsValue(rtnData);


                // GetControlsValue fills rtnData from the row's controls; a row counts only when
                // its "Select" value reads "true", in any letter case.
                if (rtnData["Select"].ToString().ToLower().Equals("true"))
                {
                    Decimal tsbEstimateMoney = DBConver.ToDecimal(rtnData["PayofftsbEstimateMoney"]);
                    // A selected row with zero or less, or with text DBConver.ToDecimal turns into
                    // zero, stops the whole submission: nothing is returned and the window stays
                    // open.
                    if (tsbEstimateMoney <= 0)
                    {
                        JavaScriptExt.Alert("金額尚未輸入，請檢查");
                        return;
                    }
                    // The balance is read back from the grid label filled from setShowData's
                    // Sbalance; for example, with a balance of 400, an entry of 450 alerts and
                    // stops, while 400 is accepted.
                    Decimal Sbalance = DBConver.ToDecimal((row.FindControl("lblSbalance") as Label).Text);
                    if (tsbEstimateMoney > Sbalance)
                    {
                        JavaScriptExt.Alert("輸入金額不可大於餘額");
                        return;
                    }
                    string tsbYear = (row.FindControl("lblStsbYear") as Label).Text;
                    string tsbApplyNo = (row.FindControl("lblStsbApplyNo") as Label).Text;
                    string tsbDecideNo = (row.FindControl("lblStsbDecideNo") as Label).Text;
                    string tsbEstimateNo = (row.FindControl("lblStsbEstimateNo") as Label).Text;
                    string tsbApplySeq = (row.FindControl("lblStsbApplySeq") as Label).Text;
                    string tsbDecideSeq = (row.FindControl("lblStsbDecideSeq") as Label).Text;

                    // Finds the ViewState estimate row that matches the label keys after
                    // converting each with atoi; if several source rows share these six keys, the
                    // first is taken.
                    selectEstimate01DTO Estimate01DTO = tmpLS_selectEstimate01DTO.Where
                        (x => x.AtsbYear == tsbYear.atoi()
                            & x.AtsbApplyNo == tsbApplyNo.atoi()
                            & x.AtsbDecideNo == tsbDecideNo.atoi()
                            & x.AtsbEstimateNo == tsbEstimateNo.atoi()
                            & x.AtsbApplySeq == tsbApplySeq.atoi()
                            & x.AtsbDecideSeq == tsbDecideSeq.atoi()
                         ).FirstOrDefault();

                    Dictionary<string, string> brtnData = new Dictionary<string, string>();
                    brtnData["tsbYear"] = Estimate01DTO.AtsbYear.ToString();
                    brtnData["tsbApplyNo"] = Estimate01DTO.AtsbApplyNo.ToString();
                    brtnData["tsbDecideNo"] = Estimate01DTO.AtsbDecideNo.ToString();
                    brtnData["tsbApplySeq"] = Estimate01DTO.AtsbApplySeq.ToString();
                    brtnData["tsbDecideSeq"] = Estimate01DTO.AtsbDecideSeq.ToString();
                    brtnData["tsbEstimateNo"] = Estimate01DTO.AtsbEstimateNo.ToString();
                    // The four "Est" entries repeat the row's own label texts for apply number,
                    // apply sequence, decision number and decision sequence.
                    brtnData["tsbApplyNoEst"] = (row.FindControl("lblStsbApplyNo") as Label).Text;
                    brtnData["tsbApplySeqEst"] = (row.FindControl("lblStsbApplySeq") as Label).Text;
                    brtnData["tsbDecideNoEst"] = (row.FindControl("lblStsbDecideNo") as Label).Text;
                    brtnData["tsbDecideSeqEst"] = (row.FindControl("lblStsbDecideSeq") as Label).Text;
                    // Null optional fields are sent as empty strings.
                    brtnData["tsbPayeeNo"] = Estimate01DTO.AtsbPayeeNo != null ? Estimate01DTO.AtsbPayeeNo.ToString() : "";
                    brtnData["tsbPayeeName"] = Estimate01DTO.AtsbPayeeName != null ? Estimate01DTO.AtsbPayeeName.ToString() : "";
                    brtnData["tsbPlanCode"] = Estimate01DTO.AtsbPlanCode != null ? Estimate01DTO.AtsbPlanCode.ToString() : "";
                    brtnData["tsbOutlayYear"] = Estimate01DTO.AtsbOutlayYear != null ? Estimate01DTO.AtsbOutlayYear.ToString() : "";
                    brtnData["tsbOutlayCode"] = Estimate01DTO.AtsbOutlayCode != null ? Estimate01DTO.AtsbOutlayCode.ToString() : "";
                    brtnData["tsbBgtSourceCode"] = Estimate01DTO.AtsbBgtSourceCode != null ? Estimate01DTO.AtsbBgtSourceCode.ToString() : "";
                    brtnData["tsbAccKind"] = Estimate01DTO.AtsbAccKind != null ? Estimate01DTO.AtsbAccKind.ToString() : "";
                    brtnData["tsbBizCode"] = Estimate01DTO.AtsbBizCode != null ? Estimate01DTO.AtsbBizCode.ToString() : "";
                    // The parsed amount is returned and also added to the total later shown in
                    // txtTotaltsbEstimateMoney.
                    brtnData["tsbEstimateMoney"] = tsbEstimateMoney.ToString();
                    TotaltsbEstimateMoney += tsbEstimateMoney;
                    datarow.Add(brtnData);
                }
            }


            // Serialized before the count check; with no picks the result is not used.
            string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(datarow);


            // With no ticked row both text boxes are cleared and an alert is shown; the total box
            // is left unchanged.
            if (datarow.Count < 1)
            {
                this.txtReturnData.Text = "";
                this.txtMessage.Text = "";
                JavaScriptExt.Alert("尚未選取資料，請檢查");

            }
            else
            {
                // The JSON list goes into txtReturnData and the count into txtMessage; for
                // example, two rows of 100 and 250 give a count of 2 and a total of 350.
                this.txtReturnData.Text = jsonString;

                this.txtMessage.Text = "已選取【" + datarow.Count.ToString() + "】筆資料";
                this.txtTotaltsbEstimateMoney.Text = TotaltsbEstimateMoney.ToString();
                // The startup script, registered under the key ReturnClose, closes the parent
                // page's Kendo window with id selectEstimate after 50 ms.
                string script = @"
setTimeout(function(){
    //alert('資料更新成功！');
    //parent.location.href = parent.location.href;
    parent.$('#selectEstimate').data('kendoWindow').close();
}, 50);
";
                JavaScriptExt.RegisterStartupJS("ReturnClose", script);
            }






        }

        /// <summary>
        /// Turns the estimate and offset lists into grid rows with a remaining balance and keeps
        /// only rows whose balance is above zero. The parameters share names with the ViewState
        /// properties, and the method reads the parameters.
        /// </summary>
        public void setShowData(List<selectEstimate01DTO> tmpLS_selectEstimate01DTO
                                , List<selectEstimateOverAgainst01DTO> tmpLS_selectEstimateOverAgainst01DTO)
        {
            int btsbPayNo = Keys.BtsbPayNo;
            int atsbYear = Keys.AtsbYear;
            int atsbApplyNo = Keys.AtsbApplyNo;
            int atsbDecideNo = Keys.AtsbDecideNo;
            int atsbApplySeq = Keys.AtsbApplySeq;
            int atsbDecideSeq = Keys.AtsbDecideSeq;

            // Rows already tied to this payment, matched on BtsbPayNo and the four apply and
            // decision keys in Keys, get their B amount set to 0, so they do not lower the balance
            // shown for the payment being edited.
            foreach (selectEstimate01DTO Estimate01DTO in tmpLS_selectEstimate01DTO)
            {
                //先塞0
                if (Estimate01DTO.BtsbPayNo == btsbPayNo
                    && Estimate01DTO.BtsbApplyNo == atsbApplyNo
                    && Estimate01DTO.BtsbDecideNo == atsbDecideNo
                    && Estimate01DTO.BtsbApplySeq == atsbApplySeq
                    && Estimate01DTO.BtsbDecideSeq == atsbDecideSeq)
                {
                    Estimate01DTO.BtsbEstimateMoney = 0;
                }

            }

            // One group per estimate key set, Est keys, date and estimate amount; Sbalance is the
            // estimate amount less the sum of its rows' B amounts. For example, an estimate of
            // 1000 with rows of 300, 200 and a zeroed 150 for this payment gives 500.
            var tmpMain = from x in tmpLS_selectEstimate01DTO
                          group x by new
                          {
                              x.AtsbYear,
                              x.AtsbApplyNo,
                              x.AtsbDecideNo,
                              x.AtsbEstimateNo,
                              x.AtsbApplySeq,
                              x.AtsbDecideSeq,
                              x.BtsbApplyNoEst,
                              x.BtsbApplySeqEst,
                              x.BtsbDecideNoEst,
                              x.BtsbDecideSeqEst,
                              x.AtsbEstimateDate,
                              x.AtsbEstimateMoney
                            } into g
                          select new
                          {
                              g.Key.AtsbYear,
                              g.Key.AtsbApplyNo,
                              g.Key.AtsbDecideNo,
                              g.Key.AtsbEstimateNo,
                              g.Key.AtsbApplySeq,
                              g.Key.AtsbDecideSeq,
                              g.Key.BtsbApplyNoEst,
                              g.Key.BtsbApplySeqEst,
                              g.Key.BtsbDecideNoEst,
                              g.Key.BtsbDecideSeqEst,
                              g.Key.AtsbEstimateDate,
                              g.Key.AtsbEstimateMoney,
                              Sbalance = g.Key.AtsbEstimateMoney - g.Sum(x => x.BtsbEstimateMoney)
                          };

            tmpLS_selectEstimate01 = new List<selectEstimate01>();
            foreach (var tmpinfo in tmpMain)
            {
                // Offsets with the same six keys are summed, giving 0 when there are none;
                // continuing the example, an offset of 100 leaves a balance of 400.
                decimal? tmpAtsbEstiOverAgainstMoney = 0;
                tmpAtsbEstiOverAgainstMoney = (from s in tmpLS_selectEstimateOverAgainst01DTO
                                               where s.AtsbYear == tmpinfo.AtsbYear
                                               && s.AtsbApplyNo == tmpinfo.AtsbApplyNo
                                               && s.AtsbDecideNo == tmpinfo.AtsbDecideNo
                                               && s.AtsbApplySeq == tmpinfo.AtsbApplySeq
                                               && s.AtsbEstimateNo == tmpinfo.AtsbEstimateNo
                                               && s.AtsbDecideSeq == tmpinfo.AtsbDecideSeq
                                               select s.AtsbEstiOverAgainstMoney).Sum();
                
                // Only a balance above zero is added, so an estimate with a zero or negative
                // balance does not appear in the grid.
                selectEstimate01 tmpEstimate = new selectEstimate01
                {
                    StsbYear = tmpinfo.AtsbYear,
                    StsbApplyNo = tmpinfo.AtsbApplyNo,
                    StsbDecideNo = tmpinfo.AtsbDecideNo,
                    StsbEstimateNo = tmpinfo.AtsbEstimateNo,
                    StsbApplySeq = tmpinfo.AtsbApplySeq,
                    StsbDecideSeq = tmpinfo.AtsbDecideSeq,
                    StsbEstimateDate = tmpinfo.AtsbEstimateDate,
                    SBtsbEstimateMoney = tmpinfo.AtsbEstimateMoney,
                    Sbalance = tmpinfo.Sbalance - tmpAtsbEstiOverAgainstMoney,
                    StsbApplyNoEst = tmpinfo.BtsbApplyNoEst,
                    StsbApplySeqEst = tmpinfo.BtsbApplySeqEst,
                    StsbDecideNoEst = tmpinfo.BtsbDecideNoEst,
                    StsbDecideSeqEst = tmpinfo.BtsbDecideSeqEst,
                };

                //判斷該筆有無可沖轉的餘額
                if (tmpEstimate.Sbalance > 0)
                    tmpLS_selectEstimate01.Add(tmpEstimate);
            }


        }

        /// <summary>
        /// Ticking or clearing the box changes which decision sequence ReLoad queries, so the lists
        /// and the grid are rebuilt.
        /// </summary>
        protected void chkPayOther_CheckedChanged(object sender, EventArgs e)
        {
            ReLoad();
            BindGridData();
        }

        /// <summary>
        /// PageIndex is set before rebinding, and the data is reloaded because the grid rows are
        /// not kept between requests; ticks and amounts on the page being left are lost when the
        /// grid rebinds.
        /// </summary>
        protected void GridView1_PageIndexChanging(object sender, GridViewPageEventArgs e)
        {
            GridView1.PageIndex = e.NewPageIndex;
            ReLoad();
            BindGridData();
        }

    }
}
