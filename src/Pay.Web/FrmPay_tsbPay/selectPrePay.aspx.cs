/*
 * Lets a user pick prepayment rows that still have an open balance, enter an amount to use from
 * each, and hand the choice back to the parent page. On the first request, Page_Load runs the
 * login check and InitAllKeys reads the Keys JSON from the query string. Page_PreRender then calls
 * ReLoad, which loads the apply row, chooses the carry-over or normal queries and passes both
 * result lists to setShowData, and BindGridData shows the rows that come out. Keys and the raw
 * lists sit in view state, so on postback btnReturnSelectData_Click can check each entry against
 * them and write the selection as JSON into txtReturnData before closing the parent's Kendo
 * window.
 */
using AutoMapper;
using Core.BaseForm;
using DB.sysMenu.DAT;
using MyLibrary;
using Newtonsoft.Json;
using Pay.Biz;
using Pay.Domain.DTOs;
using Pay.Web.ViewModels.FrmPay_tsbPay;
using shareFunction01;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using ToolsFun;

namespace Pay.Web.FrmPay_tsbPay
{
	public partial class selectPrePay : basePage
	{
		/// <summary>
		/// IsTransfer value of the apply row, set by ReLoad; "1" or "2" selects the carry-over
		/// queries.
		/// </summary>
		public String CarryOver {
			get { return ViewState["CarryOver"] != null ? ViewState["CarryOver"] as String : null; }
            set { ViewState["CarryOver"] = value; }
		}

		/// <summary>
		/// Key values of the apply and decision this selection is for. They are kept in view state
		/// because InitAllKeys only parses the query string on the first request, while ReLoad and
		/// setShowData read them.
		/// </summary>
		public selectPrePay01DTO Keys {
			get { return ViewState["Keys"] != null ? ViewState["Keys"] as selectPrePay01DTO : null; }
            set { ViewState["Keys"] = value; }
		}

        public String Mod {
			get { return ViewState["Mod"] != null ? ViewState["Mod"] as String : null; }
            set { ViewState["Mod"] = value; }
		}

		/// <summary>
		/// Raw prepayment rows loaded by ReLoad. They are kept across postbacks so
		/// btnReturnSelectData_Click can find the row behind each grid line without querying again;
		/// this is also the list passed to setShowData, which sets CtsbPreMoney to 0 on some of its
		/// items.
		/// </summary>
		public List<selectPrePay01DTO> tmpLS_selectPrePay01DTO {
			get { return ViewState["selectPrePay01DTO"] != null ? ViewState["selectPrePay01DTO"] as List<selectPrePay01DTO> : null; }
            set { ViewState["selectPrePay01DTO"] = value; }
		}

		/// <summary>
		/// Receipt rows loaded by ReLoad; setShowData sums their AtsbReceiveMoney per prepayment to
		/// lower each balance.
		/// </summary>
		public List<selectPrePaytsbReceipt01DTO> tmpLS_selectPrePaytsbReceipt01DTO {
			get { return ViewState["selectPrePaytsbReceipt01DTO"] != null ? ViewState["selectPrePaytsbReceipt01DTO"] as List<selectPrePaytsbReceipt01DTO> : null; }
            set { ViewState["selectPrePaytsbReceipt01DTO"] = value; }
		}

        /// <summary>
        /// Grid rows built by setShowData. This is a plain field rather than view state, so it is
        /// filled only in a request where ReLoad ran, which here is the first one.
        /// </summary>
        private List<selectPrePay01> tmpLS_selectPrePay01;

        private Dictionary<string, string> SearchValue
        {
            get { return ViewState["SearchValue"] != null ? (Dictionary<string, string>)ViewState["SearchValue"] : null; }
            set { ViewState["SearchValue"] = value; }
        }

        /// <summary>
        /// Runs after Page_Load, so Keys is already set when ReLoad reads it; data is loaded and
        /// bound only on the first request, and postbacks do not rebuild the grid.
        /// </summary>
        protected void Page_PreRender(object sender, EventArgs e)
        {
            if (!IsPostBack)
            {
                ReLoad();
                BindGridData();
            }

        }

        private void BindSearchData() 
        {
            
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            // The login check runs on every request, before any key handling.
            sysMenuBZ.CheckLogin();

            if (!IsPostBack)
            {
            }

            // Called on every request, so Keys is never null afterwards, even on postback.
            InitAllKeys();
        }
        

        private void InitAllKeys()
        {
            // On postback the view-state copy is kept; on a first request without a Keys
            // parameter, the empty DTO remains.
            Keys = Keys == null ? new selectPrePay01DTO() : Keys;

            if (!IsPostBack)
            {
                // The caller passes the keys as a JSON object in the Keys query parameter,
                // deserialized into the same DTO type.
                string jsonKeys = DictionaryExt.GetValue<string, string>(QueryString, "Keys", true);

                if (!string.IsNullOrEmpty(jsonKeys))
                {
                    Keys = JsonConvertExt.GetDeserializeData<selectPrePay01DTO>(jsonKeys);
                }
            }
        }
                
        public void ReLoad(bool isResetIndex = false)
        {

            // Looks up the apply row by year and apply number; with no row nothing is loaded, the
            // lists stay as they were and the grid is bound to a null source.
            DataTable DTtsbapply = new PayBase01().Get_tsbapplyRow(this.Keys.BtsbYear, this.Keys.BtsbApplyNo);

            if (DTtsbapply.Rows.Count > 0)
            {
                DataTable DT = new DataTable();
                DataTable DT1 = new DataTable();

                CarryOver = DTtsbapply.Rows[0]["IsTransfer"].ToString();
                
                // IsTransfer "1" or "2" switches both queries to their carry-over forms, which
                // also take the apply row's tsbApplyWordNum; any other value, including empty,
                // uses the normal forms.
                if (CarryOver.Equals("1") | CarryOver.Equals("2"))
                {
                    DT = new PayBase01().getData_selectPrePay01DTO_forCarryOver(this.Keys.BtsbYear, this.Keys.BtsbApplyNo
                                                                    , this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.BtsbApplySeq, this.Keys.BtsbDecideSeq, DTtsbapply.Rows[0]["tsbApplyWordNum"].ToString(), true);


                    DT1 = new PayBase01().getData_selectPrePaytsbReceipt_forCarryOver(this.Keys.BtsbYear, this.Keys.BtsbApplyNo
                                                                            , this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.BtsbApplySeq, this.Keys.BtsbDecideSeq, DTtsbapply.Rows[0]["tsbApplyWordNum"].ToString(), true);
                }
                else
                {
                    DT = new PayBase01().getData_selectPrePay01DTO(this.Keys.BtsbYear, this.Keys.BtsbApplyNo
                                                                    , this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.BtsbApplySeq, this.Keys.BtsbDecideSeq);


                    DT1 = new PayBase01().getData_selectPrePaytsbReceipt(this.Keys.BtsbYear, this.Keys.BtsbApplyNo
                                                                            , this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.BtsbApplySeq, this.Keys.BtsbDecideSeq);
                }

                // Both lists are stored in view state before setShowData derives the displayed
                // rows from them.
                tmpLS_selectPrePay01DTO = DataToEntity.ToList<selectPrePay01DTO>(DT).ToList();
                tmpLS_selectPrePaytsbReceipt01DTO = DataToEntity.ToList<selectPrePaytsbReceipt01DTO>(DT1).ToList();
                
                setShowData(tmpLS_selectPrePay01DTO, tmpLS_selectPrePaytsbReceipt01DTO);
            }
            
        }


        /// <summary>
        /// Must follow ReLoad in the same request, since tmpLS_selectPrePay01 is not kept across
        /// postbacks.
        /// </summary>
        public void BindGridData()
        {
            GridView1.DataSource = tmpLS_selectPrePay01;
            GridView1.DataBind();
        }


        /// <summary>
        /// Returns a new empty dictionary on every call.
        /// </summary>
        public Dictionary<string, string> GetSearchData()
        { 
            Dictionary<string, string> returnvalue = new Dictionary<string, string>();
            

            return returnvalue;
        }

        protected void btnReturnSelectData_Click(object sender, EventArgs e)
        {
            List<Dictionary<string, string>> tmpLS_Selectd = new List<Dictionary<string, string>>();
            decimal selectTotalMoney = 0;
            // Checks each grid row in order; the first invalid amount alerts and returns, so no
            // selection is written, not even for earlier valid rows.
            foreach (Control row in GridView1.Rows)
            {
                Dictionary<string, string> tmpRow = new Dictionary<string, string>();
                // Fills tmpRow with this row's control values; the Select and StsbPreMoney entries
                // read below come from it.
                row.GetControlsValue(tmpRow);


                // Only rows whose Select value reads "true", in any letter case, are taken.
                if (tmpRow["Select"].ToString().ToLower().Equals("true"))
                {
                    decimal returnVal = 0;

                    // A zero or negative amount, or one that converts to zero, counts as not
                    // entered and is rejected.
                    returnVal = DBConver.ToDecimal(tmpRow["StsbPreMoney"]);

                    if (returnVal <= 0)
                    {
                        MyLibrary.JavaScriptExt.Alert("金額尚未輸入，請檢查");
                        return;
                    }
                    else
                    {
                        // The entered amount is checked against the balance shown in the row,
                        // which setShowData computed; for example, a balance of 600 accepts 600
                        // but rejects 600.01.
                        decimal Sbalance = DBConver.ToDecimal(((Label)row.FindControl("lblSbalance")).Text);
                        if (returnVal > Sbalance)
                        {
                            MyLibrary.JavaScriptExt.Alert("輸入金額不可大於餘額");
                            return;
                        }
                        

                        // These label texts identify the row and are compared with each DTO's keys
                        // after conversion by atoi.
                        string tsbYear = ((Label)row.FindControl("lblStsbYear")).Text;
                        string tsbApplyNo = ((Label)row.FindControl("lblStsbApplyNo")).Text;
                        string tsbDecideNo = ((Label)row.FindControl("lblStsbDecideNo")).Text;
                        string tsbPrePayYear = ((Label)row.FindControl("lblStsbPrePayYear")).Text; ;
                        string tsbPrePayNo = ((Label)row.FindControl("lblStsbPrePayNo")).Text;
                        string tsbApplySeq = ((Label)row.FindControl("lblStsbApplySeq")).Text;
                        string tsbDecideSeq = ((Label)row.FindControl("lblStsbDecideSeq")).Text;

                        

                        // Finds the raw row with the same seven key values in the view-state list;
                        // if several raw rows share them, the first one supplies the payee fields.
                        selectPrePay01DTO tmp = tmpLS_selectPrePay01DTO.Where(x => x.BtsbYear == tsbYear.atoi() & x.BtsbApplyNo == tsbApplyNo.atoi() & x.BtsbDecideNo == tsbDecideNo.atoi() & x.BtsbPrePayYear == tsbPrePayYear.atoi() & x.BtsbPrePayNo == tsbPrePayNo.atoi() & x.BtsbApplySeq == tsbApplySeq.atoi() & x.BtsbDecideSeq == tsbDecideSeq.atoi()).FirstOrDefault();


                        Dictionary<string, string> tmpSelect = new Dictionary<string, string>();
                        tmpSelect["tsbYear"] = tmp.BtsbYear.ToString();
                        tmpSelect["tsbApplyNo"] = tmp.BtsbApplyNo.ToString();
                        tmpSelect["tsbDecideNo"] = tmp.BtsbDecideNo.ToString();
                        tmpSelect["tsbApplySeq"] = tmp.BtsbApplySeq.ToString();
                        tmpSelect["tsbDecideSeq"] = tmp.BtsbDecideSeq.ToString();
                        tmpSelect["tsbPayeeNo"] = string.IsNullOrEmpty(tmp.BtsbPayeeNo) ? "" : tmp.BtsbPayeeNo.ToString();
                        tmpSelect["tsbPayeeName"] = string.IsNullOrEmpty(tmp.BtsbPayeeName) ? "" : tmp.BtsbPayeeName.ToString();
                        tmpSelect["tsbPrePayYear"] = tmp.BtsbPrePayYear.ToString();
                        tmpSelect["tsbPrePayNo"] = tmp.BtsbPrePayNo.ToString();
                        // The Pre fields take the selected row's own apply, decision and sequence
                        // numbers as shown in its labels.
                        tmpSelect["tsbApplyNoPre"] = ((Label)row.FindControl("lblStsbApplyNo")).Text;
                        tmpSelect["tsbApplySeqPre"] = ((Label)row.FindControl("lblStsbApplySeq")).Text;
                        tmpSelect["tsbDecideNoPre"] = ((Label)row.FindControl("lblStsbDecideNo")).Text;
                        tmpSelect["tsbDecideSeqPre"] = ((Label)row.FindControl("lblStsbDecideSeq")).Text;
                        // Only the entered amount is returned, not the balance; each amount is
                        // also added to the running total.
                        tmpSelect["tsbPreMoney"] = (returnVal).ToString();
                        
                       selectTotalMoney += returnVal;
                        tmpLS_Selectd.Add(tmpSelect);
                    }
                }
            }


            // Each selection becomes one JSON object with string values, in grid order.
            string returnvalue = JsonConvert.SerializeObject(tmpLS_Selectd);

            // With no row ticked, the return and message fields are cleared and the window stays
            // open.
            if (tmpLS_Selectd.Count < 1)
            {
               txtReturnData.Text = "";
               txtMessage.Text = "";
               MyLibrary.JavaScriptExt.Alert("尚未選取資料，請檢查");
            }
            else
            {
                txtReturnData.Text = returnvalue;
                // For example, two rows with 300 and 200 give 已選取【2】筆資料 and a total of 500.
                txtMessage.Text = "已選取【" + tmpLS_Selectd.Count.ToString() + "】筆資料";
                txtTotaltsbPreMoney.Text = selectTotalMoney.ToString();

                // The script runs on the returned page and, after 50 ms, closes the Kendo window
                // with id selectPrePay in the parent page.
                string script = @"
setTimeout(function(){
    //alert('資料更新成功！');
    //parent.location.href = parent.location.href;
    parent.$('#selectPrePay').data('kendoWindow').close();
}, 50);
";
                MyLibrary.JavaScriptExt.RegisterStartupJS("ReturnClose", script);
            }

        }

        /// <summary>
        /// Derives the grid rows from the raw lists: it zeroes amounts belonging to the current
        /// pay, sums the rest per prepayment, subtracts receipts and keeps only positive balances.
        /// </summary>
        public void setShowData(List<selectPrePay01DTO> tmpLS_selectPrePay01DTO, List<selectPrePaytsbReceipt01DTO> tmpLS_selectPrePaytsbReceipt01DTO)
        {
           
            int tsbPayNo = Keys.CtsbPayNo;
            int tsbyear = Keys.BtsbYear;
            int tsbapplyno = Keys.BtsbApplyNo;
            int tsbdecideno = Keys.BtsbDecideNo;
            int tsbapplyseq = Keys.BtsbApplySeq;
            int tsbdecideseq = Keys.BtsbDecideSeq;

            //@*設定已扣減的金額為0*@
            foreach (selectPrePay01DTO prepayinfo in tmpLS_selectPrePay01DTO)
            {
                // Rows already deducted by the pay named in Keys (pay number, apply, decision and
                // both sequences) are set to 0, so that pay's own amounts do not lower the balance
                // it may pick from.
                if ((prepayinfo.CtsbPayNo == tsbPayNo) && (prepayinfo.CtsbApplyNo == tsbapplyno) && (prepayinfo.CtsbDecideNo == tsbdecideno) && (prepayinfo.CtsbApplySeq == tsbapplyseq) && (prepayinfo.CtsbDecideSeq == tsbdecideseq))
                {
                    prepayinfo.CtsbPreMoney = 0;
                }
            }

           // Groups by the prepayment keys plus its Pre numbers, mark date and money, and sets
           // Sbalance to BtsbMoney minus every CtsbPreMoney in the group; for example, BtsbMoney
           // 1000 with rows of 300 and a zeroed 200 gives 700.
           var tmpData = from DBData in tmpLS_selectPrePay01DTO
                         group DBData by new { DBData.BtsbYear, DBData.BtsbApplyNo, DBData.BtsbDecideNo, DBData.BtsbPrePayYear, DBData.BtsbPrePayNo, DBData.BtsbApplySeq, DBData.BtsbDecideSeq, DBData.CtsbApplyNoPre, DBData.CtsbApplySeqPre, DBData.CtsbDecideNoPre, DBData.CtsbDecideSeqPre, DBData.AtsbMarkDate, DBData.BtsbMoney } into g
                         select new
                         {
                             g.Key.BtsbYear,
                             g.Key.BtsbApplyNo,
                             g.Key.BtsbDecideNo,
                             g.Key.BtsbPrePayYear,
                             g.Key.BtsbPrePayNo,
                             g.Key.BtsbApplySeq,
                             g.Key.BtsbDecideSeq,
                             g.Key.CtsbApplyNoPre,
                             g.Key.CtsbApplySeqPre,
                             g.Key.CtsbDecideNoPre,
                             g.Key.CtsbDecideSeqPre,
                             g.Key.AtsbMarkDate,
                             g.Key.BtsbMoney,
                             Sbalance = g.Key.BtsbMoney - g.Select(s => s.CtsbPreMoney).Sum()
                         };

           
           // Rebuilt from scratch on each call.
           tmpLS_selectPrePay01= new List<selectPrePay01>();

           foreach (var tmpinfo in tmpData) 
           {
               //@* 取得每筆銷帳資料的銷帳金額*@
               decimal? SPrePayMoney = tmpLS_selectPrePaytsbReceipt01DTO.Where(x => x.AtsbYear == tmpinfo.BtsbYear && x.AtsbApplyNo == tmpinfo.BtsbApplyNo && x.AtsbDecideNo == tmpinfo.BtsbDecideNo && x.AtsbApplySeq == tmpinfo.BtsbApplySeq && x.AtsbDecideSeq == tmpinfo.BtsbDecideSeq && x.AtsbPrePayYear == tmpinfo.BtsbPrePayYear && x.AtsbPrePayNo == tmpinfo.BtsbPrePayNo).Sum(s => s.AtsbReceiveMoney);
               //@*宣告一個新的view   需將原本的 dto 資料及新增的欄位都塞入*@
               selectPrePay01 tmpPay = new selectPrePay01();
               tmpPay.StsbYear = tmpinfo.BtsbYear;
               tmpPay.StsbApplyNo = tmpinfo.BtsbApplyNo;
               tmpPay.StsbDecideNo = tmpinfo.BtsbDecideNo;
               tmpPay.StsbPrePayYear = tmpinfo.BtsbPrePayYear;
               tmpPay.StsbPrePayNo = tmpinfo.BtsbPrePayNo;
               tmpPay.StsbApplySeq = tmpinfo.BtsbApplySeq;
               tmpPay.StsbDecideSeq = tmpinfo.BtsbDecideSeq;
               tmpPay.StsbApplyNoPre = tmpinfo.CtsbApplyNoPre;
               tmpPay.StsbApplySeqPre = tmpinfo.CtsbApplySeqPre;
               tmpPay.StsbDecideNoPre = tmpinfo.CtsbDecideNoPre;
               tmpPay.StsbDecideSeqPre = tmpinfo.CtsbDecideSeqPre;
               tmpPay.StsbMarkDate = tmpinfo.AtsbMarkDate;
               tmpPay.SBtsbMoney = tmpinfo.BtsbMoney;
               // Receipts matched on the seven keys are subtracted here, and a prepayment with no
               // receipts subtracts 0; continuing the example, 100 in receipts leaves 600.
               tmpPay.Sbalance = tmpinfo.Sbalance - SPrePayMoney;
               // Rows with a balance of 0 or less are left out of the grid, so a fully used
               // prepayment cannot be chosen.
               if (tmpPay.Sbalance > 0)
               {
                   tmpLS_selectPrePay01.Add(tmpPay);
               }
           }
        }
    }
}
