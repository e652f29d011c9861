/*
 * Saves the payment request edited on this page. btnSave_Click reads the form inputs and stops
 * early if the claimed amount exceeds the approved amount (unless the interest flag is set) or if
 * the detail grid is empty. It then runs all database steps inside one TransactionScope. In Append
 * mode it inserts the header, detail and offset records built from the grid rows; in
 * EditFunctionID mode it edits the header and rewrites the stored details and offsets. Both paths
 * number payees through payMapping and defaultPayNoMapping and run budget and accounting steps.
 * Any text collected in msg keeps the scope from completing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using MyLibrary;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using AutoMapper;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;

namespace Pay.Web.FrmPay_tsbPay
{
    /// <summary>
    /// 修改請撥款資料
    /// </summary>
    public partial class Modify : Core.BaseForm.basePage
    {
     #region "存檔"

        /// <summary>
        /// 修改存檔
        /// </summary>
        protected void btnSave_Click(object sender, EventArgs e)
        {
            //tab1.內容
            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            // Panel2 holds the first tab, and its inputs are read into dic1. The amounts and the
            // interest flag that drive the checks below come from dic2, which is filled from
            // FormView1.
            Panel2.GetControlsValue(dic1);//取得物件之輸入值


            //PayModify01.內容
            Dictionary<string, string> dic2 = new Dictionary<string, string>();
            // dic2 must contain the IstsbInterest, CtsbMoney and BtsbMoney keys read next. A
            // missing key makes the dictionary indexer throw before the transaction scope exists,
            // so nothing is written and the exception is not caught by the handler's own catch.
            FormView1.GetControlsValue(dic2);//取得物件之輸入值

            bool IstsbInterest = false;
            // The flag is set by a case-insensitive text comparison, so "True" and "TRUE" both
            // count as true and any other text leaves it false. The flag is used once: to let a
            // claim above the approved amount through.
            if (dic2["IstsbInterest"].ToString().ToLower().Equals("true"))
                IstsbInterest = true;

            //整批預算金額檢查
            var CheckOverBudget = System.Configuration.ConfigurationManager.AppSettings["CheckOverBudget"].ToString();
            //是否超過預算存檔flag(0:警告,請勿存檔 1:警告,但允許存檔)
            var OverBudgetSaveFlag = System.Configuration.ConfigurationManager.AppSettings["OverBudgetSaveFlag"].ToString();

            //整批預算金額檢查-月
            var CheckOverBudgetMonth = System.Configuration.ConfigurationManager.AppSettings["CheckOverBudgetMonth"].ToString();
            //是否超過預算存檔flag(0:警告,請勿存檔 1:警告,但允許存檔)
            var OverBudgetMonthSaveFlag = System.Configuration.ConfigurationManager.AppSettings["OverBudgetMonthSaveFlag"].ToString();

            //是否做請撥款作帳
            var SentVisaDataToAccSys = System.Configuration.ConfigurationManager.AppSettings["SentVisaDataToAccSys"].ToString();

            //是否使用Trigger處理
            var UseTriggerCopy = System.Configuration.ConfigurationManager.AppSettings["UseTriggerCopy"].ToString();



            // msg collects every blocking problem found below: duplicate numbers, issued vouchers,
            // accounting transfer errors, blocking over-budget texts and the final consistency
            // checks. When it is non-empty at the end, the scope is not completed and msg is shown
            // to the user instead of a success notice.
            string msg = "";
            // successMsg is filled only after a successful Complete, and only with over-budget
            // warnings whose save flag allows saving.
            string successMsg = "";
            // budgetYearErrorMsg and budgetMonthErrorMsg gather the yearly and monthly over-budget
            // texts separately. OverBudgetSaveFlag and OverBudgetMonthSaveFlag later decide
            // whether each one goes into msg, which blocks the save, or into successMsg, which is
            // shown after saving.
            string budgetYearErrorMsg = "";
            string budgetMonthErrorMsg = "";
            // isSuccess is derived solely from msg being empty at the end of the try block.
            bool isSuccess = false;
            //取得目前明細支付對象NO-mapping相關資料
            int defaultPayNoMapping = shareFunction01.fun07.getMaxacpPayNo(this.Keys.BtsbYear, this.Keys.BtsbApplyNo, this.Keys.BtsbYear);
            // This maps a payee number to the mapping number given to that payee during this save,
            // stored as text. Later detail rows of the same payee read it back through
            // DBConver.ToInt instead of drawing a new number.
            Dictionary<string, string> payMapping = new Dictionary<string, string>();
            // This receives the voucher number returned by the check in the edit path. A non-empty
            // value there turns into a blocking message.
            string voucherNo = "";

            //是否新增提撥資料
            bool ActPayvisaAdd = false;
            //取得請款金額
            decimal tsbMoney = ConverMoney(dic2["CtsbMoney"].ToString());
            //取得核定金額
            decimal BtsbMoney = ConverMoney(dic2["BtsbMoney"].ToString());

            // Example: a claim of 1200 against an approved 1000 with the interest flag false stops
            // here with an alert, and nothing is saved. With the flag true the save continues.
            // Equal amounts pass this check in either case.
            if (tsbMoney > BtsbMoney)
            {
                if (IstsbInterest == false)
                {
                    JavaScriptExt.Alert("核銷金額不可超過核定金額");
                    return;
                }
            }
                        
            //驗證gridview有無資料要存
            if (this.GridView1.Rows.Count == 0)
            {
                // The handler returns before the transaction scope is opened, so an empty detail
                // grid leaves every table untouched.
                JavaScriptExt.Alert("尚未新增核銷明細資料，請檢查");
                return;
            }


            


            //新增/修改(Use TransactionScope)
            using (System.Transactions.TransactionScope tran = new System.Transactions.TransactionScope())
            {
                
                // Any exception escaping this block reaches the catch at the end. The scope is
                // then disposed without Complete, so work enlisted in it is rolled back together
                // with the header, detail and offset writes.
                try
                {

                    // Append inserts new records, and EditFunctionID replaces the stored ones. For
                    // any other form status neither branch runs, and only the checks that follow
                    // both branches execute.
                    if (base.FormStatus == Core.BaseForm.basePage.PageFormStatus.Append)
                    {


                      #region "Insert Pay"


                        //tsbPay新增

                        DataTable PayModify02DT = shareFunction01.DataToEntity.LinqQueryToDataTable<Pay.Domain.DTOs.PayModify02DTO>(this.tmpLS_PayModify02DTO);

                        // GetData builds the header DTO from the first PayModify01DTO row. Its key
                        // fields are reused later by ChekMaxPayNo.
                        tsbPayT.Domain.DTOs.tsbPayDTO tmptsbPay;
                        tmptsbPay = GetData(this.PayModify01DTO[0]);


                        // The header is inserted only when PayModify01DTO has a row. The detail
                        // and offset inserts below run in either case.
                        if (this.PayModify01DTO.Count > 0)
                        {
                            // The header takes part in the accounting write below only when
                            // tsbProdVisaKind and isEtcPayment convert to numbers that add up to
                            // zero. For example, "0" and "0" set ActPayvisaAdd, while "1" and "0"
                            // leave it false.
                            if (DBConver.ToInt(tmptsbPay.tsbProdVisaKind) + DBConver.ToInt(tmptsbPay.isEtcPayment) == 0)
                            {
                                ActPayvisaAdd = true;
                            }
                            // The header list is recreated with just this record, so NewData
                            // inserts the current header alone.
                            tmpLS_tsbPayDTO = new List<tsbPayT.Domain.DTOs.tsbPayDTO>();
                            tmpLS_tsbPayDTO.Add(tmptsbPay);
                            this._ItsbPayService.NewData(tmpLS_tsbPayDTO);
                        }


                        #endregion

                        #region "Insert PayDtl"

                        //tsbPayDtl
                        //支付對象No mapping
                        tmpLS_tsbPayDtlDTO = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();
                        // Grouping on every copied field turns the grid rows into a distinct list.
                        // Rows that repeat the same detail values, for example one detail shown
                        // beside several offset rows, yield one detail record. BtsbPayNoMapping is
                        // part of the key, but its value is replaced in the loop below.
                        var GroupByPayDtl = from g in this.tmpLS_PayModify02DTO
                                        group g by new {
                                        g.BtsbYear,
                                        g.BtsbApplyNo,
                                        g.BtsbDecideNo,
                                        g.BtsbPayYear,
                                        g.BtsbPayNo,
                                        g.BtsbApplySeq,
                                        g.BtsbDecideSeq,
                                        g.BtsbPayeeNo,
                                        g.BtsbPayeeName,
                                        g.BtsbOutlayYear,
                                        g.BtsbOutlayCode,
                                        g.BtsbBgtSourceCode,
                                        g.BtsbAccKind,
                                        g.BtsbBizCode,
                                        g.BtsbMoney,
                                        g.BtsbMemo,
                                        g.BtsbFinalKind,
                                        g.BtsbFinalDate,
                                        g.BFK_VisaNo,
                                        g.BFK_DetailNo,
                                        g.BtsbPlanCode,
                                        g.BtsbExchNo,
                                        g.BtsbExchMakeDate,
                                        g.BtsbExchPassDate,
                                        g.BtsbEstimateMoney,
                                        g.BtsbFee,
                                        g.BtsbPreMoney,
                                        g.BtsbCash,
                                        g.BtsbBgtDepCode,
                                        g.Btsbtemp,
                                        g.BtsbGroupNo,
                                        g.BtsbPayNoMapping
                                        } into tmpg
                                        select new
                                        {
                                            tmpg.Key.BtsbYear,
                                            tmpg.Key.BtsbApplyNo,
                                            tmpg.Key.BtsbDecideNo,
                                            tmpg.Key.BtsbPayYear,
                                            tmpg.Key.BtsbPayNo,
                                            tmpg.Key.BtsbApplySeq,
                                            tmpg.Key.BtsbDecideSeq,
                                            tmpg.Key.BtsbPayeeNo,
                                            tmpg.Key.BtsbPayeeName,
                                            tmpg.Key.BtsbOutlayYear,
                                            tmpg.Key.BtsbOutlayCode,
                                            tmpg.Key.BtsbBgtSourceCode,
                                            tmpg.Key.BtsbAccKind,
                                            tmpg.Key.BtsbBizCode,
                                            tmpg.Key.BtsbMoney,
                                            tmpg.Key.BtsbMemo,
                                            tmpg.Key.BtsbFinalKind,
                                            tmpg.Key.BtsbFinalDate,
                                            tmpg.Key.BFK_VisaNo,
                                            tmpg.Key.BFK_DetailNo,
                                            tmpg.Key.BtsbPlanCode,
                                            tmpg.Key.BtsbExchNo,
                                            tmpg.Key.BtsbExchMakeDate,
                                            tmpg.Key.BtsbExchPassDate,
                                            tmpg.Key.BtsbEstimateMoney,
                                            tmpg.Key.BtsbFee,
                                            tmpg.Key.BtsbPreMoney,
                                            tmpg.Key.BtsbCash,
                                            tmpg.Key.BtsbBgtDepCode,
                                            tmpg.Key.Btsbtemp,
                                            tmpg.Key.BtsbGroupNo,
                                            tmpg.Key.BtsbPayNoMapping
                                        };

                        // Each distinct group becomes one detail DTO, with the B-prefixed grid
                        // fields copied onto the matching tsb fields.
                        foreach (var tmp in GroupByPayDtl)
                        {
                            tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO tmptsbPayDtl = new tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO();
                            tmptsbPayDtl.tsbYear = tmp.BtsbYear;
                            tmptsbPayDtl.tsbApplyNo = tmp.BtsbApplyNo;
                            tmptsbPayDtl.tsbDecideNo = tmp.BtsbDecideNo;
                            tmptsbPayDtl.tsbPayYear = tmp.BtsbPayYear;
                            tmptsbPayDtl.tsbPayNo = tmp.BtsbPayNo;
                            tmptsbPayDtl.tsbApplySeq = tmp.BtsbApplySeq;
                            tmptsbPayDtl.tsbDecideSeq = tmp.BtsbDecideSeq;
                            tmptsbPayDtl.tsbPayeeNo = tmp.BtsbPayeeNo;
                            tmptsbPayDtl.tsbPayeeName = tmp.BtsbPayeeName;
                            tmptsbPayDtl.tsbOutlayYear = tmp.BtsbOutlayYear;
                            tmptsbPayDtl.tsbOutlayCode = tmp.BtsbOutlayCode;
                            tmptsbPayDtl.tsbBgtSourceCode = tmp.BtsbBgtSourceCode;
                            tmptsbPayDtl.tsbAccKind = tmp.BtsbAccKind;
                            tmptsbPayDtl.tsbBizCode = tmp.BtsbBizCode;
                            tmptsbPayDtl.tsbMoney = tmp.BtsbMoney;
                            tmptsbPayDtl.tsbMemo = tmp.BtsbMemo;
                            tmptsbPayDtl.tsbFinalKind = tmp.BtsbFinalKind;
                            tmptsbPayDtl.tsbFinalDate = tmp.BtsbFinalDate;
                            tmptsbPayDtl.FK_VisaNo = tmp.BFK_VisaNo;
                            tmptsbPayDtl.FK_DetailNo = tmp.BFK_DetailNo;
                            tmptsbPayDtl.tsbPlanCode = tmp.BtsbPlanCode;
                            tmptsbPayDtl.tsbExchNo = tmp.BtsbExchNo;
                            tmptsbPayDtl.tsbExchMakeDate = tmp.BtsbExchMakeDate;
                            tmptsbPayDtl.tsbExchPassDate = tmp.BtsbExchPassDate;
                            tmptsbPayDtl.tsbEstimateMoney = tmp.BtsbEstimateMoney;
                            tmptsbPayDtl.tsbFee = tmp.BtsbFee;
                            tmptsbPayDtl.tsbPreMoney = tmp.BtsbPreMoney;
                            tmptsbPayDtl.tsbCash = tmp.BtsbCash;
                            tmptsbPayDtl.tsbBgtDepCode = tmp.BtsbBgtDepCode;
                            tmptsbPayDtl.tsbtemp = tmp.Btsbtemp;
                            tmptsbPayDtl.tsbGroupNo = tmp.BtsbGroupNo;
                            //處理mapping欄位
                            tmptsbPayDtl.tsbPayNoMapping = defaultPayNoMapping;
                            // A payee already seen in this save reuses its stored mapping number.
                            // A new payee keeps the current default and is recorded in payMapping
                            // under its payee number.
                            if (payMapping.ContainsKey(tmptsbPayDtl.tsbPayeeNo))
                            {
                                tmptsbPayDtl.tsbPayNoMapping = DBConver.ToInt(payMapping[tmptsbPayDtl.tsbPayeeNo]);
                            }
                            else
                            {
                                // The value is stored as text, and DBConver.ToInt turns it back
                                // into a number when a later row of the same payee reads it.
                                payMapping.Add(tmptsbPayDtl.tsbPayeeNo,  Convert.ToInt32(tmptsbPayDtl.tsbPayNoMapping).ToString());
                            }
                            // Only a freshly taken default advances the counter. Example starting
                            // at 5 with payees A, B, A in that order: A gets 5 (counter 6), B gets
                            // 6 (counter 7), and the second A reuses 5 while the counter stays at
                            // 7.
                            if (tmptsbPayDtl.tsbPayNoMapping == defaultPayNoMapping )
                            {
                                //新增完 +1
                                defaultPayNoMapping = defaultPayNoMapping + 1;
                            }

                            // The detail joins tmpLS_tsbPayDtlDTO, which the later steps of this
                            // branch iterate: the AP copy, the outlay update, the extra save
                            // logic, the budget checks and the accounting transfer.
                            tmpLS_tsbPayDtlDTO.Add(tmptsbPayDtl);
                        }
                        // All new details are inserted in one call after their mapping numbers are
                        // set. Any change to the numbering has to happen before this line.
                        this._ItsbPayDtlService.NewData(tmpLS_tsbPayDtlDTO);

                        #endregion

                        #region "Insert PayOffset"

                        //tsbPayOffset
                        List<Pay.Domain.DTOs.PayModify02DTO> PayOffsetList = this.tmpLS_PayModify02DTO.ToList();
                        // This drops rows that cannot form an offset record. A row is dropped if
                        // any key field is zero, if the estimate number is zero without both a
                        // prepay number and a prepay year, or if the estimate number is non-zero
                        // alongside any prepay number or year. Example: estimate 0, prepay number
                        // 3, prepay year 0 is removed; estimate 2 with both prepay fields 0 is
                        // kept. The single bar is a non-short-circuit OR, which gives the same
                        // result here.
                        int PayOffsetRemove = PayOffsetList.RemoveAll(x => x.DtsbYear == 0 || x.DtsbApplyNo == 0 || x.DtsbDecideNo == 0 ||
                                                        x.DtsbPayYear == 0 || x.DtsbPayNo == 0 || x.DtsbApplySeq == 0 || x.DtsbDecideSeq == 0 ||
                                                        (x.DtsbEstimateNo == 0 && (x.DtsbPrePayNo == 0 | x.DtsbPrePayYear == 0)) ||
                                                        (x.DtsbEstimateNo != 0 && (x.DtsbPrePayNo != 0 | x.DtsbPrePayYear != 0)));

                        // As with the details, grouping on all D-prefixed fields removes duplicate
                        // offset rows before any DTO is built.
                        var GroupByPayOffset = from g in PayOffsetList
                                               group g by new
                                               {
                                                   g.DtsbYear,
                                                   g.DtsbApplyNo,
                                                   g.DtsbDecideNo,
                                                   g.DtsbPayYear,
                                                   g.DtsbPayNo,
                                                   g.DtsbApplySeq,
                                                   g.DtsbDecideSeq,
                                                   g.DtsbEstimateNo,
                                                   g.DtsbPrePayNo,
                                                   g.DtsbPrePayYear,
                                                   g.DtsbPayeeNo,
                                                   g.DtsbPayeeName,
                                                   g.DtsbPlanCode,
                                                   g.DtsbOutlayYear,
                                                   g.DtsbOutlayCode,
                                                   g.DtsbBgtSourceCode,
                                                   g.DtsbAccKind,
                                                   g.DtsbBizCode,
                                                   g.DtsbEstimateMoney,
                                                   g.DtsbPreMoney,
                                                   g.DtsbApplyNoEst,
                                                   g.DtsbDecideNoEst,
                                                   g.DtsbApplySeqEst,
                                                   g.DtsbDecideSeqEst,
                                                   g.DtsbDecideNoPre,
                                                   g.DtsbApplyNoPre,
                                                   g.DtsbApplySeqPre,
                                                   g.DtsbDecideSeqPre
                                               } into tmpg
                                               select new
                                               {
                                                   tmpg.Key.DtsbYear,
                                                   tmpg.Key.DtsbApplyNo,
                                                   tmpg.Key.DtsbDecideNo,
                                                   tmpg.Key.DtsbPayYear,
                                                   tmpg.Key.DtsbPayNo,
                                                   tmpg.Key.DtsbApplySeq,
                                                   tmpg.Key.DtsbDecideSeq,
                                                   tmpg.Key.DtsbEstimateNo,
                                                   tmpg.Key.DtsbPrePayNo,
                                                   tmpg.Key.DtsbPrePayYear,
                                                   tmpg.Key.DtsbPayeeNo,
                                                   tmpg.Key.DtsbPayeeName,
                                                   tmpg.Key.DtsbPlanCode,
                                                   tmpg.Key.DtsbOutlayYear,
                                                   tmpg.Key.DtsbOutlayCode,
                                                   tmpg.Key.DtsbBgtSourceCode,
                                                   tmpg.Key.DtsbAccKind,
                                                   tmpg.Key.DtsbBizCode,
                                                   tmpg.Key.DtsbEstimateMoney,
                                                   tmpg.Key.DtsbPreMoney,
                                                   tmpg.Key.DtsbApplyNoEst,
                                                   tmpg.Key.DtsbDecideNoEst,
                                                   tmpg.Key.DtsbApplySeqEst,
                                                   tmpg.Key.DtsbDecideSeqEst,
                                                   tmpg.Key.DtsbDecideNoPre,
                                                   tmpg.Key.DtsbApplyNoPre,
                                                   tmpg.Key.DtsbApplySeqPre,
                                                   tmpg.Key.DtsbDecideSeqPre
                                               };


                        // The offset list is recreated, so offsets from an earlier save on this
                        // page object are not resent.
                        tmpLS_tsbPayOffsetDTO = new List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO>();
                        foreach (var tmp in GroupByPayOffset)
                        {
                            tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO tmptsbPayOffset = new tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO();
                            tmptsbPayOffset.tsbYear = tmp.DtsbYear;
                            tmptsbPayOffset.tsbApplyNo = tmp.DtsbApplyNo;
                            tmptsbPayOffset.tsbDecideNo = tmp.DtsbDecideNo;
                            tmptsbPayOffset.tsbPayYear = tmp.DtsbPayYear;
                            tmptsbPayOffset.tsbPayNo = tmp.DtsbPayNo;
                            tmptsbPayOffset.tsbApplySeq = tmp.DtsbApplySeq;
                            tmptsbPayOffset.tsbDecideSeq = tmp.DtsbDecideSeq;
                            tmptsbPayOffset.tsbEstimateNo = tmp.DtsbEstimateNo;
                            tmptsbPayOffset.tsbPrePayNo = tmp.DtsbPrePayNo;
                            tmptsbPayOffset.tsbPrePayYear = tmp.DtsbPrePayYear;
                            tmptsbPayOffset.tsbPayeeNo = tmp.DtsbPayeeNo;
                            tmptsbPayOffset.tsbPayeeName = tmp.DtsbPayeeName;
                            tmptsbPayOffset.tsbPlanCode = tmp.DtsbPlanCode;
                            tmptsbPayOffset.tsbOutlayYear = tmp.DtsbOutlayYear;
                            tmptsbPayOffset.tsbOutlayCode = tmp.DtsbOutlayCode;
                            tmptsbPayOffset.tsbBgtSourceCode = tmp.DtsbBgtSourceCode;
                            tmptsbPayOffset.tsbAccKind = tmp.DtsbAccKind;
                            tmptsbPayOffset.tsbBizCode = tmp.DtsbBizCode;
                            tmptsbPayOffset.tsbEstimateMoney = tmp.DtsbEstimateMoney;
                            tmptsbPayOffset.tsbPreMoney = tmp.DtsbPreMoney;
                            tmptsbPayOffset.tsbDecideNoPre = tmp.DtsbDecideNoPre;
                            tmptsbPayOffset.tsbApplyNoPre = tmp.DtsbApplyNoPre;
                            tmptsbPayOffset.tsbApplySeqPre = tmp.DtsbApplySeqPre;
                            tmptsbPayOffset.tsbDecideSeqPre = tmp.DtsbDecideSeqPre;
                            tmptsbPayOffset.tsbApplyNoEst = tmp.DtsbApplyNoEst;
                            tmptsbPayOffset.tsbDecideNoEst = tmp.DtsbDecideNoEst;
                            tmptsbPayOffset.tsbApplySeqEst = tmp.DtsbApplySeqEst;
                            tmptsbPayOffset.tsbDecideSeqEst = tmp.DtsbDecideSeqEst;
                            tmpLS_tsbPayOffsetDTO.Add(tmptsbPayOffset);

                        }


                        // Offsets are optional. The insert call is skipped when the filter left
                        // nothing to write.
                        if (tmpLS_tsbPayOffsetDTO.Count() > 0)
                        {
                            this._ItsbPayOffsetService.NewData(tmpLS_tsbPayOffsetDTO);
                        }

                        // With UseTriggerCopy "0", this block copies the new details and offsets
                        // into the AP tables through the fun08 calls. With any other value the
                        // block is skipped.
                        if (UseTriggerCopy.Equals("0"))
                        {
                            
                            // AutoMapper converts the detail DTOs into shareFunction01's DTO type,
                            // which the fun08 calls take. The converted list carries the mapping
                            // numbers assigned above.
                            var APV_tmpLS_tsbPayDtlDTO = Mapper.Map<List<shareFunction01.tsbPayDtlDTO>>(tmpLS_tsbPayDtlDTO);

                            foreach (var tmptsbPayDtlDTO in APV_tmpLS_tsbPayDtlDTO)
                            {
                                // For each detail, the delete call runs first, keyed by year,
                                // apply number and sequence, decide number and sequence, pay year
                                // and mapping number. The add call with the full record follows
                                // it. Keep this order when changing the copy.
                                shareFunction01.fun08.Delete_AP_APV(tmptsbPayDtlDTO.tsbYear, tmptsbPayDtlDTO.tsbApplyNo, tmptsbPayDtlDTO.tsbApplySeq, tmptsbPayDtlDTO.tsbDecideNo, tmptsbPayDtlDTO.tsbDecideSeq, tmptsbPayDtlDTO.tsbPayYear, tmptsbPayDtlDTO.tsbPayNoMapping);
                                shareFunction01.fun08.Add_AP_APV(tmptsbPayDtlDTO);
                            }

                            if (tmpLS_tsbPayOffsetDTO.Count() > 0)
                            {
                                // Offsets are mapped only when some were written, matching the
                                // guard on the insert above.
                                var APV_tsbPayOffsetDTO = Mapper.Map<List<shareFunction01.tsbPayOffsetDTO>>(tmpLS_tsbPayOffsetDTO);
                                foreach (var tmpAPV_tsbPayOffsetDTO in APV_tsbPayOffsetDTO)
                                {
                                    // Offsets follow the same delete-then-add order as details.
                                    // The delete takes tsbApplyNoPre as its third argument and the
                                    // prepay number and year as its last two, so the argument
                                    // order differs from the detail call.
                                    shareFunction01.fun08.Delete_AP1_APV1(tmpAPV_tsbPayOffsetDTO.tsbYear, tmpAPV_tsbPayOffsetDTO.tsbApplyNo, tmpAPV_tsbPayOffsetDTO.tsbApplyNoPre, tmpAPV_tsbPayOffsetDTO.tsbDecideNo, tmpAPV_tsbPayOffsetDTO.tsbPayYear, tmpAPV_tsbPayOffsetDTO.tsbPayNo, tmpAPV_tsbPayOffsetDTO.tsbApplySeq, tmpAPV_tsbPayOffsetDTO.tsbDecideSeq, tmpAPV_tsbPayOffsetDTO.tsbPrePayNo, tmpAPV_tsbPayOffsetDTO.tsbPrePayYear);
                                    shareFunction01.fun08.Add_AP1_APV1(tmpAPV_tsbPayOffsetDTO);
                                
                                
                                }
                            
                            }
                        
                        
                        }


                        #endregion

                        #region "UpdateDAT"

                        //檢查系統號是否重複
                        bool isMaxPayNo = new tsbPayT.Biz.tsbPayTBase01().ChekMaxPayNo(tmptsbPay.tsbYear, tmptsbPay.tsbApplyNo, tmptsbPay.tsbDecideNo, tmptsbPay.tsbPayYear, tmptsbPay.tsbPayNo);
                        // A false result from ChekMaxPayNo adds a blocking message. The whole
                        // insert, including the details and offsets written above, is then rolled
                        // back instead of completed.
                        if (!isMaxPayNo)
                        {
                            msg += "系統號重複，請重新操作";
                        }

                        //update 費用來源暨科目代號
                        foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO)
                        {
                            // The outlay code update comes in two variants, chosen by the same
                            // UseTriggerCopy setting as the AP copy. Both receive the detail's
                            // outlay code plus its year, apply and decide keys.
                            if (UseTriggerCopy.Equals("0"))
                            {
                                shareFunction01.fun07.Update_OutlayCode_NoTrigger(tmptsbPayDtl.tsbOutlayCode, tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq);
                            }
                            else
                            {
                                shareFunction01.fun07.Update_OutlayCode(tmptsbPayDtl.tsbOutlayCode, tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq);
                            }
                        }

                        #region "處理額外存檔邏輯"
                                //因處理額外存檔不能放到Trigger所以在此處理
                        foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO)
                        {
                            // A new PayBase01 instance is created for every detail, both for the
                            // check and for the update call that follows.
                            Pay.Biz.PayBase01 tmpChkFinalKind = new Pay.Biz.PayBase01();
                            bool haveOtherFinalKind=false;
                            // CheckhaveOthertsbFinalKind is called with the detail's year, apply
                            // and decide keys and pay number. Its boolean result is passed on to
                            // the adjust-money update, together with the final kind as text and
                            // the mapping number.
                            haveOtherFinalKind = tmpChkFinalKind.CheckhaveOthertsbFinalKind(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq, tmptsbPayDtl.tsbPayNo);
                            // The final kind is converted with ToString, so the detail must carry
                            // a final kind value when it reaches this call.
                            new Pay.Biz.PayBase01().UpdateActPayVisaAdjustMoney(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideSeq, tmptsbPayDtl.tsbPayNo, tmptsbPayDtl.tsbPayYear, DBConver.ToInt(tmptsbPayDtl.tsbPayNoMapping), tmptsbPayDtl.tsbFinalKind.ToString(), haveOtherFinalKind);
                            
                        }
                        #endregion


                     #endregion



                        #region 將超過預算之訊息轉成script

                        // With CheckOverBudget "1", the yearly check runs once per distinct budget
                        // key combination of the saved details. Any returned text other than empty
                        // or "OK" is kept in budgetYearErrorMsg.
                        if (CheckOverBudget == "1")
                        {
                            string js_msg = "";
                            // Details are grouped by year, plan, outlay code and outlay year,
                            // account kind, budget department, business code and budget source,
                            // and tsbMoney is summed per group. Two details with the same eight
                            // values therefore lead to one check call.
                            var queryData01 = from x in tmpLS_tsbPayDtlDTO
                                              group x by new
                                              {
                                                  x.tsbYear,
                                                  x.tsbPlanCode,
                                                  x.tsbOutlayCode,
                                                  x.tsbOutlayYear,
                                                  x.tsbAccKind,
                                                  x.tsbBgtDepCode,
                                                  x.tsbBizCode,
                                                  x.tsbBgtSourceCode
                                              } into g
                                              select new
                                              {
                                                  tsbYear = g.Key.tsbYear,
                                                  tsbPlanCode = g.Key.tsbPlanCode,
                                                  tsbOutlayCode = g.Key.tsbOutlayCode,
                                                  tsbOutlayYear = g.Key.tsbOutlayYear,
                                                  tsbAccKind = g.Key.tsbAccKind,
                                                  tsbBgtDepCode = g.Key.tsbBgtDepCode,
                                                  tsbBizCode = g.Key.tsbBizCode,
                                                  tsbBgtSourceCode = g.Key.tsbBgtSourceCode,
                                                  tsbMoney = g.Sum(s => s.tsbMoney)
                                              };
                            // The check month is normally the current month. It becomes 12 when
                            // the session year plus 1911 is below the current calendar year. For
                            // example, a session year of 110 gives 2021, so a save made in 2024
                            // checks month 12.
                            int checkMonth = DateTime.Now.Month;
                            if (DBConver.ToInt(Session["default_Year"]) + 1911 < DateTime.Now.Year) checkMonth = 12;
                            foreach (var tmpPayDtlDTO in queryData01)
                            {

                                // Several arguments are fixed as null, 0, false or true. The
                                // values that change from call to call are checkMonth and the
                                // group's budget fields, with the outlay year converted to a
                                // number.
                                js_msg = DB.LSBAct.DAT.CheckBudget.FrieActCheckOverVisaBudget(null, null, 0, checkMonth,
                                       tmpPayDtlDTO.tsbYear, null, tmpPayDtlDTO.tsbPlanCode, DBConver.ToInt(tmpPayDtlDTO.tsbOutlayYear), tmpPayDtlDTO.tsbOutlayCode,
                                       tmpPayDtlDTO.tsbBizCode, tmpPayDtlDTO.tsbBgtSourceCode, tmpPayDtlDTO.tsbAccKind,
                                       tmpPayDtlDTO.tsbBgtDepCode, null, 0, false, true);
                                // A null result is treated like an empty one. Each problem text
                                // ends with a line break, so messages from several groups stack as
                                // separate lines.
                                if (((js_msg ?? "") != "") && (js_msg != "OK"))
                                    budgetYearErrorMsg += js_msg + Environment.NewLine;
                            }
                        }
                        // The monthly check mirrors the yearly one, but it calls
                        // FrieActCheckOverPayBudget and collects its texts into
                        // budgetMonthErrorMsg.
                        if (CheckOverBudgetMonth == "1")
                        {
                            string js_msg = "";
                            // The grouping key matches the yearly check, so groups are formed on
                            // the full outlay code before it is shortened in the projection.
                            var queryData01 = from x in tmpLS_tsbPayDtlDTO
                                              group x by new
                                              {
                                                  x.tsbYear,
                                                  x.tsbPlanCode,
                                                  x.tsbOutlayCode,
                                                  x.tsbOutlayYear,
                                                  x.tsbAccKind,
                                                  x.tsbBgtDepCode,
                                                  x.tsbBizCode,
                                                  x.tsbBgtSourceCode
                                              } into g
                                              select new
                                              {
                                                  // In this projection the outlay code is cut to its
                                                  // first two characters after grouping, so the
                                                  // monthly check receives the code prefix.
                                                  // Substring(0, 2) requires each code to have at
                                                  // least two characters.
                                                  tsbYear = g.Key.tsbYear,
                                                  tsbPlanCode = g.Key.tsbPlanCode,
                                                  tsbOutlayCode = g.Key.tsbOutlayCode.Substring(0, 2),
                                                  tsbOutlayYear = g.Key.tsbOutlayYear,
                                                  tsbAccKind = g.Key.tsbAccKind,
                                                  tsbBgtDepCode = g.Key.tsbBgtDepCode,
                                                  tsbBizCode = g.Key.tsbBizCode,
                                                  tsbBgtSourceCode = g.Key.tsbBgtSourceCode,
                                                  tsbMoney = g.Sum(s => s.tsbMoney)
                                              };
                            // The month rule is the same as for the yearly check.
                            int checkMonth = DateTime.Now.Month;
                            if (DBConver.ToInt(Session["default_Year"]) + 1911 < DateTime.Now.Year) checkMonth = 12;
                            foreach (var tmpPayDtlDTO in queryData01)
                            {
                                js_msg = DB.LSBAct.DAT.CheckBudget.FrieActCheckOverPayBudget(null, null, 0, checkMonth,
                                    tmpPayDtlDTO.tsbYear, null, tmpPayDtlDTO.tsbPlanCode, DBConver.ToInt(tmpPayDtlDTO.tsbOutlayYear), tmpPayDtlDTO.tsbOutlayCode,
                                    tmpPayDtlDTO.tsbBizCode, tmpPayDtlDTO.tsbBgtSourceCode, tmpPayDtlDTO.tsbAccKind,
                                    tmpPayDtlDTO.tsbBgtDepCode, null, 0, false, true);
                                // Only texts other than empty or "OK" are kept, as in the yearly
                                // check.
                                if (((js_msg ?? "") != "") && (js_msg != "OK"))
                                    budgetMonthErrorMsg += js_msg + Environment.NewLine;
                            }
                        }
                        #endregion



                        //提撥請款資料寫入會計系統
                        if (SentVisaDataToAccSys.Equals("1"))
                        {
                            // When SentVisaDataToAccSys is "1", each detail is pushed to the
                            // accounting data through its own SqlConnection, SqlCommand and
                            // SqlTransaction. These are passed by reference, not through the page
                            // services.
                            SqlConnection conn = null;
                            SqlCommand cmd = null;
                            SqlTransaction tran1 = null;
                            bool trc = false;
                            // The inner try turns any exception into text in msg, which blocks
                            // completion of the outer scope. The outer finally disposes whatever
                            // CheckConnection created, on both paths.
                            try
                            {
                                try
                                {
                                    foreach (var tmpInfo in tmpLS_tsbPayDtlDTO)
                                    {
                                        // CheckConnection receives the three objects by reference,
                                        // so it can create or replace them. Its boolean return
                                        // decides, at the end of the loop body, whether tran1 is
                                        // committed for this detail.
                                        trc = MyDBTools.DBSQLTool.CheckConnection(ref cmd, ref tran1, ref conn);
                                        // This finds the grid row behind this detail by its seven
                                        // key fields plus the amount. CacmNo1 and BtsbDecideSeq,
                                        // used next, are read from that row.
                                        var PayModify02DTOItem = tmpLS_PayModify02DTO.Where(x => x.BtsbYear == tmpInfo.tsbYear &&
                                        x.BtsbApplyNo == tmpInfo.tsbApplyNo &&
                                        x.BtsbDecideNo == tmpInfo.tsbDecideNo &&
                                        x.BtsbPayYear == tmpInfo.tsbPayYear &&
                                        x.BtsbPayNo == tmpInfo.tsbPayNo &&
                                        x.BtsbApplySeq == tmpInfo.tsbApplySeq &&
                                        x.BtsbDecideSeq == tmpInfo.tsbDecideSeq &&
                                        x.BtsbMoney == tmpInfo.tsbMoney)
                                                                .FirstOrDefault();
                                        // Both sequence values default to 1.
                                        int Val_BtsbDecideSeq = 1;
                                        int Val_BtsbDecideSeq1 = 1;
                                        // Both values take BtsbDecideSeq when CacmNo1, converted
                                        // to a number, differs from it. Example: CacmNo1 2 with
                                        // decide sequence 3 gives 3 and 3; CacmNo1 3 with decide
                                        // sequence 3 keeps 1 and 1.
                                        if (DBConver.ToInt(PayModify02DTOItem.CacmNo1) != PayModify02DTOItem.BtsbDecideSeq)
                                        {
                                            Val_BtsbDecideSeq = PayModify02DTOItem.BtsbDecideSeq;
                                            Val_BtsbDecideSeq1 = PayModify02DTOItem.BtsbDecideSeq;
                                        }
                                        // Existing accounting data for the detail is deleted
                                        // first. The delete is keyed by year, apply number,
                                        // CacmNo1 (or the decide sequence when CacmNo1 is null),
                                        // decide sequence, the year again, and the mapping number
                                        // twice.
                                        DB.ActToOldAcc.BIZ.PayVisaToAccData.DeleteAccVisaData(tmpInfo.tsbYear, 
                                            tmpInfo.tsbApplyNo,
                                            PayModify02DTOItem.CacmNo1 ?? tmpInfo.tsbDecideSeq,
                                            tmpInfo.tsbDecideSeq,
                                            tmpInfo.tsbYear, 
                                            DBConver.ToInt(tmpInfo.tsbPayNoMapping),
                                            DBConver.ToInt(tmpInfo.tsbPayNoMapping), 0,
                                            ref cmd, ref conn, ref tran1);
                                        // New accounting data is written through ChkAccExchNo only
                                        // when the header set ActPayvisaAdd. Otherwise the delete
                                        // above is the sole accounting change for this detail.
                                        if (ActPayvisaAdd == true)
                                        {
                                            int ls_payNo = 0;
                                            // This call receives the two sequence values computed
                                            // above in separate positions, along with the fixed
                                            // values 1, 0, "0" and "1". It uses the same command,
                                            // connection and transaction as the delete.
                                            DB.ActToOldAcc.BIZ.PayVisaToAccData.ChkAccExchNo(tmpInfo.tsbYear,
                                                tmpInfo.tsbApplyNo, tmpInfo.tsbApplySeq,
                                                PayModify02DTOItem.CacmNo1 ?? tmpInfo.tsbDecideSeq, 
                                                Val_BtsbDecideSeq, tmpInfo.tsbDecideSeq, 1,tmpInfo.tsbPayYear, 
                                                DBConver.ToInt(tmpInfo.tsbPayNoMapping), Val_BtsbDecideSeq1,
                                                DBConver.ToInt(tmpInfo.tsbPayNoMapping), 0, "0","1",ref cmd, ref conn,ref tran1, ref ls_payNo);
                                        }
                                        // The commit happens once per detail, inside the loop, and
                                        // only when CheckConnection returned true for that detail.
                                        if (trc) 
                                        {
                                            tran1.Commit();
                                        }
                                    }
                                }
                                catch (Exception ee)
                                {
                                    // The error text is stored rather than rethrown. The user sees
                                    // it together with the other blocking messages, and the outer
                                    // scope is not completed.
                                    msg += ee.Message + Environment.NewLine;
                                }
                            }
                            finally
                            {
                                // Disposal in the finally releases the connection, command and
                                // transaction whether the loop finished or failed.
                                if (conn != null) conn.Dispose();
                                if (cmd != null) cmd.Dispose();
                                if (tran1 != null) tran1.Dispose();
                            }
                        }



                    }
                    //store and update
                    else if (base.FormStatus == Core.BaseForm.basePage.PageFormStatus.EditFunctionID)
                    {


                        #region "Update Pay"

                        // The header is edited only when a header row exists, and the same
                        // ActPayvisaAdd rule as in Append applies.
                        if (this.PayModify01DTO.Count > 0)
                        {
                            var tmptsbPay = GetData(this.PayModify01DTO[0]);

                            if (DBConver.ToInt(tmptsbPay.tsbProdVisaKind) + DBConver.ToInt(tmptsbPay.isEtcPayment) == 0)
                            {
                                ActPayvisaAdd = true;
                            }
                            tmpLS_tsbPayDTO = new List<tsbPayT.Domain.DTOs.tsbPayDTO>();
                            tmpLS_tsbPayDTO.Add(tmptsbPay);
                            // EditData receives the single header plus its keys in this order: pay
                            // year, apply number, year, decide number, pay number.
                            this._ItsbPayService.EditData(tmpLS_tsbPayDTO, tmptsbPay.tsbPayYear, tmptsbPay.tsbApplyNo, tmptsbPay.tsbYear, tmptsbPay.tsbDecideNo, tmptsbPay.tsbPayNo);
                        }
                        #endregion



                        #region "Update PayOffset"

                            //tsbPayOffset

                        if (UseTriggerCopy.Equals("0"))
                        {
                            // All stored offsets under the page keys are deleted first and then
                            // rewritten from the grid below. The key combines the B-prefixed year,
                            // apply and decide numbers with the C-prefixed pay year and pay
                            // number.
                            new tsbPayOffsetT.Biz.tsbPayOffsetTBase01().Del_tsbPayOffsetDtl_NoTrigger(this.Keys.BtsbYear, this.Keys.BtsbApplyNo, this.Keys.BtsbDecideNo, this.Keys.CtsbPayYear, this.Keys.CtsbPayNo);
                        }
                        else
                        {
                            new tsbPayOffsetT.Biz.tsbPayOffsetTBase01().Del_tsbPayOffsetDtl(this.Keys.BtsbYear, this.Keys.BtsbApplyNo, this.Keys.BtsbDecideNo, this.Keys.CtsbPayYear, this.Keys.CtsbPayNo);
                        }


                        // tmpLS_tsbPayOffsetDTO serves as a one-item list for each EditData call.
                        // tmpLS_tsbPayOffsetDTONew accumulates every offset written in this edit,
                        // both those with a mapping and those without, for the AP copy later.
                        tmpLS_tsbPayOffsetDTO = new List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO>();
                        List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO> tmpLS_tsbPayOffsetDTONew = new List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO>();


                        List<Pay.Domain.DTOs.PayModify02DTO> PayOffsetList = this.tmpLS_PayModify02DTO.ToList();
                        // This is the same validity filter as in Append. The remaining rows are
                        // split in two: rows whose BtsbPayNoMapping converts to more than zero are
                        // written here, before the details, and rows converting to zero are
                        // written after the details.
                        int PayOffsetRemove = PayOffsetList.RemoveAll(x => x.DtsbYear == 0 || x.DtsbApplyNo == 0 || x.DtsbDecideNo == 0 ||
                                                        x.DtsbPayYear == 0 || x.DtsbPayNo == 0 || x.DtsbApplySeq == 0 || x.DtsbDecideSeq == 0 ||
                                                        (x.DtsbEstimateNo == 0 && (x.DtsbPrePayNo == 0 | x.DtsbPrePayYear == 0)) ||
                                                        (x.DtsbEstimateNo != 0 && (x.DtsbPrePayNo != 0 | x.DtsbPrePayYear != 0)));

                        //已有支付對象mapping之沖銷資料
                        var GroupByPayOffset = from g in PayOffsetList
                                               where DBConver.ToInt(g.BtsbPayNoMapping) > 0
                                               group g by new
                                               {
                                                   g.DtsbYear,
                                                   g.DtsbApplyNo,
                                                   g.DtsbDecideNo,
                                                   g.DtsbPayYear,
                                                   g.DtsbPayNo,
                                                   g.DtsbApplySeq,
                                                   g.DtsbDecideSeq,
                                                   g.DtsbEstimateNo,
                                                   g.DtsbPrePayNo,
                                                   g.DtsbPrePayYear,
                                                   g.DtsbPayeeNo,
                                                   g.DtsbPayeeName,
                                                   g.DtsbPlanCode,
                                                   g.DtsbOutlayYear,
                                                   g.DtsbOutlayCode,
                                                   g.DtsbBgtSourceCode,
                                                   g.DtsbAccKind,
                                                   g.DtsbBizCode,
                                                   g.DtsbEstimateMoney,
                                                   g.DtsbPreMoney,
                                                   g.DtsbApplyNoEst,
                                                   g.DtsbDecideNoEst,
                                                   g.DtsbApplySeqEst,
                                                   g.DtsbDecideSeqEst,
                                                   g.DtsbDecideNoPre,
                                                   g.DtsbApplyNoPre,
                                                   g.DtsbApplySeqPre,
                                                   g.DtsbDecideSeqPre
                                               } into tmpg
                                               select new
                                               {
                                                   tmpg.Key.DtsbYear,
                                                   tmpg.Key.DtsbApplyNo,
                                                   tmpg.Key.DtsbDecideNo,
                                                   tmpg.Key.DtsbPayYear,
                                                   tmpg.Key.DtsbPayNo,
                                                   tmpg.Key.DtsbApplySeq,
                                                   tmpg.Key.DtsbDecideSeq,
                                                   tmpg.Key.DtsbEstimateNo,
                                                   tmpg.Key.DtsbPrePayNo,
                                                   tmpg.Key.DtsbPrePayYear,
                                                   tmpg.Key.DtsbPayeeNo,
                                                   tmpg.Key.DtsbPayeeName,
                                                   tmpg.Key.DtsbPlanCode,
                                                   tmpg.Key.DtsbOutlayYear,
                                                   tmpg.Key.DtsbOutlayCode,
                                                   tmpg.Key.DtsbBgtSourceCode,
                                                   tmpg.Key.DtsbAccKind,
                                                   tmpg.Key.DtsbBizCode,
                                                   tmpg.Key.DtsbEstimateMoney,
                                                   tmpg.Key.DtsbPreMoney,
                                                   tmpg.Key.DtsbApplyNoEst,
                                                   tmpg.Key.DtsbDecideNoEst,
                                                   tmpg.Key.DtsbApplySeqEst,
                                                   tmpg.Key.DtsbDecideSeqEst,
                                                   tmpg.Key.DtsbDecideNoPre,
                                                   tmpg.Key.DtsbApplyNoPre,
                                                   tmpg.Key.DtsbApplySeqPre,
                                                   tmpg.Key.DtsbDecideSeqPre
                                               };

                        // Each mapped offset is built from its distinct group and written on its
                        // own through EditData, keyed by its main, estimate and prepay fields.
                        foreach (var tmp in GroupByPayOffset)
                        {
                            tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO tmptsbPayOffset = new tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO();
                            tmptsbPayOffset.tsbYear = tmp.DtsbYear;
                            tmptsbPayOffset.tsbApplyNo = tmp.DtsbApplyNo;
                            tmptsbPayOffset.tsbDecideNo = tmp.DtsbDecideNo;
                            tmptsbPayOffset.tsbPayYear = tmp.DtsbPayYear;
                            tmptsbPayOffset.tsbPayNo = tmp.DtsbPayNo;
                            tmptsbPayOffset.tsbApplySeq = tmp.DtsbApplySeq;
                            tmptsbPayOffset.tsbDecideSeq = tmp.DtsbDecideSeq;
                            tmptsbPayOffset.tsbEstimateNo = tmp.DtsbEstimateNo;
                            tmptsbPayOffset.tsbPrePayNo = tmp.DtsbPrePayNo;
                            tmptsbPayOffset.tsbPrePayYear = tmp.DtsbPrePayYear;
                            tmptsbPayOffset.tsbPayeeNo = tmp.DtsbPayeeNo;
                            tmptsbPayOffset.tsbPayeeName = tmp.DtsbPayeeName;
                            tmptsbPayOffset.tsbPlanCode = tmp.DtsbPlanCode;
                            tmptsbPayOffset.tsbOutlayYear = tmp.DtsbOutlayYear;
                            tmptsbPayOffset.tsbOutlayCode = tmp.DtsbOutlayCode;
                            tmptsbPayOffset.tsbBgtSourceCode = tmp.DtsbBgtSourceCode;
                            tmptsbPayOffset.tsbAccKind = tmp.DtsbAccKind;
                            tmptsbPayOffset.tsbBizCode = tmp.DtsbBizCode;
                            tmptsbPayOffset.tsbEstimateMoney = tmp.DtsbEstimateMoney;
                            tmptsbPayOffset.tsbPreMoney = tmp.DtsbPreMoney;
                            tmptsbPayOffset.tsbDecideNoPre = tmp.DtsbDecideNoPre;
                            tmptsbPayOffset.tsbApplyNoPre = tmp.DtsbApplyNoPre;
                            tmptsbPayOffset.tsbApplySeqPre = tmp.DtsbApplySeqPre;
                            tmptsbPayOffset.tsbDecideSeqPre = tmp.DtsbDecideSeqPre;
                            tmptsbPayOffset.tsbApplyNoEst = tmp.DtsbApplyNoEst;
                            tmptsbPayOffset.tsbDecideNoEst = tmp.DtsbDecideNoEst;
                            tmptsbPayOffset.tsbApplySeqEst = tmp.DtsbApplySeqEst;
                            tmptsbPayOffset.tsbDecideSeqEst = tmp.DtsbDecideSeqEst;
                            // Clearing before Add keeps the list at one item, so EditData writes
                            // just this offset under the key values passed with it.
                            tmpLS_tsbPayOffsetDTO.Clear();
                            tmpLS_tsbPayOffsetDTO.Add(tmptsbPayOffset);
                            // The same DTO is also kept in tmpLS_tsbPayOffsetDTONew, which is
                            // later mapped for the AP copy.
                            tmpLS_tsbPayOffsetDTONew.Add(tmptsbPayOffset);
                            this._ItsbPayOffsetService.EditData(tmpLS_tsbPayOffsetDTO,
                                tmptsbPayOffset.tsbYear,
                                tmptsbPayOffset.tsbApplyNo,
                                tmptsbPayOffset.tsbDecideNo,
                                tmptsbPayOffset.tsbPayYear,
                                tmptsbPayOffset.tsbPayNo,
                                tmptsbPayOffset.tsbApplySeq,
                                tmptsbPayOffset.tsbDecideSeq,
                                tmptsbPayOffset.tsbEstimateNo,
                                tmptsbPayOffset.tsbApplyNoEst,
                                tmptsbPayOffset.tsbApplySeqEst,
                                tmptsbPayOffset.tsbDecideSeqEst,
                                tmptsbPayOffset.tsbPrePayNo,
                                tmptsbPayOffset.tsbPrePayYear,
                                tmptsbPayOffset.tsbApplyNoPre,
                                tmptsbPayOffset.tsbApplySeqPre,
                                tmptsbPayOffset.tsbDecideSeqPre
                            );
                        }



                        // With UseTriggerCopy "0", the AP1 copies of these mapped offsets are only
                        // deleted here. They are added again in the tsbPayDtlI section, together
                        // with the offsets written after the details.
                        if (UseTriggerCopy.Equals("0"))
                        {
                            if (tmpLS_tsbPayOffsetDTONew.Count() > 0)
                            {
                                // The mapping uses tmpLS_tsbPayOffsetDTONew, which at this point
                                // holds just the offsets with a mapping.
                                var APV_tsbPayOffsetDTO = Mapper.Map<List<shareFunction01.tsbPayOffsetDTO>>(tmpLS_tsbPayOffsetDTONew);
                                foreach (var tmpAPV_tsbPayOffsetDTO in APV_tsbPayOffsetDTO)
                                {
                                    shareFunction01.fun08.Delete_AP1_APV1(tmpAPV_tsbPayOffsetDTO.tsbYear, tmpAPV_tsbPayOffsetDTO.tsbApplyNo, tmpAPV_tsbPayOffsetDTO.tsbApplyNoPre, tmpAPV_tsbPayOffsetDTO.tsbDecideNo, tmpAPV_tsbPayOffsetDTO.tsbPayYear, tmpAPV_tsbPayOffsetDTO.tsbPayNo, tmpAPV_tsbPayOffsetDTO.tsbApplySeq, tmpAPV_tsbPayOffsetDTO.tsbDecideSeq, tmpAPV_tsbPayOffsetDTO.tsbPrePayNo, tmpAPV_tsbPayOffsetDTO.tsbPrePayYear);
                                }

                            }
                        }
                        #endregion






                        #region "Update PayDtl"

                        //tsbPayDtl  
                        tmpLS_tsbPayDtlDTO2 = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();
                        // This is like the Append grouping, but CacmNo1 is part of the key, so
                        // rows that differ only in CacmNo1 stay separate. The grid's
                        // BtsbPayNoMapping is respected below instead of being replaced.
                        var GroupByPayDtl = from g in this.tmpLS_PayModify02DTO
                                            
                                            group g by new
                                            {
                                                g.BtsbYear,
                                                g.BtsbApplyNo,
                                                g.BtsbDecideNo,
                                                g.BtsbPayYear,
                                                g.BtsbPayNo,
                                                g.BtsbApplySeq,
                                                g.BtsbDecideSeq,
                                                g.BtsbPayeeNo,
                                                g.BtsbPayeeName,
                                                g.BtsbOutlayYear,
                                                g.BtsbOutlayCode,
                                                g.BtsbBgtSourceCode,
                                                g.BtsbAccKind,
                                                g.BtsbBizCode,
                                                g.BtsbMoney,
                                                g.BtsbMemo,
                                                g.BtsbFinalKind,
                                                g.BtsbFinalDate,
                                                g.BFK_VisaNo,
                                                g.BFK_DetailNo,
                                                g.BtsbPlanCode,
                                                g.BtsbExchNo,
                                                g.BtsbExchMakeDate,
                                                g.BtsbExchPassDate,
                                                g.BtsbEstimateMoney,
                                                g.BtsbFee,
                                                g.BtsbPreMoney,
                                                g.BtsbCash,
                                                g.BtsbBgtDepCode,
                                                g.Btsbtemp,
                                                g.BtsbGroupNo,
                                                g.BtsbPayNoMapping,
                                                g.CacmNo1
                                            } into tmpg
                                            select new
                                            {
                                                tmpg.Key.BtsbYear,
                                                tmpg.Key.BtsbApplyNo,
                                                tmpg.Key.BtsbDecideNo,
                                                tmpg.Key.BtsbPayYear,
                                                tmpg.Key.BtsbPayNo,
                                                tmpg.Key.BtsbApplySeq,
                                                tmpg.Key.BtsbDecideSeq,
                                                tmpg.Key.BtsbPayeeNo,
                                                tmpg.Key.BtsbPayeeName,
                                                tmpg.Key.BtsbOutlayYear,
                                                tmpg.Key.BtsbOutlayCode,
                                                tmpg.Key.BtsbBgtSourceCode,
                                                tmpg.Key.BtsbAccKind,
                                                tmpg.Key.BtsbBizCode,
                                                tmpg.Key.BtsbMoney,
                                                tmpg.Key.BtsbMemo,
                                                tmpg.Key.BtsbFinalKind,
                                                tmpg.Key.BtsbFinalDate,
                                                tmpg.Key.BFK_VisaNo,
                                                tmpg.Key.BFK_DetailNo,
                                                tmpg.Key.BtsbPlanCode,
                                                tmpg.Key.BtsbExchNo,
                                                tmpg.Key.BtsbExchMakeDate,
                                                tmpg.Key.BtsbExchPassDate,
                                                tmpg.Key.BtsbEstimateMoney,
                                                tmpg.Key.BtsbFee,
                                                tmpg.Key.BtsbPreMoney,
                                                tmpg.Key.BtsbCash,
                                                tmpg.Key.BtsbBgtDepCode,
                                                tmpg.Key.Btsbtemp,
                                                tmpg.Key.BtsbGroupNo,
                                                tmpg.Key.BtsbPayNoMapping,
                                                tmpg.Key.CacmNo1
                                            };

                        // When the menu setting ReSaveByacmNo1Change is "1", details that already
                        // have a mapping number first have their stored payvisa data removed,
                        // processed in decide sequence order. The setting is compared after
                        // ToLower, so the text "1" is the value that triggers it.
                        string reSaveByacmNo1Change = MyClassLibrary.GetMenuMnuMode.GetMenuModeKeyVal("ReSaveByacmNo1Change");
                        if (reSaveByacmNo1Change.ToLower().Equals("1"))
                        {
                            foreach (var tmp in GroupByPayDtl.OrderBy(x => x.BtsbDecideSeq))
                            {
                                // Groups whose mapping converts to zero are skipped by this
                                // delete.
                                if (DBConver.ToInt(tmp.BtsbPayNoMapping) > 0)
                                {
                                    //刪除已寫入之提撥資料
                                    shareFunction01.fun07.Delete_acvPayvisa(tmp.BtsbYear, tmp.BtsbApplyNo, tmp.BtsbPayYear, DBConver.ToInt(tmp.BtsbPayNoMapping), tmp.BtsbApplySeq, tmp.BtsbDecideSeq,1,tmp.BtsbDecideSeq,1,1);
                                }
                            }
                        }

                        // Extra update statements are built here, one per detail, and run after
                        // the stored details have been deleted and edited back in.
                        string LastExecuteCommandStr = "";
                        // Details with a mapping come first, largest mapping first, so their
                        // numbers enter payMapping before details without one draw new numbers.
                        // Ties are ordered by decide sequence.
                        foreach (var tmp in GroupByPayDtl.OrderByDescending(x => x.BtsbPayNoMapping).ThenBy(x=>x.BtsbDecideSeq))
                        {
                            tmpLS_tsbPayDtlDTO = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();
                            tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO tmptsbPayDtl = new tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO();
                            tmptsbPayDtl.tsbYear = tmp.BtsbYear;
                            tmptsbPayDtl.tsbApplyNo = tmp.BtsbApplyNo;
                            tmptsbPayDtl.tsbDecideNo = tmp.BtsbDecideNo;
                            tmptsbPayDtl.tsbPayYear = tmp.BtsbPayYear;
                            tmptsbPayDtl.tsbPayNo = tmp.BtsbPayNo;
                            tmptsbPayDtl.tsbApplySeq = tmp.BtsbApplySeq;
                            tmptsbPayDtl.tsbDecideSeq = tmp.BtsbDecideSeq;
                            tmptsbPayDtl.tsbPayeeNo = tmp.BtsbPayeeNo;
                            tmptsbPayDtl.tsbPayeeName = tmp.BtsbPayeeName;
                            tmptsbPayDtl.tsbOutlayYear = tmp.BtsbOutlayYear;
                            tmptsbPayDtl.tsbOutlayCode = tmp.BtsbOutlayCode;
                            tmptsbPayDtl.tsbBgtSourceCode = tmp.BtsbBgtSourceCode;
                            tmptsbPayDtl.tsbAccKind = tmp.BtsbAccKind;
                            tmptsbPayDtl.tsbBizCode = tmp.BtsbBizCode;
                            tmptsbPayDtl.tsbMoney = tmp.BtsbMoney;
                            tmptsbPayDtl.tsbMemo = tmp.BtsbMemo;
                            tmptsbPayDtl.tsbFinalKind = tmp.BtsbFinalKind;
                            tmptsbPayDtl.tsbFinalDate = tmp.BtsbFinalDate;
                            tmptsbPayDtl.FK_VisaNo = tmp.BFK_VisaNo;
                            tmptsbPayDtl.FK_DetailNo = tmp.BFK_DetailNo;
                            tmptsbPayDtl.tsbPlanCode = tmp.BtsbPlanCode;
                            tmptsbPayDtl.tsbExchNo = tmp.BtsbExchNo;
                            tmptsbPayDtl.tsbExchMakeDate = tmp.BtsbExchMakeDate;
                            tmptsbPayDtl.tsbExchPassDate = tmp.BtsbExchPassDate;
                            tmptsbPayDtl.tsbEstimateMoney = tmp.BtsbEstimateMoney;
                            tmptsbPayDtl.tsbFee = tmp.BtsbFee;
                            tmptsbPayDtl.tsbPreMoney = tmp.BtsbPreMoney;
                            tmptsbPayDtl.tsbCash = tmp.BtsbCash;
                            tmptsbPayDtl.tsbBgtDepCode = tmp.BtsbBgtDepCode;
                            tmptsbPayDtl.tsbtemp = tmp.Btsbtemp;
                            tmptsbPayDtl.tsbGroupNo = tmp.BtsbGroupNo;
                            //處理mapping欄位

                            if (DBConver.ToInt(tmp.BtsbPayNoMapping) == 0)
                            {
                                // A detail without a mapping is numbered as in Append: it reuses
                                // its payee's stored number, or takes the default and advances it.
                                tmptsbPayDtl.tsbPayNoMapping = defaultPayNoMapping;
                                if (payMapping.ContainsKey(tmptsbPayDtl.tsbPayeeNo))
                                {
                                    tmptsbPayDtl.tsbPayNoMapping = DBConver.ToInt(payMapping[tmptsbPayDtl.tsbPayeeNo]);
                                }
                                else
                                {
                                    payMapping.Add(tmptsbPayDtl.tsbPayeeNo,  Convert.ToInt32(tmptsbPayDtl.tsbPayNoMapping).ToString());
                                }
                                if (tmptsbPayDtl.tsbPayNoMapping == defaultPayNoMapping )
                                {
                                    //新增完 +1
                                    defaultPayNoMapping = defaultPayNoMapping + 1;
                                }
                            }
                            else
                            {
                                //若已存在Mapping清單時，僅需取相同支付對象編號的MAPPING，直接代入即可
                                if (payMapping.ContainsKey(tmptsbPayDtl.tsbPayeeNo))
                                {
                                    // Trace with default 5 and rows A/3, B/3, C/0, A/0 in that
                                    // order: A keeps 3 and is recorded; B keeps 3 but is not
                                    // recorded, since 3 is already a stored value; C takes 5 and
                                    // the default becomes 6; the last A reuses 3 and the default
                                    // stays 6.
                                    tmptsbPayDtl.tsbPayNoMapping = DBConver.ToInt(payMapping[tmptsbPayDtl.tsbPayeeNo]);
                                }
                                else
                                {
                                    // A payee not yet seen keeps the mapping number it already has
                                    // in the grid.
                                    tmptsbPayDtl.tsbPayNoMapping = tmp.BtsbPayNoMapping;
                                    // The ContainsValue test stops a second payee from being
                                    // registered under a number another payee already holds. As a
                                    // result, later mapping-zero rows of that second payee draw a
                                    // new number instead of reusing it.
                                    if (!payMapping.ContainsValue(Convert.ToInt32(tmptsbPayDtl.tsbPayNoMapping).ToString()))
                                    {
                                        payMapping.Add(tmptsbPayDtl.tsbPayeeNo, Convert.ToInt32(tmptsbPayDtl.tsbPayNoMapping).ToString());
                                    }
                                }
                            }

                            #region "CheckExchNo"
                            //檢查是否已開立傳票，NoChkExchNoFlag=1 表示不檢查
                            string tmpNoChkExchNoFlag = MyClassLibrary.GetMenuMnuMode.GetMenuModeKeyVal("NoChkExchNoFlag");
                            // A NoChkExchNoFlag of "1" skips the voucher check. Otherwise, a
                            // voucher number found for the detail's keys, mapping number and
                            // CacmNo1 adds a blocking message naming the voucher, and the edit is
                            // rolled back.
                            if (tmpNoChkExchNoFlag.ToLower().Equals("1") == false)
                            {
                                voucherNo = shareFunction01.fun07.ckeckacvExchNo(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo,
                                                    tmptsbPayDtl.tsbPayYear, DBConver.ToInt(tmptsbPayDtl.tsbPayNoMapping),
                                                    tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideSeq,tmp.CacmNo1);

                                // The message grows by one line for each detail that has a
                                // voucher, so several vouchers are all listed.
                                if (!voucherNo.Equals(""))
                                    msg = msg + "已開立傳票，禁止儲存報支資料，傳票號碼為" + voucherNo + Environment.NewLine;
                            }
                            #endregion




                            // The detail goes into tmpLS_tsbPayDtlDTO, which is reset to one item
                            // at the top of this loop, and into tmpLS_tsbPayDtlDTO2, which ends up
                            // holding every detail of the edit.
                            tmpLS_tsbPayDtlDTO.Add(tmptsbPayDtl);
                            tmpLS_tsbPayDtlDTO2.Add(tmptsbPayDtl);



                            // pk holds the seven key columns of tsbPayDtl. getExtra_UpdateData
                            // uses them together with the one-row table built next.
                            Dictionary<string, object> pk = new Dictionary<string, object>();
                            pk.Add("tsbYear", tmptsbPayDtl.tsbYear);
                            pk.Add("tsbApplyNo", tmptsbPayDtl.tsbApplyNo);
                            pk.Add("tsbApplySeq", tmptsbPayDtl.tsbApplySeq);
                            pk.Add("tsbDecideNo", tmptsbPayDtl.tsbDecideNo);
                            pk.Add("tsbDecideSeq", tmptsbPayDtl.tsbDecideSeq);
                            pk.Add("tsbPayYear", tmptsbPayDtl.tsbPayYear);
                            pk.Add("tsbPayNo", tmptsbPayDtl.tsbPayNo);

                               // SaveDt is built from tmpLS_tsbPayDtlDTO, which at this point
                               // holds only the current detail, so each statement covers one
                               // detail.
                               DataTable SaveDt = shareFunction01.DataToEntity.LinqQueryToDataTable<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>(this.tmpLS_tsbPayDtlDTO);
                               // The returned statement text is appended without a separator, so
                               // each statement produced by getExtra_UpdateData has to stand on
                               // its own when concatenated.
                               LastExecuteCommandStr += shareFunction01.fun06.getExtra_UpdateData("tsbPayDtl", pk, SaveDt);   
                        }

                        if (UseTriggerCopy.Equals("0"))
                        {
                            // All stored details under the page keys are deleted before the loop
                            // below writes them back one by one. The variant follows
                            // UseTriggerCopy as elsewhere.
                            new tsbPayDtlT.Biz.tsbPayDtlTBase01().Del_tsbPayDtl_NoTrigger(this.Keys.BtsbYear,
                           this.Keys.BtsbApplyNo,
                           this.Keys.BtsbDecideNo,
                           this.Keys.CtsbPayYear,
                           this.Keys.CtsbPayNo);
                        }
                        else
                        {
                            new tsbPayDtlT.Biz.tsbPayDtlTBase01().Del_tsbPayDtl(this.Keys.BtsbYear,
                            this.Keys.BtsbApplyNo,
                            this.Keys.BtsbDecideNo,
                            this.Keys.CtsbPayYear,
                            this.Keys.CtsbPayNo);
                        }

                        string Exist_Sql = "  select *  from actPay where acmyear=105 and acmno=@acmno";
                        DataTable Exist_Dt = MyLibrary.DataBaseExt.SelectQueryData(Exist_Sql, new SqlParameter[] { new SqlParameter("@acmno", this.Keys.BtsbApplyNo) });
                        Exist_Sql = " select *  from actpayvisa where acmyear=105 and acmno=@acmno";
                        Exist_Dt = MyLibrary.DataBaseExt.SelectQueryData(Exist_Sql, new SqlParameter[] { new SqlParameter("@acmno", this.Keys.BtsbApplyNo) });

                        // Each detail from tmpLS_tsbPayDtlDTO2 is written through EditData with a
                        // one-item list, using the same clear-and-add pattern as the offsets.
                        foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO2)
                        {
                            tmpLS_tsbPayDtlDTO.Clear();
                            tmpLS_tsbPayDtlDTO.Add(tmptsbPayDtl);
                            // The key arguments here are passed as year, decide number, apply
                            // number, pay number, apply sequence, pay year, decide sequence. This
                            // order differs from the header's EditData call.
                            this._ItsbPayDtlService.EditData(tmpLS_tsbPayDtlDTO,
                                    tmptsbPayDtl.tsbYear,
                                    tmptsbPayDtl.tsbDecideNo,
                                    tmptsbPayDtl.tsbApplyNo,
                                    tmptsbPayDtl.tsbPayNo,
                                    tmptsbPayDtl.tsbApplySeq,
                                    tmptsbPayDtl.tsbPayYear,
                                    tmptsbPayDtl.tsbDecideSeq
                                );
                            Exist_Sql = "  select *  from actPay where acmyear=105 and acmno=@acmno";
                            Exist_Dt = MyLibrary.DataBaseExt.SelectQueryData(Exist_Sql, new SqlParameter[] { new SqlParameter("@acmno", this.Keys.BtsbApplyNo) });
                            Exist_Sql = " select *  from actpayvisa where acmyear=105 and acmno=@acmno";
                            Exist_Dt = MyLibrary.DataBaseExt.SelectQueryData(Exist_Sql, new SqlParameter[] { new SqlParameter("@acmno", this.Keys.BtsbApplyNo) });

                        }
                        // From here on both names refer to the same full list. The extra save
                        // logic, budget checks and final-kind check that follow therefore see all
                        // details, not just the last one written.
                        tmpLS_tsbPayDtlDTO = tmpLS_tsbPayDtlDTO2;

                        //因啟動trigger再修改時會造成已寫入系統號無法寫入的問題，所以最後直接更新DataTable
                        if (LastExecuteCommandStr.Length > 0)
                        {
                            // The collected statements run through SelectQueryData after all
                            // detail edits, as the last step of the detail section.
                            MyLibrary.DataBaseExt.SelectQueryData(LastExecuteCommandStr);
                        }

                        #endregion



                        #region "Update PayOffset New"

                        //尚未有支付對象mapping之沖銷資料
                        var GroupByPayOffsetNew = from g in PayOffsetList
                                               where DBConver.ToInt(g.BtsbPayNoMapping) == 0
                                               group g by new
                                               {
                                                   g.DtsbYear,
                                                   g.DtsbApplyNo,
                                                   g.DtsbDecideNo,
                                                   g.DtsbPayYear,
                                                   g.DtsbPayNo,
                                                   g.DtsbApplySeq,
                                                   g.DtsbDecideSeq,
                                                   g.DtsbEstimateNo,
                                                   g.DtsbPrePayNo,
                                                   g.DtsbPrePayYear,
                                                   g.DtsbPayeeNo,
                                                   g.DtsbPayeeName,
                                                   g.DtsbPlanCode,
                                                   g.DtsbOutlayYear,
                                                   g.DtsbOutlayCode,
                                                   g.DtsbBgtSourceCode,
                                                   g.DtsbAccKind,
                                                   g.DtsbBizCode,
                                                   g.DtsbEstimateMoney,
                                                   g.DtsbPreMoney,
                                                   g.DtsbApplyNoEst,
                                                   g.DtsbDecideNoEst,
                                                   g.DtsbApplySeqEst,
                                                   g.DtsbDecideSeqEst,
                                                   g.DtsbDecideNoPre,
                                                   g.DtsbApplyNoPre,
                                                   g.DtsbApplySeqPre,
                                                   g.DtsbDecideSeqPre
                                               } into tmpg
                                               select new
                                               {
                                                   tmpg.Key.DtsbYear,
                                                   tmpg.Key.DtsbApplyNo,
                                                   tmpg.Key.DtsbDecideNo,
                                                   tmpg.Key.DtsbPayYear,
                                                   tmpg.Key.DtsbPayNo,
                                                   tmpg.Key.DtsbApplySeq,
                                                   tmpg.Key.DtsbDecideSeq,
                                                   tmpg.Key.DtsbEstimateNo,
                                                   tmpg.Key.DtsbPrePayNo,
                                                   tmpg.Key.DtsbPrePayYear,
                                                   tmpg.Key.DtsbPayeeNo,
                                                   tmpg.Key.DtsbPayeeName,
                                                   tmpg.Key.DtsbPlanCode,
                                                   tmpg.Key.DtsbOutlayYear,
                                                   tmpg.Key.DtsbOutlayCode,
                                                   tmpg.Key.DtsbBgtSourceCode,
                                                   tmpg.Key.DtsbAccKind,
                                                   tmpg.Key.DtsbBizCode,
                                                   tmpg.Key.DtsbEstimateMoney,
                                                   tmpg.Key.DtsbPreMoney,
                                                   tmpg.Key.DtsbApplyNoEst,
                                                   tmpg.Key.DtsbDecideNoEst,
                                                   tmpg.Key.DtsbApplySeqEst,
                                                   tmpg.Key.DtsbDecideSeqEst,
                                                   tmpg.Key.DtsbDecideNoPre,
                                                   tmpg.Key.DtsbApplyNoPre,
                                                   tmpg.Key.DtsbApplySeqPre,
                                                   tmpg.Key.DtsbDecideSeqPre
                                               };

                        // Offsets without a mapping are written here, after the details have
                        // received their numbers. Each is also added to tmpLS_tsbPayOffsetDTONew,
                        // so that list now holds both groups.
                        foreach (var tmp in GroupByPayOffsetNew)
                        {
                            tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO tmptsbPayOffset = new tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO();
                            tmptsbPayOffset.tsbYear = tmp.DtsbYear;
                            tmptsbPayOffset.tsbApplyNo = tmp.DtsbApplyNo;
                            tmptsbPayOffset.tsbDecideNo = tmp.DtsbDecideNo;
                            tmptsbPayOffset.tsbPayYear = tmp.DtsbPayYear;
                            tmptsbPayOffset.tsbPayNo = tmp.DtsbPayNo;
                            tmptsbPayOffset.tsbApplySeq = tmp.DtsbApplySeq;
                            tmptsbPayOffset.tsbDecideSeq = tmp.DtsbDecideSeq;
                            tmptsbPayOffset.tsbEstimateNo = tmp.DtsbEstimateNo;
                            tmptsbPayOffset.tsbPrePayNo = tmp.DtsbPrePayNo;
                            tmptsbPayOffset.tsbPrePayYear = tmp.DtsbPrePayYear;
                            tmptsbPayOffset.tsbPayeeNo = tmp.DtsbPayeeNo;
                            tmptsbPayOffset.tsbPayeeName = tmp.DtsbPayeeName;
                            tmptsbPayOffset.tsbPlanCode = tmp.DtsbPlanCode;
                            tmptsbPayOffset.tsbOutlayYear = tmp.DtsbOutlayYear;
                            tmptsbPayOffset.tsbOutlayCode = tmp.DtsbOutlayCode;
                            tmptsbPayOffset.tsbBgtSourceCode = tmp.DtsbBgtSourceCode;
                            tmptsbPayOffset.tsbAccKind = tmp.DtsbAccKind;
                            tmptsbPayOffset.tsbBizCode = tmp.DtsbBizCode;
                            tmptsbPayOffset.tsbEstimateMoney = tmp.DtsbEstimateMoney;
                            tmptsbPayOffset.tsbPreMoney = tmp.DtsbPreMoney;
                            tmptsbPayOffset.tsbDecideNoPre = tmp.DtsbDecideNoPre;
                            tmptsbPayOffset.tsbApplyNoPre = tmp.DtsbApplyNoPre;
                            tmptsbPayOffset.tsbApplySeqPre = tmp.DtsbApplySeqPre;
                            tmptsbPayOffset.tsbDecideSeqPre = tmp.DtsbDecideSeqPre;
                            tmptsbPayOffset.tsbApplyNoEst = tmp.DtsbApplyNoEst;
                            tmptsbPayOffset.tsbDecideNoEst = tmp.DtsbDecideNoEst;
                            tmptsbPayOffset.tsbApplySeqEst = tmp.DtsbApplySeqEst;
                            tmptsbPayOffset.tsbDecideSeqEst = tmp.DtsbDecideSeqEst;
                            // This uses the same one-item pattern as the mapped offsets above.
                            tmpLS_tsbPayOffsetDTO.Clear();
                            tmpLS_tsbPayOffsetDTO.Add(tmptsbPayOffset);
                            tmpLS_tsbPayOffsetDTONew.Add(tmptsbPayOffset);
                            this._ItsbPayOffsetService.EditData(tmpLS_tsbPayOffsetDTO,
                                tmptsbPayOffset.tsbYear,
                                tmptsbPayOffset.tsbApplyNo,
                                tmptsbPayOffset.tsbDecideNo,
                                tmptsbPayOffset.tsbPayYear,
                                tmptsbPayOffset.tsbPayNo,
                                tmptsbPayOffset.tsbApplySeq,
                                tmptsbPayOffset.tsbDecideSeq,
                                tmptsbPayOffset.tsbEstimateNo,
                                tmptsbPayOffset.tsbApplyNoEst,
                                tmptsbPayOffset.tsbApplySeqEst,
                                tmptsbPayOffset.tsbDecideSeqEst,
                                tmptsbPayOffset.tsbPrePayNo,
                                tmptsbPayOffset.tsbPrePayYear,
                                tmptsbPayOffset.tsbApplyNoPre,
                                tmptsbPayOffset.tsbApplySeqPre,
                                tmptsbPayOffset.tsbDecideSeqPre
                            );
                        }

                        #endregion


                        #region "Update tsbPayDtlI"
                        // With UseTriggerCopy "0", the AP copies are rebuilt for all edited
                        // details and for every offset in tmpLS_tsbPayOffsetDTONew. The mapped
                        // offsets already had their AP1 rows deleted earlier and are deleted again
                        // here before being added.
                        if (UseTriggerCopy == "0")
                        {
                            // This maps tmpLS_tsbPayDtlDTO2, which carries the mapping numbers
                            // assigned in this edit, and uses the same delete-then-add pair as
                            // Append.
                            var APV_tmpLS_tsbPayDtlDTO = Mapper.Map<List<shareFunction01.tsbPayDtlDTO>>(tmpLS_tsbPayDtlDTO2);
                            foreach (var tmptsbPayDtlDTO in APV_tmpLS_tsbPayDtlDTO)
                            {
                                shareFunction01.fun08.Delete_AP_APV(tmptsbPayDtlDTO.tsbYear, tmptsbPayDtlDTO.tsbApplyNo, tmptsbPayDtlDTO.tsbApplySeq, tmptsbPayDtlDTO.tsbDecideNo, tmptsbPayDtlDTO.tsbDecideSeq, tmptsbPayDtlDTO.tsbPayYear, tmptsbPayDtlDTO.tsbPayNoMapping);
                                shareFunction01.fun08.Add_AP_APV(tmptsbPayDtlDTO);

                            }
                            // Offsets are copied only when some were written, whether mapped or
                            // not.
                            if (tmpLS_tsbPayOffsetDTONew.Count() > 0)
                            {
                                var APV_tsbPayOffsetDTO = Mapper.Map<List<shareFunction01.tsbPayOffsetDTO>>(tmpLS_tsbPayOffsetDTONew);
                                foreach (var tmpAPV_tsbPayOffsetDTO in APV_tsbPayOffsetDTO)
                                {
                                    shareFunction01.fun08.Delete_AP1_APV1(tmpAPV_tsbPayOffsetDTO.tsbYear, tmpAPV_tsbPayOffsetDTO.tsbApplyNo, tmpAPV_tsbPayOffsetDTO.tsbApplyNoPre, tmpAPV_tsbPayOffsetDTO.tsbDecideNo, tmpAPV_tsbPayOffsetDTO.tsbPayYear, tmpAPV_tsbPayOffsetDTO.tsbPayNo, tmpAPV_tsbPayOffsetDTO.tsbApplySeq, tmpAPV_tsbPayOffsetDTO.tsbDecideSeq, tmpAPV_tsbPayOffsetDTO.tsbPrePayNo, tmpAPV_tsbPayOffsetDTO.tsbPrePayYear);
                                    shareFunction01.fun08.Add_AP1_APV1(tmpAPV_tsbPayOffsetDTO);
                                }
                            }
                        }
                        #endregion


                        #region "Update DAT"

                        //update 費用來源暨科目代號
                        foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO2)
                        {

                            // This is the same outlay code update as in Append, run for every
                            // edited detail.
                            if (UseTriggerCopy.Equals("0"))
                            {
                                shareFunction01.fun07.Update_OutlayCode_NoTrigger(tmptsbPayDtl.tsbOutlayCode, tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq);
                            }
                            else
                            {
                                shareFunction01.fun07.Update_OutlayCode(tmptsbPayDtl.tsbOutlayCode, tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq);
                            }
                        }





                        #region "處理額外存檔邏輯"
                        //因處理額外存檔不能放到Trigger所以在此處理
                        foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO)
                        {
                            // The extra save logic mirrors Append. It iterates tmpLS_tsbPayDtlDTO,
                            // which after the reassignment above is the full detail list.
                            Pay.Biz.PayBase01 tmpChkFinalKind = new Pay.Biz.PayBase01();
                            bool haveOtherFinalKind = false;
                            haveOtherFinalKind = tmpChkFinalKind.CheckhaveOthertsbFinalKind(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbDecideSeq, tmptsbPayDtl.tsbPayNo);
                            // As in Append, the final kind is turned into text, and the mapping
                            // number is converted with DBConver.ToInt before the call.
                            new Pay.Biz.PayBase01().UpdateActPayVisaAdjustMoney(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideSeq, tmptsbPayDtl.tsbPayNo, tmptsbPayDtl.tsbPayYear, DBConver.ToInt(tmptsbPayDtl.tsbPayNoMapping), tmptsbPayDtl.tsbFinalKind.ToString(), haveOtherFinalKind);

                        }
                        #endregion


                        #endregion




                        #region 將超過預算之訊息轉成script

                        // The budget checks repeat the Append logic on the edited details: one
                        // call per distinct budget key combination, with problem texts collected.
                        if (CheckOverBudget == "1")
                        {
                            string js_msg = "";
                            // The grouping fields and the per-group money sum match the Append
                            // version.
                            var queryData01 = from x in tmpLS_tsbPayDtlDTO
                                              group x by new
                                              {
                                                  x.tsbYear,
                                                  x.tsbPlanCode,
                                                  x.tsbOutlayCode,
                                                  x.tsbOutlayYear,
                                                  x.tsbAccKind,
                                                  x.tsbBgtDepCode,
                                                  x.tsbBizCode,
                                                  x.tsbBgtSourceCode
                                              } into g
                                              select new
                                              {
                                                  tsbYear = g.Key.tsbYear,
                                                  tsbPlanCode = g.Key.tsbPlanCode,
                                                  tsbOutlayCode = g.Key.tsbOutlayCode,
                                                  tsbOutlayYear = g.Key.tsbOutlayYear,
                                                  tsbAccKind = g.Key.tsbAccKind,
                                                  tsbBgtDepCode = g.Key.tsbBgtDepCode,
                                                  tsbBizCode = g.Key.tsbBizCode,
                                                  tsbBgtSourceCode = g.Key.tsbBgtSourceCode,
                                                  tsbMoney = g.Sum(s => s.tsbMoney)
                                              };
                            int checkMonth = DateTime.Now.Month;
                            // This is the same month rule as in Append, based on the session year
                            // plus 1911 compared with the current year.
                            if (DBConver.ToInt(Session["default_Year"]) + 1911 < DateTime.Now.Year) checkMonth = 12;
                            foreach (var tmpPayDtlDTO in queryData01)
                            {

                                js_msg = DB.LSBAct.DAT.CheckBudget.FrieActCheckOverVisaBudget(null, null, 0, checkMonth,
                       tmpPayDtlDTO.tsbYear, null, tmpPayDtlDTO.tsbPlanCode, DBConver.ToInt(tmpPayDtlDTO.tsbOutlayYear), tmpPayDtlDTO.tsbOutlayCode,
                       tmpPayDtlDTO.tsbBizCode, tmpPayDtlDTO.tsbBgtSourceCode, tmpPayDtlDTO.tsbAccKind,
                        tmpPayDtlDTO.tsbBgtDepCode, null, 0, false, true);
                                if (((js_msg ?? "") != "") && (js_msg != "OK"))
                                    budgetYearErrorMsg += js_msg + Environment.NewLine;
                            }
                        }
                        // The monthly check for the edit path collects into budgetMonthErrorMsg,
                        // just as the Append branch does.
                        if (CheckOverBudgetMonth == "1")
                        {
                            string js_msg = "";
                            var queryData01 = from x in tmpLS_tsbPayDtlDTO
                                              group x by new
                                              {
                                                  x.tsbYear,
                                                  x.tsbPlanCode,
                                                  x.tsbOutlayCode,
                                                  x.tsbOutlayYear,
                                                  x.tsbAccKind,
                                                  x.tsbBgtDepCode,
                                                  x.tsbBizCode,
                                                  x.tsbBgtSourceCode
                                              } into g
                                              select new
                                              {
                                                  // Here too the monthly check receives the outlay
                                                  // code cut to its first two characters after
                                                  // grouping.
                                                  tsbYear = g.Key.tsbYear,
                                                  tsbPlanCode = g.Key.tsbPlanCode,
                                                  tsbOutlayCode = g.Key.tsbOutlayCode.Substring(0, 2),
                                                  tsbOutlayYear = g.Key.tsbOutlayYear,
                                                  tsbAccKind = g.Key.tsbAccKind,
                                                  tsbBgtDepCode = g.Key.tsbBgtDepCode,
                                                  tsbBizCode = g.Key.tsbBizCode,
                                                  tsbBgtSourceCode = g.Key.tsbBgtSourceCode,
                                                  tsbMoney = g.Sum(s => s.tsbMoney)
                                              };
                            int checkMonth = DateTime.Now.Month;
                            if (DBConver.ToInt(Session["default_Year"]) + 1911 < DateTime.Now.Year) checkMonth = 12;
                            foreach (var tmpPayDtlDTO in queryData01)
                            {
                                js_msg = DB.LSBAct.DAT.CheckBudget.FrieActCheckOverPayBudget(null, null, 0, checkMonth,
                                    tmpPayDtlDTO.tsbYear, null, tmpPayDtlDTO.tsbPlanCode, DBConver.ToInt(tmpPayDtlDTO.tsbOutlayYear), tmpPayDtlDTO.tsbOutlayCode,
                                    tmpPayDtlDTO.tsbBizCode, tmpPayDtlDTO.tsbBgtSourceCode, tmpPayDtlDTO.tsbAccKind,
                                     tmpPayDtlDTO.tsbBgtDepCode, null, 0, false, true);
                                // Empty, null and "OK" results are ignored, as in the yearly
                                // check.
                                if (((js_msg ?? "") != "") && (js_msg != "OK"))
                                    budgetMonthErrorMsg += js_msg + Environment.NewLine;
                            }
                        }
                        #endregion


                        //提撥請款資料寫入會計系統
                        if (SentVisaDataToAccSys.Equals("1"))
                        {
                            // The accounting transfer repeats the Append flow over
                            // tmpLS_tsbPayDtlDTO2. For each detail it deletes the accounting data,
                            // writes new data when ActPayvisaAdd is set, and commits when
                            // CheckConnection returned true.
                            SqlConnection conn = null;
                            SqlCommand cmd = null;
                            SqlTransaction tran1 = null;
                            bool trc = false;
                            try
                            {
                                try
                                {
                                    foreach (var tmpInfo in tmpLS_tsbPayDtlDTO2)
                                    {
                                        // As in Append, the three objects are passed by reference
                                        // and may be created or replaced for each detail.
                                        trc = MyDBTools.DBSQLTool.CheckConnection(ref cmd, ref tran1, ref conn);
                                        var PayModify02DTOItem = tmpLS_PayModify02DTO.Where(x => x.BtsbYear == tmpInfo.tsbYear &&
                                        x.BtsbApplyNo == tmpInfo.tsbApplyNo &&
                                        x.BtsbDecideNo == tmpInfo.tsbDecideNo &&
                                        x.BtsbPayYear == tmpInfo.tsbPayYear &&
                                        x.BtsbPayNo == tmpInfo.tsbPayNo &&
                                        x.BtsbApplySeq == tmpInfo.tsbApplySeq &&
                                        x.BtsbDecideSeq == tmpInfo.tsbDecideSeq &&
                                        x.BtsbMoney == tmpInfo.tsbMoney)
                                                                .FirstOrDefault();

                                        int Val_BtsbDecideSeq = 1;
                                        int Val_BtsbDecideSeq1 = 1;
                                        // The same sequence rule applies: 1 and 1, unless CacmNo1
                                        // differs from the decide sequence, in which case both
                                        // take the decide sequence.
                                        if (DBConver.ToInt(PayModify02DTOItem.CacmNo1) != PayModify02DTOItem.BtsbDecideSeq)
                                        {
                                            Val_BtsbDecideSeq = PayModify02DTOItem.BtsbDecideSeq;
                                            Val_BtsbDecideSeq1 = PayModify02DTOItem.BtsbDecideSeq;
                                        }
                                        // The delete arguments match the Append call, including
                                        // the fallback to the decide sequence when CacmNo1 is
                                        // null.
                                        DB.ActToOldAcc.BIZ.PayVisaToAccData.DeleteAccVisaData(tmpInfo.tsbYear, 
                                            tmpInfo.tsbApplyNo, 
                                            PayModify02DTOItem.CacmNo1 ?? tmpInfo.tsbDecideSeq, 
                                            tmpInfo.tsbDecideSeq, 
                                            tmpInfo.tsbYear, 
                                            DBConver.ToInt(tmpInfo.tsbPayNoMapping),
                                            DBConver.ToInt(tmpInfo.tsbPayNoMapping), 0,
                                            ref cmd, ref conn, ref tran1);
                                        // New accounting data is written only when the edited
                                        // header set ActPayvisaAdd.
                                        if (ActPayvisaAdd == true)
                                        {
                                            int ls_payNo = 0;
                                            DB.ActToOldAcc.BIZ.PayVisaToAccData.ChkAccExchNo(tmpInfo.tsbYear, 
                                                tmpInfo.tsbApplyNo, 
                                                tmpInfo.tsbApplySeq,
                                                PayModify02DTOItem.CacmNo1 ?? tmpInfo.tsbDecideSeq, 
                                                Val_BtsbDecideSeq, 
                                                tmpInfo.tsbDecideSeq,
                                                1, 
                                                tmpInfo.tsbPayYear, 
                                                DBConver.ToInt(tmpInfo.tsbPayNoMapping),
                                                Val_BtsbDecideSeq1, 
                                                DBConver.ToInt(tmpInfo.tsbPayNoMapping), 0, "0", "1",  
                                                ref cmd,  ref conn,  ref tran1, ref ls_payNo);
                                        }
                                        // The commit happens per detail and only when
                                        // CheckConnection returned true.
                                        if (trc) 
                                        {
                                            tran1.Commit();
                                        }
                                    }
                                }
                                catch (Exception ee)
                                {
                                    // As in Append, a failure here becomes blocking text in msg
                                    // instead of an exception.
                                    msg += ee.Message + Environment.NewLine;
                                }
                            }
                            finally
                            {
                                // The finally disposes the accounting connection objects whatever
                                // the loop's outcome.
                                if (conn != null) conn.Dispose();
                                if (cmd != null) cmd.Dispose();
                                if (tran1 != null) tran1.Dispose();
                            }
                        }


                    }



                    #region 對4個table檢核
                    // ChekALL runs for any form status, after either branch, and its returned text
                    // is appended to msg. A non-empty result therefore blocks completion.
                    msg += shareFunction01.fun05.ChekALL(this.Keys.BtsbYear, this.Keys.BtsbApplyNo);
                    #endregion

                    #region 依OverBudgetSaveFlag處理超過預算之訊息---0:警告,請勿存檔 1:警告,但允許存檔
                    // With save flag "0", the yearly over-budget text becomes blocking. With "1",
                    // it is shown after a successful save instead.
                    if (OverBudgetSaveFlag == "0" && budgetYearErrorMsg != "")
                        msg += budgetYearErrorMsg + Environment.NewLine;
                    // The monthly text follows its own flag in the same way, so one check can
                    // block the save while the other only warns.
                    if (OverBudgetMonthSaveFlag == "0" && budgetMonthErrorMsg != "")
                        msg += budgetMonthErrorMsg + Environment.NewLine;
                    #endregion


                    #region 檢查最後需確認之區段   
                      // Details whose final kind is "1" get a further check, and its text is
                      // appended to msg. A null final kind is treated as not "1".
                      foreach (var tmptsbPayDtl in tmpLS_tsbPayDtlDTO)
                    {
                    // The check is keyed by the detail's year, apply number, decide number, apply
                    // sequence and decide sequence.
                    if ((tmptsbPayDtl.tsbFinalKind ?? "").Equals("1"))
                           msg += shareFunction01.fun05.CheckTsbFinalKind(tmptsbPayDtl.tsbYear, tmptsbPayDtl.tsbApplyNo, tmptsbPayDtl.tsbDecideNo, tmptsbPayDtl.tsbApplySeq, tmptsbPayDtl.tsbDecideSeq);
                    }
                    #endregion

                    // An empty msg is the one condition for success.
                    if (msg.Length == 0)
                        isSuccess = true;
                    else
                        isSuccess = false;

                    // When the save fails, the collected msg is shown in a single alert, and the
                    // scope is disposed without Complete.
                    if (isSuccess)
                    {

                        // Complete marks the scope for commit. The commit itself happens when the
                        // using block disposes the scope.
                        tran.Complete();

                        // Over-budget warnings that are allowed through are gathered only after
                        // Complete and shown with the saved notice.
                        if (OverBudgetSaveFlag == "1" && budgetYearErrorMsg != "")
                            successMsg += budgetYearErrorMsg + Environment.NewLine;
                        if (OverBudgetMonthSaveFlag == "1" && budgetMonthErrorMsg != "")
                            successMsg += budgetMonthErrorMsg + Environment.NewLine;

                        // With no warnings, a script confirms the update and refreshes the parent
                        // page. With warnings, an alert is shown and no refresh script is
                        // registered.
                        if (successMsg.Equals(""))
                        {
                            string js = "";
                            // After 50 ms the script alerts, reloads the parent page with "&WIN=0"
                            // appended to its URL, and calls the parent's window-closing helper.
                            js = @"
setTimeout(function(){
   alert('資料更新成功！');
    parent.location.href = parent.location.href + encodeURI('&WIN=0');
    parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose();
}, 50);
";
                            // The script is registered as startup script under the key "save".
                            JavaScriptExt.RegisterStartupJS("save", js);

                        }
                        else
                        {
                            // The alert starts with a saved header line, followed by the warnings
                            // that were let through.
                            string sMsg = "【存檔成功】" + Environment.NewLine;
                            JavaScriptExt.Alert(sMsg + successMsg);
                        }
                    }
                    else
                        JavaScriptExt.Alert(msg);
                    
                }
                    
                catch (Exception ex)
                {
                    // Any exception inside the scope lands here. The scope is left without
                    // Complete, so enlisted work is rolled back.
                    string sMsg = "資料儲存發生錯誤！" + Environment.NewLine;
                    // When an inner exception exists, its message is shown instead of the outer
                    // one. This goes down one level only, and in both cases the message passes
                    // through DBConver.ToErrorMsg.
                    if (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        sMsg += DBConver.ToErrorMsg(ex.Message);
                    }
                    else
                        sMsg += DBConver.ToErrorMsg(ex.Message);

                    // The error is shown as a single alert, and the page script that refreshes the
                    // parent is not registered.
                    JavaScriptExt.Alert(sMsg);
                }

            }
        }




        #endregion
    }
}
