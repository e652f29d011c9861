/*
 * Deletes a pay record and everything hanging off it when the delete button is pressed. Before any
 * change, each detail row in tmpLS_PayModify02DTO is checked for an issued voucher, and one hit
 * stops the delete. The rest runs inside one TransactionScope. It can first remove the visa data
 * on the accounting side. It then deletes offset rows, the pay record and its detail rows, and
 * restores the decided money amounts. The UseTriggerCopy setting picks trigger or no-trigger
 * delete variants; at "0" the code also deletes the AP1/APV1 and AP/APV records itself. Every step
 * works from the in-memory rows and the Keys values already on the page, not from fresh database
 * reads.
 */
using System;
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using System.Web.UI.WebControls;
using MyLibrary;
using Core.BaseForm;
using Unity;
using Pay.Domain.DTOs;
using Pay.Biz;
using tsbPayT.Biz;
using tsbPayT.Domain.DTOs;
using codOutlayCodeT.Biz;
using AutoMapper;
using Newtonsoft.Json;
using codOutlayCodeT.Domain.DTOs;
using System.Configuration;
using DB.ActToOldAcc.BIZ;
using System.Data.SqlClient;
using tsbPayOffsetT.Biz;
using tsbPayDtlT.Biz;


namespace Pay.Web.FrmPay_tsbPay
{
    public partial class Modify : basePage
    {

        /// <summary>
        /// Pre-checks run outside the TransactionScope, so a blocked delete returns with nothing
        /// touched. Each later step reads the same page fields (tmpLS_PayModify02DTO and Keys), so
        /// the list must already be loaded when the button fires. Success is reported by a startup
        /// script. Failure is reported by an alert, and the transaction is rolled back.
        /// </summary>
        protected void btnDel_Click(object sender, EventArgs e)
        {
            //傳票是否已經開立
            //1.抓出目前畫面的傳票權責
            Dictionary<string, string> _tmpResult = new Dictionary<string, string>();
            // Collects Panel2's control values into _tmpResult; nothing later in this method reads
            // that dictionary.
            WebControlExt.GetControlsValue(Panel2, _tmpResult);
            //1.抓出目前畫面的Key值，要修改某支作業，必須之前先抓這支作業的資訊
            Dictionary<string, string> _tmpFormView1Value = new Dictionary<string, string>();
            // The FormView1 values must contain an "IstsbInterest" entry. The dictionary indexer
            // below throws KeyNotFoundException otherwise, and that happens before the try block,
            // so it is not caught here.
            WebControlExt.GetControlsValue(FormView1, _tmpFormView1Value);
            // Decides whether the interest-restore step in the detail loop near the end runs for
            // each row.
            bool bIstsbInterest = false;
            // ToLower makes the test case-insensitive, so "True" and "TRUE" both set the flag. Any
            // other text, including an empty string, leaves it false.
            if (_tmpFormView1Value["IstsbInterest"].ToString().ToLower().Equals("true"))
                bIstsbInterest = true; //如果有更新利息情形進來

            // Read once and compared with Equals("0") several times below. "0" selects the
            // no-trigger deletes plus the code-driven AP1/APV1 and AP/APV deletes; any other value
            // selects the trigger variants only. If the key is absent, AppSettings returns null
            // and ToString throws here, outside the try.
            string UseTriggerCopy = System.Configuration.ConfigurationManager.AppSettings["UseTriggerCopy"].ToString();

            // Holds the voucher number returned for the current row; an empty string means no
            // voucher was found.
            string _msg_chkVisa = "";
            // Every detail row is checked before anything is deleted. The first row with a voucher
            // ends the method, so later rows are not checked.
            foreach (var _item in tmpLS_PayModify02DTO)
            {
                //傳票權責 _item.BtsbDecideSeq
                _msg_chkVisa = shareFunction01.fun07.ckeckacvExchNo(_item.BtsbYear, _item.BtsbApplyNo
                    , _item.BtsbPayYear, DBConver.ToInt(_item.BtsbPayNoMapping),_item.BtsbApplySeq
                    ,_item.BtsbDecideSeq, _item.CacmNo1);
                // Any non-empty result counts as an issued voucher and blocks the whole delete,
                // even if other rows have none.
                if (!_msg_chkVisa.Equals(""))
                {
                    // The returned voucher number goes into the message so the user can see which
                    // voucher blocks the delete. The return comes before the TransactionScope is
                    // created, so no data is changed.
                    JavaScriptExt.Alert("已開立傳票，禁止刪除資料，傳票號碼為" + _msg_chkVisa + @Environment.NewLine);
                    return;
                }
            }   
           
            // The scope commits only if ts.Complete() further down is reached. The catch block
            // sits inside the using, so any caught exception skips Complete and disposal rolls
            // back the work enlisted in the scope.
            using (TransactionScope ts = new TransactionScope())
            {
                // Wraps every delete step, so one failure anywhere produces a single error alert.
                try
                {

                    //2017-04-05 add , Use option at AppSetting , Decide to sent visa data to Accounting Sys.
                    string _SentVisaDatatToAccSys = System.Configuration.ConfigurationManager.AppSettings["SentVisaDataToAccSys"].ToString();
                    //export VisaData to Accounting Sys
                    if (_SentVisaDatatToAccSys == "1")
                    {
                        // The connection, command and transaction are declared outside the loop
                        // and passed by ref. CheckConnection can then create them once and reuse
                        // them for every row; the finally block disposes them.
                        System.Data.SqlClient.SqlConnection cn = null;
                        System.Data.SqlClient.SqlCommand cmd = null;
                        System.Data.SqlClient.SqlTransaction trans = null;
                        try
                        {
                            //using for transaction
                            foreach (var VisaItem in tmpLS_PayModify02DTO)
                            {
                                /**檢查是否有連線和事物
                                 */
                                bool _isTrans = MyDBTools.DBSQLTool.CheckConnection(ref cmd, ref trans, ref cn);
                                // The third argument falls back to BtsbDecideSeq when CacmNo1 is
                                // null; for example, CacmNo1 null with BtsbDecideSeq 3 sends 3.
                                // The year and the converted mapped pay number are each passed
                                // twice, and the last argument is fixed at 0.
                                PayVisaToAccData.DeleteAccVisaData(VisaItem.BtsbYear, VisaItem.BtsbApplyNo
                                    , VisaItem.CacmNo1 ?? VisaItem.BtsbDecideSeq,
                                    VisaItem.BtsbDecideSeq, VisaItem.BtsbYear,
                                    DBConver.ToInt(VisaItem.BtsbPayNoMapping),
                                    DBConver.ToInt(VisaItem.BtsbPayNoMapping), 0
                                    , ref cmd, ref cn, ref trans);

                                // Commits only when CheckConnection reported that a transaction
                                // was started. The commit runs inside the loop, once per row,
                                // right after that row's delete.
                                if (_isTrans)
                                    trans.Commit();
                            }
                                    
                        }
                        catch (Exception)
                        {
                            // An error here is rethrown, so the outer catch shows it and the local
                            // deletions roll back, as a posting failure blocks the save.
                            throw;
                        }
                        finally
                        {
                            // Runs on success and on the rethrow. The null checks cover an
                            // exception thrown before CheckConnection assigned these objects.
                            if (cn != null) cn.Dispose();
                            if (cmd != null) cmd.Dispose();
                            if (trans != null) trans.Dispose();
                        }
                    }

                    //***先刪除Offset**
                    //2017-11-30 add , Use option at AppSetting , at trigger doing something
                    if (UseTriggerCopy.Equals("0"))
                    {
                        // Same five keys as the trigger branch. This variant is used when the
                        // code, not a database trigger, is responsible for the follow-up deletes
                        // done below.
                        new tsbPayOffsetTBase01().Del_tsbPayOffsetDtl_NoTrigger(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo, Keys.CtsbPayYear, Keys.CtsbPayNo);
                    }
                    else
                    {
                        // Used for any UseTriggerCopy value other than "0"; in that case the
                        // AP1/APV1 block below is skipped.
                        new tsbPayOffsetTBase01().Del_tsbPayOffsetDtl(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo, Keys.CtsbPayYear, Keys.CtsbPayNo);
                    }



                    //2018-02-22 add , Use option at AppSetting ; if use trigger at tsbPayOffset. No trigger,that delete at AP1 , APV1 
                    if (UseTriggerCopy.Equals("0"))
                    {
                        //== delete start 2018-02-22==
                        var _tmpOffsetSource = tmpLS_PayModify02DTO.ToList();
                        // ToList copies the rows, so RemoveAll does not shrink the page field. A
                        // row is kept only if all seven D keys are non-zero, and either the
                        // estimate number is set with both prepay fields at 0, or the estimate
                        // number is 0 with both prepay fields set. For example, estimate 5 with
                        // prepay 0/0 is kept; estimate 5 with prepay 2/113 is removed; estimate 0
                        // with prepay 2/0 is removed.
                        _tmpOffsetSource.RemoveAll(x => !(x.DtsbYear != 0 && x.DtsbApplyNo != 0 && x.DtsbDecideNo != 0 && x.DtsbPayYear != 0 && x.DtsbPayNo != 0
                                         && x.DtsbApplySeq != 0 && x.DtsbDecideSeq != 0
                                         && (x.DtsbEstimateNo != 0 || (x.DtsbPrePayNo != 0 && x.DtsbPrePayYear != 0))
                                         && (x.DtsbEstimateNo == 0 || (x.DtsbPrePayNo == 0 && x.DtsbPrePayYear == 0)))
                                          );
                        // Replaced with a new list on each click, so offsets from an earlier click
                        // are not deleted twice.
                        tmpLS_tsbPayOffsetDTO = new List<tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO>();

                        // Grouping on every listed field removes duplicate offset rows. Two detail
                        // rows that agree on all these D fields but differ only in B fields become
                        // one offset DTO and one delete call. The query is deferred and only runs
                        // when the foreach below enumerates it.
                        var _tmpFilterData = _tmpOffsetSource.GroupBy(x => new
                        {
                            x.DtsbYear,
                            x.DtsbApplyNo,
                            x.DtsbDecideNo,
                            x.DtsbPayYear,
                            x.DtsbPayNo,
                            x.DtsbApplySeq,
                            x.DtsbDecideSeq,
                            x.DtsbEstimateNo,
                            x.DtsbPrePayNo,
                            x.DtsbPrePayYear,
                            x.DtsbPayeeNo,
                            x.DtsbPayeeName,
                            x.DtsbPlanCode,
                            x.DtsbOutlayYear,
                            x.DtsbOutlayCode,
                            x.DtsbBgtSourceCode,
                            x.DtsbAccKind,
                            x.DtsbBizCode,
                            x.DtsbEstimateMoney,
                            x.DtsbPreMoney,

                            x.DtsbApplyNoEst,
                            x.DtsbDecideNoEst,
                            x.DtsbApplySeqEst,
                            x.DtsbDecideSeqEst,

                            x.DtsbDecideNoPre,
                            x.DtsbApplyNoPre,
                            x.DtsbApplySeqPre,
                            x.DtsbDecideSeqPre
                        }).Select(g => new tsbPayOffsetT.Domain.DTOs.tsbPayOffsetDTO
                        {
                            tsbYear = g.Key.DtsbYear,
                            tsbApplyNo = g.Key.DtsbApplyNo,
                            tsbDecideNo = g.Key.DtsbDecideNo,
                            tsbPayYear = g.Key.DtsbPayYear,
                            tsbPayNo = g.Key.DtsbPayNo,
                            tsbApplySeq = g.Key.DtsbApplySeq,
                            tsbDecideSeq = g.Key.DtsbDecideSeq,
                            tsbEstimateNo = g.Key.DtsbEstimateNo,
                            tsbPrePayNo = g.Key.DtsbPrePayNo,
                            tsbPrePayYear = g.Key.DtsbPrePayYear,
                            tsbPayeeNo = g.Key.DtsbPayeeNo,
                            tsbPayeeName = g.Key.DtsbPayeeName,
                            tsbPlanCode = g.Key.DtsbPlanCode,
                            tsbOutlayYear = g.Key.DtsbOutlayYear,
                            tsbOutlayCode = g.Key.DtsbOutlayCode,
                            tsbBgtSourceCode = g.Key.DtsbBgtSourceCode,
                            tsbAccKind = g.Key.DtsbAccKind,
                            tsbBizCode = g.Key.DtsbBizCode,
                            tsbEstimateMoney = g.Key.DtsbEstimateMoney,
                            tsbPreMoney = g.Key.DtsbPreMoney,

                            tsbDecideNoPre = g.Key.DtsbDecideNoPre,
                            tsbApplyNoPre = g.Key.DtsbApplyNoPre,
                            tsbApplySeqPre = g.Key.DtsbApplySeqPre,
                            tsbDecideSeqPre = g.Key.DtsbDecideSeqPre,

                            tsbApplyNoEst = g.Key.DtsbApplyNoEst,
                            tsbDecideNoEst = g.Key.DtsbDecideNoEst,
                            tsbApplySeqEst = g.Key.DtsbApplySeqEst,
                            tsbDecideSeqEst = g.Key.DtsbDecideSeqEst
                        });

                        // Enumerating here runs the filter and grouping, and the field list
                        // receives one DTO per distinct offset.
                        foreach (var OffsetItem in _tmpFilterData)
                        {
                            tmpLS_tsbPayOffsetDTO.Add(OffsetItem);
                        }

                        //取出有資料部分
                        if (tmpLS_tsbPayOffsetDTO.Count() > 0)
                        {
                            // AutoMap 物件 to 物件
                            // The tsbPayOffsetT DTO is mapped to the shareFunction01 DTO because
                            // Delete_AP1_APV1 takes its arguments from that type.
                            var _ObjData = Mapper.Map<List<shareFunction01.tsbPayOffsetDTO>>(tmpLS_tsbPayOffsetDTO);
                            // One Delete_AP1_APV1 call per distinct offset. Both the apply number
                            // and its prepay apply number are passed, so prepay-linked records can
                            // be matched.
                            foreach (var Item in _ObjData)
                            {
                                //刪除繳庫憑證
                                shareFunction01.fun08.Delete_AP1_APV1(Item.tsbYear, Item.tsbApplyNo,
                                    Item.tsbApplyNoPre, Item.tsbDecideNo,
                                    Item.tsbPayYear, Item.tsbPayNo, Item.tsbApplySeq, Item.tsbDecideSeq, Item.tsbPrePayNo, Item.tsbPrePayYear);
                            }
                        }

                        //== delete end 2018-02-22== 
                    }                                         

                    /***Delete此支付款單在tsbPay的資料***/
                    _ItsbPayService.DeleteDataByKeys(Keys.CtsbPayYear, Keys.BtsbApplyNo, Keys.BtsbYear
                        , Keys.BtsbDecideNo, Keys.CtsbPayNo);

                    //***再刪除DTL*** 
                    //2017-11-30 add , Use option at AppSetting , at trigger doing something
                    if (UseTriggerCopy.Equals("0"))
                    {
                        // The detail delete comes after the pay record delete. The AP/APV step
                        // that follows works from the in-memory rows, not from the rows just
                        // deleted.
                        new tsbPayDtlTBase01().Del_tsbPayDtl_NoTrigger(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo, Keys.CtsbPayYear, Keys.CtsbPayNo);
                    }
                    else
                    {
                        // Trigger variant, used for any UseTriggerCopy value other than "0"; in
                        // that case the AP/APV block below is skipped.
                        new tsbPayDtlTBase01().Del_tsbPayDtl(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo, Keys.CtsbPayYear, Keys.CtsbPayNo);
                    }

                    //2018-02-26 add , Use option at AppSetting ; bcs some update are no trigger at database, so that do here by coding , Delete Receive by AP1,AP
                    if (UseTriggerCopy.Equals("0"))
                    {
                        //==== delete tsbPayDtl to Voucher_Compare && AP_XCHNODtl;

                        var _filterSource = tmpLS_PayModify02DTO.GroupBy(x => new
                        {
                            x.BtsbYear,
                            x.BtsbApplyNo,
                            x.BtsbDecideNo,
                            x.BtsbPayYear,
                            x.BtsbPayNo,
                            x.BtsbApplySeq,
                            x.BtsbDecideSeq,
                            x.BtsbPayeeNo,
                            x.BtsbPayeeName,
                            x.BtsbOutlayYear,
                            x.BtsbOutlayCode,
                            x.BtsbBgtSourceCode,
                            x.BtsbAccKind,
                            x.BtsbBizCode,
                            x.BtsbMoney,
                            x.BtsbMemo,
                            x.BtsbFinalKind,
                            x.BtsbFinalDate,
                            x.BFK_VisaNo,
                            x.BFK_DetailNo,
                            x.BtsbPlanCode,
                            x.BtsbExchNo,
                            x.BtsbExchMakeDate,
                            x.BtsbExchPassDate,
                            x.BtsbEstimateMoney,
                            x.BtsbFee,
                            x.BtsbPreMoney,
                            x.BtsbCash,
                            x.BtsbBgtDepCode,
                            x.Btsbtemp,
                            x.BtsbGroupNo,
                            x.BtsbPayNoMapping
                        }).Select(g => new tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO
                        {
                            tsbYear = g.Key.BtsbYear,
                            tsbApplyNo = g.Key.BtsbApplyNo,
                            tsbDecideNo = g.Key.BtsbDecideNo,
                            tsbPayYear = g.Key.BtsbPayYear,
                            tsbPayNo = g.Key.BtsbPayNo,
                            tsbApplySeq = g.Key.BtsbApplySeq,
                            tsbDecideSeq = g.Key.BtsbDecideSeq,
                            tsbPayeeNo = g.Key.BtsbPayeeNo,
                            tsbPayeeName = g.Key.BtsbPayeeName,
                            tsbOutlayYear = g.Key.BtsbOutlayYear,
                            tsbOutlayCode = g.Key.BtsbOutlayCode,
                            tsbBgtSourceCode = g.Key.BtsbBgtSourceCode,
                            tsbAccKind = g.Key.BtsbAccKind,
                            tsbBizCode = g.Key.BtsbBizCode,
                            tsbMoney = g.Key.BtsbMoney,
                            tsbMemo = g.Key.BtsbMemo,
                            tsbFinalKind = g.Key.BtsbFinalKind,
                            tsbFinalDate = g.Key.BtsbFinalDate,
                            FK_VisaNo = g.Key.BFK_VisaNo,
                            FK_DetailNo = g.Key.BFK_DetailNo,
                            tsbPlanCode = g.Key.BtsbPlanCode,
                            tsbExchNo = g.Key.BtsbExchNo,
                            tsbExchMakeDate = g.Key.BtsbExchMakeDate,
                            tsbExchPassDate = g.Key.BtsbExchPassDate,
                            tsbEstimateMoney = g.Key.BtsbEstimateMoney,
                            tsbFee = g.Key.BtsbFee,
                            tsbPreMoney = g.Key.BtsbPreMoney,
                            tsbCash = g.Key.BtsbCash,
                            tsbBgtDepCode = g.Key.BtsbBgtDepCode,
                            tsbtemp = g.Key.Btsbtemp,
                            tsbGroupNo = g.Key.BtsbGroupNo,
                            tsbPayNoMapping = g.Key.BtsbPayNoMapping
                        });


                        // Rebuilt on each click so it holds only this delete's rows: one DTO per
                        // distinct combination of the grouped B fields.
                        tmpLS_tsbPayDtlDTO2 = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();
                        // Copies each grouped key into a fresh DTO field by field before the list
                        // is mapped to the shareFunction01 type.
                        foreach (var Item in _filterSource)
                        {
                            //之前DTO資料
                            tmpLS_tsbPayDtlDTO = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();
                            tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO _data = new tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO();
                            _data.tsbYear = Item.tsbYear;
                            _data.tsbApplyNo = Item.tsbApplyNo;
                            _data.tsbDecideNo = Item.tsbDecideNo;
                            _data.tsbPayYear = Item.tsbPayYear;
                            _data.tsbPayNo = Item.tsbPayNo;
                            _data.tsbApplySeq = Item.tsbApplySeq;
                            _data.tsbDecideSeq = Item.tsbDecideSeq;
                            _data.tsbPayeeNo = Item.tsbPayeeNo;
                            _data.tsbPayeeName = Item.tsbPayeeName;
                            _data.tsbOutlayYear = Item.tsbOutlayYear;
                            _data.tsbOutlayCode = Item.tsbOutlayCode;
                            _data.tsbBgtSourceCode = Item.tsbBgtSourceCode;
                            _data.tsbAccKind = Item.tsbAccKind;
                            _data.tsbBizCode = Item.tsbBizCode;
                            _data.tsbMoney = Item.tsbMoney;
                            _data.tsbMemo = Item.tsbMemo;
                            _data.tsbFinalKind = Item.tsbFinalKind;
                            _data.tsbFinalDate = Item.tsbFinalDate;
                            _data.FK_VisaNo = Item.FK_VisaNo;
                            _data.FK_DetailNo = Item.FK_DetailNo;
                            _data.tsbPlanCode = Item.tsbPlanCode;
                            _data.tsbExchNo = Item.tsbExchNo;
                            _data.tsbExchMakeDate = Item.tsbExchMakeDate;
                            _data.tsbExchPassDate = Item.tsbExchPassDate;
                            _data.tsbEstimateMoney = Item.tsbEstimateMoney;
                            _data.tsbFee = Item.tsbFee;
                            _data.tsbPreMoney = Item.tsbPreMoney;
                            _data.tsbCash = Item.tsbCash;
                            _data.tsbBgtDepCode = Item.tsbBgtDepCode;
                            _data.tsbtemp = Item.tsbtemp;
                            _data.tsbGroupNo = Item.tsbGroupNo;
                            _data.tsbPayNoMapping = Item.tsbPayNoMapping;
                            tmpLS_tsbPayDtlDTO2.Add(_data);
                        }

                        // AutoMap 物件 to 物件
                        // Delete_AP_APV is called with the mapped pay number, not tsbPayNo,
                        // matching the voucher key used by the accounting-side delete above.
                        var _ObjData = Mapper.Map<List<shareFunction01.tsbPayDtlDTO>>(tmpLS_tsbPayDtlDTO2);
                        // Money, memo and the other non-key fields are part of the grouping. So
                        // two rows with the same year, apply, decide and pay keys but different
                        // money give two entries, and Delete_AP_APV is called twice with identical
                        // arguments.
                        foreach (var Item in _ObjData)
                        {
                            // Only the year, apply, decide and pay keys plus the mapped pay number
                            // are passed; the other copied fields do not affect this call.
                            shareFunction01.fun08.Delete_AP_APV(
                                Item.tsbYear,
                                Item.tsbApplyNo,
                                Item.tsbApplySeq,
                                Item.tsbDecideNo,
                                Item.tsbDecideSeq,
                                Item.tsbPayYear,
                                Item.tsbPayNoMapping
                                );
                        }
                    }

          



                    #region
                    // Same grouping keys as the AP/APV block, projected to an anonymous type.
                    // Unlike that block, this one runs whatever the UseTriggerCopy value is,
                    // because the money restore needs it either way.
                    var _filterSource2 = tmpLS_PayModify02DTO.GroupBy(x => new
                    {

                        x.BtsbYear,
                        x.BtsbApplyNo,
                        x.BtsbDecideNo,
                        x.BtsbPayYear,
                        x.BtsbPayNo,
                        x.BtsbApplySeq,
                        x.BtsbDecideSeq,
                        x.BtsbPayeeNo,
                        x.BtsbPayeeName,
                        x.BtsbOutlayYear,
                        x.BtsbOutlayCode,
                        x.BtsbBgtSourceCode,
                        x.BtsbAccKind,
                        x.BtsbBizCode,
                        x.BtsbMoney,
                        x.BtsbMemo,
                        x.BtsbFinalKind,
                        x.BtsbFinalDate,
                        x.BFK_VisaNo,
                        x.BFK_DetailNo,
                        x.BtsbPlanCode,
                        x.BtsbExchNo,
                        x.BtsbExchMakeDate,
                        x.BtsbExchPassDate,
                        x.BtsbEstimateMoney,
                        x.BtsbFee,
                        x.BtsbPreMoney,
                        x.BtsbCash,
                        x.BtsbBgtDepCode,
                        x.Btsbtemp,
                        x.BtsbGroupNo,
                        x.BtsbPayNoMapping

                    }).Select(g => new
                    {
                        BtsbYear = g.Key.BtsbYear,
                        BtsbApplyNo = g.Key.BtsbApplyNo,
                        BtsbDecideNo = g.Key.BtsbDecideNo,
                        BtsbPayYear = g.Key.BtsbPayYear,
                        BtsbPayNo = g.Key.BtsbPayNo,
                        BtsbApplySeq = g.Key.BtsbApplySeq,
                        BtsbDecideSeq = g.Key.BtsbDecideSeq,
                        BtsbPayeeNo = g.Key.BtsbPayeeNo,
                        BtsbPayeeName = g.Key.BtsbPayeeName,
                        BtsbOutlayYear = g.Key.BtsbOutlayYear,
                        BtsbOutlayCode = g.Key.BtsbOutlayCode,
                        BtsbBgtSourceCode = g.Key.BtsbBgtSourceCode,
                        BtsbAccKind = g.Key.BtsbAccKind,
                        BtsbBizCode = g.Key.BtsbBizCode,
                        BtsbMoney = g.Key.BtsbMoney,
                        BtsbMemo = g.Key.BtsbMemo,
                        BtsbFinalKind = g.Key.BtsbFinalKind,
                        BtsbFinalDate = g.Key.BtsbFinalDate,
                        BFK_VisaNo = g.Key.BFK_VisaNo,
                        BFK_DetailNo = g.Key.BFK_DetailNo,
                        BtsbPlanCode = g.Key.BtsbPlanCode,
                        BtsbExchNo = g.Key.BtsbExchNo,
                        BtsbExchMakeDate = g.Key.BtsbExchMakeDate,
                        BtsbExchPassDate = g.Key.BtsbExchPassDate,
                        BtsbEstimateMoney = g.Key.BtsbEstimateMoney,
                        BtsbFee = g.Key.BtsbFee,
                        BtsbPreMoney = g.Key.BtsbPreMoney,
                        BtsbCash = g.Key.BtsbCash,
                        BtsbBgtDepCode = g.Key.BtsbBgtDepCode,
                        Btsbtemp = g.Key.Btsbtemp,
                        BtsbGroupNo = g.Key.BtsbGroupNo,
                        BtsbPayNoMapping = g.Key.BtsbPayNoMapping
                    });


            #endregion


                    //以下刪除支付明細
                    tmpLS_tsbPayDtlDTO = new List<tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO>();

                    // Each distinct row is converted to a detail DTO so its keys can be passed to
                    // the interest lookup and update.
                    foreach (var item in _filterSource2)
                    {

                        //之前DTO資料
                        tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO _data = new tsbPayDtlT.Domain.DTOs.tsbPayDtlDTO();
                        // Only the fields needed by the lookup and update matter below. Group,
                        // bank-department, temp and mapping fields are not copied.
                        _data.tsbYear = item.BtsbYear;
                        _data.tsbApplyNo = item.BtsbApplyNo;
                        _data.tsbDecideNo = item.BtsbDecideNo;
                        _data.tsbPayYear = item.BtsbPayYear;
                        _data.tsbPayNo = item.BtsbPayNo;
                        _data.tsbApplySeq = item.BtsbApplySeq;
                        _data.tsbDecideSeq = item.BtsbDecideSeq;
                        _data.tsbPayeeNo = item.BtsbPayeeNo;
                        _data.tsbPayeeName = item.BtsbPayeeName;
                        _data.tsbOutlayYear = item.BtsbOutlayYear;
                        _data.tsbOutlayCode = item.BtsbOutlayCode;
                        _data.tsbBgtSourceCode = item.BtsbBgtSourceCode;
                        _data.tsbAccKind = item.BtsbAccKind;
                        _data.tsbBizCode = item.BtsbBizCode;
                        _data.tsbMoney = item.BtsbMoney;
                        _data.tsbMemo = item.BtsbMemo;
                        _data.tsbFinalKind = item.BtsbFinalKind;
                        _data.tsbFinalDate = item.BtsbFinalDate;
                        _data.FK_VisaNo = item.BFK_VisaNo;
                        _data.FK_DetailNo = item.BFK_DetailNo;
                        _data.tsbPlanCode = item.BtsbPlanCode;
                        _data.tsbExchNo = item.BtsbExchNo;
                        _data.tsbExchMakeDate = item.BtsbExchMakeDate;
                        _data.tsbExchPassDate = item.BtsbExchPassDate;
                        _data.tsbEstimateMoney = item.BtsbEstimateMoney;
                        _data.tsbFee = item.BtsbFee;
                        _data.tsbPreMoney = item.BtsbPreMoney;
                        _data.tsbCash = item.BtsbCash;

                        //檢查是否為部分付款，如果有更新利息情形存在
                        if (bIstsbInterest)
                        {
                            //查詢是否有利息計算結果
                            string _strMoney = new PayBase01().gettsbInterest_DecideMoney(_data.tsbYear, _data.tsbApplyNo, _data.tsbDecideNo, _data.tsbApplySeq, _data.tsbDecideSeq, _data.tsbPayNo, _data.tsbPayYear);
                            // An empty string means no interest calculation exists for this row,
                            // and the decided money is left unchanged.
                            if (_strMoney.Length > 0)
                            {
                                //將支付款項還原至應付款，為更新利息結果
                                decimal _Money = DBConver.ToDecimal(_strMoney);
                                // Puts the paid amount back as money still owed on the decided
                                // row. The argument order differs from the lookup above: here the
                                // apply sequence comes before the decide number, while the lookup
                                // takes decide number before apply sequence and pay number before
                                // pay year.
                                new tsbDecideDtlT.Biz.tsbDecideDtlTBase01().Update_tsbMoney(_Money, _data.tsbYear, _data.tsbApplyNo, _data.tsbApplySeq, _data.tsbDecideNo, _data.tsbDecideSeq);
                            }
                        }


                    }

                    //若為部分付款，則一併將應付款金額還原
                    new tsbDecideDtlT.Biz.tsbDecideDtlTBase01().Update_tsbMoneyByDtl(Keys.BtsbYear, Keys.BtsbApplyNo, Keys.BtsbDecideNo);

                    // The 50 ms timeout lets the page finish loading before the alert shows. The
                    // parent is then reloaded with "&WIN=0" appended, which assumes its URL
                    // already has a query string, and the popup window is closed.
                    string _js_final = @"
setTimeout(function(){
    alert('刪除成功！');
    parent.location.href = parent.location.href + encodeURI('&WIN=0');
    parent.MyLibraryJs.JqPluginExt.fnKendoWindowClose();
}, 50);
";
                    // The script is registered under the key "delete" but only reaches the browser
                    // after the request completes. It is queued before Complete, so it is sent
                    // even though the scope commits at disposal.
                    JavaScriptExt.RegisterStartupJS("delete", _js_final);
                    // Marks the scope for commit; this line is reached only after every step above
                    // succeeded.
                    ts.Complete();
                }
                catch (Exception ex)
                {
                    // On any failure the user gets a generic prefix plus one error text. Complete
                    // was not called, so the scope rolls back when the using block ends.
                    string _msg = "資料刪除發生錯誤！" + Environment.NewLine;
                    // Only one level of InnerException is unwrapped. The inner message is used
                    // when present because the outer exception from a data layer often only wraps
                    // it.
                    if (ex.InnerException != null)
                    {
                        ex = ex.InnerException;
                        _msg += DBConver.ToErrorMsg(ex.Message);
                    }
                    else _msg += DBConver.ToErrorMsg(ex.Message);
                    // Shown as a browser alert; no success script is registered on this path, so
                    // the popup stays open.
                    JavaScriptExt.Alert(_msg);
                }

            }

        }
    }
}
