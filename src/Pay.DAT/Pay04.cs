/*
 * Works out the money figures for one decision detail line, keyed by year, application number,
 * decision number, application item and decision item. UpdateActPayVisaAdjustMoney drives the main
 * path. It calls GetActPayVisaAdjustMoney for the decided amount and the sum already paid, and
 * CheckTsbFinalKindData for the amount returned. It then writes decided minus paid minus returned
 * into actPayVisa.acvAdjustMoney, or writes zero unless the payment is a final one and adjustment
 * is requested. gettsbInterest_DecideMoney and CheckhaveOthertsbFinalKind are separate lookups
 * over the same key. Every query goes through DataBaseExt.SelectQueryData with named SQL
 * parameters, and the class holds no fields, so calls share nothing but the database.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MyLibrary;
using ToolsFun;

namespace Pay.DAT
{
    /// <summary>
    /// 付款管理_付款變更功能
    /// </summary>
    public class Pay04
    {
        /// <summary>
        /// 2016.05.27 撈取tsbPay tsbPayDtl 全部要計算的 ---核定金額  核銷金額-核撥金額 
        /// </summary>
        /// <param name="tsbYear"></param> 年度
        /// <param name="tsbApplyNo"></param>申請書號
        /// <param name="tsbDecideNo"></param>決行序號
        /// <param name="tsbApplySeq"></param>申請項次
        /// <param name="tsbDecideSeq"></param>決行項次
        /// <param name="tsbPayNo"></param>付款次數 本來編輯的那一筆不算
        public string gettsbInterest_DecideMoney(int tmptsbYear,
                                     int tmptsbApplyNo,
                                     int tmptsbDecideNo,
                                     int tmptsbApplySeq,
                                     int tmptsbDecideSeq,
                                     int tmptsbPayNo,
                                     int tmptsbPayYear)
        {

            // Adds three totals: the fees on pay details of this pay year, leaving out the pay
            // number being edited, plus the estimate sums from tsbEstimate and tsbMHWEstImport,
            // which are not filtered by pay year. The WHERE tests columns of B, so rows without a
            // detail drop out and the LEFT JOIN acts as an inner join. With no GROUP BY the query
            // still yields one row when no detail matches, and the total is then just the
            // estimates. Example: fees 300 on pay 1 and 200 on pay 2, editing pay 2, estimates
            // 1000 and 0 gives 1300.
            string strSQL = @"
--所有預撥　沖抵 資料
SELECT   
ISNULL(SUM(B.tsbFee)  , 0)

+
 ---估列 金額(不分年中 年底)
(SELECT   ISNULL(SUM(tsbEstimateMoney),0) FROM tsbEstimate E
  WHERE E.tsbYear =@tsbYear
AND E.tsbApplyNo=@tsbApplyNo
AND E.tsbDecideNo=@tsbDecideNo
--AND E.tsbPayYear=104
AND E.tsbApplySeq=@tsbApplySeq
AND E.tsbDecideSeq=@tsbDecideSeq
 )

+
 ---估列 金額(不分年中 年底) _疾管屬 等承轉單位用 
 --- PS   tsbEstimate 有出現資料就不會出現在  tsbMHWEstImport
(SELECT  ISNULL(SUM(tsbEstimateMoney), 0) FROM tsbMHWEstImport M
   WHERE M.tsbYear =@tsbYear
AND M.tsbApplyNo=@tsbApplyNo
AND M.tsbDecideNo=@tsbDecideNo
--AND E.tsbPayYear=104
AND M.tsbApplySeq=@tsbApplySeq
AND M.tsbDecideSeq=@tsbDecideSeq

 )

as '核定金額'
 
FROM

dbo.tsbPay AS A
LEFT JOIN
dbo.tsbPayDtl AS B 

ON    A.tsbYear = B.tsbYear 
  AND A.tsbApplyNo = B.tsbApplyNo 
  AND A.tsbDecideNo = B.tsbDecideNo 
  AND A.tsbPayYear = B.tsbPayYear 
  AND A.tsbPayNo = B.tsbPayNo

WHERE B.tsbYear =@tsbYear
AND B.tsbApplyNo=@tsbApplyNo
AND B.tsbDecideNo=@tsbDecideNo
AND B.tsbPayYear=@tsbPayYear
AND B.tsbApplySeq=@tsbApplySeq
AND B.tsbDecideSeq=@tsbDecideSeq

AND A.tsbPayNo NOT in (@tsbPayNo) --目前編輯的那一筆不算

";
            // Parameters bind by name, so their order here does not matter. This method takes the
            // decision number before the application item, while GetActPayVisaAdjustMoney takes
            // them the other way round, so each caller must follow its own signature.
            SqlParameter[] pars = 
            {
                 
                new SqlParameter("@tsbYear",tmptsbYear),
                new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                new SqlParameter("@tsbPayNo",tmptsbPayNo),
                new SqlParameter("@tsbPayYear",tmptsbPayYear)

            };
            DataTable dtbtemp = DataBaseExt.SelectQueryData(strSQL, pars);
            if (dtbtemp.Rows.Count > 0)
            {
                // Returns the single aggregate cell, the combined total, in its text form.
                return dtbtemp.Rows[0][0].ToString();
            }
            else
                return "";
        }

        /// <summary>
        /// 2016.08.02   編製付款單，取得決行調整金額
        /// </summary>
        /// <param name="tsbYear"></param> 年度
        /// <param name="tsbApplyNo"></param>申請書號
        /// <param name="tsbApplySeq"></param>申請項次
        /// <param name="tsbDecideNo"></param>決行序號
        /// <param name="tsbDecideSeq"></param>決行項次
        public DataTable GetActPayVisaAdjustMoney(int tmptsbYear,
                                                 int tmptsbApplyNo,
                                                 int tmptsbApplySeq,
                                                 int tmptsbDecideNo,
                                                 int tmptsbDecideSeq)
        {
            // The inner query D joins applications with tsbPassFlag '1' and tsbKindNum 'Case' to
            // their decisions and decision details. The outer filters narrow D to the one detail
            // named by the five keys. tsbPay_tsbMoneySUM sums tsbPayDtl.tsbMoney for that detail
            // across every pay year and pay number, including the pay being edited. acmNo1 is
            // turned to NULL when stored as 0, so a zero and a missing value read the same to the
            // caller.
            string strSQL = @"
SELECT TOP 100 PERCENT
--    CP.plnPlanCode as    codPlanCode_plnPlanCode
--,	  CP.plnPlanName as    codPlanCode_plnPlanName
--,   CO.oulOutlayCode as  codOutlayCode_oulOutlayCode
--,   CO.oulOutlayName as  codOutlayCode_oulOutlayName  
     ISNULL(tsbDecideDtl_tsbMoney,0)   as   tsbDecideDtl_tsbMoney    --核定明細金額
,    (
     select ISNULL(SUM(TPYD.tsbMoney),0) from tsbPay TPY join tsbPayDtl  TPYD  
	 on  TPY.tsbYear  =TPYD.tsbYear 
     AND TPY.tsbApplyNo  =TPYD.tsbApplyNo 
     AND TPY.tsbDecideNo =TPYD.tsbDecideNo
     AND TPY.tsbPayYear=TPYD.tsbPayYear
     AND TPY.tsbPayNo=TPYD.tsbPayNo
  where 
     TPYD.tsbYear = D.tsbDecideDtl_tsbYear
	 AND TPYD.tsbApplyNo =D.tsbDecideDtl_tsbApplyNo
	 AND TPYD.tsbDecideNo =D.tsbDecideDtl_tsbDecideNo
	 AND TPYD.tsbApplySeq =D.tsbDecideDtl_tsbApplySeq
	 AND TPYD.tsbDecideSeq =D.tsbDecideDtl_tsbDecideSeq

      )  as tsbPay_tsbMoneySUM   --'該筆核定明細的核銷總金額'

	  ,tsbDecideDtl_tsbYear       as  tsbYear
	  ,tsbDecideDtl_tsbApplyNo    as  tsbApplyNo
	  ,tsbDecideDtl_tsbApplySeq   as  tsbApplySeq
	  ,tsbDecideDtl_tsbDecideNo   as  tsbDecideNo
	  ,tsbDecideDtl_tsbDecideSeq  as  tsbDecideSeq
      ,NULLIF(tsbDecideDtl_acmNo1,0)    as   acmNo1          
--,   *
  FROM
(
    --#region ↓↓ 原始 SQL ↓↓ ------------------------------------------------------------------------------------------------
    
SELECT 

  A.tsbYear				as            tsbApply_tsbYear				
, A.tsbApplyNo			as	          tsbApply_tsbApplyNo					
, A.tsbTrustSubsidyName		as	      tsbApply_tsbTrustSubsidyName	
--, A.tsbKindID						  
, A.tsbKindNum					as	  tsbApply_tsbKindNum			
, A.tsbPlanCode					as	  tsbApply_tsbPlanCode			
, A.tsbBgtYear					as	  tsbApply_tsbBgtYear			
, A.tsbBgtMonth					as	  tsbApply_tsbBgtMonth			
, A.tsbBgtUnitNo				as	  tsbApply_tsbBgtUnitNo		
, A.tsbApplyWordNum				as	  tsbApply_tsbApplyWordNum		
, A.tsbLastApplyWordNum			as	  tsbApply_tsbLastApplyWordNum	
, A.tsbMarkDate					as	  tsbApply_tsbMarkDate			
, A.tsbMarkUnitNo				as	  tsbApply_tsbMarkUnitNo		
, A.tsbMarkUserNo				as	  tsbApply_tsbMarkUserNo		
, A.tsbWorkUnitNo				as	  tsbApply_tsbWorkUnitNo		
, A.tsbWorkUserNo				as	  tsbApply_tsbWorkUserNo		
, A.tsbMoney					as	  tsbApply_tsbMoney			
, A.tsbMemo						as	  tsbApply_tsbMemo				
, A.tsbSubMemo					as	  tsbApply_tsbSubMemo			
, A.tsbCreateDTime				as	  tsbApply_tsbCreateDTime		
, A.tsbCreateUser				as	  tsbApply_tsbCreateUser		
, A.tsbModifyDTime				as	  tsbApply_tsbModifyDTime		
, A.tsbModifyUser				as	  tsbApply_tsbModifyUser		
, A.tsbPassFlag					as	  tsbApply_tsbPassFlag			
, A.tsbPassDTime				as	  tsbApply_tsbPassDTime		
, A.tsbPassUser					as	  tsbApply_tsbPassUser			
, A.IsTransfer					as	  tsbApply_IsTransfer			
, A.IsInterest                	as    tsbApply_IsInterest  
        
---------------------------------
,B.tsbDecideNo as  tsbDecide_tsbDecideNo
,B.tsbPassFlag AS tsbDecide_tsbPassFlag
,B.tsbMoney as  tsbDecide_tsbMoney
,B.tsbDecideDate  as tsbDecide_tsbDecideDate 
,B.tsbMemo as tsbDecide_tsbMemo
,B.tsbPassDTime as tsbDecide_tsbPassDTime
,B.tsbWorkUnitNo as tsbDecide_tsbWorkUnitNo
,B.tsbWorkUserNo as  tsbDecide_tsbWorkUserNo
----------------------------------------

, C.tsbYear            as          tsbDecideDtl_tsbYear          
, C.tsbApplyNo         as          tsbDecideDtl_tsbApplyNo       
, C.tsbApplySeq        as          tsbDecideDtl_tsbApplySeq      
, C.tsbDecideNo        as          tsbDecideDtl_tsbDecideNo      
, C.tsbDecideSeq       as          tsbDecideDtl_tsbDecideSeq     
, C.tsbBgtKind         as          tsbDecideDtl_tsbBgtKind       
, C.tsbBgtYear         as          tsbDecideDtl_tsbBgtYear       
, C.tsbBgtMonth        as          tsbDecideDtl_tsbBgtMonth    
, C.tsbPayeeKind         as        tsbDecideDtl_tsbPayeeKind   --新增
, C.tsbPayeeNo         as          tsbDecideDtl_tsbPayeeNo       
, C.tsbPayeeName       as          tsbDecideDtl_tsbPayeeName     
, C.tsbOutlayYear      as          tsbDecideDtl_tsbOutlayYear    
, C.tsbOutlayCode      as          tsbDecideDtl_tsbOutlayCode    
, C.tsbBgtSourceCode   as          tsbDecideDtl_tsbBgtSourceCode 
, C.tsbAccKind         as          tsbDecideDtl_tsbAccKind       
, C.tsbBizCode         as          tsbDecideDtl_tsbBizCode       
, C.tsbMoney           as          tsbDecideDtl_tsbMoney         
, C.tsbMoney1          as          tsbDecideDtl_tsbMoney1    
, C.tsbMoneyTotal          as      tsbDecideDtl_tsbMoneyTotal    
, C.tsbMemo            as          tsbDecideDtl_tsbMemo        
, C.tsbContractDTime   as          tsbDecideDtl_tsbContractDTime  
, C.tsbPlanCode        as          tsbDecideDtl_tsbPlanCode      
, C.tsbBgtDepCode      as          tsbDecideDtl_tsbBgtDepCode
, C.tsbHostName        as          tsbDecideDtl_tsbHostName
, C.tsbCaseKind        as          tsbDecideDtl_tsbCaseKind
, C.tsbContractMoney   as          tsbDecideDtl_tsbContractMoney
, C.inspect            as          tsbDecideDtl_inspect
, C.acmNo1             as          tsbDecideDtl_acmNo1

------------------------------------------------------------

--,B.tsbPayeeKind

from  dbo.tsbApply as A
LEFT join  dbo.tsbDecide as B 
                     on A.tsbYear =B.tsbYear 
                     AND  A.tsbApplyNo =B.tsbApplyNo 
LEFT join dbo.tsbDecideDtl  as C
                       on C.tsbYear =B.tsbYear 
                     AND  C.tsbApplyNo =B.tsbApplyNo 
					 AND  C.tsbDecideNo =B.tsbDecideNo

WHERE A.tsbPassFlag='1'   
  AND A.tsbKindNum='Case'    

    --#endregion ↑↑ ---------------------------------------------------------------------------------------------------------
) D

left join codPlanCode as CP on CP.codCodeVer = D.tsbDecideDtl_tsbOutlayYear and CP.plnPlanCode =D.tsbDecideDtl_tsbPlanCode
left join codOutlayCode as CO on  CO.codCodeVer = D.tsbDecideDtl_tsbOutlayYear and CO.oulOutlayCode =D.tsbDecideDtl_tsbOutlayCode

 WHERE 1 = 1
  AND  ISNULL(D.tsbDecideDtl_tsbDecideSeq,'') <> '' --要有核定明細資料
  --AND D.tsbApply_tsbYear = 105
--AND isnull(BtsbWorkUnitNo, tsbWorkUnitNo) = '14' 
  
  AND D.tsbDecideDtl_tsbYear      =@tsbYear
  AND D.tsbDecideDtl_tsbApplyNo   =@tsbApplyNo
  AND D.tsbDecideDtl_tsbApplySeq  =@tsbApplySeq
  AND D.tsbDecideDtl_tsbDecideNo  =@tsbDecideNo
  AND D.tsbDecideDtl_tsbDecideSeq =@tsbDecideSeq

--ORDER BY D.tsbApply_tsbApplyWordNum DESC,D.tsbDecide_tsbDecideNo DESC

";
            SqlParameter[] pars =
            {
                 
                new SqlParameter("@tsbYear",tmptsbYear),
                new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),

            };
            DataTable dtbtemp = DataBaseExt.SelectQueryData(strSQL, pars);

            // Returns the raw table, which the caller reads only at row 0. An empty table means
            // the detail does not exist or its application fails the flag and kind filters.
            return dtbtemp;
        }



        /// <summary>
        /// 2016.05.27 撈取付款單要檢查的結清資料-
        /// </summary>
        /// <param name="tsbYear"></param> 年度
        /// <param name="tsbApplyNo"></param>申請書號
        /// <param name="tsbDecideNo"></param>決行序號
        /// <param name="tsbApplySeq"></param>申請項次
        /// <param name="tsbDecideSeq"></param>決行項次
        public DataTable CheckTsbFinalKindData(int tsbYear,
                                     int tsbApplyNo,
                                     int tsbDecideNo,
                                     int tsbApplySeq,
                                     int tsbDecideSeq
                                     )
        {

            // Runs as one batch. A table variable gets one row, RowNumber 1, from the prepayment
            // total, and each later UPDATE fills one more column of that row from its own table
            // before the final SELECT returns it. The INSERT always adds a row, because SUM with
            // no GROUP BY yields one row even when nothing matches. The prepay and decided totals
            // have no ISNULL around the sum and stay NULL when nothing matches. The offset,
            // receipt and paid totals fall back to 0.
            string strSQL = @"
--NORVIREX_Merge\NORVIREX\NORVIREX\shareFunction01\fun05.cs
--declare @tsbYear int  =105
--declare @tsbApplyNo int  =2957
--declare @tsbDecideNo int  =1
--declare @tsbApplySeq int  =1
--declare @tsbDecideSeq int  =1


   declare   @TempTable   table  (
[TotalPrePayMoney][money] NULL,    --預撥金額
[TotalPayOffsetMoney][money] NULL,  --沖抵金額
[TotaltsbReceiveMoney][money] NULL,  --繳回金額
[TotaltsbDecideDtlMoney][money] NULL,  --核定金額
[TotaltsbpayDtlMoney][money] NULL,  --核銷金額
[RowNumber][smallint] Not Null 
)
INSERT  INTO @TempTable ( TotalPrePayMoney ,[RowNumber])

SELECT 
SUM(tsbMoney) as TotalPrePayMoney,1  --預撥金額
--*
 from tsbPrePayDtl
where tsbYear=@tsbYear 
and tsbApplyNo =@tsbApplyNo
and tsbDecideNo =@tsbDecideNo
--and tsbPrePayYear=@tsbPrePayYear
--and tsbPrePayNo=1
and tsbApplySeq=@tsbApplySeq
and tsbDecideSeq=@tsbDecideSeq ;
 
--select * from  @TempTable  偵錯用
 Update   @TempTable 
 set  [TotalPayOffsetMoney] = (
select 
 ISNULL(SUM(tsbPreMoney), 0)  as TotalPayOffsetMoney   --沖抵金額
--,*
from tsbPayOffset WHERE
tsbYear=@tsbYear 
and ISNULL(tsbApplyNoPre, tsbApplyNo)=@tsbApplyNo  
--and ISNULL(tsbDecideNoPre,tsbDecideNo)=@tsbDecideNo
and ISNULL(tsbApplySeqPre,tsbapplyseq)=@tsbapplyseq  
and ISNULL(tsbDecideSeqPre,tsbDecideSeq) =@tsbDecideSeq
)
where [RowNumber]=1;

--select * from  @TempTable  偵錯用
Update   @TempTable 
 set  [TotaltsbReceiveMoney] = (
select 
 ISNULL(SUM(tsbReceiveMoney), 0)  as TotaltsbReceiveMoney   --預撥繳回金額
--,*
from tsbReceipt WHERE
tsbYear=@tsbYear 
--AND tsbpayYear=105
--AND tsbPrePayYear =105
and  tsbApplyNo=@tsbApplyNo  
--and ISNULL(tsbDecideNoPre,tsbDecideNo)=1
and tsbapplyseq=@tsbapplyseq 
and tsbDecideSeq =@tsbDecideSeq
--and tsbPrepayNo 
--and tsbPayYear
--and tsbPayNo
)
where [RowNumber]=1;

-------核定金額
Update   @TempTable 
 set  [TotaltsbDecideDtlMoney] = (
select SUM(ISNULL(tsbMoney,0)) from tsbDecideDtl
where tsbyear=@tsbyear
and tsbapplyno =@tsbApplyNo
and tsbDecideNo=@tsbDecideNo
and tsbApplyseq =@tsbApplyseq
and tsbDecideSeq =@tsbDecideSeq
)
where [RowNumber]=1;



Update   @TempTable 
 set  [TotaltsbpayDtlMoney] = (
select ISNULL(sum(tsbMoney),0) from tsbPayDtl
where tsbyear=@tsbyear
and tsbapplyno =@tsbapplyno
and tsbDecideNo=@tsbDecideNo
and tsbApplyseq =@tsbApplyseq
and tsbDecideSeq =@tsbDecideSeq
)
where [RowNumber]=1;

select * from  @TempTable

";
            System.Collections.Generic.List<SqlParameter> pars = new System.Collections.Generic.List<SqlParameter>();

            pars.Add(new SqlParameter("@tsbYear", tsbYear));
            pars.Add(new SqlParameter("@tsbApplyNo", tsbApplyNo));
            pars.Add(new SqlParameter("@tsbDecideNo", tsbDecideNo));
            pars.Add(new SqlParameter("@tsbApplySeq", tsbApplySeq));
            pars.Add(new SqlParameter("@tsbDecideSeq", tsbDecideSeq));
            DataTable dtbtemp = DataBaseExt.SelectQueryData(strSQL, pars.ToArray());

            // Filters differ per table. Offsets match on their *Pre columns when those are set and
            // on their own columns otherwise. Neither offsets nor receipts test the decision
            // number. Of the five totals, UpdateActPayVisaAdjustMoney reads only
            // TotaltsbReceiveMoney.
            return dtbtemp;
        }



        /// <summary>
        /// 編製付款單，當核銷明細有多筆時，計算職換人員核銷明細金額
        /// </summary>
        public void UpdateActPayVisaAdjustMoney(int tmptsbYear,
                                       int tmptsbApplyNo,
                                       int tmptsbDecideNo,
                                       int tmptsbApplySeq,
                                       int tmptsbDecideSeq,
                                       int tmptsbPayNo,
                                       int tmptsbPayYear,
                                       int tmptsbPayNoMapping,
             string tsbFinalKind,
                                       bool tmpISSetPayVisaAdjustMoney)
        {
            DataTable dtb = new DataTable();
            // Note the argument order. GetActPayVisaAdjustMoney takes the application item before
            // the decision number, and CheckTsbFinalKindData takes them the other way round.
            dtb = GetActPayVisaAdjustMoney(tmptsbYear,
                                          tmptsbApplyNo,
                                          tmptsbApplySeq,
                                          tmptsbDecideNo,
                                         tmptsbDecideSeq);

            DataTable dtbCheckFinalKind = new DataTable();

            // Runs even when the decision detail is missing, but its single row is read only
            // inside the branch below.
            dtbCheckFinalKind = CheckTsbFinalKindData(tmptsbYear,
                                                      tmptsbApplyNo,
                                                      tmptsbDecideNo,
                                                      tmptsbApplySeq,
                                                      tmptsbDecideSeq);

            // Both stay 0 when no decision detail row is found. The UPDATE then writes 0, and its
            // acmNo1 key falls back to the decision item.
            int TotalAdjust = 0, acmNo1 = 0;

            //同核定明細計算差額
            if (dtb.Rows.Count > 0)
            {
                int intDecideMoney = StrFun.atoi(dtb.Rows[0]["tsbDecideDtl_tsbMoney"]);
                int intAccountMoney = StrFun.atoi(dtb.Rows[0]["tsbPay_tsbMoneySUM"]);                  //該筆核銷明細金額加總

                // Indexes Rows[0] without a count check, relying on CheckTsbFinalKindData always
                // returning exactly one row.
                int TotaltsbReceiveMoney = StrFun.atoi(dtbCheckFinalKind.Rows[0]["TotaltsbReceiveMoney"]);  //繳回

                // The amount still owed on the decided sum. Example: decided 100000, paid 95000
                // across all payments and returned 3000 gives 2000. Overpayment gives a negative
                // value.
                TotalAdjust = intDecideMoney - intAccountMoney - TotaltsbReceiveMoney;
                                     //決行項次 (設定為決行項次才需要轉帳)
                acmNo1 = StrFun.atoi(dtb.Rows[0]["acmNo1"]);
            }
            //非結清付款單金額為0
            if (!tsbFinalKind.Equals("1")) TotalAdjust = 0;

            //不需要調整金額
            if (tmpISSetPayVisaAdjustMoney == false) TotalAdjust = 0;


            ////更新決行調整金額到actpayvisa
            string strSQL = @"UPDATE  actPayVisa  SET 

--acvPassAdjustMoney=@tmpacvPassAdjustMoney 
acvAdjustMoney=@acvAdjustMoney 

 WHERE acmYear=@tsbYear
 AND   acmNo=@tsbApplyNo
 AND   acpPayYear  =@tsbPayYear
 AND   acpPayNo  =@tsbPayNoMapping
 AND   acvNo=@tsbApplySeq
 AND   acmNo1=ISNULL(  NULLIF(@acmNo1,0),   @tsbDecideSeq) --@tsbDecideSeq  20160805調整
 --AND acvNo1=@tsbDecideSeq --1  20160805調整
 AND   acvNo1=( case when ISNULL( NULLIF(@acmNo1,0),@tsbDecideSeq) = @tsbDecideSeq  then   1  else    @tsbDecideSeq end )  --2016.08.10分期付款單合併列印調整 '相容舊資料
 AND   acmNo2=@tsbDecideSeq
 AND   acvNo2=1
 AND   acvSubNo= ( case when ISNULL( NULLIF(@acmNo1,0),@tsbDecideSeq) = @tsbDecideSeq  then   1  else    @tsbDecideSeq end )   ";

            // At this point TotalAdjust is nonzero only when a detail row was found, tsbFinalKind
            // equals "1" and the adjust flag is true; a null tsbFinalKind throws at the Equals
            // call. The UPDATE keys on the mapped pay number tmptsbPayNoMapping, not tmptsbPayNo.
            // acmNo1 takes the detail's acmNo1 when nonzero and the decision item otherwise.
            // acvNo1 and acvSubNo are 1 when that chosen value equals the decision item, and equal
            // the decision item otherwise. Example: acmNo1 1 with decision item 3 gives acmNo1 1,
            // acvNo1 3 and acvSubNo 3.
            SqlParameter[] pars = {

                    new SqlParameter("@tsbYear", tmptsbYear ),
                    new SqlParameter("@tsbApplyNo", tmptsbApplyNo ),
                    new SqlParameter("@tsbPayYear", tmptsbPayYear ),
                    new SqlParameter("@tsbPayNoMapping", tmptsbPayNoMapping ),
                    new SqlParameter("@acmNo1", acmNo1 ),
                    new SqlParameter("@tsbDecideNo", tmptsbDecideNo ),
                    new SqlParameter("@tsbApplySeq", tmptsbApplySeq ),
                    new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq ),
                    new SqlParameter("@tsbPayNo", tmptsbPayNo ),

                    new SqlParameter("@acvAdjustMoney", TotalAdjust ),

                };

            // The UPDATE runs through the query helper and the table it returns is ignored. If no
            // actPayVisa row matches the key, the statement affects no rows.
            DataBaseExt.SelectQueryData(strSQL, pars);

        }
        /// <summary>
        /// 2016.05.27 判斷是否有兩個結清的付款單
        /// </summary>
        public bool CheckhaveOthertsbFinalKind(int tmptsbYear,
                                    int tmptsbApplyNo,
                                    int tmptsbApplySeq,
                                    int tmptsbDecideNo,
                                    int tmptsbDecideSeq,
                                    int tmptsbPayNo)
        {

            // Lists pay details marked final (tsbFinalKind 1) for the decision detail. The join to
            // tsbDecideDtl keeps only pay details whose decision detail exists. Pay year is not
            // filtered, so final pay details from any pay year count.
            string strSQL = @"select  TP.tsbFinalKind,TP.tsbPayNo, * from tsbDecideDtl  TD

join tsbPayDtl  TP on   
         TD.tsbYear = TP.tsbYear
	 AND TD.tsbApplyNo =TP.tsbApplyNo
	 AND TD.tsbDecideNo =TP.tsbDecideNo
	 AND TD.tsbApplySeq =TP.tsbApplySeq
	 AND TD.tsbDecideSeq =TP.tsbDecideSeq

	 where 1=1
	 And tsbFinalKind=1
  AND TP.tsbYear      =@tsbYear
  AND TP.tsbApplyNo   =@tsbApplyNo
  AND TP.tsbApplySeq  =@tsbApplySeq
  AND TP.tsbDecideNo  =@tsbDecideNo
  AND TP.tsbDecideSeq =@tsbDecideSeq ";
            SqlParameter[] pars =
            {
                 
                new SqlParameter("@tsbYear",tmptsbYear),
                new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                new SqlParameter("@tsbPayNo",tmptsbPayNo)
                
            };
            DataTable dtbtemp = DataBaseExt.SelectQueryData(strSQL, pars);
            // True only when exactly one final pay detail exists and it belongs to tmptsbPayNo.
            // Example: with tmptsbPayNo 2, a final on pay 2 alone gives true, while finals on pays
            // 2 and 3, on pay 3 only, or none give false.
            if (dtbtemp.Rows.Count ==1 && StrFun.atoi(dtbtemp.Rows[0]["tsbPayNo"])== tmptsbPayNo)
            {
                return true;
            }
            else
                return false ;
        }
    }
}
