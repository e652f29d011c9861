/*
 * Handles a posted JSON array of payment rows. For each row it sets the pass flag to '1' when
 * IsCheck is "true" and to '0' otherwise, then refreshes that payment's voucher export data. All
 * of this runs inside one TransactionScope. The UseTriggerCopy setting picks which Biz update is
 * called, and SentVisaDataToAccSys decides whether the voucher refresh runs. The client always
 * receives JSON with success and msg; any exception is caught and its message is returned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Pay.DAT;
using Newtonsoft.Json;
using System.Linq.Expressions;
using System.Transactions;

namespace Pay.Web.FrmPay_tsbPay
{
    public partial class ajax02 : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Year from session is the first key of every update and voucher lookup below.
            Int32 tmp_Yearint = ToolsFun.StrFun.atoi(Session["default_Year"]);
            String tmpUserName = Session["default_UserName"].ToString();

            String tmpPostString = "";
            if (Request["Array"] != null)
                tmpPostString = Request["Array"].ToString();

            // A missing or empty Array parameter writes nothing to the response.
            if (!(tmpPostString.Equals("")))
            {
                // JSON keys must match the tsbPay property names; all values arrive as text and
                // are converted with atoi later.
                List<tsbPay> tmpLS_tsbPay = JsonConvert.DeserializeObject<List<tsbPay>>(tmpPostString);
                String tmpResultString = SettsbPay_tsbPassFlag(tmpLS_tsbPay, tmp_Yearint, tmpUserName);
                //輸出
                Response.Write(tmpResultString);
            }
        }
        /// <summary>
        /// Runs the flag update and the voucher refresh for each posted row in order, then
        /// serializes the outcome. Complete is called only after every row has finished. An
        /// exception therefore leaves the scope uncompleted, so ambient-enlisted work is rolled
        /// back when the scope is disposed.
        /// </summary>
        public String SettsbPay_tsbPassFlag(List<tsbPay> tmpLS_tsbPay, Int32 tmptsbYear, String tmpPassUser)
        {
            // Read once per call. The value "0" selects the NoTrigger update; any other value
            // selects the other update.
            String tmpIsUseTriggerCopy = System.Configuration.ConfigurationManager.AppSettings["UseTriggerCopy"].ToString();
            ResultClass tmpResult = new ResultClass();
            using (TransactionScope tmpT = new TransactionScope())
            {
                try
                {
                    foreach (var item in tmpLS_tsbPay)
                    {
                        String tmpIsPass = "0";
                        // Comparison ignores case, so "True" and "TRUE" both give '1'; "false",
                        // "1" or any other text gives '0'.
                        if (item.IsCheck.ToLower().Equals("true"))
                        {
                            tmpIsPass = "1";
                        }
                        //update function update_tsbPay_tsbPassFlag(tmpYear int,tmpApplyNo int ,tmpDecideNo int,tmptsbPayYear int,tmpPayNo int, tmptsbPassFlag char(1),tmpPassUser nvarchar(20) ,tmpPassDTime datetime)
                        if (tmpIsUseTriggerCopy.Equals("0"))
                        {
                            new Pay.Biz.PayBase01().Update_tsbPay_tsbPassFlag_NoTrigger(tmptsbYear, ToolsFun.StrFun.atoi(item.ApplyNo), ToolsFun.StrFun.atoi(item.DecideNo), ToolsFun.StrFun.atoi(item.tsbPayYear), ToolsFun.StrFun.atoi(item.PayNo), tmpIsPass, tmpPassUser, ConvertoAD(item.tsbPassDTime));
                        }
                        else
                        {
                            new Pay.Biz.PayBase01().Update_tsbPay_tsbPassFlag(tmptsbYear, ToolsFun.StrFun.atoi(item.ApplyNo), ToolsFun.StrFun.atoi(item.DecideNo), ToolsFun.StrFun.atoi(item.tsbPayYear), ToolsFun.StrFun.atoi(item.PayNo), tmpIsPass, tmpPassUser, ConvertoAD(item.tsbPassDTime));
                        }

                        //**20150304 化成傳票UpdateAccData**
                        UpdateAccData(tmptsbYear, ToolsFun.StrFun.atoi(item.ApplyNo), ToolsFun.StrFun.atoi(item.DecideNo), ToolsFun.StrFun.atoi(item.PayNo), (item.IsCheck.ToLower().Equals("true")));
                    }
                    // Reached only when every row's update and voucher refresh finished without
                    // throwing.
                    tmpT.Complete();
                    tmpResult.success = true;
                    tmpResult.msg = "審核修改完成";
                }
                catch (Exception ex)
                {
                    // The scope is disposed without Complete, and the exception text is sent back
                    // as msg.
                    tmpResult.success = false;
                    tmpResult.msg = ex.Message;
                }
            }
            return JsonConvert.SerializeObject(tmpResult);
        }
        /// <summary>
        /// Reloads the payment's detail rows and, when enabled, rebuilds their voucher export rows
        /// one by one. Exceptions propagate to SettsbPay_tsbPassFlag, so one failing row fails the
        /// whole request.
        /// </summary>
        public void UpdateAccData(Int32 tsbYear, int tsbApplyNo, Int32 tsbDecideNo, Int32 tsbPayNo, bool tmpFlag)
        {
            String tmpSentVisaDataToAccSys = System.Configuration.ConfigurationManager.AppSettings["SentVisaDataToAccSys"].ToString();
            Boolean tmpProdData = false;
            System.Data.DataTable tmpDT = new Pay.Biz.PayBase01().getData_PayModify02DTO(tsbYear, tsbApplyNo, tsbDecideNo, tsbPayNo);

            List<Pay.Domain.DTOs.PayModify02DTO> tmpLSDTO = shareFunction01.DataToEntity.ToList<Pay.Domain.DTOs.PayModify02DTO>(tmpDT);

            // Any value other than "1" skips the refresh entirely; the data load above still runs.
            if (tmpSentVisaDataToAccSys == "1")   //入帳才更新
            {
                System.Data.SqlClient.SqlConnection _sqlConn = null;
                System.Data.SqlClient.SqlCommand _sqlComm = null;
                System.Data.SqlClient.SqlTransaction _sqlTran = null;
                try
                {
                    foreach (var item in tmpLSDTO)
                    {
                        tmpProdData = false;
                        // A row counts as production data when the two kind values sum to zero.
                        // For example, 0 and 0 gives true, while 1 and 0 gives false.
                        if ((DBConver.ToInt(item.AtsbProdVisaKind) + DBConver.ToInt(item.AisEtcPayment)) == 0)
                        {
                            tmpProdData = true;
                        }
                        // The same ref connection, command and transaction are handed to the
                        // delete and create calls so they share one transaction. The returned flag
                        // decides whether this loop commits it.
                        Boolean tmpIsOleAcc = MyDBTools.DBSQLTool.CheckConnection(ref _sqlComm, ref _sqlTran, ref _sqlConn);
                        //先刪除原本的傳票匯出資料
                        DB.ActToOldAcc.BIZ.PayVisaToAccData.DeleteAccVisaData(item.BtsbYear, item.BtsbApplyNo, item.CacmNo1 ?? item.BtsbDecideSeq, item.BtsbDecideSeq, item.BtsbYear, DBConver.ToInt(item.BtsbPayNoMapping), DBConver.ToInt(item.BtsbPayNoMapping), 0, ref _sqlComm, ref _sqlConn, ref _sqlTran);
                        // Numbering starts at 1 unless CacmNo1 differs from the decide sequence.
                        // In that case both start values take the decide sequence: CacmNo1 3 with
                        // DecideSeq 2 gives 2 and 2.
                        int tmpStartVisaNo = 1;
                        Int32 tmpFk_VisaNo1 = 1;
                        if (DBConver.ToInt(item.CacmNo1) != item.BtsbDecideSeq)
                        {
                            tmpStartVisaNo = item.BtsbDecideSeq;
                            tmpFk_VisaNo1 = item.BtsbDecideSeq;
                        }
                        // Non-production rows only lose their old export rows; nothing is
                        // recreated for them.
                        if (tmpProdData)
                        {
                            Int32 tmpsys_visafkno = 0;
                            DB.ActToOldAcc.BIZ.PayVisaToAccData.ChkAccExchNo(item.BtsbYear, item.BtsbApplyNo, item.BtsbApplySeq, item.CacmNo1 ?? item.BtsbDecideSeq, tmpStartVisaNo, item.BtsbDecideSeq, 1, item.BtsbPayYear, DBConver.ToInt(item.BtsbPayNoMapping), tmpFk_VisaNo1, DBConver.ToInt(item.BtsbPayNoMapping), 0, "0", "1", ref _sqlComm, ref _sqlConn, ref _sqlTran, ref tmpsys_visafkno);
                        }
                        // When the flag is false the commit is left to whoever owns the
                        // transaction.
                        if (tmpIsOleAcc)
                        {//另開的連線,直接Commit
                            _sqlTran.Commit();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    // Runs on every exit path, including rethrown exceptions, and releases
                    // whatever CheckConnection created.
                    if (_sqlConn != null)
                        _sqlConn.Dispose();
                    if (_sqlComm != null)
                        _sqlComm.Dispose();
                    if (_sqlTran != null)
                        _sqlTran.Dispose();
                }
            }
        }

        /// <summary>
        /// 民國年轉西元年
        /// </summary>
        public DateTime? ConvertoAD(String tmpDateString)
        {
            // The accepted formats are decided by IsValidDate; this method only returns its parsed
            // value.
            DateTime tmptsbPassDTime;
            Boolean isValid = MyLibrary.DateTimeExt.IsValidDate(tmpDateString, out tmptsbPassDTime);
            if (isValid)
            {
                return tmptsbPassDTime;
            }
            // Invalid or empty text yields the current server time, so callers never receive null
            // despite the nullable return type.
            return DateTime.Now;
        }

        /// <summary>
        /// Serialized response: success plus a message, which is either the completion text or the
        /// exception message.
        /// </summary>
        public class ResultClass
        {
            public bool success { get; set; }
            public string msg { get; set; }
        }

        /// <summary>
        /// One element of the posted array. Every field is a string and is converted on the server,
        /// so numbers arrive as text.
        /// </summary>
        public class tsbPay
        {
            public String PayNo { get; set; }
            public String ApplyNo { get; set; }
            public String DecideNo { get; set; }
            public String IsCheck { get; set; }
            public String tsbPayYear { get; set; }
            public String tsbPassDTime { get; set; }
        }
    }
}
