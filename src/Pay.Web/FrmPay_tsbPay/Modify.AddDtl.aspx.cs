/*
 * Handles the add-detail button on the payment-request modification page. It reads the edit
 * panel's values and stops with a browser alert if the offset selections are inconsistent, an
 * amount is negative, or the chosen decision item is already listed. It then turns the estimate
 * and prepayment offset rows, posted as JSON in two text boxes, into PayModify02DTO detail rows.
 * Every new row carries the same header amounts and the shared offset totals and is appended to
 * the page-level tmpLS_PayModify02DTO list. That list is then passed to setShowData before the
 * total box and GridView1 refresh.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using ToolsFun;
using Newtonsoft.Json;
using Core;
using Core.BaseForm;
using MyLibrary;
using Pay.Domain;
using Pay.Domain.DTOs;
using shareFunction01;
using Pay.Web.ViewModels.FrmPay_tsbPay;


namespace Pay.Web.FrmPay_tsbPay
{
    /// <summary>
    /// 修改付款申請
    /// </summary>
    public partial class Modify : basePage
    {

        /// <summary>
        /// Validates the panel input, builds one detail row per selected estimate or prepayment
        /// offset (or a single placeholder row per kind when none is selected), stamps all of them
        /// with the combined offset totals and appends them to tmpLS_PayModify02DTO.
        /// </summary>
        protected void btnAddDtl_Click(object sender, EventArgs e)
        {
            // Later steps read Panel2 values by key from this dictionary (ESTotaltsbFee,
            // EStsbYear, EtsbPayeeNo and so on); the string indexer throws KeyNotFoundException if
            // a key is absent.
            Dictionary<string, string> tmpDI = new Dictionary<string, string>();
            //將元件(Panel2,FormView1)value至值放置Dictionary物件
            WebControlExt.GetControlsValue(Panel2, tmpDI);

            Dictionary<string, string> dic02 = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(FormView1, dic02);

            //檢查沖抵金額與選擇計畫資料是否一致
            if (ConverMoney(this.txtESTotaltsbEstimateMoney.Text) > 0 && txtEselectEstimateData.Text.Equals(""))
            {
                // A positive estimate-offset total with an empty estimate selection text is
                // rejected before anything is built.
                JavaScriptExt.Alert("尚未選擇沖抵估列金額");
                return;
            }

            if (ConverMoney(this.txtESTotaltsbPreMoney.Text) > 0 && txtselectPrepayData.Text.Equals(""))
            {
                // The same pairing rule applies to the prepayment-offset total and its selection
                // text.
                JavaScriptExt.Alert("尚未選擇沖抵預撥金額");
                return;
            }

            // Negative fee or cash amounts are refused here and sent to the refund flow, so the
            // rows built below never start from a negative panel total.
            if (ConverMoney(tmpDI["ESTotaltsbFee"].ToString()) < 0)
            {
                JavaScriptExt.Alert("該值不可為負數，請移至繳回單元進行");
                return;
            }

            if (ConverMoney(tmpDI["ESTotaltsbCash"].ToString()) < 0)
            {
                JavaScriptExt.Alert("該值不可為負值，請移至繳回單元進行");
                return;
            }

            //暫存dataTable中繼檔
            DataTable tmpDT = DataToEntity.LinqQueryToDataTable(tmpLS_PayModify02DTO);

            // The duplicate test compares only BtsbDecideSeq of existing rows with the posted
            // dropdown value, read from Request under the dropdown's ClientID; any existing row
            // with that sequence blocks the add.
            if (tmpLS_PayModify02DTO.Where(x => x.BtsbDecideSeq == StrFun.atoi(Request[ddlApplyDtlData.ClientID])).FirstOrDefault() != null)
            {
                JavaScriptExt.Alert("已新增該筆資料，不可重複新增");
                return;
            }

            //沖抵估列金額
            DataTable tmpDTEstimate = JsonConvert.DeserializeObject<DataTable>(this.txtEselectEstimateData.Text);

            //轉換PayModify02DTO格式
            List<PayModify02DTO> tmpLS02DTO_Estimate = new List<PayModify02DTO>();

            //計算沖抵估列總金額
            decimal? tsbEstimateMoneyT = 0;


            // A null or empty table means no estimate rows were selected and control falls to the
            // else-if below.
            if ((tmpDTEstimate != null ? tmpDTEstimate.Rows.Count : 0) > 0)
            {

                var tmpPayModify02DTO = tmpLS_PayModify02DTO.Where(x => x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                            x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                            x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                            x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                            x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                            x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                            x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString())).FirstOrDefault();

                foreach (DataRow dr1 in tmpDTEstimate.Rows)
                {
                    PayModify02DTO tmpModify02DTO = new PayModify02DTO();
                    // setDefault2, seeded with the posted dropdown value, supplies the base DTO,
                    // and the fields set below overwrite it.
                    tmpModify02DTO = setDefault2(StrFun.atoi(Request[ddlApplyDtlData.ClientID]));

                    // The B-prefixed header values come from the panel and are identical on every
                    // row built in this click.
                    tmpModify02DTO.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    tmpModify02DTO.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    tmpModify02DTO.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();

                    // The D-prefixed key fields are copied from the panel, so every estimate row
                    // shares one key and differs only by the estimate-specific fields taken from
                    // the JSON row.
                    tmpModify02DTO.DtsbYear = ConverInt(tmpDI["EStsbYear"].ToString());
                    tmpModify02DTO.DtsbApplyNo = ConverInt(tmpDI["EStsbApplyNo"].ToString());
                    tmpModify02DTO.DtsbDecideNo = ConverInt(tmpDI["EStsbDecideNo"].ToString());
                    tmpModify02DTO.DtsbPayYear = ConverInt(tmpDI["EStsbPayYear"].ToString());
                    tmpModify02DTO.DtsbPayNo = ConverInt(tmpDI["EStsbPayNo"].ToString());
                    tmpModify02DTO.DtsbApplySeq = ConverInt(tmpDI["EStsbApplySeq"].ToString());
                    tmpModify02DTO.DtsbDecideSeq = ConverInt(tmpDI["EStsbDecideSeq"].ToString());
                    tmpModify02DTO.DtsbEstimateNo = ConverInt(dr1["tsbEstimateNo"]);

                    tmpModify02DTO.DtsbPayeeNo = dr1["tsbPayeeNo"].ToString();
                    tmpModify02DTO.DtsbPayeeName = dr1["tsbPayeeName"].ToString();
                    // The payee comes from the selected estimate row unless the panel supplies
                    // both a payee number and a name; if only one of them is filled, the row's
                    // values stay.
                    if (tmpDI["EtsbPayeeNo"].ToString().Length > 0 && tmpDI["EtsbPayeeName"].ToString().Length > 0)
                    {
                        tmpModify02DTO.DtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();
                        tmpModify02DTO.DtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    }

                    tmpModify02DTO.DtsbPlanCode = dr1["tsbPlanCode"].ToString();
                    tmpModify02DTO.DtsbOutlayYear = ConverInt(dr1["tsbOutlayYear"].ToString());
                    tmpModify02DTO.DtsbOutlayCode = dr1["tsbOutlayCode"].ToString();
                    tmpModify02DTO.DtsbBgtSourceCode = dr1["tsbBgtSourceCode"].ToString();
                    tmpModify02DTO.DtsbAccKind = dr1["tsbAccKind"].ToString();
                    tmpModify02DTO.DtsbBizCode = dr1["tsbBizCode"].ToString();
                    tmpModify02DTO.DtsbApplyNoEst = ConverInt(dr1["tsbApplyNoEst"]);
                    tmpModify02DTO.DtsbApplySeqEst = ConverInt(dr1["tsbApplySeqEst"]);
                    tmpModify02DTO.DtsbDecideNoEst = ConverInt(dr1["tsbDecideNoEst"]);
                    tmpModify02DTO.DtsbDecideSeqEst = ConverInt(dr1["tsbDecideSeqEst"]);

                    tmpModify02DTO.DtsbEstimateMoney = ConverMoney(dr1["tsbEstimateMoney"].ToString());
                    // Running total of the selected estimate amounts; for example, rows of 300 and
                    // 200 give 500, which later becomes every new row's BtsbEstimateMoney.
                    tsbEstimateMoneyT = tsbEstimateMoneyT + tmpModify02DTO.DtsbEstimateMoney;

                    tmpLS02DTO_Estimate.Add(tmpModify02DTO);

                }
            }
            else if (ConverMoney(this.txtESTotaltsbEstimateMoney.Text) == 0 && txtEselectEstimateData.Text.Equals(""))
            {
                // A placeholder row with only header values is added when no estimate is selected
                // and the estimate total is zero; if the selection text is non-empty but yields no
                // rows, no estimate row is added at all.
                PayModify02DTO tmpModify02DTO = new PayModify02DTO();
                tmpModify02DTO = setDefault2(StrFun.atoi(Request[ddlApplyDtlData.ClientID]));

                tmpModify02DTO.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                tmpModify02DTO.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                tmpModify02DTO.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                tmpLS02DTO_Estimate.Add(tmpModify02DTO);



            }


            //沖抵預撥金額
            DataTable tmpDTPre = JsonConvert.DeserializeObject<DataTable>(this.txtselectPrepayData.Text);

            //轉換PayModify02DTO格式
            List<PayModify02DTO> tmpLS02DTO_Pre = new List<PayModify02DTO>();

            //計算沖抵預撥總金額
            decimal? tsbPreMoneyT = 0;

            // Finds the header record with the same year, apply number and decision number; its
            // plan and outlay values are copied onto prepayment rows.
            PayModify01DTO tmpPayModify01DTO = PayModify01DTO.Where(x => x.DtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                        x.DtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                        x.DtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString())).FirstOrDefault();

            if ((tmpDTPre != null ? tmpDTPre.Rows.Count : 0) > 0)
            {
                // Each selected prepayment becomes one detail row and takes the same panel header
                // and key fields as the estimate rows.
                foreach (DataRow dr1 in tmpDTPre.Rows)
                {
                    PayModify02DTO tmpModify02DTO = new PayModify02DTO();

                    tmpModify02DTO = setDefault2(StrFun.atoi(Request[ddlApplyDtlData.ClientID]));


                    tmpModify02DTO.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    tmpModify02DTO.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    tmpModify02DTO.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();

                    tmpModify02DTO.DtsbYear = ConverInt(tmpDI["EStsbYear"].ToString());
                    tmpModify02DTO.DtsbApplyNo = ConverInt(tmpDI["EStsbApplyNo"].ToString());
                    tmpModify02DTO.DtsbDecideNo = ConverInt(tmpDI["EStsbDecideNo"].ToString());
                    tmpModify02DTO.DtsbPayYear = ConverInt(tmpDI["EStsbPayYear"].ToString());
                    tmpModify02DTO.DtsbPayNo = ConverInt(tmpDI["EStsbPayNo"].ToString());
                    tmpModify02DTO.DtsbApplySeq = ConverInt(tmpDI["EStsbApplySeq"].ToString());
                    tmpModify02DTO.DtsbDecideSeq = ConverInt(tmpDI["EStsbDecideSeq"].ToString());
                    // These fields record which prepayment and which original application or
                    // decision the offset draws from.
                    tmpModify02DTO.DtsbPrePayNo = ConverInt(dr1["tsbPrePayNo"]);
                    tmpModify02DTO.DtsbPrePayYear = ConverInt(dr1["tsbPrePayYear"]);
                    tmpModify02DTO.DtsbApplyNoPre = ConverInt(dr1["tsbApplyNoPre"]);
                    tmpModify02DTO.DtsbApplySeqPre = ConverInt(dr1["tsbApplySeqPre"]);
                    tmpModify02DTO.DtsbDecideNoPre = ConverInt(dr1["tsbDecideNoPre"]);
                    tmpModify02DTO.DtsbDecideSeqPre = ConverInt(dr1["tsbDecideSeqPre"]);

                    // The payee is chosen the same way as for estimate rows: panel values replace
                    // the JSON row's only when both are non-empty.
                    tmpModify02DTO.DtsbPayeeNo = dr1["tsbPayeeNo"].ToString();
                    tmpModify02DTO.DtsbPayeeName = dr1["tsbPayeeName"].ToString();
                    if (tmpDI["EtsbPayeeNo"].ToString().Length > 0 && tmpDI["EtsbPayeeName"].ToString().Length > 0)
                    {
                        tmpModify02DTO.DtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();
                        tmpModify02DTO.DtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    }

                    // Plan code, outlay year and outlay code come from the matched header record
                    // where it has them; otherwise the values from setDefault2 remain.
                    tmpModify02DTO.DtsbPlanCode = tmpPayModify01DTO.DtsbPlanCode != null ? tmpPayModify01DTO.DtsbPlanCode : tmpModify02DTO.DtsbPlanCode;

                    tmpModify02DTO.DtsbOutlayYear = tmpPayModify01DTO.DtsbOutlayYear.HasValue ? tmpPayModify01DTO.DtsbOutlayYear : tmpModify02DTO.DtsbOutlayYear;
                    tmpModify02DTO.DtsbOutlayCode = tmpPayModify01DTO.DtsbOutlayCode != null ? tmpPayModify01DTO.DtsbOutlayCode : tmpModify02DTO.DtsbOutlayCode;
                    tmpModify02DTO.DtsbPreMoney = ConverMoney(dr1["tsbPreMoney"].ToString());

                    // Running prepayment total; two selected prepayments of 150 and 250 give 400.
                    tsbPreMoneyT = tsbPreMoneyT + tmpModify02DTO.DtsbPreMoney;

                    tmpLS02DTO_Pre.Add(tmpModify02DTO);

                }
            }
            else if (ConverMoney(this.txtESTotaltsbPreMoney.Text) == 0 && txtselectPrepayData.Text.Equals(""))
            {
                // Placeholder prepayment row, added on the same condition as the estimate
                // placeholder.
                PayModify02DTO tmpModify02DTO = new PayModify02DTO();
                tmpModify02DTO = setDefault2(StrFun.atoi(Request[ddlApplyDtlData.ClientID]));

                tmpModify02DTO.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                tmpModify02DTO.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                tmpModify02DTO.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                tmpLS02DTO_Pre.Add(tmpModify02DTO);

            }

            //設定沖抵預撥與估列值
            foreach (PayModify02DTO dto1 in tmpLS02DTO_Pre)
            {
                // Every new row gets both totals, not only its own amount. With BtsbMoney 1000, an
                // estimate total of 500 and a prepayment total of 400, BtsbCash is 600 and BtsbFee
                // is 500.
                dto1.BtsbPreMoney = tsbPreMoneyT;
                dto1.BtsbCash = dto1.BtsbMoney - dto1.BtsbPreMoney;
                dto1.BtsbEstimateMoney = tsbEstimateMoneyT;
                dto1.BtsbFee = dto1.BtsbMoney - dto1.BtsbEstimateMoney;
                // The panel's final-payment flag becomes "1" when its text is "true" in any letter
                // case, otherwise "0".
                dto1.BtsbFinalKind = tmpDI["EStsbFinalKind"].ToLower().Equals("true") ? "1" : "0";
                // Prepayment rows are appended before estimate rows, so one estimate and one
                // prepayment selection add two rows in that order.
                tmpLS_PayModify02DTO.Add(dto1);
            }

            //設定沖抵預撥與估列值
            foreach (PayModify02DTO dto1 in tmpLS02DTO_Estimate)
            {
                // The estimate rows receive the same totals and flag as the prepayment rows.
                dto1.BtsbPreMoney = tsbPreMoneyT;
                dto1.BtsbCash = dto1.BtsbMoney - dto1.BtsbPreMoney;
                dto1.BtsbEstimateMoney = tsbEstimateMoneyT;
                dto1.BtsbFee = dto1.BtsbMoney - dto1.BtsbEstimateMoney;
                dto1.BtsbFinalKind = tmpDI["EStsbFinalKind"].ToLower().Equals("true") ? "1" : "0";
                tmpLS_PayModify02DTO.Add(dto1);
            }

            //將DTO依照特定格式顯示至前端
            setShowData(tmpLS_PayModify02DTO);

            TextBox txtCtsbMoney = FormView1.FindControl("txtCtsbMoney") as TextBox;
            // The total box shows the sum of STotaltsbPayMoney over the display rows after the
            // refresh; this cast and assignment assume FormView1 holds a TextBox with that ID.
            txtCtsbMoney.Text = tmpLS_ModifyShowViewModel01.Sum(x => ConverMoney(x.STotaltsbPayMoney)).ToString();

            // Rebinding makes the grid show the display rows, including the ones just added.
            GridView1.DataSource = tmpLS_ModifyShowViewModel01;
            GridView1.DataBind();

        }
    }
}
