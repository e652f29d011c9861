using System;
using System.Data;

namespace Pay.Biz
{
    /// <summary>
    /// Biz 的基底類別
    /// </summary>
    public class PayBase01
    {
        /// <summary>
        /// Every method here builds a new DAT object for each call and keeps no state, so a
        /// PayBase01 instance can be shared or re-created freely. This is the only method that
        /// passes a connection string through. All the others leave the connection choice to the
        /// DAT class.
        /// </summary>
        public int getSystemNo(int tmpDefault_Year, string tmpConnectionTxt)
        {
            return new Pay.DAT.Pay01().getSystemNo(tmpDefault_Year, tmpConnectionTxt);
        }
        /// <summary>
        /// 取得維護畫面資料
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <returns></returns>
        public DataTable getData_PayModify01DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPayNo)
        {
            // Pure pass-through. The four keys are the year, the application number, the decision
            // number and the payment number, in that order. Every argument is an int, so swapped
            // arguments still compile.
            return new DAT.Pay01().getData_PayModify01DTO(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbPayNo);
        }
        /// <summary>
        /// 取得維護畫面資料For 列印用
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <returns></returns>
        public DataTable getData_PayModify01DTO_ForPrint(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPayNo)
        {
            // Same keys as getData_PayModify01DTO. The print variant only changes which DAT query
            // runs.
            return new DAT.Pay01().getData_PayModify01DTO_ForPrint(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbPayNo);
        }

        /// <summary>
        /// 取得維護畫面資料 工具
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsPayNo"></param>
        /// <returns></returns>
        public DataTable getData_PayModify02DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsPayNo)
        {
            // This method and its print variants take the payment number as tmptsPayNo, not
            // tmptsbPayNo. The position and meaning are the same as in the PayModify01 methods.
            return new DAT.Pay01().getData_PayModify02DTO(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsPayNo);
        }

        /// <summary>
        /// 取得維護畫面資料 列印 資料
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsPayNo"></param>
        /// <returns></returns>
        public DataTable getData_PayModify02DTO_ForPrint(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsPayNo)
        {
            return new DAT.Pay01().getData_PayModify02DTO_ForPrint(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsPayNo);
        }

        /// <summary>
        /// 取得維護畫面資料 列印 資料 根據領據型態調整資料
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsPayNo"></param>
        /// <returns></returns>
        public DataTable getData_PayModify02DTO_ForPrint_PayOffset(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsPayNo)
        {
            // Forwards unchanged. Any adjustment by receipt type happens inside the DAT method,
            // not here.
            return new DAT.Pay01().getData_PayModify02DTO_ForPrint_PayOffset(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsPayNo);
        }
        /// <summary>
        /// 銜接資訊
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPrePayYear"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <returns></returns>
        public DataTable getData_selectPrePay01DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
            int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq)
        {
            // Uses Pay02, not Pay01. Unlike the other lookups here, the previous-period year comes
            // before the two sequence numbers.
            return new Pay.DAT.Pay02().getData_selectPrePay01DTO(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo,
                 tmptsbPrePayYear, tmptsbApplySeq, tmptsbDecideSeq);
        }

        /// <summary>
        /// 銜接前期 已具領單號
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPrePayYear"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <returns></returns>
        public DataTable getData_selectPrePaytsbReceipt(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
            int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq)
        {
            // Same argument order as getData_selectPrePay01DTO. Keep the two in step when changing
            // either one.
            return new Pay.DAT.Pay02().getData_selectPrePaytsbReceipt(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo,
                tmptsbPrePayYear, tmptsbApplySeq, tmptsbDecideSeq);
        }

        /// <summary>
        /// 銜接資訊 For 銜接
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPrePayYear"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <param name="tmptsbApplyWordNum">是否連番</param>
        /// <param name="tmpIsCarryOver">是否銜接  經費管理出來的  領據  未銜接則為Flase 反之 True </param>
        /// <returns></returns>
        public DataTable getData_selectPrePay01DTO_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
            int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver = true)
        {
            // Forwards to getData_selectPrePay01DTO_forCarryOver2, not to a DAT method of the same
            // name. Look for the "2" method when tracing this call. tmpIsCarryOver defaults to
            // true, so callers that omit it are treated as carried over.
            return new Pay.DAT.Pay02().getData_selectPrePay01DTO_forCarryOver2(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo,
                 tmptsbPrePayYear, tmptsbApplySeq, tmptsbDecideSeq, tmptsbApplyWordNum,tmpIsCarryOver);
        }

        /// <summary>
        /// 銜接前期 已具領單號 For 銜接
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPrePayYear"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <param name="tmptsbApplyWordNum"></param>
        /// <param name="tmpIsCarryOver"></param>
        /// <returns></returns>
        public DataTable getData_selectPrePaytsbReceipt_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
          int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver = true)
        {
            // Unlike the method above, this one forwards to the same-named DAT method. It uses the
            // same default of tmpIsCarryOver = true.
            return new Pay.DAT.Pay02().getData_selectPrePaytsbReceipt_forCarryOver(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo,
                 tmptsbPrePayYear, tmptsbApplySeq, tmptsbDecideSeq, tmptsbApplyWordNum, tmpIsCarryOver);
        }


        /// <summary>
        /// 銜接後期 預估金流 
        /// after call 
        /// getData_selectPrePay01DTO
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <returns></returns>
        public DataTable getData_selectEstimate01DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
            int tmptsbApplySeq, int tmptsbDecideSeq = 0)
        {
            // Uses Pay03. tmptsbDecideSeq defaults to 0 when omitted, and that 0 is passed through
            // to the query as a real value. The summary says to call this after
            // getData_selectPrePay01DTO.
            return new Pay.DAT.Pay03().getData_selectEstimate01DTO(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbApplySeq, tmptsbDecideSeq);
        }

        /// <summary>
        /// 餘額來正式限制未付金額(=核定金額-實支累計)
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <returns></returns>
        public DataTable getData_selectEstimateOverAgainst(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
          int tmptsbApplySeq, int tmptsbDecideSeq = 0)
        {
            // Same keys and the same default of tmptsbDecideSeq = 0 as
            // getData_selectEstimate01DTO. Per the summary, the result is the unpaid limit, that
            // is, the approved amount minus the cumulative actual spending.
            return new Pay.DAT.Pay03().getData_selectEstimateOverAgainst(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbApplySeq, tmptsbDecideSeq);
        }

        /// <summary>
        /// 取得超付金額
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <returns></returns>
        public DataTable getData_selectEstimateOverAgainst_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
          int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver)
        {
            // Unlike the non-carry-over method, nothing here has a default. Callers must pass the
            // decision sequence, the word-number string and the carry-over flag explicitly.
            return new Pay.DAT.Pay03().getData_selectEstimateOverAgainst_forCarryOver(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbApplySeq, tmptsbDecideSeq, tmptsbApplyWordNum, tmpIsCarryOver);
        }



        /// <summary>
        /// Carry-over form of getData_selectEstimate01DTO, with no defaults. It forwards to
        /// getData_selectEstimate01DTO_forCarryOver2.
        /// </summary>
        public DataTable getData_selectEstimate01DTO_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
            int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver)
        {
            // As with the other "2" call, the DAT method name differs from this wrapper's name.
            return new Pay.DAT.Pay03().getData_selectEstimate01DTO_forCarryOver2(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbApplySeq, tmptsbDecideSeq, tmptsbApplyWordNum, tmpIsCarryOver);
        }



        /// <summary>
        /// 更新Pay 期別資料
        /// </summary>
        /// <param name="tmpFinalKind"></param>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPayYear"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <param name="tmptsbPayNo"></param>
        public void Update_tsbFinalKind(string tmpFinalKind, int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo,
                    int tmptsbPayYear, int tmptsbApplySeq, int tmptsbDecideSeq, int tmptsbPayNo)
        {
            // The kind string comes first, then the keys. The pay year sits between the decision
            // number and the application sequence. That order differs from the read methods, so
            // check the order when adding arguments.
            new Pay.DAT.Pay01().Update_tsbFinalKind(tmpFinalKind, tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbPayYear
                                                                   , tmptsbApplySeq, tmptsbDecideSeq, tmptsbPayNo);
        }


        /// <summary>
        /// 更新管控待辦清單審查紀錄
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPayYear"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <param name="tsbPassFlag"></param>
        /// <param name="tmptsbPassUser"></param>
        /// <param name="tsbPassDTime"></param>
        public void Update_tsbPay_tsbPassFlag(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPayYear, int tmptsbPayNo
           , string tsbPassFlag, string tmptsbPassUser, DateTime? tsbPassDTime)
        {
            // tsbPassDTime is nullable and is handed on as is. Any handling of null happens in the
            // DAT layer.
            new Pay.DAT.Pay01().Update_tsbPay_tsbPassFlag(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbPayYear, tmptsbPayNo, tsbPassFlag, tmptsbPassUser, tsbPassDTime);
        }


        /// <summary>
        /// 更新管控待辦清單審查紀錄 NoTrigger
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbPayYear"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <param name="tsbPassFlag"></param>
        /// <param name="tmptsbPassUser"></param>
        /// <param name="tsbPassDTime"></param>
        public void Update_tsbPay_tsbPassFlag_NoTrigger(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPayYear, int tmptsbPayNo
         , string tsbPassFlag, string tmptsbPassUser, DateTime? tsbPassDTime)
        {
            // Takes the same arguments in the same order as Update_tsbPay_tsbPassFlag. Choosing
            // this method only selects the NoTrigger DAT method.
            new Pay.DAT.Pay01().Update_tsbPay_tsbPassFlag_NoTrigger(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo, tmptsbPayYear, tmptsbPayNo, tsbPassFlag, tmptsbPassUser, tsbPassDTime);
        }



        /// <summary>
        /// 確認有無檢視內容
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <returns></returns>
        public DataTable Chk_HavetsbInspect(int tmptsbYear, int tmptsbApplyNo
           , int tmptsbDecideNo)
        {
            // Returns a DataTable rather than a bool. Callers decide from its rows whether
            // inspection content exists.
            return new Pay.DAT.Pay01().Chk_HavetsbInspect(tmptsbYear, tmptsbApplyNo
                                                           , tmptsbDecideNo);
        }

        /// <summary>
        /// 依利息歸屬自行修改  實支利息更新進Pay的 撥款金額
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <param name="tmptsbPayYear"></param>
        /// <returns></returns>
        public String gettsbInterest_DecideMoney(int tmptsbYear, int tmptsbApplyNo
                                        , int tmptsbDecideNo
                                        , int tmptsbApplySeq
                                        , int tmptsbDecideSeq
                                        , int tmptsbPayNo
                                        , int tmptsbPayYear)
        {
            // Uses Pay04 and returns a String, not a number. Callers must convert it themselves.
            // The payment number comes before the pay year here, which is the reverse of the
            // update methods.
            return new Pay.DAT.Pay04().gettsbInterest_DecideMoney(tmptsbYear, tmptsbApplyNo
                                        , tmptsbDecideNo
                                        , tmptsbApplySeq
                                        , tmptsbDecideSeq
                                        , tmptsbPayNo
                                        , tmptsbPayYear);
        }

        /// <summary>
        /// 取得申請表資料 
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <returns></returns>
        public DataTable Get_tsbapplyRow(int tmptsbYear, int tmptsbApplyNo)
        {
            // Keyed only by year and application number, so it reads the application row without
            // regard to decision or payment.
            return new Pay.DAT.Pay01().Get_tsbapplyRow(tmptsbYear, tmptsbApplyNo);
        }

        /// <summary>
        /// 當該次付款有簽證幫付->則該筆付款的實付金額為簽證認列金額
        /// 簽證認列的另一個換算為付款可核銷的上限
        /// </summary>
        /// <param name="tmptsbYear"></param>
        /// <param name="tmptsbApplyNo"></param>
        /// <param name="tmptsbDecideNo"></param>
        /// <param name="tmptsbApplySeq"></param>
        /// <param name="tmptsbDecideSeq"></param>
        /// <param name="tmptsbPayNo"></param>
        /// <param name="tmptsbPayYear"></param>
        /// <param name="tmptsbPayNoMapping">銜接Pay?NO 除正常流程時为當期撥款編號 撥款程序為0</param>
        /// <param name="tsbFinalKind"></param>
        /// <param name="tmpISSetPayVisaAdjustMoney">是否 當該次付款有簽證幫付</param>
        public void UpdateActPayVisaAdjustMoney(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq, int tmptsbPayNo, int tmptsbPayYear
            , int tmptsbPayNoMapping, string tsbFinalKind, bool tmpISSetPayVisaAdjustMoney)
        {
            // Per the parameter docs, tmptsbPayNoMapping is the current payment number in the
            // normal flow and 0 in the disbursement procedure. tmpISSetPayVisaAdjustMoney tells
            // the DAT layer whether this payment has an audit-covered part.
            new Pay.DAT.Pay04().UpdateActPayVisaAdjustMoney(tmptsbYear, tmptsbApplyNo, tmptsbDecideNo
            , tmptsbApplySeq, tmptsbDecideSeq, tmptsbPayNo, tmptsbPayYear, tmptsbPayNoMapping, tsbFinalKind, tmpISSetPayVisaAdjustMoney);
        }

        /// <summary>
        /// 當本次為一般付款->檢查該計畫是否有诶選為簽證，有則不允許勾選，並要回復false
        /// </summary>
        public bool CheckhaveOthertsbFinalKind(int tmptsbYear, int tmptsbApplyNo, int tmptsbApplySeq, int tmptsbDecideNo, int tmptsbDecideSeq, int tmptsbPayNo)
        {
            // Watch the argument order. The application sequence comes before the decision number
            // here, unlike the other methods. Because every argument is an int, swapping them
            // compiles without error. Per the summary, a true result blocks selecting an ordinary
            // payment.
            return new Pay.DAT.Pay04().CheckhaveOthertsbFinalKind(tmptsbYear, tmptsbApplyNo, tmptsbApplySeq, tmptsbDecideNo, tmptsbDecideSeq, tmptsbPayNo);
        }


    }
}
