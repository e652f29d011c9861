/*
 * Reads rows for one apply/decide key from the tables tsbEstimate, tsbPayOffset and
 * tsbEstimateOverAgainst in SQL Server, and returns each result as an untyped DataTable. Every
 * method builds a fixed T-SQL text, binds the caller's key values as named SqlParameters and
 * passes both to DataBaseExt.SelectQueryData. No state is shared between methods, so they can be
 * called in any order. The carry-over variants widen the apply-number match to every apply in the
 * year that shares the same pre-carry-over word number. The two longest also walk tsbTransfer from
 * the given new key to its old key and back out to every new key made from it. In three of them a
 * text placeholder, replaced before execution, decides whether the exact apply number is still
 * required.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using MyLibrary;
using System.Data;

namespace Pay.DAT
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls, and each method's result
    /// depends only on its arguments and the database contents.
    /// </summary>
    public class Pay03
    {
        //取得估列及其沖抵資料
        public DataTable getData_selectEstimate01DTO(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq)
        {
            // The LEFT JOIN keeps every matching estimate row even when no offset exists; such
            // rows come back with all B* columns null. An offset row is tied to an estimate
            // through its *Est key columns when they are set, and through its own apply/decide key
            // otherwise, which is what the four ISNULL pairs do. Year, apply number, apply seq and
            // decide number must match exactly. The decide seq filter drops out when @tsbDecideSeq
            // is NULL. An estimate with three offsets yields three rows that repeat the same A*
            // values.
            String sqlCmd = @"
--所有預撥　沖抵 資料
SELECT
    A.tsbYear                            as   AtsbYear,
    A.tsbEstimateNo                      as   AtsbEstimateNo,
    A.tsbApplyNo                         as   AtsbApplyNo,
    A.tsbApplySeq                            as   AtsbApplySeq,
    A.tsbDecideNo                            as   AtsbDecideNo,
    A.tsbDecideSeq                            as   AtsbDecideSeq,
    A.tsbBgtKind                            as   AtsbBgtKind,
    A.tsbBgtYear                            as   AtsbBgtYear,
    A.tsbBgtMonth                            as   AtsbBgtMonth,
    A.tsbPayeeNo                            as   AtsbPayeeNo,
    A.tsbPayeeName                            as   AtsbPayeeName,
    A.tsbPlanCode                            as   AtsbPlanCode,
    A.tsbOutlayYear                            as   AtsbOutlayYear,
    A.tsbOutlayCode                            as   AtsbOutlayCode,
    A.tsbBgtSourceCode                            as   AtsbBgtSourceCode,
    A.tsbAccKind                            as   AtsbAccKind,
    A.tsbBizCode                            as   AtsbBizCode,
    A.tsbEstimateMoney                            as   AtsbEstimateMoney,
    A.tsbEstimateUnPay                            as   AtsbEstimateUnPay,
    A.tsbPreMoney                            as   AtsbPreMoney,
    A.tsbPassFlag                            as   AtsbPassFlag,
    A.tsbPassDTime                            as   AtsbPassDTime,
    A.tsbPassUser                            as   AtsbPassUser,
    A.tsbEstimateDate                            as   AtsbEstimateDate,
    A.tsbCreateDTime                            as   AtsbCreateDTime,
    A.tsbCreateUser                            as   AtsbCreateUser,
    A.tsbModifyDTime                            as   AtsbModifyDTime,
    A.tsbModifyUser                            as   AtsbModifyUser,
    A.tsbEstimateType                            as   AtsbEstimateType,
    A.FK_VisaNo                            as   AFK_VisaNo,
    A.FK_DetailNo                            as   AFK_DetailNo,
    A.tsbApplyKeys                            as   AtsbApplyKeys,
    A.tsbDecideKeys                            as   AtsbDecideKeys,
    A.tsbPrePayKeys                            as   AtsbPrePayKeys,
    B.tsbYear                            as   BtsbYear,
    B.tsbApplyNo                            as   BtsbApplyNo,
    B.tsbDecideNo                            as   BtsbDecideNo,
    B.tsbPayYear                            as   BtsbPayYear,
    B.tsbPayNo                            as   BtsbPayNo,
    B.tsbApplySeq                            as   BtsbApplySeq,
    B.tsbDecideSeq                            as   BtsbDecideSeq,
    B.tsbEstimateNo                            as   BtsbEstimateNo,
    B.tsbPrePayNo                            as   BtsbPrePayNo,
    B.tsbPrePayYear                            as   BtsbPrePayYear,
    B.tsbPayeeNo                            as   BtsbPayeeNo,
    B.tsbPayeeName                            as   BtsbPayeeName,
    B.tsbPlanCode                            as   BtsbPlanCode,
    B.tsbOutlayYear                            as   BtsbOutlayYear,
    B.tsbOutlayCode                            as   BtsbOutlayCode,
    B.tsbBgtSourceCode                            as   BtsbBgtSourceCode,
    B.tsbAccKind                            as   BtsbAccKind,
    B.tsbBizCode                            as   BtsbBizCode,
    B.tsbEstimateMoney                            as   BtsbEstimateMoney,
    B.tsbPreMoney                            as   BtsbPreMoney,
--
B.tsbApplyNoEst           as      BtsbApplyNoEst,
B.tsbDecideNoEst          as      BtsbDecideNoEst,
B.tsbApplySeqEst          as      BtsbApplySeqEst,
B.tsbDecideSeqEst         as      BtsbDecideSeqEst,
B.tsbDecideNoPre          as      BtsbDecideNoPre,
B.tsbApplyNoPre           as      BtsbApplyNoPre,
B.tsbApplySeqPre          as      BtsbApplySeqPre,
B.tsbDecideSeqPre         as      BtsbDecideSeqPre

FROM
dbo.tsbEstimate AS A
left JOIN 
dbo.tsbPayOffset AS B 
ON A.tsbYear = B.tsbYear 
AND A.tsbEstimateNo = B.tsbEstimateNo 
AND A.tsbApplyNo = ISNULL(B.tsbApplyNoEst, B.tsbApplyNo)  
AND A.tsbApplySeq = ISNULL(B.tsbApplySeqEst  , B.tsbApplySeq ) 
AND A.tsbDecideNo = ISNULL( B.tsbDecideNoEst  , B.tsbDecideNo )
AND A.tsbDecideSeq = ISNULL( B.tsbDecideSeqEst  , B.tsbDecideSeq )

WHERE

A.tsbYear = @tsbYear 
AND A.tsbApplyNo = @tsbApplyNo 
AND A.tsbApplySeq = @tsbApplySeq 
AND A.tsbDecideNo = @tsbDecideNo
AND (A.tsbDecideSeq = @tsbDecideSeq  OR  @tsbDecideSeq IS NULL)
--AND  ISNULL( B.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤

";

            //注意先後順序必頇和 SQL語法一致
            List<SqlParameter> para = new List<SqlParameter>();
            // SqlClient binds these by name, so each name must match a placeholder in sqlCmd
            // exactly; a misspelled name leaves the placeholder undeclared and the query fails
            // when it runs.
            para.Add(new SqlParameter("@tsbYear", tmptsbYear));
            para.Add(new SqlParameter("@tsbApplyNo", tmptsbApplyNo));
            para.Add(new SqlParameter("@tsbDecideNo", tmptsbDecideNo));
            para.Add(new SqlParameter("@tsbApplySeq", tmptsbApplySeq));

            // A decide seq of zero or less is sent as DBNull, which makes "@tsbDecideSeq IS NULL"
            // true and widens the result to every decide seq under the key. For example, 0 returns
            // seqs 1, 2 and 3 together, while 2 returns only seq 2.
            if (tmptsbDecideSeq > 0)
                para.Add(new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq));
            else
                para.Add(new SqlParameter("@tsbDecideSeq", DBNull.Value));

            // The SQL text is a constant and every caller value goes through a parameter, so the
            // argument values never change the statement text here.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para.ToArray());

            // An empty table means no estimate matched the key. Callers must expect repeated A*
            // data when an estimate has several offsets.
            return dsData;
        }



        //取得估列及其沖抵資料,for結轉資料
        public DataTable getData_selectEstimate01DTO_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, Boolean tmpIsCarryOve = true)
        {
            // Unlike getData_selectEstimate01DTO, this query matches the apply number through a
            // set rather than directly. The inner scalar subquery finds the row whose
            // tsbApplyWordNum equals the given word number and takes its tsbLastApplyWordNum, or
            // the word number itself when that is null. The outer subquery then collects every
            // apply number in the year with the same value. Only estimates with tsbPassFlag '1'
            // are kept. Decide seq is compared directly, so 0 matches only seq 0. The word number
            // must identify at most one apply in the year, because a scalar subquery that returns
            // several rows raises an error; if none match, the result is empty.
            String sqlCmd = @"
--所有預撥　沖抵 資料
SELECT
    A.tsbYear                            as   AtsbYear,
    A.tsbEstimateNo                      as   AtsbEstimateNo,
    A.tsbApplyNo                         as   AtsbApplyNo,
    A.tsbApplySeq                            as   AtsbApplySeq,
    A.tsbDecideNo                            as   AtsbDecideNo,
    A.tsbDecideSeq                            as   AtsbDecideSeq,
    A.tsbBgtKind                            as   AtsbBgtKind,
    A.tsbBgtYear                            as   AtsbBgtYear,
    A.tsbBgtMonth                            as   AtsbBgtMonth,
    A.tsbPayeeNo                            as   AtsbPayeeNo,
    A.tsbPayeeName                            as   AtsbPayeeName,
    A.tsbPlanCode                            as   AtsbPlanCode,
    A.tsbOutlayYear                            as   AtsbOutlayYear,
    A.tsbOutlayCode                            as   AtsbOutlayCode,
    A.tsbBgtSourceCode                            as   AtsbBgtSourceCode,
    A.tsbAccKind                            as   AtsbAccKind,
    A.tsbBizCode                            as   AtsbBizCode,
    A.tsbEstimateMoney                            as   AtsbEstimateMoney,
    A.tsbEstimateUnPay                            as   AtsbEstimateUnPay,
    A.tsbPreMoney                            as   AtsbPreMoney,
    A.tsbPassFlag                            as   AtsbPassFlag,
    A.tsbPassDTime                            as   AtsbPassDTime,
    A.tsbPassUser                            as   AtsbPassUser,
    A.tsbEstimateDate                            as   AtsbEstimateDate,
    A.tsbCreateDTime                            as   AtsbCreateDTime,
    A.tsbCreateUser                            as   AtsbCreateUser,
    A.tsbModifyDTime                            as   AtsbModifyDTime,
    A.tsbModifyUser                            as   AtsbModifyUser,
    A.tsbEstimateType                            as   AtsbEstimateType,
    A.FK_VisaNo                            as   AFK_VisaNo,
    A.FK_DetailNo                            as   AFK_DetailNo,
    A.tsbApplyKeys                            as   AtsbApplyKeys,
    A.tsbDecideKeys                            as   AtsbDecideKeys,
    A.tsbPrePayKeys                            as   AtsbPrePayKeys,
    B.tsbYear                            as   BtsbYear,
    B.tsbApplyNo                            as   BtsbApplyNo,
    B.tsbDecideNo                            as   BtsbDecideNo,
    B.tsbPayYear                            as   BtsbPayYear,
    B.tsbPayNo                            as   BtsbPayNo,
    B.tsbApplySeq                            as   BtsbApplySeq,
    B.tsbDecideSeq                            as   BtsbDecideSeq,
    B.tsbEstimateNo                            as   BtsbEstimateNo,
    B.tsbPrePayNo                            as   BtsbPrePayNo,
    B.tsbPrePayYear                            as   BtsbPrePayYear,
    B.tsbPayeeNo                            as   BtsbPayeeNo,
    B.tsbPayeeName                            as   BtsbPayeeName,
    B.tsbPlanCode                            as   BtsbPlanCode,
    B.tsbOutlayYear                            as   BtsbOutlayYear,
    B.tsbOutlayCode                            as   BtsbOutlayCode,
    B.tsbBgtSourceCode                            as   BtsbBgtSourceCode,
    B.tsbAccKind                            as   BtsbAccKind,
    B.tsbBizCode                            as   BtsbBizCode,
    B.tsbEstimateMoney                            as   BtsbEstimateMoney,
    B.tsbPreMoney                            as   BtsbPreMoney,
--
B.tsbApplyNoEst           as      BtsbApplyNoEst,
B.tsbDecideNoEst          as      BtsbDecideNoEst,
B.tsbApplySeqEst          as      BtsbApplySeqEst,
B.tsbDecideSeqEst         as      BtsbDecideSeqEst,
B.tsbDecideNoPre          as      BtsbDecideNoPre,
B.tsbApplyNoPre           as      BtsbApplyNoPre,
B.tsbApplySeqPre          as      BtsbApplySeqPre,
B.tsbDecideSeqPre         as      BtsbDecideSeqPre




FROM
dbo.tsbEstimate AS A
left JOIN 
dbo.tsbPayOffset AS B 

ON A.tsbYear = B.tsbYear 
AND A.tsbEstimateNo = B.tsbEstimateNo 
AND A.tsbApplyNo = ISNULL(B.tsbApplyNoEst, B.tsbApplyNo)  
AND A.tsbApplySeq = ISNULL(B.tsbApplySeqEst  , B.tsbApplySeq ) 
AND A.tsbDecideNo = ISNULL( B.tsbDecideNoEst  , B.tsbDecideNo )
AND A.tsbDecideSeq = ISNULL( B.tsbDecideSeqEst  , B.tsbDecideSeq )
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
AND A.tsbApplySeq = @tsbApplySeq 
AND A.tsbDecideNo = @tsbDecideNo
AND A.tsbDecideSeq = @tsbDecideSeq
AND A.tsbPassFlag ='1'  --估列經過審核的

--AND  ISNULL( B.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤

{@tmpIsCarryOve}


";

            //注意先後順序必頇和 SQL語法一致
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@tsbYear", tmptsbYear),
                new SqlParameter("@tsbApplyNo", tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo", tmptsbDecideNo), 
                new SqlParameter("@tsbApplySeq", tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq),
                new SqlParameter("@tsbApplyWordNum", tmptsbApplyWordNum)  
            };

            // The placeholder sits alone on its line. Replacing it with "--" turns that line into
            // an empty comment, so only the word-number set limits the apply number. Otherwise the
            // apply must also equal @tsbApplyNo. For example, if word number W maps to applies 5
            // and 9, true returns estimates under both, and false with apply 5 returns only those
            // under 5.
            if (tmpIsCarryOve)
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", "--");
            else
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", " AND A.tsbApplyNo = @tsbApplyNo");

            // @tsbApplyNo is bound in both branches, but the text references it only when
            // tmpIsCarryOve is false.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para);

            // The row shape is the same as in getData_selectEstimate01DTO, so callers can read
            // both results with the same column names.
            return dsData;
        }


        //取得結轉前後相關的估列及其沖抵資料
        public DataTable getData_selectEstimate01DTO_forCarryOver2(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, Boolean tmpIsCarryOve = true)
        {
            // Runs as one batch. @TempTable takes at most one tsbTransfer row whose new key equals
            // the given key. @TempTable1 then gathers every tsbTransfer row with that row's old
            // key. The source row always matches itself there, so the RIGHT JOIN never adds a null
            // row. INSERT ... SELECT * maps columns by position, so tsbTransfer must keep these
            // fourteen columns in this order. The main SELECT inner-joins estimates to the new
            // keys in @TempTable1, and the year, word-number set and pass flag '1' still apply. A
            // key with no transfer row leaves both tables empty, so the result is empty. Apply
            // seq, decide number and decide seq are not filtered, because they can differ after a
            // carry-over.
            String sqlCmd = @"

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

 
--select * from @TempTable1



--所有預撥　沖抵 資料
SELECT
    A.tsbYear                            as   AtsbYear,
    A.tsbEstimateNo                      as   AtsbEstimateNo,
    A.tsbApplyNo                         as   AtsbApplyNo,
    A.tsbApplySeq                            as   AtsbApplySeq,
    A.tsbDecideNo                            as   AtsbDecideNo,
    A.tsbDecideSeq                            as   AtsbDecideSeq,
    A.tsbBgtKind                            as   AtsbBgtKind,
    A.tsbBgtYear                            as   AtsbBgtYear,
    A.tsbBgtMonth                            as   AtsbBgtMonth,
    A.tsbPayeeNo                            as   AtsbPayeeNo,
    A.tsbPayeeName                            as   AtsbPayeeName,
    A.tsbPlanCode                            as   AtsbPlanCode,
    A.tsbOutlayYear                            as   AtsbOutlayYear,
    A.tsbOutlayCode                            as   AtsbOutlayCode,
    A.tsbBgtSourceCode                            as   AtsbBgtSourceCode,
    A.tsbAccKind                            as   AtsbAccKind,
    A.tsbBizCode                            as   AtsbBizCode,
    A.tsbEstimateMoney                            as   AtsbEstimateMoney,
    A.tsbEstimateUnPay                            as   AtsbEstimateUnPay,
    A.tsbPreMoney                            as   AtsbPreMoney,
    A.tsbPassFlag                            as   AtsbPassFlag,
    A.tsbPassDTime                            as   AtsbPassDTime,
    A.tsbPassUser                            as   AtsbPassUser,
    A.tsbEstimateDate                            as   AtsbEstimateDate,
    A.tsbCreateDTime                            as   AtsbCreateDTime,
    A.tsbCreateUser                            as   AtsbCreateUser,
    A.tsbModifyDTime                            as   AtsbModifyDTime,
    A.tsbModifyUser                            as   AtsbModifyUser,
    A.tsbEstimateType                            as   AtsbEstimateType,
    A.FK_VisaNo                            as   AFK_VisaNo,
    A.FK_DetailNo                            as   AFK_DetailNo,
    A.tsbApplyKeys                            as   AtsbApplyKeys,
    A.tsbDecideKeys                            as   AtsbDecideKeys,
    A.tsbPrePayKeys                            as   AtsbPrePayKeys,
    B.tsbYear                            as   BtsbYear,
    B.tsbApplyNo                            as   BtsbApplyNo,
    B.tsbDecideNo                            as   BtsbDecideNo,
    B.tsbPayYear                            as   BtsbPayYear,
    B.tsbPayNo                            as   BtsbPayNo,
    B.tsbApplySeq                            as   BtsbApplySeq,
    B.tsbDecideSeq                            as   BtsbDecideSeq,
    B.tsbEstimateNo                            as   BtsbEstimateNo,
    B.tsbPrePayNo                            as   BtsbPrePayNo,
    B.tsbPrePayYear                            as   BtsbPrePayYear,
    B.tsbPayeeNo                            as   BtsbPayeeNo,
    B.tsbPayeeName                            as   BtsbPayeeName,
    B.tsbPlanCode                            as   BtsbPlanCode,
    B.tsbOutlayYear                            as   BtsbOutlayYear,
    B.tsbOutlayCode                            as   BtsbOutlayCode,
    B.tsbBgtSourceCode                            as   BtsbBgtSourceCode,
    B.tsbAccKind                            as   BtsbAccKind,
    B.tsbBizCode                            as   BtsbBizCode,
    B.tsbEstimateMoney                            as   BtsbEstimateMoney,
    B.tsbPreMoney                            as   BtsbPreMoney,
--
B.tsbApplyNoEst           as      BtsbApplyNoEst,
B.tsbDecideNoEst          as      BtsbDecideNoEst,
B.tsbApplySeqEst          as      BtsbApplySeqEst,
B.tsbDecideSeqEst         as      BtsbDecideSeqEst,
B.tsbDecideNoPre          as      BtsbDecideNoPre,
B.tsbApplyNoPre           as      BtsbApplyNoPre,
B.tsbApplySeqPre          as      BtsbApplySeqPre,
B.tsbDecideSeqPre         as      BtsbDecideSeqPre




FROM
dbo.tsbEstimate AS A
left JOIN 
dbo.tsbPayOffset AS B 

ON A.tsbYear = B.tsbYear 
AND A.tsbEstimateNo = B.tsbEstimateNo 
AND A.tsbApplyNo = ISNULL(B.tsbApplyNoEst, B.tsbApplyNo)  
AND A.tsbApplySeq = ISNULL(B.tsbApplySeqEst  , B.tsbApplySeq ) 
AND A.tsbDecideNo = ISNULL( B.tsbDecideNoEst  , B.tsbDecideNo )
AND A.tsbDecideSeq = ISNULL( B.tsbDecideSeqEst  , B.tsbDecideSeq )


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
--AND A.tsbDecideNo = @tsbDecideNo  
--AND A.tsbDecideSeq = @tsbDecideSeq   --結轉後會不一樣不可以強制要求
AND A.tsbPassFlag ='1'  --估列經過審核的

--AND  ISNULL( B.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤

{@tmpIsCarryOve}


";

            //注意先後順序必頇和 SQL語法一致
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@tsbYear", tmptsbYear),
                new SqlParameter("@tsbApplyNo", tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo", tmptsbDecideNo), 
                new SqlParameter("@tsbApplySeq", tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq),
                new SqlParameter("@tsbApplyWordNum", tmptsbApplyWordNum)  
            };

            // Same placeholder switch as in getData_selectEstimate01DTO_forCarryOver. With false,
            // only new keys whose apply number equals the given one survive.
            if (tmpIsCarryOve)
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", "--");
            else
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", " AND A.tsbApplyNo = @tsbApplyNo");

            // Besides @tsbYear and @tsbApplyWordNum, the text uses the other key parameters only
            // inside the two INSERT steps and, with false, in the apply-number filter.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para);

            // The rows can span several new apply/decide keys that came from one old key, so
            // callers cannot assume the A* key columns equal the arguments.
            return dsData;
        }


        //取得沖抵繳回資料
        public DataTable getData_selectEstimateOverAgainst(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq)
        {
            // Reads tsbEstimateOverAgainst alone, with no join, so each row stands for one
            // offset-refund record. Rows need tsbPassFlag '1' and an exact year, apply number,
            // apply seq and decide number. As in getData_selectEstimate01DTO, a NULL @tsbDecideSeq
            // removes the decide-seq filter. The columns are aliased with an A prefix, so callers
            // read the same names they use for estimate rows.
            String sqlCmd = @"

--所有　沖抵繳回 資料
SELECT
 tsbYear                         as   AtsbYear
,tsbEstimateNo                    as   AtsbEstimateNo
,tsbApplyNo                       as   AtsbApplyNo
,tsbApplySeq                      as   AtsbApplySeq
,tsbDecideNo                      as   AtsbDecideNo
,tsbDecideSeq                     as   AtsbDecideSeq
,tsbEstimateType                  as   AtsbEstimateType
,tsbBgtYear                       as   AtsbBgtYear
,tsbBgtMonth                      as   AtsbBgtMonth
,tsbPayeeNo                       as   AtsbPayeeNo
,tsbPayeeName                     as   AtsbPayeeName
,tsbPlanCode                      as   AtsbPlanCode
,tsbOutlayYear                    as   AtsbOutlayYear
,tsbOutlayCode                    as   AtsbOutlayCode
,tsbBgtSourceCode                 as   AtsbBgtSourceCode
,tsbAccKind                       as   AtsbAccKind
,tsbBizCode                       as   AtsbBizCode
,tsbBgtDepCode                    as   AtsbBgtDepCode
,tsbEstiOverAgainstMoney          as   AtsbEstiOverAgainstMoney
,tsbPassFlag                      as   AtsbPassFlag
,tsbPassDTime                     as   AtsbPassDTime
,tsbPassUser                      as   AtsbPassUser
,tsbEstiOverAgainstDate           as   AtsbEstiOverAgainstDate
,tsbCreateDTime                   as   AtsbCreateDTime
,tsbCreateUser                    as   AtsbCreateUser
,tsbModifyDTime                   as   AtsbModifyDTime
,tsbModifyUser                    as   AtsbModifyUser
,PK_Year                          as   APK_Year
,F_ExchNo                         as   AF_ExchNo
,PK_MainNo                        as   APK_MainNo
,PK_DetailNo                      as   APK_DetailNo
,tran_F_MarkCode                  as   Atran_F_MarkCode
,tran_F_MarkDate                  as   Atran_F_MarkDate
,tran_F_PassCode                  as   Atran_F_PassCode
,tran_F_PassDate                  as   Atran_F_PassDate


FROM
dbo.tsbEstimateOverAgainst AS A


WHERE

A.tsbYear = @tsbYear 
--AND A.tsbEstimateNo = @tsbEstimateNo
--AND A.tsbtsbApplyNo=@tsbApplyNo

AND A.tsbApplyNo =@tsbApplyNo
AND A.tsbApplySeq = @tsbApplySeq 
AND A.tsbDecideNo = @tsbDecideNo
AND (A.tsbDecideSeq = @tsbDecideSeq   OR   @tsbDecideSeq IS NULL)
AND A.tsbPassFlag ='1'  --估列經過審核的


--AND  ISNULL( B.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤

";

            //注意先後順序必頇和 SQL語法一致
            List<SqlParameter> para = new List<SqlParameter>();
            // Bound by name like the estimate query's parameters; each name must match its
            // placeholder in the text.
            para.Add(new SqlParameter("@tsbYear", tmptsbYear));
            para.Add(new SqlParameter("@tsbApplyNo", tmptsbApplyNo));
            para.Add(new SqlParameter("@tsbDecideNo", tmptsbDecideNo));
            para.Add(new SqlParameter("@tsbApplySeq", tmptsbApplySeq));

            if (tmptsbDecideSeq > 0)
                para.Add(new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq));
            else
                para.Add(new SqlParameter("@tsbDecideSeq", DBNull.Value));


            // With no join, the row count equals the number of approved refund records that match.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para.ToArray());


            // An empty table means no approved refund exists for the key, or for any decide seq
            // when 0 was passed.
            return dsData;
        }




        //取得結轉前後相關的沖抵繳回資料
        public DataTable getData_selectEstimateOverAgainst_forCarryOver(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
            , int tmptsbApplySeq, int tmptsbDecideSeq, string tmptsbApplyWordNum, Boolean tmpIsCarryOver = true)
        {
            // Uses the same two-step tsbTransfer walk as
            // getData_selectEstimate01DTO_forCarryOver2, then inner-joins refund rows to the new
            // keys collected in @TempTable1. Unlike that method, it still requires the decide
            // number to equal @tsbDecideNo, while apply seq and decide seq are left free. The
            // word-number set and pass flag '1' also apply. A key with no tsbTransfer row as its
            // new key returns no rows.
            String sqlCmd = @"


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

--select * from @TempTable1


--所有　沖抵繳回 資料
SELECT
 tsbYear                         as   AtsbYear
,tsbEstimateNo                    as   AtsbEstimateNo
,tsbApplyNo                       as   AtsbApplyNo
,tsbApplySeq                      as   AtsbApplySeq
,tsbDecideNo                      as   AtsbDecideNo
,tsbDecideSeq                     as   AtsbDecideSeq
,tsbEstimateType                  as   AtsbEstimateType
,tsbBgtYear                       as   AtsbBgtYear
,tsbBgtMonth                      as   AtsbBgtMonth
,tsbPayeeNo                       as   AtsbPayeeNo
,tsbPayeeName                     as   AtsbPayeeName
,tsbPlanCode                      as   AtsbPlanCode
,tsbOutlayYear                    as   AtsbOutlayYear
,tsbOutlayCode                    as   AtsbOutlayCode
,tsbBgtSourceCode                 as   AtsbBgtSourceCode
,tsbAccKind                       as   AtsbAccKind
,tsbBizCode                       as   AtsbBizCode
,tsbBgtDepCode                    as   AtsbBgtDepCode
,tsbEstiOverAgainstMoney          as   AtsbEstiOverAgainstMoney
,tsbPassFlag                      as   AtsbPassFlag
,tsbPassDTime                     as   AtsbPassDTime
,tsbPassUser                      as   AtsbPassUser
,tsbEstiOverAgainstDate           as   AtsbEstiOverAgainstDate
,tsbCreateDTime                   as   AtsbCreateDTime
,tsbCreateUser                    as   AtsbCreateUser
,tsbModifyDTime                   as   AtsbModifyDTime
,tsbModifyUser                    as   AtsbModifyUser
,PK_Year                          as   APK_Year
,F_ExchNo                         as   AF_ExchNo
,PK_MainNo                        as   APK_MainNo
,PK_DetailNo                      as   APK_DetailNo
,tran_F_MarkCode                  as   Atran_F_MarkCode
,tran_F_MarkDate                  as   Atran_F_MarkDate
,tran_F_PassCode                  as   Atran_F_PassCode
,tran_F_PassDate                  as   Atran_F_PassDate


FROM
dbo.tsbEstimateOverAgainst AS A


inner join @TempTable1   as tmp1  
    on  A.tsbYear =tmp1.tsbNewYear
   and  A.tsbApplyNo =tmp1.tsbNewApplyNo
   and  A.tsbApplySeq=tmp1.tsbNewApplySeq
   and  A.tsbDecideNo=tmp1.tsbNewDecideNo
   and  A.tsbDecideSeq=tmp1.tsbNewDecideSeq 



WHERE

A.tsbYear = @tsbYear 
--AND A.tsbEstimateNo = @tsbEstimateNo
--AND A.tsbtsbApplyNo=@tsbApplyNo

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


--AND A.tsbApplySeq = @tsbApplySeq 
AND A.tsbDecideNo = @tsbDecideNo
--AND A.tsbDecideSeq = @tsbDecideSeq
AND A.tsbPassFlag ='1'  --估列經過審核的

{@tmpIsCarryOve}

--AND  ISNULL( B.tsbPayNo,0) <> @tsbPayNo --過濾掉目前正在編輯那一筆,ISNULL不可以去除會錯誤

";

            //注意先後順序必頇和 SQL語法一致
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@tsbYear", tmptsbYear),
                new SqlParameter("@tsbApplyNo", tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo", tmptsbDecideNo), 
                new SqlParameter("@tsbApplySeq", tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq),
                new SqlParameter("@tsbApplyWordNum", tmptsbApplyWordNum)  
            };

            // The token in the text is spelled "{@tmpIsCarryOve}", unlike this parameter's name.
            // The Replace string must keep the text's spelling, or the braces reach SQL Server and
            // the statement fails to parse.
            if (tmpIsCarryOver)
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", "--");
            else
                sqlCmd = sqlCmd.Replace("{@tmpIsCarryOve}", " AND  A.tsbApplyNo = @tsbApplyNo");


            // When tmpIsCarryOver is true, @tsbApplyNo is used only in the INSERT that fills
            // @TempTable, and not in the final filter.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para);

            // Rows can come from several new keys that share one old key and the given decide
            // number.
            return dsData;
        }



        //取是否有多鑑付對象,限定估列資料
        public DataTable check_HaveOtherPayee(int tmptsbYear, int tmptsbApplyNo, int tmptsbDecideNo
           , int tmptsbApplySeq, int tmptsbDecideSeq, int tmptsbPayNo)
        {
            // Returns every tsbPayOffset row for one pay record (year, apply, seq, decide, decide
            // seq and pay number) where tsbEstimateNo is non-zero and tsbDecideSeq differs from
            // tsbDecideSeqEst. A row whose tsbDecideSeqEst is null fails the != test, because the
            // comparison is unknown, so it is never returned. For example, pay 7 with offsets at
            // decide seq 1 against estimates at seq 1 and 2 returns only the second.
            String sqlCmd = @"


select  *--Count(*)

FROM

dbo.tsbPayOffset AS A 
WHERE 

    A.tsbYear = @tsbYear 
AND A.tsbApplyNo = @tsbApplyNo 
AND A.tsbApplySeq = @tsbApplySeq
AND A.tsbDecideNo = @tsbDecideNo
AND A.tsbDecideSeq =@tsbDecideSeq
AND A.tsbPayNo =@tsbPayNo
AND   A.tsbEstimateNo !=0  --限定估列
AND ( A.tsbDecideSeq != A.tsbDecideSeqEst )  --不同受款人


";

            //注意先後順序必頇和 SQL語法一致
            SqlParameter[] para = new SqlParameter[] { 
                new SqlParameter("@tsbYear", tmptsbYear),
                new SqlParameter("@tsbApplyNo", tmptsbApplyNo),
                new SqlParameter("@tsbDecideNo", tmptsbDecideNo), 
                new SqlParameter("@tsbApplySeq", tmptsbApplySeq),
                new SqlParameter("@tsbDecideSeq", tmptsbDecideSeq),
                new SqlParameter("@tsbPayNo", tmptsbPayNo)
            };

            // Every parameter is required here, and decide seq is compared directly with no null
            // fallback.
            DataTable dsData = DataBaseExt.SelectQueryData(sqlCmd, para);

            // Only the row count matters for a yes/no check; an empty table means no offset of
            // this pay points to an estimate under another decide seq.
            return dsData;
        }

    }
}
