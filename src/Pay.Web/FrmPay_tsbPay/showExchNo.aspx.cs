/*
 * Shows the exchange-number rows of the prepayments linked to one pay, together with that pay's
 * modify rows. Page_Load checks the login, and on the first request InitAllKeys reads the Keys
 * JSON from the query string; Page_PreRender then calls ReLoad and BindGridData once. ReLoad loads
 * the apply row and the pay-modify list, then chooses the carry-over or normal query by
 * IsTransfer. setShowData2 copies each result into a view row for GridView1, while GridView2 gets
 * the pay-modify list as loaded.
 */
using AutoMapper;
using Core.BaseForm;
using DB.sysMenu.DAT;
using MyLibrary;
using Newtonsoft.Json;
using Pay.Biz;
using Pay.DAT;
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
	public partial class showExchNo : basePage
	{
		public String CarryOver {
			get { return ViewState["CarryOver"] != null ? ViewState["CarryOver"] as String : null; }
            set { ViewState["CarryOver"] = value; }
		}

		/// <summary>
		/// Key values from the query string; ReLoad uses the year, apply, decision, prepay year and
		/// pay number.
		/// </summary>
		public ExchNoDTO Keys {
			get { return ViewState["Keys"] != null ? ViewState["Keys"] as ExchNoDTO : null; }
            set { ViewState["Keys"] = value; }
		}

        public String Mod {
			get { return ViewState["Mod"] != null ? ViewState["Mod"] as String : null; }
            set { ViewState["Mod"] = value; }
		}

		public List<ExchNoDTO> tmpLS_ExchNoDTO {
			get { return ViewState["tmpLS_ExchNoDTO"] != null ? ViewState["tmpLS_ExchNoDTO"] as List<ExchNoDTO> : null; }
            set { ViewState["tmpLS_ExchNoDTO"] = value; }
		}

		/// <summary>
		/// Pay-modify rows for the same year, apply, decision and pay number, bound as they are to
		/// GridView2.
		/// </summary>
		public List<PayModify02DTO_exchNo> tmpLS_PayModify02DTO_exchNo {
            get { return ViewState["PayModify02DTO_exchNo"] != null ? ViewState["PayModify02DTO_exchNo"] as List<PayModify02DTO_exchNo> : null; }
            set { ViewState["PayModify02DTO_exchNo"] = value; }

        }

        /// <summary>
        /// Filled only in a request where ReLoad ran, since it is not kept in view state.
        /// </summary>
        private List<showExchNoView> tmpLS_showExchNoView;

        private Dictionary<string, string> SearchValue
        {
            get { return ViewState["SearchValue"] != null ? (Dictionary<string, string>)ViewState["SearchValue"] : null; }
            set { ViewState["SearchValue"] = value; }
        }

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
            sysMenuBZ.CheckLogin();

            if (!IsPostBack)
            {
            }

            // Runs on every request, so Keys is never null afterwards.
            InitAllKeys();
        }
        

        private void InitAllKeys()
        {
            Keys = Keys == null ? new ExchNoDTO() : Keys;

            if (!IsPostBack)
            {
                string jsonKeys = DictionaryExt.GetValue<string, string>(QueryString, "Keys", true);

                if (!string.IsNullOrEmpty(jsonKeys))
                {
                    Keys = JsonConvertExt.GetDeserializeData<ExchNoDTO>(jsonKeys);
                }
            }
        }
                
        public void ReLoad(bool isResetIndex = false)
        {

            DataTable DTtsbapply = new PayBase01().Get_tsbapplyRow(this.Keys.BtsbYear, this.Keys.BtsbApplyNo);

            // With no apply row, neither list is loaded and both grids are bound to null.
            if (DTtsbapply.Rows.Count > 0)
            {
                DataTable DT = new DataTable();
                DataTable DT1 = new DataTable();

                CarryOver = DTtsbapply.Rows[0]["IsTransfer"].ToString();

                // Loaded before the branch, so GridView2 shows the same data whatever IsTransfer
                // holds.
                DataTable DTPayModify02 = new PayExchNo().getData_PayModify02DTO_ExchNo(this.Keys.BtsbYear, this.Keys.BtsbApplyNo, this.Keys.BtsbDecideNo, this.Keys.CtsbPayNo);
                tmpLS_PayModify02DTO_exchNo = DataToEntity.ToList<PayModify02DTO_exchNo>(DTPayModify02);


                // IsTransfer "1" or "2" uses the carry-over query, which also takes the apply
                // row's tsbApplyWordNum; any other value uses the normal query.
                if (CarryOver.Equals("1") | CarryOver.Equals("2"))
                {
                    DT = new PayExchNo().getData_selectPrePay01DTO_forCarryOver2_ExchNo(this.Keys.BtsbYear, this.Keys.BtsbApplyNo, this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.CtsbPayNo, DTtsbapply.Rows[0]["tsbApplyWordNum"].ToString(), true);                    
                }
                else
                {
                    DT = new PayExchNo().getData_selectPrePay01DTO_ExchNo(this.Keys.BtsbYear, this.Keys.BtsbApplyNo
                                                                    , this.Keys.BtsbDecideNo, this.Keys.BtsbPrePayYear, this.Keys.CtsbPayNo);

                }

                tmpLS_ExchNoDTO = DataToEntity.ToList<ExchNoDTO>(DT).ToList();

                setShowData2(tmpLS_ExchNoDTO);
            }
            
        }


        /// <summary>
        /// Must follow ReLoad in the same request, because tmpLS_showExchNoView is filled there.
        /// </summary>
        public void BindGridData()
        {
            GridView1.DataSource = tmpLS_showExchNoView;
            GridView1.DataBind();

            GridView2.DataSource = tmpLS_PayModify02DTO_exchNo;
            GridView2.DataBind();
            
        }


        public Dictionary<string, string> GetSearchData()
        { 
            Dictionary<string, string> returnvalue = new Dictionary<string, string>();
            

            return returnvalue;
        }

        

        /// <summary>
        /// Copies each DTO into one view row, keeping the order, with no filtering or totals.
        /// </summary>
        public void setShowData2(List<ExchNoDTO> tmpLS_ExchNoDTO)
        {

            int tsbPayNo = Keys.CtsbPayNo;
            int tsbyear = Keys.BtsbYear;
            int tsbapplyno = Keys.BtsbApplyNo;
            int tsbdecideno = Keys.BtsbDecideNo;


            tmpLS_showExchNoView = new List<showExchNoView>();

            foreach (ExchNoDTO prepayinfo in tmpLS_ExchNoDTO)
            {
                //宣告一個新的view   需將原本的 dto 資料及新增的欄位都塞入
                showExchNoView tmpinfo = new showExchNoView();
                //原本就有的資料
                tmpinfo.WordNumDetail = prepayinfo.WordNumDetail;
                tmpinfo.tsbApplyWordNum = prepayinfo.tsbApplyWordNum;
                tmpinfo.SFK_VisaNo1 = prepayinfo.CFK_VisaNo1;
                tmpinfo.SFK_DetailNo1 = prepayinfo.CFK_DetailNo1;
                tmpinfo.StsbExchNo1 = prepayinfo.CtsbExchNo1;
                tmpinfo.StsbExchMakeDate1 = prepayinfo.CtsbExchMakeDate1;
                tmpinfo.StsbExchPassDate1 = prepayinfo.CtsbExchPassDate1;
                tmpinfo.StsbPayNo = prepayinfo.CtsbPayNo;
                tmpinfo.StsbApplySeq = prepayinfo.CtsbApplyNo;
                tmpinfo.StsbPreMoney = prepayinfo.CtsbPreMoney;


                //新建的資料
                tmpinfo.StsbYear = prepayinfo.BtsbYear;
                tmpinfo.StsbApplyNo = prepayinfo.BtsbApplyNo;
                tmpinfo.StsbDecideNo = prepayinfo.BtsbDecideNo;
                tmpinfo.StsbPrePayYear = prepayinfo.BtsbPrePayYear;
                tmpinfo.StsbPrePayNo = prepayinfo.BtsbPrePayNo;
                // StsbApplySeq was already set from CtsbApplyNo above; this later assignment is
                // the value that stays.
                tmpinfo.StsbApplySeq = prepayinfo.BtsbApplySeq;
                tmpinfo.StsbDecideSeq = prepayinfo.BtsbDecideSeq;

                tmpinfo.StsbApplyNoPre = prepayinfo.CtsbApplyNoPre;
                tmpinfo.StsbApplySeqPre = prepayinfo.CtsbApplySeqPre;
                tmpinfo.StsbDecideNoPre = prepayinfo.CtsbDecideNoPre;
                tmpinfo.StsbDecideSeqPre = prepayinfo.CtsbDecideSeqPre;
                tmpinfo.StsbMarkDate = prepayinfo.AtsbMarkDate;

                tmpLS_showExchNoView.Add(tmpinfo);

            }
        }
    }
}
