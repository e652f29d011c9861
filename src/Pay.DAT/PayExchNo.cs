/*
 * Reads voucher ("exchange") numbers and the rows around them for prepayments and payments from
 * SQL Server, and returns each result as a DataTable. Each method builds one SQL batch as a string
 * and binds its integer and string inputs as SqlParameter values. It then passes both to
 * DataBaseExt.SelectQueryData and returns that table unchanged. The two prepayment queries join
 * prepayment headers and details to offset rows and to voucher rows in actPayVisa1; the first also
 * follows carry-over links in tsbTransfer. The payment query reads payment headers, details and
 * decide-detail amounts instead. The class keeps no state, so the methods can be called in any
 * order.
 */
using System;
using System.Data;
using System.Data.SqlClient;

using MyLibrary;

namespace Pay.DAT
{
    /// <summary>
    /// 用來查詢並顯示傳票編號
    /// </summary>
    public class PayExchNo
    {
        public DataTable getData_selectPrePay01DTO_forCarryOver2_ExchNo(
  int tmptsbYear
, int tmptsbApplyNo
, int tmptsbDecideNo
, int tmptsbPrePayYear
, int tmptsbPayNo
, string tmptsbApplyWordNum
, bool tmpIsCarryOver = true
)
        {




            // Header A joins details B on the full prepayment key, and D (decide detail) supplies
            // acmNo1 for B's line. Offset C matches on its Pre key columns when they are set and
            // on its own key otherwise, through ISNULL. Voucher row PV1 is located from C and D.
            // For example, with D.acmNo1 = 2 and D.tsbDecideSeq = 5, the query requires acmNo1 =
            // 2, acvNo1 = 5 and acvSubNo = 5; with acmNo1 NULL or 5 it requires acmNo1 = 5 and
            // acvNo1 = acvSubNo = 1. Because the WHERE tests C.tsbPayNo, a detail with no offset
            // row for that payment is dropped despite the LEFT JOIN.
            string sql = @"
--declare @tsbYear int=104
--declare @tsbApplyWordNum varchar(50) ='10300001'
--declare @tsbDecideNo int=1
--declare @tsbApplySeq int=1
--declare @tsbDecideSeq int=1
--declare @tsbApplyNo int=134

--記錄該結轉之前舊的相關Key
 declare   @TempTable   table  (
	[tsbNewYear] [smallint] NOT NULL,
	[tsbNewApplyNo] [int] NOT NULL,
	[tsbNewApplySeq] [int] NOT NULL,
	[tsbNewDecideNo] [int] NOT NULL,
	[tsbNewDecideSeq] [smallint] NOT NULL,
	[tsbNewApplyWordNum] [varchar](10) NULL,
	[tsbKind] [varchar](1) NULL,
	[tsbOldYear] [smallint] NOT NULL,
	[tsbOldApplyNo] [int] NOT NULL,
	[tsbOldApplySeq] [int] NOT NULL,
	[tsbOldDecideNo] [int] NOT NULL,
	[tsbOldDecideSeq] [smallint] NOT NULL,
	[tsbOldApplyWordNum] [varchar](10) NULL,
	[tsbNewBgtNo] [int] NULL
	);  
	
--記錄該筆節轉之後 不管事估列結轉 或 跨年度結轉的所有資料
 declare   @TempTable1   table  (
	[tsbNewYear] [smallint] NOT NULL,
	[tsbNewApplyNo] [int] NOT NULL,
	[tsbNewApplySeq] [int] NOT NULL,
	[tsbNewDecideNo] [int] NOT NULL,
	[tsbNewDecideSeq] [smallint] NOT NULL,
	[tsbNewApplyWordNum] [varchar](10) NULL,
	[tsbKind] [varchar](1) NULL,
	[tsbOldYear] [smallint] NOT NULL,
	[tsbOldApplyNo] [int] NOT NULL,
	[tsbOldApplySeq] [int] NOT NULL,
	[tsbOldDecideNo] [int] NOT NULL,
	[tsbOldDecideSeq] [smallint] NOT NULL,
	[tsbOldApplyWordNum] [varchar](10) NULL,
	[tsbNewBgtNo] [int] NULL
	);

	--結轉前資料
INSERT  INTO @TempTable 
select * from tsbTransfer
where  tsbNewYear =@tsbYear
   and  tsbNewApplyNo =@tsbApplyNo
  -- and  tsbNewApplySeq=@tsbApplySeq
   and  tsbNewDecideNo=@tsbDecideNo
  -- and  tsbNewDecideSeq=@tsbDecideSeq

--for Debug
--select * from @TempTable

    --結轉後資料
INSERT  INTO  @TempTable1
   select T.* from tsbTransfer T 
     right join   @TempTable as tmp  
    on  T.tsbOldYear =tmp.tsbOldYear
   and  T.tsbOldApplyNo =tmp.tsbOldApplyNo
   and  T.tsbOldApplySeq=tmp.tsbOldApplySeq
   and  T.tsbOldDecideNo=tmp.tsbOldDecideNo
   and  T.tsbOldDecideSeq=tmp.tsbOldDecideSeq 

--for Debug 
--select * from @TempTable1


--所有預撥　沖抵 資料
SELECT
  
 -- (select '('+A2.tsbApplyWordNum+'-'+LTRIM(C.FK_DetailNo1)+')'+ISNULL(C.tsbExchNo1,'')    from tsbApply  A2 where A2.tsbYear = A.tsbYear
 --  and  A2.tsbApplyNo = A.tsbApplyNo) as WordNumDetail ,


 (select '('+A2.tsbApplyWordNum+'-'+LTRIM(PV1.FK_DetailNo)+')'+ISNULL(PV1.acvExchNo,'')    from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as WordNumDetail ,



 (select A2.tsbApplyWordNum   from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as tsbApplyWordNum ,

 A.tsbYear              as          AtsbYear,                   
 A.tsbApplyNo           as          AtsbApplyNo,                
 A.tsbDecideNo          as          AtsbDecideNo,               
 A.tsbPrePayYear        as          AtsbPrePayYear,             
 A.tsbPrePayNo          as          AtsbPrePayNo,  
 A.tsbMarkDate          as          AtsbMarkDate,               
 A.tsbMarkUnitNo        as          AtsbMarkUnitNo,             
 A.tsbMarkUserNo        as          AtsbMarkUserNo,             
 A.tsbWorkUnitNo        as          AtsbWorkUnitNo,             
 A.tsbWorkUserNo        as          AtsbWorkUserNo,             
 A.tsbMoney             as          AtsbMoney,                  
 A.tsbMemo              as          AtsbMemo,                   
 A.tsbSubMemo           as          AtsbSubMemo,                
 A.tsbCreateDTime       as          AtsbCreateDTime,            
 A.tsbCreateUser        as          AtsbCreateUser,             
 A.tsbModifyDTime       as          AtsbModifyDTime,            
 A.tsbModifyUser        as          AtsbModifyUser,             
 A.tsbPassFlag         as           AtsbPassFlag,               
 A.tsbPassDTime         as          AtsbPassDTime,              
 A.tsbPassUser          as          AtsbPassUser,           
             
 B.tsbYear              as          BtsbYear,                   
 B.tsbApplyNo           as          BtsbApplyNo,                
 B.tsbDecideNo          as          BtsbDecideNo,               
 B.tsbPrePayYear        as          BtsbPrePayYear,             
 B.tsbPrePayNo          as          BtsbPrePayNo,               
 B.tsbApplySeq          as          BtsbApplySeq,               
 B.tsbDecideSeq         as          BtsbDecideSeq,    
 B.tsbPayeeNo           as          BtsbPayeeNo,                
 B.tsbPayeeName         as          BtsbPayeeName,              
 B.tsbOutlayYear        as          BtsbOutlayYear,             
 B.tsbOutlayCode        as          BtsbOutlayCode,             
 B.tsbBgtSourceCode     as          BtsbBgtSourceCode,          
 B.tsbAccKind           as          BtsbAccKind,                
 B.tsbBizCode           as          BtsbBizCode,                
 B.tsbMoney             as          BtsbMoney,                  
 B.tsbMemo              as          BtsbMemo,                   
 B.tsbPlanCode          as          BtsbPlanCode,               
 B.tsbExchNo            as          BtsbExchNo,                 
 B.tsbExchMakeDate      as          BtsbExchMakeDate,           
 B.tsbExchPassDate      as          BtsbExchPassDate,        

 C.tsbYear              as          CtsbYear,                   
 C.tsbApplyNo           as          CtsbApplyNo,                
 C.tsbDecideNo          as          CtsbDecideNo,               
 C.tsbPayYear           as          CtsbPayYear,                
 C.tsbPayNo             as          CtsbPayNo,                  
 C.tsbApplySeq          as          CtsbApplySeq,      
 C.tsbDecideSeq         as          CtsbDecideSeq,              
 C.tsbEstimateNo        as          CtsbEstimateNo,             
 C.tsbPrePayNo          as          CtsbPrePayNo,               
 C.tsbPrePayYear        as          CtsbPrePayYear,             
 C.tsbPayeeNo           as          CtsbPayeeNo,                
 C.tsbPayeeName         as          CtsbPayeeName,              
 C.tsbPlanCode          as          CtsbPlanCode,               
 C.tsbOutlayYear        as          CtsbOutlayYear,             
 C.tsbOutlayCode        as          CtsbOutlayCode,             
 C.tsbBgtSourceCode     as          CtsbBgtSourceCode,          
 C.tsbAccKind           as          CtsbAccKind,                
 C.tsbBizCode           as          CtsbBizCode,                
 C.tsbEstimateMoney     as          CtsbEstimateMoney,                     
 C.tsbPreMoney          as          CtsbPreMoney ,   
     
              --新增用
C.tsbApplyNoEst           as      CtsbApplyNoEst,
C.tsbDecideNoEst          as      CtsbDecideNoEst,
C.tsbApplySeqEst          as      CtsbApplySeqEst,
C.tsbDecideSeqEst         as      CtsbDecideSeqEst,
C.tsbDecideNoPre          as      CtsbDecideNoPre,
C.tsbApplyNoPre           as      CtsbApplyNoPre,
C.tsbApplySeqPre          as      CtsbApplySeqPre,
C.tsbDecideSeqPre         as      CtsbDecideSeqPre,

--C.FK_DetailNo1 as CFK_DetailNo1,
--C.FK_VisaNo1 as  CFK_VisaNo1,
--C.tsbExchNo1 as CtsbExchNo1,
--C.tsbExchMakeDate1 as CtsbExchMakeDate1,
--C.tsbExchPassDate1  as CtsbExchPassDate1

PV1.FK_DetailNo  as CFK_DetailNo1,
PV1.FK_VisaNo  as  CFK_VisaNo1,
PV1.acvExchNo  as CtsbExchNo1,
PV1.acvExchMakeDate   as CtsbExchMakeDate1,
PV1.acvExchPassDate  as CtsbExchPassDate1




FROM
dbo.tsbPrePay AS A
INNER JOIN dbo.tsbPrePayDtl AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPrePayYear = B.tsbPrePayYear 
AND A.tsbPrePayNo = B.tsbPrePayNo


--For 取得 acmNo1(同受款人合併列印)
LEFT JOIN dbo.tsbDecideDtl AS D
on D.tsbYear =B.tsbYear
AND D.tsbApplyNo =B.tsbApplyNo
AND D.tsbApplySeq =B.tsbApplySeq
AND D.tsbDecideNo =B.tsbDecideNo 
AND D.tsbDecideSeq = B.tsbDecideSeq 


LEFT JOIN dbo.tsbPayOffset AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = ISNULL(C.tsbApplyNoPre, C.tsbApplyNo)          --原本使用tsbApplyNo 改成對應tsbApplyNoPre
AND B.tsbDecideNo =   ISNULL(  C.tsbDecideNoPre  , C.tsbDecideNo )
AND B.tsbPrePayYear = C.tsbPrePayYear 
AND B.tsbPrePayNo =   C.tsbPrePayNo 
AND B.tsbApplySeq =   ISNULL(    C.tsbApplySeqPre  , C.tsbApplySeq ) 
AND B.tsbDecideSeq =  ISNULL(    C.tsbDecideSeqPre  , C.tsbDecideSeq )


-- JOIN actPayVisa1 撈取傳票相關資料
LEFT JOIN dbo.actPayVisa1 AS  PV1 ON
    PV1.acmYear     = C.tsbYear
AND PV1.acmNo       = C.tsbApplyNoPre    --tsbapplyNo 改 tsbapplyNopre
AND PV1.acpPayYear  = C.tsbPrePayYear
AND PV1.acpPayNo  = (
select top 1 PD.tsbPayNoMapping from tsbPrePayDtl  PD where 1=1
AND     PD.tsbYear = C.tsbyear
AND    PD.tsbApplyNo=C.tsbApplyNoPre  
AND    PD.tsbDecideNo= C.tsbDecideNo
AND    PD.tsbPrePayYear= C.tsbPrePayYear
AND    PD.tsbPrePayNo=C.tsbPrePayNo
AND    PD.tsbApplySeq=C.tsbApplySeq
AND    PD.tsbDecideSeq=C.tsbDecideSeq )     
   
AND PV1.acvNo     = C.tsbApplySeq
--2016.08.11 調整
--AND PV1.acmNo1    = C.tsbDecideSeq
--AND PV1.acvNo1    = 1
AND PV1.acmNo1    = ISNULL(D.acmNo1 ,  D.tsbDecideSeq)  --受款人相同有相同再簽號
AND PV1.acvNo1    = (case when ISNULL(D.acmNo1,D.tsbDecideSeq) = D.tsbDecideSeq  then   1  else   D.tsbDecideSeq end)  --acmNo1和tsbDecideSeq不一致代表是疊加的 acvNo Trigger拿 tsbDecideSeq 當索引號

AND PV1.acmNo2    = C.tsbDecideSeq
AND PV1.acvNo2    = 1
AND PV1.acvSubNo  = (case when ISNULL(D.acmNo1,D.tsbDecideSeq) = D.tsbDecideSeq  then   1  else   D.tsbDecideSeq end) --1 2016.08.25 寫到會計系統相同調整(acvSubNo *100 + acpPayNo 當作 FK_DetailNo 的Key值)
AND PV1.acpPayNo1  = (
select top 1 Pay.tsbPayNoMapping from tsbPayDtl  Pay where 1=1
AND    Pay.tsbYear = C.tsbyear
AND    Pay.tsbApplyNo=C.tsbApplyNoPre   
AND    Pay.tsbDecideNo= C.tsbDecideNo
AND    Pay.tsbPayYear= C.tsbPayYear
AND    Pay.tsbPayNo=C.tsbPayNo
AND    Pay.tsbApplySeq=C.tsbApplySeq
AND    Pay.tsbDecideSeq=C.tsbDecideSeq)               
AND PV1.acvSubNo1 =(case when  C.tsbApplyNo =C.tsbApplyNopre then  1  else  C.tsbApplyNopre end)     
---



--必須這邊有的
inner join @TempTable1   as tmp1  
    on  B.tsbYear =tmp1.tsbNewYear
   and  B.tsbApplyNo =tmp1.tsbNewApplyNo
   and  B.tsbApplySeq=tmp1.tsbNewApplySeq
   and  B.tsbDecideNo=tmp1.tsbNewDecideNo
   and  B.tsbDecideSeq=tmp1.tsbNewDecideSeq 

WHERE 
    B.tsbYear =@tsbYear 
	
AND B.tsbApplyNo in  --保險起見不加也可以
 (
    SELECT tsbApplyNo from tsbApply
    WHERE tsbYear=@tsbYear 
    AND  ISNULL( tsbLastApplyWordNum, tsbApplyWordNum) =

    --取得結轉前的動支號
     (SELECT ISNULL(tsbLastApplyWordNum, tsbApplyWordNum)   
      from tsbApply  
      WHERE tsbYear=@tsbYear and tsbApplyWordNum=@tsbApplyWordNum
    )
 )
AND A.tsbPassFlag ='1'  --預撥經過審核的
AND C.tsbPayNo= @tsbPayNo   --指定要看哪一筆核銷號的





-- AND B.tsbDecideNo =@tsbDecideNo    
-- AND B.tsbPrePayYear=@tsbPrePayYear   不可以鎖年度因為保留結轉的tsbPrePayYear和tsbYear不一樣
-- AND B.tsbApplySeq =@tsbApplySeq    --結轉後會不一樣不可以強制要求
-- AND B.tsbDecideSeq =@tsbDecideSeq   --結轉後會不一樣不可以強制要求
-- AND  ISNULL( C.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤(改到CS檔 LINQ去除，避免如果有任一核銷檔沒選到該預撥明細檔會被過濾掉造成看不到該預撥資料)
{@tmpIsCarryOve}


delete  from @TempTable
delete  from @TempTable1 ";

            // Each name here must match a variable used in the batch text. @tsbApplyWordNum feeds
            // the subquery that widens B.tsbApplyNo to every application in the same year whose
            // ISNULL(tsbLastApplyWordNum, tsbApplyWordNum) equals that of the application carrying
            // this word number. If two applications in that year share the word number, the scalar
            // subquery raises an error. If none has it, the comparison is against NULL and no rows
            // come back.
            SqlParameter[] parameters ={ 
                                           new SqlParameter("@tsbYear", tmptsbYear)
                                         , new SqlParameter("@tsbApplyNo", tmptsbApplyNo)
                                         , new SqlParameter("@tsbDecideNo", tmptsbDecideNo)
                                         , new SqlParameter("@tsbPrePayYear", tmptsbPrePayYear)
                                         , new SqlParameter("@tsbApplyWordNum", tmptsbApplyWordNum) 
                                         , new SqlParameter("@tsbPayNo", tmptsbPayNo) 
                                       
                                       };

            // The placeholder token must match the text in the SQL exactly, including its
            // spelling; otherwise Replace changes nothing and the braces stay in the batch as
            // invalid SQL. The default, true, turns the line into an empty "--" comment and keeps
            // every carried-over application number. False adds a filter on A.tsbApplyNo, limiting
            // rows to prepayment headers of the requested application.
            if (tmpIsCarryOver)
                sql = sql.Replace("{@tmpIsCarryOve}", "--");
            else
                sql = sql.Replace("{@tmpIsCarryOve}", " AND  A.tsbApplyNo = @tsbApplyNo");






            // The INSERT and DELETE statements produce no result sets, so the final SELECT is the
            // table returned. Uncommenting the debug SELECTs in the batch would put extra result
            // sets before it. The table variables exist only for this one batch.
            DataTable dt = DataBaseExt.SelectQueryData(sql, parameters);
            // Hands back the table as the helper built it; an empty table means no approved
            // prepayment detail matched.
            return dt;
        }


        


        /// <summary>
        /// Returns the same column set as the carry-over query, but filters prepayment details
        /// directly by year, apply number, decide number, prepayment year and, through the offset
        /// row, payment number. No tsbTransfer lookup takes place, so rows that carry-over placed
        /// under other apply or decide numbers are not returned. The pass flag is not tested, so
        /// unapproved prepayments can appear.
        /// </summary>
        public DataTable getData_selectPrePay01DTO_ExchNo(
          int tmptsbYear
        , int tmptsbApplyNo
        , int tmptsbDecideNo
        , int tmptsbPrePayYear
        , int tmptsbPayNo
      )
        {


            // WordNumDetail is built as "(" + word number + "-" + detail number + ")" + exchange
            // number, with a missing exchange number treated as empty. For example, word number
            // A1, detail 3 and no exchange number give "(A1-3)". When no voucher row matches,
            // FK_DetailNo is NULL, and under SQL Server's default null concatenation the whole
            // value is NULL. The voucher join needs C.tsbApplyNoPre: acmNo compares against it
            // directly. acvSubNo1 is 1 when it equals C.tsbApplyNo and the Pre value otherwise, so
            // a NULL Pre value leaves every CFK_ and CtsbExch column NULL.
            string sql = @"
--//showExchNo.aspx
SELECT

  --(select '('+A2.tsbApplyWordNum+'-'+LTRIM(C.FK_DetailNo1)+')'+ISNULL(C.tsbExchNo1,'')    from tsbApply  A2 where A2.tsbYear = A.tsbYear
   --and  A2.tsbApplyNo = A.tsbApplyNo) as WordNumDetail ,

 (select '('+A2.tsbApplyWordNum+'-'+LTRIM(PV1.FK_DetailNo)+')'+ISNULL(PV1.acvExchNo,'')    from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as WordNumDetail ,


 (select A2.tsbApplyWordNum   from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as tsbApplyWordNum ,

 A.tsbYear              as          AtsbYear,                   
 A.tsbApplyNo           as          AtsbApplyNo,                
 A.tsbDecideNo          as          AtsbDecideNo,               
 A.tsbPrePayYear        as          AtsbPrePayYear,             
 A.tsbPrePayNo          as          AtsbPrePayNo,  
 A.tsbMarkDate          as          AtsbMarkDate,               
 A.tsbMarkUnitNo        as          AtsbMarkUnitNo,             
 A.tsbMarkUserNo        as          AtsbMarkUserNo,             
 A.tsbWorkUnitNo        as          AtsbWorkUnitNo,             
 A.tsbWorkUserNo        as          AtsbWorkUserNo,             
 A.tsbMoney             as          AtsbMoney,                  
 A.tsbMemo              as          AtsbMemo,                   
 A.tsbSubMemo           as          AtsbSubMemo,                
 A.tsbCreateDTime       as          AtsbCreateDTime,            
 A.tsbCreateUser        as          AtsbCreateUser,             
 A.tsbModifyDTime       as          AtsbModifyDTime,            
 A.tsbModifyUser        as          AtsbModifyUser,             
 A.tsbPassFlag         as           AtsbPassFlag,               
 A.tsbPassDTime         as          AtsbPassDTime,              
 A.tsbPassUser          as          AtsbPassUser,           
             
 B.tsbYear              as          BtsbYear,                   
 B.tsbApplyNo           as          BtsbApplyNo,                
 B.tsbDecideNo          as          BtsbDecideNo,               
 B.tsbPrePayYear        as          BtsbPrePayYear,             
 B.tsbPrePayNo          as          BtsbPrePayNo,               
 B.tsbApplySeq          as          BtsbApplySeq,               
 B.tsbDecideSeq         as          BtsbDecideSeq,    
 B.tsbPayeeNo           as          BtsbPayeeNo,                
 B.tsbPayeeName         as          BtsbPayeeName,              
 B.tsbOutlayYear        as          BtsbOutlayYear,             
 B.tsbOutlayCode        as          BtsbOutlayCode,             
 B.tsbBgtSourceCode     as          BtsbBgtSourceCode,          
 B.tsbAccKind           as          BtsbAccKind,                
 B.tsbBizCode           as          BtsbBizCode,                
 B.tsbMoney             as          BtsbMoney,                  
 B.tsbMemo              as          BtsbMemo,                   
 B.tsbPlanCode          as          BtsbPlanCode,               
 B.tsbExchNo            as          BtsbExchNo,                 
 B.tsbExchMakeDate      as          BtsbExchMakeDate,           
 B.tsbExchPassDate      as          BtsbExchPassDate,        

 C.tsbYear              as          CtsbYear,                   
 C.tsbApplyNo           as          CtsbApplyNo,                
 C.tsbDecideNo          as          CtsbDecideNo,               
 C.tsbPayYear           as          CtsbPayYear,                
 C.tsbPayNo             as          CtsbPayNo,                  
 C.tsbApplySeq          as          CtsbApplySeq,      
 C.tsbDecideSeq         as          CtsbDecideSeq,              
 C.tsbEstimateNo        as          CtsbEstimateNo,             
 C.tsbPrePayNo          as          CtsbPrePayNo,               
 C.tsbPrePayYear        as          CtsbPrePayYear,             
 C.tsbPayeeNo           as          CtsbPayeeNo,                
 C.tsbPayeeName         as          CtsbPayeeName,              
 C.tsbPlanCode          as          CtsbPlanCode,               
 C.tsbOutlayYear        as          CtsbOutlayYear,             
 C.tsbOutlayCode        as          CtsbOutlayCode,             
 C.tsbBgtSourceCode     as          CtsbBgtSourceCode,          
 C.tsbAccKind           as          CtsbAccKind,                
 C.tsbBizCode           as          CtsbBizCode,                
 C.tsbEstimateMoney     as          CtsbEstimateMoney,                     
 C.tsbPreMoney          as          CtsbPreMoney ,   
     
              --新增用
C.tsbApplyNoEst           as      CtsbApplyNoEst,
C.tsbDecideNoEst          as      CtsbDecideNoEst,
C.tsbApplySeqEst          as      CtsbApplySeqEst,
C.tsbDecideSeqEst         as      CtsbDecideSeqEst,
C.tsbDecideNoPre          as      CtsbDecideNoPre,
C.tsbApplyNoPre           as      CtsbApplyNoPre,
C.tsbApplySeqPre          as      CtsbApplySeqPre,
C.tsbDecideSeqPre         as      CtsbDecideSeqPre     ,       
                   
--C.FK_DetailNo1 as CFK_DetailNo1,
--C.FK_VisaNo1 as  CFK_VisaNo1,
--C.tsbExchNo1 as CtsbExchNo1,
--C.tsbExchMakeDate1 as CtsbExchMakeDate1,
--C.tsbExchPassDate1  as CtsbExchPassDate1



PV1.FK_DetailNo  as CFK_DetailNo1,
PV1.FK_VisaNo  as  CFK_VisaNo1,
PV1.acvExchNo  as CtsbExchNo1,
PV1.acvExchMakeDate   as CtsbExchMakeDate1,
PV1.acvExchPassDate  as CtsbExchPassDate1



FROM
dbo.tsbPrePay AS A
INNER JOIN dbo.tsbPrePayDtl AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPrePayYear = B.tsbPrePayYear 
AND A.tsbPrePayNo = B.tsbPrePayNo


--For 取得 acmNo1(同受款人合併列印)
LEFT JOIN dbo.tsbDecideDtl AS D
on D.tsbYear =B.tsbYear
AND D.tsbApplyNo =B.tsbApplyNo
AND D.tsbApplySeq =B.tsbApplySeq
AND D.tsbDecideNo =B.tsbDecideNo 
AND D.tsbDecideSeq = B.tsbDecideSeq 




LEFT JOIN dbo.tsbPayOffset AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = ISNULL(C.tsbApplyNoPre, C.tsbApplyNo)          --原本使用tsbApplyNo 改成對應tsbApplyNoPre
AND B.tsbDecideNo =   ISNULL(  C.tsbDecideNoPre  , C.tsbDecideNo )
AND B.tsbPrePayYear = C.tsbPrePayYear 
AND B.tsbPrePayNo =   C.tsbPrePayNo 
AND B.tsbApplySeq =   ISNULL(    C.tsbApplySeqPre  , C.tsbApplySeq ) 
AND B.tsbDecideSeq =  ISNULL(    C.tsbDecideSeqPre  , C.tsbDecideSeq )




-- JOIN actPayVisa1 撈取傳票相關資料
LEFT JOIN dbo.actPayVisa1 AS  PV1 ON
    PV1.acmYear     = C.tsbYear
AND PV1.acmNo       = C.tsbApplyNoPre    --tsbapplyNo 改 tsbapplyNopre
AND PV1.acpPayYear  = C.tsbPrePayYear
AND PV1.acpPayNo  = (
select top 1 PD.tsbPayNoMapping from tsbPrePayDtl  PD where 1=1
AND     PD.tsbYear = C.tsbyear
AND    PD.tsbApplyNo=C.tsbApplyNoPre  
AND    PD.tsbDecideNo= C.tsbDecideNo
AND    PD.tsbPrePayYear= C.tsbPrePayYear
AND    PD.tsbPrePayNo=C.tsbPrePayNo
AND    PD.tsbApplySeq=C.tsbApplySeq
AND    PD.tsbDecideSeq=C.tsbDecideSeq )     
   
AND PV1.acvNo     = C.tsbApplySeq
--2016.08.11 調整
--AND PV1.acmNo1    = C.tsbDecideSeq
--AND PV1.acvNo1    = 1
AND PV1.acmNo1    = ISNULL(D.acmNo1 ,  D.tsbDecideSeq)  --受款人相同有相同再簽號
AND PV1.acvNo1    = (case when ISNULL(D.acmNo1,D.tsbDecideSeq) = D.tsbDecideSeq  then   1  else   D.tsbDecideSeq end)  --acmNo1和tsbDecideSeq不一致代表是疊加的 acvNo Trigger拿 tsbDecideSeq 當索引號
AND PV1.acmNo2    = C.tsbDecideSeq
AND PV1.acvNo2    = 1
AND PV1.acvSubNo  = (case when ISNULL(D.acmNo1,D.tsbDecideSeq) = D.tsbDecideSeq  then   1  else   D.tsbDecideSeq end) --1 2016.08.25 寫到會計系統相同調整(acvSubNo *100 + acpPayNo 當作 FK_DetailNo 的Key值)
AND PV1.acpPayNo1  = (
select top 1 Pay.tsbPayNoMapping from tsbPayDtl  Pay where 1=1
AND     Pay.tsbYear = C.tsbyear
AND    Pay.tsbApplyNo=C.tsbApplyNoPre   
AND    Pay.tsbDecideNo= C.tsbDecideNo
AND    Pay.tsbPayYear= C.tsbPayYear
AND    Pay.tsbPayNo=C.tsbPayNo
AND    Pay.tsbApplySeq=C.tsbApplySeq
AND    Pay.tsbDecideSeq=C.tsbDecideSeq)               
AND PV1.acvSubNo1 =  (case when  C.tsbApplyNo =C.tsbApplyNopre then  1  else    C.tsbApplyNopre end)      


WHERE 
     B.tsbYear =@tsbYear 
 AND B.tsbApplyNo =@tsbApplyNo
 AND B.tsbDecideNo =@tsbDecideNo 
 AND B.tsbPrePayYear=@tsbPrePayYear 
AND C.tsbPayNo= @tsbPayNo   --指定要看哪一筆核銷號的

 --AND B.tsbApplySeq =@tsbApplySeq
 ---AND B.tsbDecideSeq =@tsbDecideSeq

-- AND  ISNULL( C.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤(改到CS檔 LINQ去除，避免如果有任一核銷檔沒選到該預撥明細檔會被過濾掉造成看不到該預撥資料)

";


            // These five names match the variables the batch reads; there is no word-number
            // parameter because this query does no carry-over widening.
            SqlParameter[] parameters ={ 
                                           new SqlParameter("@tsbYear", tmptsbYear)
                                         , new SqlParameter("@tsbApplyNo", tmptsbApplyNo)
                                         , new SqlParameter("@tsbDecideNo", tmptsbDecideNo)
                                         , new SqlParameter("@tsbPrePayYear", tmptsbPrePayYear)
                                         , new SqlParameter("@tsbPayNo", tmptsbPayNo) 
                                                                             
                                       };


            // Runs the single SELECT batch through the shared helper.
            DataTable dt = DataBaseExt.SelectQueryData(sql, parameters);
            // An empty table means no offset row for this payment number points at the given
            // prepayment.
            return dt;
        }
        



        /// <summary>
        /// Returns payment rows for one payment number: the tsbPay header, its tsbPayDtl lines and
        /// the amounts and codes from the matching tsbDecideDtl line. The filter does not include
        /// tsbPayYear, so headers from every pay year with that payment number under the given
        /// year, apply number and decide number are all returned. Unlike the prepayment queries,
        /// this one reads exchange numbers from the detail row itself rather than from actPayVisa1.
        /// </summary>
        public DataTable getData_PayModify02DTO_ExchNo(
         int tmptsbYear
       , int tmptsbApplyNo
       , int tmptsbDecideNo
       , int tmptsbPayNo
     )
        {


            // WordNumDetail here is word number + "-" + detail number, without parentheses or an
            // exchange number. For example, word number A1 and FK_DetailNo 7 give "A1-7", and it
            // is NULL when FK_DetailNo is NULL. The tsbApplyWordNum column in this query begins
            // with "(". The INNER JOIN to tsbDecideDtl compares B's columns, so a payment header
            // with no detail line is dropped even though B is joined with LEFT JOIN.
            string sql = @"
--//showExchNo.aspx

SELECT
-- tabPay
A.tsbYear AS AtsbYear,
A.tsbApplyNo AS AtsbApplyNo,
A.tsbDecideNo AS AtsbDecideNo,
A.tsbPayYear AS AtsbPayYear,
A.tsbPayNo AS AtsbPayNo,
A.tspPayMonth AS AtspPayMonth,
A.tspPayDay AS AtspPayDay,
A.tsbMarkDate AS AtsbMarkDate,
A.tsbMarkUnitNo AS AtsbMarkUnitNo,
A.tsbMarkUserNo AS AtsbMarkUserNo,
A.tsbWorkUnitNo AS AtsbWorkUnitNo,
A.tsbWorkUserNo AS AtsbWorkUserNo,
A.tsbMoney AS AtsbMoney,
A.tsbMemo AS AtsbMemo,
A.tsbSubMemo AS AtsbSubMemo,
A.tsbCreateDTime AS AtsbCreateDTime,
A.tsbCreateUser AS AtsbCreateUser,
A.tsbModifyDTime AS AtsbModifyDTime,
A.tsbModifyUser AS AtsbModifyUser,
A.tsbPassFlag AS AtsbPassFlag,
A.tsbPassDTime AS AtsbPassDTime,
A.tsbPassUser AS AtsbPassUser,
A.tsbProdVisaKind    as      AtsbProdVisaKind,
A.isEtcPayment       as      AisEtcPayment,
A.tsbGroupNo         as      AtsbGroupNo,
A.tsbEtcPayWordNum   as      AtsbEtcPayWordNum,


    --tsbPaydtl
B.tsbYear AS BtsbYear,
B.tsbApplyNo AS BtsbApplyNo,
B.tsbDecideNo AS BtsbDecideNo,
B.tsbPayYear AS BtsbPayYear,
B.tsbPayNo AS BtsbPayNo,
B.tsbApplySeq AS BtsbApplySeq,
B.tsbDecideSeq AS BtsbDecideSeq,
B.tsbPayeeNo AS BtsbPayeeNo,
B.tsbPayeeName AS BtsbPayeeName,
B.tsbOutlayYear AS BtsbOutlayYear,
B.tsbOutlayCode AS BtsbOutlayCode,
B.tsbBgtSourceCode AS BtsbBgtSourceCode,
B.tsbAccKind AS BtsbAccKind,
B.tsbBizCode AS BtsbBizCode,
B.tsbMoney AS BtsbMoney,
B.tsbMemo AS BtsbMemo,
B.tsbFinalKind AS BtsbFinalKind,
B.tsbFinalDate AS BtsbFinalDate,
B.FK_VisaNo AS BFK_VisaNo,
B.FK_DetailNo AS BFK_DetailNo,
B.tsbPlanCode AS BtsbPlanCode,
B.tsbExchNo AS BtsbExchNo,
B.tsbExchMakeDate AS BtsbExchMakeDate,
B.tsbExchPassDate AS BtsbExchPassDate,
B.tsbEstimateMoney as  BtsbEstimateMoney,
B.tsbFee as  BtsbFee,
B.tsbPreMoney as  BtsbPreMoney,
B.tsbCash as  BtsbCash,
    --星河新增
B.tsbBgtDepCode as BtsbBgtDepCode  ,  
B.tsbtemp as Btsbtemp,
B.tsbPayNoMapping   as  BtsbPayNoMapping,
B.tsbGroupNo as BtsbGroupNo,


   --tsbDecideDtl
C.tsbMoney AS CtsbMoney,
C.tsbMoney1 AS CtsbMoney1,
C.tsbMoneyTotal AS CtsbMoneyTotal,

--星河新增
 C.tsbAccKind as CtsbAccKind
,C.tsbBgtSourceCode as  CtsbBgtSourceCode
,C.tsbBgtDepCode as CtsbBgtDepCode
,C.tsbPlanCode as  CtsbPlanCode,



  --tsbPayOffset
--D.tsbYear                 as      DtsbYear,          
--D.tsbApplyNo              as      DtsbApplyNo,       
--D.tsbDecideNo             as      DtsbDecideNo,      
--D.tsbPayYear              as      DtsbPayYear,       
--D.tsbPayNo                as      DtsbPayNo,         
--D.tsbApplySeq             as      DtsbApplySeq,      
--D.tsbDecideSeq            as      DtsbDecideSeq,     
--D.tsbEstimateNo           as      DtsbEstimateNo,    
--D.tsbPrePayNo             as      DtsbPrePayNo,      
--D.tsbPrePayYear           as      DtsbPrePayYear,    
--D.tsbPayeeNo              as      DtsbPayeeNo,       
--D.tsbPayeeName            as      DtsbPayeeName,     
--D.tsbPlanCode             as      DtsbPlanCode,      
--D.tsbOutlayYear           as      DtsbOutlayYear,    
--D.tsbOutlayCode           as      DtsbOutlayCode,    
--D.tsbBgtSourceCode        as      DtsbBgtSourceCode, 
--D.tsbAccKind              as      DtsbAccKind,       
--D.tsbBizCode              as      DtsbBizCode,       
--D.tsbEstimateMoney        as      DtsbEstimateMoney,         
--D.tsbPreMoney             as      DtsbPreMoney  ,    
-- D.tsbApplyNoEst           as      DtsbApplyNoEst,
--D.tsbDecideNoEst          as      DtsbDecideNoEst,
--D.tsbApplySeqEst          as      DtsbApplySeqEst,
--D.tsbDecideSeqEst         as      DtsbDecideSeqEst,
--D.tsbDecideNoPre          as      DtsbDecideNoPre,
--D.tsbApplyNoPre           as      DtsbApplyNoPre,
--D.tsbApplySeqPre          as      DtsbApplySeqPre,
--D.tsbDecideSeqPre         as      DtsbDecideSeqPre,

 --簽證號碼
 (select A2.tsbApplyWordNum+'-'+LTRIM(B.FK_DetailNo)   from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as WordNumDetail ,

 (select '('+A2.tsbApplyWordNum   from tsbApply  A2 where A2.tsbYear = A.tsbYear
   and  A2.tsbApplyNo = A.tsbApplyNo) as tsbApplyWordNum 
 



     

FROM
dbo.tsbPay AS A
LEFT JOIN dbo.tsbPayDtl AS B 

ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPayYear = B.tsbPayYear 
AND A.tsbPayNo = B.tsbPayNo


INNER JOIN dbo.tsbDecideDtl AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = C.tsbApplyNo 
AND B.tsbApplySeq = C.tsbApplySeq 
AND B.tsbDecideNo = C.tsbDecideNo 
AND B.tsbDecideSeq = C.tsbDecideSeq


--LEFT JOIN dbo.tsbPayOffset AS D 
--ON B.tsbYear = D.tsbYear 
--AND B.tsbApplyNo = D.tsbApplyNo 
--AND B.tsbDecideNo = D.tsbDecideNo 
--AND B.tsbPayYear = D.tsbPayYear 
--AND B.tsbPayNo = D.tsbPayNo 
--AND B.tsbApplySeq = D.tsbApplySeq 
--AND B.tsbDecideSeq = D.tsbDecideSeq


WHERE  
         A.tsbYear=@tsbYear  --會簽年度
   AND   A.tsbApplyNo =@tsbApplyNo  --會簽系統號
   AND   A.tsbDecideNo=@tsbDecideNo   --核定號
   AND   A.tsbPayNo=@tsbPayNo   --核定號 ";



            // Four parameters match the four variables in the WHERE clause; no pay-year parameter
            // is bound.
            SqlParameter[] parameters ={ 
                                           new SqlParameter("@tsbYear", tmptsbYear)
                                         , new SqlParameter("@tsbApplyNo", tmptsbApplyNo)
                                         , new SqlParameter("@tsbDecideNo", tmptsbDecideNo)
                                         , new SqlParameter("@tsbPayNo", tmptsbPayNo) 
                                                                             
                                       };


            // Runs the batch through the same helper as the other two methods.
            DataTable dt = DataBaseExt.SelectQueryData(sql, parameters);
            // The caller receives one row per payment detail line that has a matching
            // decide-detail line.
            return dt;
        }





        

    }
}
