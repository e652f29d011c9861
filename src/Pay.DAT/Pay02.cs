/*
 * Runs parameterized SQL Server queries for pre-payment (預撥) and offset (沖抵) data, and hands back
 * the DataTable that DataBaseExt.SelectQueryData returns for each SQL text and SqlParameter array.
 * Three methods read approved pre-payment headers and details, each detail joined to the offset
 * rows that point at it. The other two read offset returned-money (沖抵繳回) rows from tsbReceipt. The
 * carry-over variants widen the apply-number filter to every apply of the year that shares the
 * same pre-carry-over word number, and two of them also use tsbTransfer to collect every key
 * carried over from the same old key. A bool on each carry-over method either comments out a text
 * placeholder or replaces it with an apply-number filter; the methods share no state and can be
 * called in any order.
 */
using System;
using System.Data;
using System.Linq;
using MyLibrary;
using System.Data.SqlClient;

namespace Pay.DAT
{
    /// <summary>
    /// TSB預撥、沖抵 相關
    /// </summary>
    public class Pay02
    {


        #region (WL+CL) getData_selectPrePay01

        /// <summary>
        /// 所有預撥 沖抵 資料
        /// </summary>
        /// <param name="tmptsbYear">年度</param>
        /// <param name="tmptsbApplyNo">申請書號</param>
        /// <param name="tmptsbDecideNo">資金來源(機關內控制編號)</param>
        /// <param name="tmptsbPrePayYear">預撥年度 (重要 ： 有可能應該撥款年度不是撥款年度  比如104年的撥款資料應該要算在103年度的關費請款上)</param>
        /// <param name="tmptsbApplySeq">計畫編號</param>
        /// <param name="tmptsbDecideSeq">科目</param>
        /// <returns>DataTable</returns>
        public DataTable getData_selectPrePay01DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq)
        {


            // The A, B and C prefixes on every alias keep the same-named columns of tsbPrePay,
            // tsbPrePayDtl and tsbPayOffset apart in the DataTable, so callers read AtsbMoney for
            // tsbPrePay and BtsbMoney for tsbPrePayDtl. The LEFT JOIN keeps each approved detail
            // even when no offset points at it, and its C columns are then DBNull; a detail
            // matched by three offsets appears three times. Each ISNULL compares against the
            // offset's *Pre key when that key is set, and against its own key otherwise. With
            // tsbApplyNoPre 12 and tsbApplyNo 30 the offset matches detail apply 12; with
            // tsbApplyNoPre NULL it matches 30.
            string sql = @"
--所有預撥　沖抵 資料
SELECT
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
C.tsbDecideSeqPre         as      CtsbDecideSeqPre            
                   

FROM
dbo.tsbPrePay AS A
INNER JOIN dbo.tsbPrePayDtl AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPrePayYear = B.tsbPrePayYear 
AND A.tsbPrePayNo = B.tsbPrePayNo


LEFT JOIN dbo.tsbPayOffset AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = ISNULL(C.tsbApplyNoPre, C.tsbApplyNo)          --原本使用tsbApplyNo 改成對應tsbApplyNoPre
AND B.tsbDecideNo =   ISNULL(  C.tsbDecideNoPre  , C.tsbDecideNo )
AND B.tsbPrePayYear = C.tsbPrePayYear 
AND B.tsbPrePayNo =   C.tsbPrePayNo 
AND B.tsbApplySeq =   ISNULL(    C.tsbApplySeqPre  , C.tsbApplySeq ) 
AND B.tsbDecideSeq =  ISNULL(    C.tsbDecideSeqPre  , C.tsbDecideSeq )



WHERE 
     B.tsbYear =@tsbYear 
 AND B.tsbApplyNo =@tsbApplyNo
 AND B.tsbDecideNo =@tsbDecideNo 
 AND B.tsbPrePayYear=@tsbPrePayYear 
 AND B.tsbApplySeq =@tsbApplySeq
 AND B.tsbDecideSeq =@tsbDecideSeq
 AND A.tsbPassFlag ='1'  --預撥經過審核的

-- AND  ISNULL( C.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤(改到CS檔 LINQ去除，避免如果有任一核銷檔沒選到該預撥明細檔會被過濾掉造成看不到該預撥資料)

";


            // The names must match the @-placeholders in the SQL text. All six are used in the
            // WHERE clause, so a row must match the detail's year, apply number, decide number,
            // pre-pay year, apply sequence and decide sequence exactly. Because the parameters are
            // named, their order in the array does not affect binding.
            SqlParameter[] pars = {     new SqlParameter("@tsbYear",tmptsbYear),
                                        new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                        new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                        new SqlParameter("@tsbPrePayYear",tmptsbPrePayYear),
                                        new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                        new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq)};


            // DataBaseExt comes from MyLibrary. The table it returns for this SQL and these
            // parameters is passed back unchanged. If no approved detail matches all six keys, the
            // table has no rows.
            DataTable dt = DataBaseExt.SelectQueryData(sql, pars);
            return dt;

        }

        /// <summary>
        /// Uses the same projection and joins as getData_selectPrePay01DTO, but the apply number is
        /// not matched directly. B.tsbApplyNo may be any apply of tsbYear whose word number, or
        /// whose pre-carry-over word number, equals that of tmptsbApplyWordNum. The pre-pay year is
        /// left open. tmpIsCarryOver defaults to true, which keeps every matching apply; false
        /// narrows the result to headers of tmptsbApplyNo.
        /// </summary>
        public DataTable getData_selectPrePay01DTO_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver =true)
        {


            // The inner subquery looks up the tsbApply row of @tsbYear whose tsbApplyWordNum is
            // @tsbApplyWordNum. It yields that row's tsbLastApplyWordNum, or its own word number
            // when the last one is NULL. The outer subquery then collects every apply of the year
            // whose last-or-own word number equals that value. For example, if word number X was
            // carried over from W, X resolves to W, and every apply of the year whose last word
            // number is W qualifies, as does W itself. Because the inner subquery is used with =,
            // it must return at most one row, or SQL Server raises an error. If it returns none,
            // it yields NULL and no row passes.
            string sql = @"
--所有預撥　沖抵 資料
SELECT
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
C.tsbDecideSeqPre         as      CtsbDecideSeqPre


       
                   

FROM
dbo.tsbPrePay AS A
INNER JOIN dbo.tsbPrePayDtl AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPrePayYear = B.tsbPrePayYear 
AND A.tsbPrePayNo = B.tsbPrePayNo


LEFT JOIN dbo.tsbPayOffset AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = ISNULL(C.tsbApplyNoPre, C.tsbApplyNo)          --原本使用tsbApplyNo 改成對應tsbApplyNoPre
AND B.tsbDecideNo =   ISNULL(  C.tsbDecideNoPre  , C.tsbDecideNo )
AND B.tsbPrePayYear = C.tsbPrePayYear 
AND B.tsbPrePayNo =   C.tsbPrePayNo 
AND B.tsbApplySeq =   ISNULL(    C.tsbApplySeqPre  , C.tsbApplySeq ) 
AND B.tsbDecideSeq =  ISNULL(    C.tsbDecideSeqPre  , C.tsbDecideSeq )


WHERE 
     B.tsbYear =@tsbYear 
 AND B.tsbApplyNo in 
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
 AND B.tsbDecideNo =@tsbDecideNo 
 --AND B.tsbPrePayYear=@tsbPrePayYear   不可以鎖年度因為保留結轉的tsbPrePayYear和tsbYear不一樣
 AND B.tsbApplySeq =@tsbApplySeq
 AND B.tsbDecideSeq =@tsbDecideSeq
 AND A.tsbPassFlag ='1'  --預撥經過審核的

{@tmpIsCarryOve}

-- AND  ISNULL( C.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤(改到CS檔 LINQ去除，避免如果有任一核銷檔沒選到該預撥明細檔會被過濾掉造成看不到該預撥資料)

";


            // In this query, @tsbApplyNo appears only in the filter text that replaces
            // {@tmpIsCarryOve}. It is still always supplied, so the same array fits both branches.
            // tmptsbApplyWordNum must not be null: a SqlParameter whose Value is null is not sent,
            // and the query then fails because @tsbApplyWordNum is missing.
            SqlParameter[] pars = {     new SqlParameter("@tsbYear",tmptsbYear),
                                        new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                        new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                        new SqlParameter("@tsbPrePayYear",tmptsbPrePayYear),
                                        new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                        new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                                        new SqlParameter("@tsbApplyWordNum",tmptsbApplyWordNum)};

            // The placeholder sits on its own line after the last condition. Replacing it with --
            // turns that line into an empty SQL comment and leaves the filter as written. The
            // other branch appends AND A.tsbApplyNo = @tsbApplyNo to the WHERE clause, which keeps
            // only rows whose header belongs to the given apply number. The replacement must
            // happen before the query runs, because the braces are not valid SQL.
            if (tmpIsCarryOver)
                sql = sql.Replace("{@tmpIsCarryOve}", "--");
            else
                sql = sql.Replace("{@tmpIsCarryOve}", " AND  A.tsbApplyNo = @tsbApplyNo");


            // Each row is one approved detail from any qualifying carried-over apply, repeated
            // once for each offset that matches it.
            DataTable dt = DataBaseExt.SelectQueryData(sql, pars);
            return dt;

        }
        /// <summary>
        /// 預撥沖抵核銷相關檔案結轉
        /// </summary>
        public DataTable getData_selectPrePay01DTO_forCarryOver2(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver = true)
        {


            // The batch runs in three steps in one round trip. First, it copies one tsbTransfer
            // row whose new key equals the given year, apply, apply sequence, decide number and
            // decide sequence into @TempTable; this gives the old key the detail was carried from.
            // Next, it copies into @TempTable1 every tsbTransfer row carried from that same old
            // key. That set always includes the starting row itself, so sibling carry-overs sit
            // beside it. Finally, the pre-pay query keeps only details whose key is one of those
            // new keys.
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
select top 1 * from tsbTransfer
where  tsbNewYear =@tsbYear
   and  tsbNewApplyNo =@tsbApplyNo
   and  tsbNewApplySeq=@tsbApplySeq
   and  tsbNewDecideNo=@tsbDecideNo
   and  tsbNewDecideSeq=@tsbDecideSeq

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
C.tsbDecideSeqPre         as      CtsbDecideSeqPre

FROM
dbo.tsbPrePay AS A
INNER JOIN dbo.tsbPrePayDtl AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbApplyNo = B.tsbApplyNo 
AND A.tsbDecideNo = B.tsbDecideNo 
AND A.tsbPrePayYear = B.tsbPrePayYear 
AND A.tsbPrePayNo = B.tsbPrePayNo


LEFT JOIN dbo.tsbPayOffset AS C 
ON B.tsbYear = C.tsbYear 
AND B.tsbApplyNo = ISNULL(C.tsbApplyNoPre, C.tsbApplyNo)          --原本使用tsbApplyNo 改成對應tsbApplyNoPre
AND B.tsbDecideNo =   ISNULL(  C.tsbDecideNoPre  , C.tsbDecideNo )
AND B.tsbPrePayYear = C.tsbPrePayYear 
AND B.tsbPrePayNo =   C.tsbPrePayNo 
AND B.tsbApplySeq =   ISNULL(    C.tsbApplySeqPre  , C.tsbApplySeq ) 
AND B.tsbDecideSeq =  ISNULL(    C.tsbDecideSeqPre  , C.tsbDecideSeq )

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

-- AND B.tsbDecideNo =@tsbDecideNo    
-- AND B.tsbPrePayYear=@tsbPrePayYear   不可以鎖年度因為保留結轉的tsbPrePayYear和tsbYear不一樣
-- AND B.tsbApplySeq =@tsbApplySeq    --結轉後會不一樣不可以強制要求
-- AND B.tsbDecideSeq =@tsbDecideSeq   --結轉後會不一樣不可以強制要求
-- AND  ISNULL( C.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤(改到CS檔 LINQ去除，避免如果有任一核銷檔沒選到該預撥明細檔會被過濾掉造成看不到該預撥資料)
{@tmpIsCarryOve}


delete  from @TempTable
delete  from @TempTable1 ";


            // @tsbApplyNo is always used here, by the tsbTransfer lookup that fills @TempTable,
            // and again in the optional filter. @tsbDecideNo, @tsbApplySeq and @tsbDecideSeq serve
            // only that lookup, because the final WHERE leaves them commented out: the keys change
            // after carry-over.
            SqlParameter[] pars = {     new SqlParameter("@tsbYear",tmptsbYear),
                                        new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                        new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                        new SqlParameter("@tsbPrePayYear",tmptsbPrePayYear),
                                        new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                        new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                                        new SqlParameter("@tsbApplyWordNum",tmptsbApplyWordNum)};
            // As in getData_selectPrePay01DTO_forCarryOver, -- silences the placeholder line and
            // false adds the apply-number filter. Here the placeholder comes before the two DELETE
            // statements, which are on later lines, so commenting it out does not affect them.
            if (tmpIsCarryOver)
                sql = sql.Replace("{@tmpIsCarryOve}", "--");
            else
                sql = sql.Replace("{@tmpIsCarryOve}", " AND  A.tsbApplyNo = @tsbApplyNo");


            // If tsbTransfer has no row whose new key is the given one, @TempTable stays empty and
            // @TempTable1 gets nothing. The inner join then yields an empty table, even when
            // approved pre-pay details exist. INSERT ... SELECT * fills the table variables by
            // column position, so their declared columns must keep tsbTransfer's column count and
            // order.
            DataTable dt = DataBaseExt.SelectQueryData(sql, pars);
            return dt;

        }
        #endregion


        #region (WL+CL) getData_selectPrePaytsbReceipt
        /// <summary>
        /// 所有　沖抵繳回 資料
        /// 不需要指定預撥號，因為沖抵會沖抵很多個預撥
        /// </summary>
        /// <param name="tmptsbYear">年度</param>
        /// <param name="tmptsbApplyNo">申請書號</param>
        /// <param name="tmptsbDecideNo">資金來源(機關內控制編號)</param>
        /// <param name="tmptsbApplySeq">計畫編號</param>
        /// <param name="tmptsbDecideSeq">科目</param>
        /// <param name="tmptsbPrePayYear">預撥年度 (重要 ： 有可能應該撥款年度不是撥款年度  比如104年的撥款資料應該要算在103年度的關費請款上)</param>
        public DataTable getData_selectPrePaytsbReceipt(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq)
        {

            // Reads from tsbReceipt alone, so the A prefix only keeps the column names in the same
            // style as the pre-pay results. A row must match year, apply, apply sequence, decide
            // number and decide sequence, and both tsbPayYear and tsbPayNo must be 0. Pre-pay
            // year, pre-pay number and receive sequence are not filtered. As a result, receipts
            // against several pre-payments of the same detail, and several receipts for one
            // pre-payment, all come back.
            String sql = @"
--所有　沖抵繳回 資料
--不需要指定預撥號，因為沖抵會沖抵很多個預撥
SELECT
tsbYear                        as    AtsbYear
,tsbApplyNo                     as    AtsbApplyNo
,tsbApplySeq                    as    AtsbApplySeq
,tsbDecideNo                    as    AtsbDecideNo
,tsbDecideSeq                   as    AtsbDecideSeq
,tsbPrePayYear                  as    AtsbPrePayYear
,tsbPrePayNo                    as    AtsbPrePayNo
,tsbPayYear                     as    AtsbPayYear
,tsbPayNo                       as    AtsbPayNo
,tsbReceiveSeq                  as    AtsbReceiveSeq
,tsbReceiveMoney                as    AtsbReceiveMoney
,tsbCreateDTime                 as    AtsbCreateDTime
,tsbCreateUser                  as    AtsbCreateUser
,tsbModifyDTime                 as    AtsbModifyDTime
,tsbModifyUser                  as    AtsbModifyUser
,tsbReceiveDate                 as    AtsbReceiveDate
,FK_VisaNo                      as    AFK_VisaNo
,FK_DetailNo                    as    AFK_DetailNo
,tsbExchNo                      as    AtsbExchNo
,tsbExchMakeDate                as    AtsbExchMakeDate
,tsbExchPassDate                as    AtsbExchPassDate


FROM
dbo.tsbReceipt AS A


WHERE

A.tsbYear = @tsbYear 
AND  A.tsbApplyNo = @tsbApplyNo
AND A.tsbApplySeq = @tsbApplySeq   
AND A.tsbDecideNo = @tsbDecideNo  
AND A.tsbDecideSeq = @tsbDecideSeq   
--AND A.tsbPrePayYear=@tsbPrePayYear    不可以鎖年度因為保留結轉的tsbPrePayYear和tsbYear不一樣
AND A.tsbPayYear  = 0 
AND A.tsbPayNo  = 0
--AND A.tsbReceiveSeq =@tsbReceiveSeq  同一筆預撥可以多次繳回因此也不可以鎖
--AND A.tsbPassFlag ='1'  --估列經過審核的

";



            // The array order differs from the method's parameter order. This does not matter,
            // because named SqlParameters are bound by name, not by position.
            SqlParameter[] pars = {     new SqlParameter("@tsbYear",tmptsbYear),
                                        new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                        new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                        new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                        new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                                        new SqlParameter("@tsbPrePayYear",tmptsbPrePayYear)};

            // An empty table means the detail has no receipt rows whose pay year and pay number
            // are both zero.
            DataTable dt = DataBaseExt.SelectQueryData(sql, pars);
            return dt;
        }
        /// <summary>
        /// Receipt counterpart of getData_selectPrePay01DTO_forCarryOver2. It resolves the
        /// carry-over siblings of the given new key through tsbTransfer. It then returns zero-pay
        /// receipts whose key is one of those siblings, whose apply shares the pre-carry-over word
        /// number of tmptsbApplyWordNum, and whose decide number is tmptsbDecideNo. tmpIsCarryOver
        /// works as in the other carry-over methods.
        /// </summary>
        public DataTable getData_selectPrePaytsbReceipt_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo, int tmptsbPrePayYear, int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, bool tmpIsCarryOver = true)
        {

            // The select list is unqualified, yet names such as tsbYear and tsbApplyNo resolve to
            // tsbReceipt alone. That is because every @TempTable1 column is named tsbNew…,
            // tsbOld…, tsbKind or tsbNewBgtNo; a same-named column added to the table variable
            // would make them ambiguous. Unlike the pre-pay variant, A.tsbDecideNo must still
            // equal @tsbDecideNo. So a sibling carry-over under another decide number is present
            // in @TempTable1 but dropped by the WHERE clause.
            String sql = @"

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
select top 1 * from tsbTransfer
where  tsbNewYear =@tsbYear
   and  tsbNewApplyNo =@tsbApplyNo
   and  tsbNewApplySeq=@tsbApplySeq
   and  tsbNewDecideNo=@tsbDecideNo
   and  tsbNewDecideSeq=@tsbDecideSeq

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



--所有　沖抵繳回 資料
--不需要指定預撥號，因為沖抵會沖抵很多個預撥
SELECT
tsbYear                        as    AtsbYear
,tsbApplyNo                     as    AtsbApplyNo
,tsbApplySeq                    as    AtsbApplySeq
,tsbDecideNo                    as    AtsbDecideNo
,tsbDecideSeq                   as    AtsbDecideSeq
,tsbPrePayYear                  as    AtsbPrePayYear
,tsbPrePayNo                    as    AtsbPrePayNo
,tsbPayYear                     as    AtsbPayYear
,tsbPayNo                       as    AtsbPayNo
,tsbReceiveSeq                  as    AtsbReceiveSeq
,tsbReceiveMoney                as    AtsbReceiveMoney
,tsbCreateDTime                 as    AtsbCreateDTime
,tsbCreateUser                  as    AtsbCreateUser
,tsbModifyDTime                 as    AtsbModifyDTime
,tsbModifyUser                  as    AtsbModifyUser
,tsbReceiveDate                 as    AtsbReceiveDate
,FK_VisaNo                      as    AFK_VisaNo
,FK_DetailNo                    as    AFK_DetailNo
,tsbExchNo                      as    AtsbExchNo
,tsbExchMakeDate                as    AtsbExchMakeDate
,tsbExchPassDate                as    AtsbExchPassDate


FROM
dbo.tsbReceipt AS A


inner join @TempTable1   as tmp1  
    on  A.tsbYear =tmp1.tsbNewYear
   and  A.tsbApplyNo =tmp1.tsbNewApplyNo
   and  A.tsbApplySeq=tmp1.tsbNewApplySeq
   and  A.tsbDecideNo=tmp1.tsbNewDecideNo
   and  A.tsbDecideSeq=tmp1.tsbNewDecideSeq 



WHERE

A.tsbYear = @tsbYear 

AND A.tsbApplyNo in 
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


--AND A.tsbApplySeq = @tsbApplySeq   --結轉後會不一樣不可以強制要求
AND A.tsbDecideNo = @tsbDecideNo  
--AND A.tsbDecideSeq = @tsbDecideSeq   --結轉後會不一樣不可以強制要求

--AND A.tsbPrePayYear=@tsbPrePayYear    不可以鎖年度因為保留結轉的tsbPrePayYear和tsbYear不一樣
AND A.tsbPayYear  = 0 
AND A.tsbPayNo  = 0
--AND A.tsbReceiveSeq =@tsbReceiveSeq  同一筆預撥可以多次繳回因此也不可以鎖
--AND A.tsbPassFlag ='1'  --估列經過審核的
--AND A.tsbtsbApplyNo=@tsbApplyNo  改成用變數控制

{@tmpIsCarryOve}


";



            // @tsbApplyNo always feeds the tsbTransfer lookup, and also the added filter when
            // tmpIsCarryOver is false. @tsbApplySeq and @tsbDecideSeq are used only by that
            // lookup, because the receipt WHERE leaves them out.
            SqlParameter[] pars = {     new SqlParameter("@tsbYear",tmptsbYear),
                                        new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                        new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                        new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                        new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                                        new SqlParameter("@tsbPrePayYear",tmptsbPrePayYear),
                                        new SqlParameter("@tsbApplyWordNum",tmptsbApplyWordNum)};


            // The placeholder is the last non-empty line of the batch, so -- only comments it out.
            // false appends AND A.tsbApplyNo = @tsbApplyNo, which keeps only receipts of the given
            // apply number.
            if (tmpIsCarryOver)
                sql = sql.Replace("{@tmpIsCarryOve}", "--");
            else
                sql = sql.Replace("{@tmpIsCarryOve}", " AND  A.tsbApplyNo = @tsbApplyNo");


            // As with the pre-pay variant, if tsbTransfer has no row for the given new key,
            // @TempTable1 is empty and so is the returned table.
            DataTable dt = DataBaseExt.SelectQueryData(sql, pars);
            return dt;
        }
        #endregion

    }
}
