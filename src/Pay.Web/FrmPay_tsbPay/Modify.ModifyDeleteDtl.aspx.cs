/*
 * Handles the detail-edit and detail-delete buttons of a payment modify page. Both work on the
 * in-memory list tmpLS_PayModify02DTO and then redraw GridView1 from it. Editing reads Panel2's
 * controls into a key/value dictionary and finds the entry matching seven key fields. It then
 * builds one replacement entry per selected estimate row and per selected prepay row, or one plain
 * entry when none are chosen, and swaps the old entries for them with shared totals. Deleting
 * refuses when a return record or an issued voucher exists, optionally removes exported voucher
 * data through a SQL transaction, then drops the entries, and both handlers end by calling
 * setShowData, summing the payable total and rebinding the grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pay.Domain.DTOs;
using Pay.Biz;
using Pay.Interface.Service;
using MyLibrary;
using Core;
using Core.BaseForm;
using Pay.Web.ViewModels.FrmPay_tsbPay;
using Unity;
using codOutlayCodeT.Interface.Service;
using ToolsFun;

using Newtonsoft.Json;
using System.Data;
using System.Data.SqlClient;
using System.Transactions;
using shareFunction01;
using codPlanCodeT.Interface.Service;
using DB.ActToOldAcc.BIZ;
using MyDBTools;
using System.Configuration;


namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Modify : basePage
    {
        /// <summary>
        /// Rebuilds the entries for the row identified by the seven EStsb* keys in Panel2. Every
        /// check below alerts and returns before the list is touched. The seven-key match is
        /// repeated in several queries and they must stay identical, or the removal will not hit
        /// the entry the lookup used as its template.
        /// </summary>
        protected void btnModifyDtl_Click(object sender, EventArgs e)
        {
            // 存放修改後的資料
            //  存放FormView內容
            Dictionary<string, string> tmpDI = new Dictionary<string, string>();
            // Panel2 supplies every tmpDI key read below; the dictionary indexer throws
            // KeyNotFoundException if a key such as EStsbYear was not collected.
            WebControlExt.GetControlsValue(Panel2, tmpDI);
            Dictionary<string, string> FV_tmpDI = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(FormView1, FV_tmpDI);

            //  估列金額及預撥金額 防呆
            if (GridView1.Rows.Count == 0)
            {
                JavaScriptExt.Alert("請先選擇一筆資料");
                return;
            }

            // A positive estimate total needs a selection in txtEselectEstimateData, where an
            // empty string means nothing was picked; a total of zero or less passes even with
            // nothing selected.
            if (this.ConverMoney(this.txtESTotaltsbEstimateMoney.Text) > 0 && this.txtEselectEstimateData.Text.Equals(""))
            {
                JavaScriptExt.Alert("尚未選擇沖抵估列金額");
                return;
            }

            // Same rule for the prepay total and its selection in txtselectPrepayData.
            if (this.ConverMoney(this.txtESTotaltsbPreMoney.Text) > 0 && this.txtselectPrepayData.Text.Equals(""))
            {
                JavaScriptExt.Alert("尚未選擇沖抵預撥金額");
                return;
            }

            // Fee and cash must be zero or more to continue; negative amounts are turned away
            // toward the return unit named in the alerts.
            decimal CtsbFee = ConverMoney(tmpDI["ESTotaltsbFee"].ToString()); //手續費</br>負數 
            decimal CtsbCash = ConverMoney(tmpDI["ESTotaltsbCash"].ToString()); //請款現額</br>負數
            if (CtsbFee < 0)
            {
                JavaScriptExt.Alert("該值不可為負數，請移至繳回單元進行");
                return;
            }

            if (CtsbCash < 0)
            {
                JavaScriptExt.Alert("該值不可為負值，請移至繳回單元進行");
                return;
            }


            //1.取出所有顯示項目清單
            DataTable dtShow = JsonConvert.DeserializeObject<DataTable>(txtEselectEstimateData.Text);
            // Holds one replacement entry per selected estimate row; these are appended only after
            // the old entries are removed.
            List<PayModify02DTO> LSBtsbDtl = new List<PayModify02DTO>();

            // FirstOrDefault takes the first entry matching all seven keys as the template, while
            // the later RemoveAll drops every match.
            PayModify02DTO payModify02DTOForRow = tmpLS_PayModify02DTO.Where(x =>
                                                               x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                               x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                               x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                               x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                               x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                               x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                               x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()))
                                                               .FirstOrDefault();
            // Without a matching entry there is no template for new rows, so nothing is changed.
            if (payModify02DTOForRow == null)
            {
                JavaScriptExt.Alert("查無此筆資料，請檢查");
                return;
            }
            // Running total of the selected estimate amounts, later set as BtsbEstimateMoney on
            // every new entry; rows of 300 and 200 give 500.
            decimal? EstimateAllMoney = 0;

            //2.整理 新的payModify02DTOForRow 物件，將可修改項目放入新DTO
            if (dtShow?.Rows.Count > 0)
            {
                // Runs only when the deserialized table exists and has rows: with a null table the
                // ?. yields a null count, the comparison is false and the else branch runs. Each
                // row becomes its own entry sharing the panel's header values.
                foreach (DataRow dr in dtShow.Rows)
                {
                    //1.將該筆的預先付款key值 設定至 新的物件中
                    //2.更新估列金額
                    PayModify02DTO newPayModify02DTOForRow = setDefault(payModify02DTOForRow);
                    // BtsbMoney is the panel's total payment amount; cash and fee are later
                    // derived by subtracting from it.
                    newPayModify02DTOForRow.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    newPayModify02DTOForRow.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    newPayModify02DTOForRow.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();

                    // 1.2 balance 抓出來的key (系統判斷用)
                    newPayModify02DTOForRow.DtsbYear = ConverInt(tmpDI["EStsbYear"].ToString());
                    newPayModify02DTOForRow.DtsbApplyNo = ConverInt(tmpDI["EStsbApplyNo"].ToString());
                    newPayModify02DTOForRow.DtsbDecideNo = ConverInt(tmpDI["EStsbDecideNo"].ToString());
                    newPayModify02DTOForRow.DtsbPayYear = ConverInt(tmpDI["EStsbPayYear"].ToString());
                    newPayModify02DTOForRow.DtsbPayNo = ConverInt(tmpDI["EStsbPayNo"].ToString());
                    newPayModify02DTOForRow.DtsbApplySeq = ConverInt(tmpDI["EStsbApplySeq"].ToString());
                    newPayModify02DTOForRow.DtsbDecideSeq = ConverInt(tmpDI["EStsbDecideSeq"].ToString());
                    // DtsbEstimateNo and the *Est fields come from the selected estimate row and
                    // identify which estimate this entry offsets.
                    newPayModify02DTOForRow.DtsbEstimateNo = ConverInt(dr["tsbEstimateNo"]);

                    newPayModify02DTOForRow.DtsbPayeeNo = dr["tsbPayeeNo"].ToString();
                    newPayModify02DTOForRow.DtsbPayeeName = dr["tsbPayeeName"].ToString();
                    // The panel's payee replaces the estimate row's payee only when both number
                    // and name are non-empty; if either is blank the row's own payee stays.
                    if (tmpDI["EtsbPayeeNo"].ToString().Length > 0 && tmpDI["EtsbPayeeName"].ToString().Length > 0)
                    {
                        newPayModify02DTOForRow.DtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString(); // 受款人代碼</br>6
                        newPayModify02DTOForRow.DtsbPayeeName = tmpDI["EtsbPayeeName"].ToString(); // 受款人姓名</br>68
                    }

                    // 估列
                    newPayModify02DTOForRow.DtsbPlanCode = dr["tsbPlanCode"].ToString();
                    newPayModify02DTOForRow.DtsbOutlayYear = ConverInt(dr["tsbOutlayYear"].ToString());
                    newPayModify02DTOForRow.DtsbOutlayCode = dr["tsbOutlayCode"].ToString();
                    newPayModify02DTOForRow.DtsbBgtSourceCode = dr["tsbBgtSourceCode"].ToString();
                    newPayModify02DTOForRow.DtsbAccKind = dr["tsbAccKind"].ToString();
                    newPayModify02DTOForRow.DtsbBizCode = dr["tsbBizCode"].ToString();
                    newPayModify02DTOForRow.DtsbApplyNoEst = ConverInt(dr["tsbApplyNoEst"]);
                    newPayModify02DTOForRow.DtsbApplySeqEst = ConverInt(dr["tsbApplySeqEst"]);
                    newPayModify02DTOForRow.DtsbDecideNoEst = ConverInt(dr["tsbDecideNoEst"]);
                    newPayModify02DTOForRow.DtsbDecideSeqEst = ConverInt(dr["tsbDecideSeqEst"]);
                    newPayModify02DTOForRow.DtsbEstimateMoney = ConverMoney(dr["tsbEstimateMoney"].ToString());
                    // ConverMoney returns a non-nullable decimal, so adding it keeps the nullable
                    // total non-null.
                    EstimateAllMoney = EstimateAllMoney + newPayModify02DTOForRow.DtsbEstimateMoney; //用以存放 估列金額
                    LSBtsbDtl.Add(newPayModify02DTOForRow);
                }
            }
            else
            {
                //1.估列拿掉
                if (ConverMoney(txtESTotaltsbEstimateMoney.Text) == 0 && txtEselectEstimateData.Text.Equals(""))
                {
                    // Reached when the estimate total is zero and nothing is selected: one entry
                    // with only the header values replaces the old one, so dropping the estimate
                    // still keeps the row. Any other case without estimate rows adds no entry
                    // here.
                    PayModify02DTO newPayModify02DTOForRow = new PayModify02DTO();
                    newPayModify02DTOForRow = setDefault(payModify02DTOForRow);
                    newPayModify02DTOForRow.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    newPayModify02DTOForRow.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    newPayModify02DTOForRow.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();
                    LSBtsbDtl.Add(newPayModify02DTOForRow);
                }

            }

            //處理預撥 tsbPrePayNo tsbApplyNo tsbApplySeq tsbDecideNo tsbDecideSeq
            // 	預付沖轉請款書號
            //    tsbPrePayYear 
            //    tsbApplyNo   預付沖轉來源案號
            //   tsbApplySeq  預付來源項次號碼
            //    tsbDecideNo  預付來源決行號碼
            //    tsbDecideSeq  預付來源分行號碼
            // 	預付金額
            DataTable dtPreShow = JsonConvert.DeserializeObject<DataTable>(txtselectPrepayData.Text);
            // Prepay entries are built the same way in their own list; both lists are appended
            // after the removal.
            List<PayModify02DTO> LSBtsbPrePay = new List<PayModify02DTO>();

            // Same seven-key lookup as above; nothing has been removed yet, so it returns the same
            // template.
            PayModify02DTO payModify02PrePayDTOForRow = tmpLS_PayModify02DTO.Where(x =>
                                                              x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                              x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                              x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                              x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                              x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                              x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                              x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()))
                                                              .FirstOrDefault();
            // Running total of the selected prepay amounts, later set as BtsbPreMoney on every new
            // entry.
            decimal? PrePayAllMoney = 0;

            //2.整理 新的payModify02PrePayDTOForRow 物件，將可修改項目放入新DTO
            if (dtPreShow?.Rows.Count > 0)
            {
                //遍歷預付的項目
                PayModify01DTO payModify01DTOForRow = PayModify01DTO.Where(x =>
                                                          x.DtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                          x.DtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                          x.DtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString())).FirstOrDefault();
                // payModify01DTOForRow is matched in PayModify01DTO on year, apply number and
                // decide number only, and supplies plan and outlay fields to every prepay entry.
                foreach (DataRow dr in dtPreShow.Rows)
                {
                    //1.將該筆的預先付款key值 設定至 新的物件中
                    //2.更新預撥金額
                    PayModify02DTO newPayModify02DTOForRow = setDefault(payModify02PrePayDTOForRow);
                    newPayModify02DTOForRow.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    newPayModify02DTOForRow.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    newPayModify02DTOForRow.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();

                    // 1.2 balance 抓出來的key (系統判斷用)
                    newPayModify02DTOForRow.DtsbYear = ConverInt(tmpDI["EStsbYear"].ToString());
                    newPayModify02DTOForRow.DtsbApplyNo = ConverInt(tmpDI["EStsbApplyNo"].ToString());//10 案號
                    newPayModify02DTOForRow.DtsbDecideNo = ConverInt(tmpDI["EStsbDecideNo"].ToString());//11 決行號碼
                    newPayModify02DTOForRow.DtsbPayYear = ConverInt(tmpDI["EStsbPayYear"].ToString());
                    newPayModify02DTOForRow.DtsbPayNo = ConverInt(tmpDI["EStsbPayNo"].ToString());
                    newPayModify02DTOForRow.DtsbApplySeq = ConverInt(tmpDI["EStsbApplySeq"].ToString()); //17 項次號碼
                    newPayModify02DTOForRow.DtsbDecideSeq = ConverInt(tmpDI["EStsbDecideSeq"].ToString()); //18 分行號碼

                    //預撥欄位
                    newPayModify02DTOForRow.DtsbPrePayNo = ConverInt(dr["tsbPrePayNo"]);
                    newPayModify02DTOForRow.DtsbPrePayYear = ConverInt(dr["tsbPrePayYear"]);
                    newPayModify02DTOForRow.DtsbApplyNoPre = ConverInt(dr["tsbApplyNoPre"]);
                    newPayModify02DTOForRow.DtsbApplySeqPre = ConverInt(dr["tsbApplySeqPre"]);
                    newPayModify02DTOForRow.DtsbDecideNoPre = ConverInt(dr["tsbDecideNoPre"]);
                    newPayModify02DTOForRow.DtsbDecideSeqPre = ConverInt(dr["tsbDecideSeqPre"]);

                    newPayModify02DTOForRow.DtsbPayeeNo = dr["tsbPayeeNo"].ToString();
                    newPayModify02DTOForRow.DtsbPayeeName = dr["tsbPayeeName"].ToString();
                    // Same payee override rule as for estimate entries.
                    if (tmpDI["EtsbPayeeNo"].ToString().Length > 0 && tmpDI["EtsbPayeeName"].ToString().Length > 0)
                    {
                        newPayModify02DTOForRow.DtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString(); // 受款人代碼</br>6
                        newPayModify02DTOForRow.DtsbPayeeName = tmpDI["EtsbPayeeName"].ToString(); // 受款人姓名</br>68
                    }
                    // 預撥
                    if (payModify01DTOForRow.DtsbPlanCode != null)
                        newPayModify02DTOForRow.DtsbPlanCode = payModify01DTOForRow.DtsbPlanCode;
                    // Plan code, outlay year and outlay code are copied from payModify01DTOForRow
                    // only when non-null; otherwise the values from setDefault stay.
                    if (payModify01DTOForRow.DtsbOutlayYear != null)
                        newPayModify02DTOForRow.DtsbOutlayYear = payModify01DTOForRow.DtsbOutlayYear;
                    if (payModify01DTOForRow.DtsbOutlayCode != null)
                        newPayModify02DTOForRow.DtsbOutlayCode = payModify01DTOForRow.DtsbOutlayCode;
                    // Each prepay row adds its own amount to PrePayAllMoney; rows of 250 and 150
                    // give 400.
                    newPayModify02DTOForRow.DtsbPreMoney = ConverMoney(dr["tsbPreMoney"].ToString());
                    PrePayAllMoney = PrePayAllMoney + newPayModify02DTOForRow.DtsbPreMoney;
                    LSBtsbPrePay.Add(newPayModify02DTOForRow);

                }
            }
            else
            {
                //1.預撥的項目拿掉
                if (ConverMoney(txtESTotaltsbPreMoney.Text) == 0 && txtselectPrepayData.Text.Equals(""))
                {
                    // Same single plain entry as in the estimate branch, here used when the prepay
                    // total is zero and nothing is selected.
                    PayModify02DTO newPayModify02DTOForRow = new PayModify02DTO();
                    newPayModify02DTOForRow = setDefault(payModify02PrePayDTOForRow);
                    newPayModify02DTOForRow.BtsbMoney = ConverMoney(tmpDI["ESTotaltsbPayMoney"].ToString());
                    newPayModify02DTOForRow.Btsbtemp = tmpDI["Etsbtemp"].ToString();
                    newPayModify02DTOForRow.BtsbGroupNo = tmpDI["EtsbGroupNo"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeName = tmpDI["EtsbPayeeName"].ToString();
                    newPayModify02DTOForRow.BtsbPayeeNo = tmpDI["EtsbPayeeNo"].ToString();
                    LSBtsbPrePay.Add(newPayModify02DTOForRow);
                }

            }

            //刪除符合條件的因變更估列資料
            int iRemoveResult = tmpLS_PayModify02DTO.RemoveAll(x =>
                                                               x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                               x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                               x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                               x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                               x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                               x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                               x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()));

            // The RemoveAll above dropped every entry with the seven keys, so appending here
            // replaces them instead of duplicating. Totals are set only now because each entry
            // needs the sums of both loops: BtsbMoney 1000, estimate total 500 and prepay total
            // 400 give BtsbFee 500 and BtsbCash 600 on every entry.
            foreach (PayModify02DTO newitem in LSBtsbPrePay)
            {
                newitem.BtsbPreMoney = PrePayAllMoney; //3.最後在設定 tsbBtsb  payModify02DTO 中的 預撥金額
                newitem.BtsbCash = newitem.BtsbMoney - newitem.BtsbPreMoney; //4.請款現金=請款金額-預撥金額
                newitem.BtsbEstimateMoney = EstimateAllMoney;
                newitem.BtsbFee = newitem.BtsbMoney - newitem.BtsbEstimateMoney; //5.設定請款手續費=請款款項-應付所有估列金額
                // FinalKind becomes "1" when the panel's EStsbFinalKind text equals "true" in any
                // letter case, otherwise "0".
                newitem.BtsbFinalKind = tmpDI["EStsbFinalKind"].ToLower().Equals("true") ? "1" : "0";


                tmpLS_PayModify02DTO.Add(newitem);
            }

            // Estimate entries receive the same totals and are appended after the prepay entries.
            foreach (PayModify02DTO newitem in LSBtsbDtl)
            {
                newitem.BtsbPreMoney = PrePayAllMoney; //3.最後在設定 tsbBtsb  payModify02DTO 中的 預撥金額
                newitem.BtsbCash = newitem.BtsbMoney - newitem.BtsbPreMoney; //4.請款現金=請款金額-預撥金額
                newitem.BtsbEstimateMoney = EstimateAllMoney;
                newitem.BtsbFee = newitem.BtsbMoney - newitem.BtsbEstimateMoney; //5.設定請款手續費=請款款項-應付所有估列金額
                newitem.BtsbFinalKind = tmpDI["EStsbFinalKind"].ToLower().Equals("true") ? "1" : "0";
                tmpLS_PayModify02DTO.Add(newitem);
            }


            //顯示估列及預撥款項
            this.setShowData(tmpLS_PayModify02DTO);
            // txtCtsbMoney is looked up inside FormView1; its total is the sum of
            // STotaltsbPayMoney over tmpLS_ModifyShowViewModel01, read after setShowData has been
            // given the updated list.
            TextBox txtCtsbMoney = FormView1.FindControl("txtCtsbMoney") as TextBox;
            //洽新計算邏輯，應為經設定好的畫面工拷決算應付金額
            decimal AplayMoney = tmpLS_ModifyShowViewModel01.Sum(x => ConverMoney(x.STotaltsbPayMoney));

            txtCtsbMoney.Text = AplayMoney.ToString();

            // Rebinding makes the grid show the recomputed rows on this postback.
            GridView1.DataSource = tmpLS_ModifyShowViewModel01;
            GridView1.DataBind();
        }

        /// <summary>
        /// Removes the row identified by the panel's seven keys from tmpLS_PayModify02DTO. Checks
        /// run in order (return records, then issued vouchers), and any failure alerts and returns
        /// before anything is deleted.
        /// </summary>
        protected void btnDeleteDtl_Click(object sender, EventArgs e)
        {
            // This check walks the whole list, not only the selected row, so any entry with a
            // return record blocks the delete. The message joins that entry's keys with
            // underscores in the order year, apply number, apply seq, decide number, decide seq,
            // pay year, pay number.
            foreach (var PayModify02DTOItem in tmpLS_PayModify02DTO)
            {
                bool blhaveReceipt = fun03.ChekhaveReceipt_ForPrePay(PayModify02DTOItem.BtsbYear, PayModify02DTOItem.BtsbApplyNo, PayModify02DTOItem.BtsbApplySeq, PayModify02DTOItem.BtsbDecideNo, PayModify02DTOItem.BtsbDecideSeq, PayModify02DTOItem.BtsbPayYear, PayModify02DTOItem.BtsbPayNo);
                if (blhaveReceipt)
                {
                    string errmsg = PayModify02DTOItem.BtsbYear + "_" + PayModify02DTOItem.BtsbApplyNo + "_" + PayModify02DTOItem.BtsbApplySeq + "_" + PayModify02DTOItem.BtsbDecideNo + "_" + PayModify02DTOItem.BtsbDecideSeq + "_" + PayModify02DTOItem.BtsbPayYear + "_" + PayModify02DTOItem.BtsbPayNo;
                    JavaScriptExt.Alert("已有繳回資料，請檢查：" + errmsg + Environment.NewLine + " PS.如欲刪除繳回資料，必須先將此筆資料勾選通過審核");
                    return;
                }
            }

            // 存放修改後的資料
            //  存放FormView內容
            Dictionary<string, string> tmpDI = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(Panel2, tmpDI);
            Dictionary<string, string> FV_tmpDI = new Dictionary<string, string>();
            WebControlExt.GetControlsValue(FormView1, FV_tmpDI);

            //檢查傳票號碼是否已開立
            IEnumerable<PayModify02DTO> temp = tmpLS_PayModify02DTO.Where(x =>
                                                               x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                               x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                               x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                               x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                               x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                               x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                               x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()));
            // Stays empty while no voucher is found; the first non-empty voucher number from
            // ckeckacvExchNo, called with each matching entry's pay-number mapping and CacmNo1,
            // stops the delete.
            string ExchNo = "";

            foreach (PayModify02DTO itemdto in temp)
            {
                ExchNo = fun07.ckeckacvExchNo(itemdto.BtsbYear, itemdto.BtsbApplyNo, itemdto.BtsbPayYear, DBConver.ToInt(itemdto.BtsbPayNoMapping), itemdto.BtsbApplySeq, itemdto.BtsbDecideSeq, itemdto.CacmNo1);
                if (!ExchNo.Equals(""))
                {
                    JavaScriptExt.Alert("已開立傳票，禁止刪除資料，傳票號碼為" + ExchNo + Environment.NewLine);
                    return;
                }
            }

            //刪除符合條件的因變更估列資料
            IEnumerable<PayModify02DTO> tmpLS_del = tmpLS_PayModify02DTO.Where(x =>
                                                               x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                               x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                               x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                               x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                               x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                               x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                               x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()));
            // The setting is read with ToString, so the SentVisaDataToAccSys key must exist in
            // appSettings; only the value "1" deletes exported voucher data.
            string SentVisaDataToAccSys = ConfigurationManager.AppSettings["SentVisaDataToAccSys"].ToString();
            if (SentVisaDataToAccSys == "1")
            {
                //刪除相關暫存檔資料
                SqlConnection conn = null;
                SqlCommand selCmd = null;
                SqlTransaction sqlTran = null;
                try
                {
                    // tmpLS_del is a deferred query, enumerated here before RemoveAll; after the
                    // removal it would yield nothing, so this step must stay ahead of it.
                    foreach (var itemdto in tmpLS_del)
                    {
                        // CheckConnection fills the command, transaction and connection by
                        // reference for DeleteAccVisaData, which gets CacmNo1 when set and
                        // otherwise BtsbDecideSeq, plus the mapped pay number twice. Commit runs
                        // only when CheckConnection reported success.
                        bool isConnSuccess = DBSQLTool.CheckConnection(ref selCmd, ref sqlTran, ref conn);

                        //刪除匯出的傳票資料
                        PayVisaToAccData.DeleteAccVisaData(itemdto.BtsbYear, itemdto.BtsbApplyNo, itemdto.CacmNo1 ?? itemdto.BtsbDecideSeq, itemdto.BtsbDecideSeq, itemdto.BtsbYear, DBConver.ToInt(itemdto.BtsbPayNoMapping), DBConver.ToInt(itemdto.BtsbPayNoMapping), 0, ref selCmd, ref conn, ref sqlTran);
                        if (isConnSuccess)
                        {
                            sqlTran.Commit();
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // An exception only shows its message; execution goes on past the finally and
                    // the entries are still removed from the list below.
                    MyLibrary.JavaScriptExt.Alert(ex.Message);
                }
                finally
                {
                    // Disposes whichever of the three objects were created; ?. skips any still
                    // null.
                    conn?.Dispose();
                    selCmd?.Dispose();
                    sqlTran?.Dispose();
                }
            }


            // RemoveAll returns how many entries matched; zero means the panel keys matched
            // nothing, so the user is asked to pick an item and the display is not refreshed.
            int iRemoveResult = tmpLS_PayModify02DTO.RemoveAll(x =>
                                                               x.BtsbYear == ConverInt(tmpDI["EStsbYear"].ToString()) &
                                                               x.BtsbApplyNo == ConverInt(tmpDI["EStsbApplyNo"].ToString()) &
                                                               x.BtsbDecideNo == ConverInt(tmpDI["EStsbDecideNo"].ToString()) &
                                                               x.BtsbPayYear == ConverInt(tmpDI["EStsbPayYear"].ToString()) &
                                                               x.BtsbPayNo == ConverInt(tmpDI["EStsbPayNo"].ToString()) &
                                                               x.BtsbApplySeq == ConverInt(tmpDI["EStsbApplySeq"].ToString()) &
                                                               x.BtsbDecideSeq == ConverInt(tmpDI["EStsbDecideSeq"].ToString()));
            if (iRemoveResult <= 0)
            {
                JavaScriptExt.Alert("尚未選擇要修改的項目");
                return;
            }


            //顯示估列及預撥款項
            this.setShowData(tmpLS_PayModify02DTO);
            // Same refresh as after an edit: the list goes to setShowData, the payable total is
            // summed into txtCtsbMoney and the grid is rebound.
            TextBox txtCtsbMoney = FormView1.FindControl("txtCtsbMoney") as TextBox;

            //洽新計算邏輯，應為經設定好的畫面工拷決算應付金額
            decimal AplayMoney = tmpLS_ModifyShowViewModel01.Sum(x => ConverMoney(x.STotaltsbPayMoney));

            txtCtsbMoney.Text = AplayMoney.ToString();

            GridView1.DataSource = tmpLS_ModifyShowViewModel01;
            GridView1.DataBind();
        }

        /// <summary>
        /// Formats an outlay code as "code name" for display. An empty code alerts and returns an
        /// empty string. Code "A1" with an entry named "Rent" gives "A1 Rent"; with no entry the
        /// result is "A1 " with a trailing space.
        /// </summary>
        public string OutlayFormat(string tsbOutlayCode)
        {
            if (tsbOutlayCode.Equals(""))
            {
                JavaScriptExt.Alert("用途別代碼空值");
                return "";
            }

            // The full outlay-code list is fetched from the service only while the field is null,
            // and reused on later calls.
            if (this.tmpLS_codOutlayCode == null)
                this.tmpLS_codOutlayCode = this._codOutlayCodeService.SelectAllData().ToList();

            int? tmpSelectYear = StrFun.atoi(Session["default_Year"]); //單年度資料查詢
            //此為收入情況通知書修改("1")、結算收入狀況修正作業("2")開啟情況
            if (CarryOver == "1" || CarryOver == "2")
            {
                // With an empty list or a null first entry, the session's default year stays in
                // use.
                if (this.PayModify01DTO.Count > 0)
                {
                    PayModify01DTO _PayModify01DTO = PayModify01DTO.FirstOrDefault();
                    if (_PayModify01DTO != null)
                    {
                        tmpSelectYear = _PayModify01DTO.DtsbOutlayYear;
                    }
                }
            }

            // The name is looked up by both year and code, so a code missing for that year finds
            // no entry and is shown without a name.
            codOutlayCodeT.Domain.DTOs.codOutlayCodeDTO ds = this.tmpLS_codOutlayCode.Where(x => x.codCodeVer == tmpSelectYear &&
                          x.oulOutlayCode == tsbOutlayCode).FirstOrDefault();
            return tsbOutlayCode + " " + ds?.oulOutlayName;
        }


        /// <summary>
        /// Returns a code for display. With no dropdown name the value comes back unchanged;
        /// otherwise the text of the item with that value is returned without square brackets, so
        /// "[01]Cash" becomes "01Cash". The dropdown must exist in form1 and contain the value,
        /// since FindByValue's result is used directly.
        /// </summary>
        public string CodeFormat(string tmpValue, string tmpddlName = null)
        {
            if (tmpValue.Equals(""))
            {
                JavaScriptExt.Alert("代碼空值");
                return "";
            }

            if (String.IsNullOrEmpty(tmpddlName))
            {
                return tmpValue;
            }

            string tmpStr = "";
            DropDownList ddl = form1.FindControl(tmpddlName) as DropDownList;
            tmpStr = ddl.Items.FindByValue(tmpValue).Text.Replace("]", "").Replace("[", "");

            return tmpStr;
        }

        /// <summary>
        /// Every panel key compared in this file is parsed through this wrapper around StrFun.atoi,
        /// so all seven-key matches convert the same way.
        /// </summary>
        public int ConverInt(object tmpObj)
        {
            return StrFun.atoi(tmpObj);
        }

        /// <summary>
        /// Every money amount read from text boxes, the panel and JSON rows in this file goes
        /// through DBConver.ToDecimal here, so checks and totals share one conversion.
        /// </summary>
        public decimal ConverMoney(object tmpObj)
        {
            return DBConver.ToDecimal(tmpObj);
        }

    }
}
