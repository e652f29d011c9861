/*
 * Reads and updates payment records across tsbApply, tsbDecide, tsbPay, tsbPayDtl, tsbDecideDtl,
 * tsbPayOffset and actPay, and reserves running numbers from the actWay counter. Each query method
 * builds a SQL text and may edit it by replacing a placeholder such as {@replace} or
 * {@tsbPassDTime}. It then binds its values as named parameters and hands both to
 * DataBaseExt.SelectQueryData, returning the DataTable as it stands or, for updates, dropping it.
 * getSystemNo alone opens its own connection from the caller's string and wraps the counter step
 * in a transaction. The class keeps no fields, so methods share no state and need no call order.
 * The print methods are separate string literals next to the editing ones, so editing one text
 * leaves its twin unchanged.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MyLibrary;

namespace Pay.DAT
{
    /// <summary>
    /// Holds no fields, so an instance carries no connection or cache, and a fresh instance per
    /// call behaves the same as a shared one.
    /// </summary>
    public class Pay01
    {
        /// <summary>
        /// Reserves the next number for the given year from the acwNo counter in actWay, stepping
        /// by 1. The read and increment happen inside a transaction that is committed before the
        /// value is returned. The finally block closes the connection on both success and failure.
        /// The helper's result is turned into text and parsed as int, so a value that is not an
        /// integer raises here.
        /// </summary>
        public int getSystemNo(int tmpDefault_Year, String tmpConnectionTxt)
        {
            // The connection comes from the caller's string on every call, not from DataBaseExt,
            // so the counter runs in whatever database that string names.
            SqlConnection conn = new SqlConnection(tmpConnectionTxt);
            // Set by BeginTransaction before the try is entered, so it is never null inside the
            // try block.
            SqlTransaction tran = null;

            // Assigned only from the parsed counter value; the initial 0 is never returned,
            // because any failure leaves through the rethrow instead.
            int _return = 0;
            // The connection has to be open before BeginTransaction, which throws on a closed
            // connection.
            conn.Open();
            // The counter helper takes the connection and transaction by ref, so it must run after
            // both are opened and before Commit.
            tran = conn.BeginTransaction();
            try
            {
                // The result goes through ToString and int.Parse, so the helper's return type does
                // not matter as long as its text is an integer. A result of 42 gives "42" and then
                // 42. Text beyond int range, such as 3000000000, raises OverflowException, and a
                // null result raises NullReferenceException at ToString.
                _return = int.Parse(ToolsFun.MsDbFun.GetDbTableYearInc("actWay", "acwYear", tmpDefault_Year, "acwNo", 1, false, ref conn, ref tran).ToString());
                // Commit comes after the increment so the reserved number is stored before the
                // caller sees it.
                tran.Commit();
                // The return value is computed before the finally block runs, so the caller gets
                // the number only after Commit has succeeded, and the connection is closed after
                // that.
                return _return;
            }
            catch (Exception)
            {
                // A bare throw keeps the original stack trace. Commit was not reached, so closing
                // the connection in finally rolls back the pending transaction and undoes the work
                // done under it.
                throw;
            }
            finally
            {
                // Runs after the return as well as after a throw, so the connection is released on
                // both paths once the try has been entered.
                conn.Close();
            }
        }


        #region 修改畫面所需的資料

        /// <summary>
        /// Reads one pay with its detail rows for the editing screen. Only year, apply number,
        /// decision number and pay number filter the rows; tsbPayYear is matched only between the
        /// joined tables. tsbDecideDtl is inner-joined on tsbPayDtl columns, so a pay with no
        /// detail rows, or whose details have no matching decision detail, returns no rows.
        /// tsbPayOffset is left-joined per detail, so a detail with several offset rows appears
        /// once for each, and a detail with none has null D columns.
        /// </summary>
        public DataTable getData_PayModify02DTO(int tmptsbYear,
                                         int tmptsbApplyNo,
                                         int tmptsbDecideNo,
                                         int tmptsbPayNo)
        {
            //Modify 進入時取app,dec 都用app+dec判斷，pay,payd 只能用app+dec+pay
            String tmpSql;
            SqlParameter[] sqlParam;

            // Every column is renamed with its table alias letter in front (AtsbYear, BtsbYear,
            // CtsbMoney, DtsbYear). This keeps names shared by the four tables, such as tsbYear
            // and tsbMoney, apart in the result, so code reading these rows must use the prefixed
            // names.
            tmpSql =
@"
--//取核銷明細表(modify頁)
--寫在 Pay.DAT 內  Pay01.cs  getData_PayModify02DTO()
--使用DTO 為 Pay.Domain 內 PayModify02DTO.cs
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
    --國建疾管新增
B.tsbBgtDepCode as BtsbBgtDepCode  ,  
B.tsbtemp as Btsbtemp,
B.tsbPayNoMapping   as  BtsbPayNoMapping,
B.tsbGroupNo as BtsbGroupNo,


   --tsbDecideDtl
C.tsbMoney AS CtsbMoney,
C.tsbMoney1 AS CtsbMoney1,
C.tsbMoneyTotal AS CtsbMoneyTotal,

--國建疾管新增
C.tsbAccKind as CtsbAccKind,
C.tsbBgtSourceCode as  CtsbBgtSourceCode,
C.tsbBgtDepCode as CtsbBgtDepCode,
C.tsbPlanCode as  CtsbPlanCode,
C.acmNo1 as CacmNo1,


  --tsbPayOffset
D.tsbYear                 as      DtsbYear,          
D.tsbApplyNo              as      DtsbApplyNo,       
D.tsbDecideNo             as      DtsbDecideNo,      
D.tsbPayYear              as      DtsbPayYear,       
D.tsbPayNo                as      DtsbPayNo,         
D.tsbApplySeq             as      DtsbApplySeq,      
D.tsbDecideSeq            as      DtsbDecideSeq,     
D.tsbEstimateNo           as      DtsbEstimateNo,    
D.tsbPrePayNo             as      DtsbPrePayNo,      
D.tsbPrePayYear           as      DtsbPrePayYear,    
D.tsbPayeeNo              as      DtsbPayeeNo,       
D.tsbPayeeName            as      DtsbPayeeName,     
D.tsbPlanCode             as      DtsbPlanCode,      
D.tsbOutlayYear           as      DtsbOutlayYear,    
D.tsbOutlayCode           as      DtsbOutlayCode,    
D.tsbBgtSourceCode        as      DtsbBgtSourceCode, 
D.tsbAccKind              as      DtsbAccKind,       
D.tsbBizCode              as      DtsbBizCode,       
D.tsbEstimateMoney        as      DtsbEstimateMoney,         
D.tsbPreMoney             as      DtsbPreMoney  ,    
 D.tsbApplyNoEst           as      DtsbApplyNoEst,
D.tsbDecideNoEst          as      DtsbDecideNoEst,
D.tsbApplySeqEst          as      DtsbApplySeqEst,
D.tsbDecideSeqEst         as      DtsbDecideSeqEst,
D.tsbDecideNoPre          as      DtsbDecideNoPre,
D.tsbApplyNoPre           as      DtsbApplyNoPre,
D.tsbApplySeqPre          as      DtsbApplySeqPre,
D.tsbDecideSeqPre         as      DtsbDecideSeqPre



     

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


LEFT JOIN dbo.tsbPayOffset AS D 
ON B.tsbYear = D.tsbYear 
AND B.tsbApplyNo = D.tsbApplyNo 
AND B.tsbDecideNo = D.tsbDecideNo 
AND B.tsbPayYear = D.tsbPayYear 
AND B.tsbPayNo = D.tsbPayNo 
AND B.tsbApplySeq = D.tsbApplySeq 
AND B.tsbDecideSeq = D.tsbDecideSeq


WHERE  
         A.tsbYear=@tsbYear  --會簽年度
   AND   A.tsbApplyNo =@tsbApplyNo  --會簽系統號
   AND   A.tsbDecideNo=@tsbDecideNo   --核定號
   AND   A.tsbPayNo=@tsbPayNo   --核定號 ";
            // Only four values are bound. Two pays with the same pay number under different pay
            // years both pass the WHERE clause, and their rows come back together in one table.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbPayNo" ,tmptsbPayNo)};
            // Example: a pay with three matched details, where the first has two offset rows and
            // the others none, gives four rows. The first detail appears twice, and the other two
            // appear once each with null D columns.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            // Returned without further shaping; the caller reads the alias-prefixed column names.
            return tmpResult;
        }

        /// <summary>
        /// Print variant of the editing query. It has the same joins and filters but no offset
        /// table, so each pay detail that matches a decision detail gives exactly one row. It also
        /// leaves out tsbBgtDepCode, tsbGroupNo and the decision-detail budget codes that the
        /// editing query returns.
        /// </summary>
        public DataTable getData_PayModify02DTO_ForPrint(int tmptsbYear,
                                                         int tmptsbApplyNo,
                                                         int tmptsbDecideNo,
                                                         int tmptsbPayNo)
        {
            //Modify 進入時取app,dec 都用app+dec判斷，pay,payd 只能用app+dec+pay
            String tmpSql;
            SqlParameter[] sqlParam;

            // The A, B and C columns use the same prefixed names as the editing query, so reading
            // code can treat the shared columns alike. The D list and its join sit inside SQL
            // comments, and the commented list opens with its own comma because C.acmNo1 ends the
            // live list without one.
            tmpSql =
@"
--//取核銷明細表(modify頁)
--寫在 Pay.DAT 內  Pay01.cs  getData_PayModify02DTO()
--使用DTO 為 Pay.Domain 內 PayModify02DTO.cs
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

B.tsbtemp as Btsbtemp,
B.tsbPayNoMapping   as   BtsbPayNoMapping,

   --tsbDecideDtl
C.tsbMoney AS CtsbMoney,
C.tsbMoney1 AS CtsbMoney1,
C.tsbMoneyTotal AS CtsbMoneyTotal,
C.acmNo1 as CacmNo1
  --tsbPayOffset
--,D.tsbYear                 as      DtsbYear,          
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
--D.tsbPreMoney             as      DtsbPreMoney      
      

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
            // The same four parameters as the editing query, with the same lack of a tsbPayYear
            // filter.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbPayNo" ,tmptsbPayNo)};
            // Example: a pay whose two details both match decision details yields exactly two rows
            // here, however many offset rows those details have.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;
        }

        /// <summary>
        /// Lists the distinct offset keys of one pay. For each one it looks up the mapped number on
        /// the prepayment detail (acpPayNo) and on the pay detail (acpPayNo1). Each lookup is a
        /// scalar subquery, so it must find at most one row or the query fails. When nothing
        /// matches, the column is null. DISTINCT collapses offset rows that share all the listed
        /// keys, so the estimate and payee columns of tsbPayOffset play no part here.
        /// </summary>
        public DataTable getData_PayModify02DTO_ForPrint_PayOffset(int tmptsbYear,
                                                                 int tmptsbApplyNo,
                                                                 int tmptsbDecideNo,
                                                                 int tmptsbPayNo)
        {
            //Modify 進入時取app,dec 都用app+dec判斷，pay,payd 只能用app+dec+pay
            String tmpSql;
            SqlParameter[] sqlParam;

            // The inner query takes the distinct nine-column keys of tsbPayOffset for one pay, and
            // the outer query adds the two mapping lookups to each key. Only tsbDecideSeq,
            // tsbPrePayNo and tsbPayNo of the key are output, so two keys that differ only in,
            // say, tsbApplySeq or tsbPrePayYear show the same visible key values but still come
            // out as separate rows.
            tmpSql =
@"
   ---getData_PayModify02DTO_ForPrint_PayOffset()


select 
   D.tsbDecideSeq
  ,D.tsbPrePayNo
    --預撥明細號對應到原系統的動支號
  ,(
    select PD.tsbPayNoMapping 
	                       From tsbPrePayDtl as PD where  1= 1
                           AND PD.tsbYear= D.tsbYear
                           AND PD.tsbApplyNo =D.tsbApplyNo
                           AND PD.tsbDecideNo=D.tsbDecideNo
                           AND PD.tsbPrePayYear=D.tsbPrePayYear
                           AND PD.tsbPrePayNo=D.tsbPrePayNo
						   AND PD.tsbApplySeq=D.tsbApplySeq
						   AND PD.tsbDecideSeq=D.tsbDecideSeq
    ) as acpPayNo
  ,D.tsbPayNo
  --核銷明細號對應到原系統的動支號
  ,(
    select  P.tsbPayNoMapping 
	                       From tsbPayDtl as P where  1= 1
                           AND P.tsbYear=  D.tsbYear
                           AND P.tsbApplyNo =D.tsbApplyNo
                           AND P.tsbDecideNo=D.tsbDecideNo
                           AND P.tsbPayYear=D.tsbPayYear
                           AND P.tsbPayNo=D.tsbPayNo
						   AND P.tsbApplySeq=D.tsbApplySeq
						   AND P.tsbDecideSeq=D.tsbDecideSeq
   ) as acpPayNo1
 from 
(
SELECT 
DISTINCT   
  A.tsbYear
, A.tsbApplyNo
, A.tsbApplySeq
, A.tsbPayYear
, A.tsbPrePayYear
, A.tsbPrePayNo
, A.tsbDecideNo  
, A.tsbDecideSeq
, A.tsbPayNo

From  tsbPayOffset A

WHERE  
         A.tsbYear=@tsbYear  --會簽年度
   AND   A.tsbApplyNo =@tsbApplyNo  --會簽系統號
   AND   A.tsbDecideNo=@tsbDecideNo   --核定號
   AND   A.tsbPayNo=@tsbPayNo   --核銷號 

   ) D ";
            // Bound by name into the inner WHERE clause only. The two lookup subqueries read the
            // outer D columns rather than parameters, so each row's lookups follow its own key.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbPayNo" ,tmptsbPayNo)};
            // Example: three offset rows for decision sequence 1 and prepayment 5, two of them
            // equal in all nine keys, give two rows. Each row shows acpPayNo from its matching
            // tsbPrePayDtl row, or null when none matches.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;
        }

        /// <summary>
        /// Reads the application, decision and decision details, plus pay data, for the editing
        /// screen. Rows come back only when both the application and the decision have tsbPassFlag
        /// '1'. tsbPay is left-joined on year, apply number and decision number only, so a decision
        /// with no pay still returns rows with null C columns. Each pay is repeated for every
        /// decision detail row.
        /// </summary>
        public DataTable getData_PayModify01DTO(int tmptsbYear,
                                         int tmptsbApplyNo,
                                         int tmptsbDecideNo,
                                         int tmptsbPayNo)
        {
            //Modify 進入時取app,dec 都用app+dec判斷，pay,payd 只能用app+dec+pay
            String tmpSql;
            // Columns carry A to D alias prefixes as on the other screens. tsbApply joins
            // tsbDecide on year and apply number only, and the decision number is limited through
            // the B columns in the WHERE clause.
            SqlParameter[] sqlParam;

            // When the tsbPayNo filter is active, the null C columns of an unpaid decision fail
            // the comparison, so such a decision returns no rows.
            tmpSql =
@"
--//撈取修改或新增畫面所需檔案(modify頁)
--寫在 Pay.DAT 內  Pay01.cs  getData_PayModify01DTO()
--使用DTO 為 Pay.Domain 內 PayModify01DTO.cs
SELECT 

           ---applay
  A.tsbYear    as  AtsbYear
, A.tsbApplyNo   as     AtsbApplyNo
, A.tsbTSBYear   as       AtsbTSBYear
, A.tsbTrustSubsidyName  as   AtsbTrustSubsidyName
--, A.tsbKindID  as   AtsbKindID
, A.tsbPlanCode  as  AtsbPlanCode
, A.tsbBgtYear  as   AtsbBgtYear
, A.tsbBgtMonth  as   AtsbBgtMonth
, A.tsbBgtUnitNo  as   AtsbBgtUnitNo
, A.tsbApplyWordNum  as  AtsbApplyWordNum
, A.tsbMarkDate  as   AtsbMarkDate
, A.tsbMarkUnitNo  as   AtsbMarkUnitNo
, A.tsbMarkUserNo  as   AtsbMarkUserNo
, A.tsbWorkUnitNo  as    AtsbWorkUnitNo
, A.tsbWorkUserNo   as    AtsbWorkUserNo
, A.tsbMoney   as     AtsbMoney
, A.tsbMemo   as    AtsbMemo
, A.tsbSubMemo   as    AtsbSubMemo
, A.tsbCreateDTime   as  AtsbCreateDTime
, A.tsbCreateUser     as  AtsbCreateUser
, A.tsbModifyDTime   as  AtsbModifyDTime
, A.tsbModifyUser   as    AtsbModifyUser
, A.tsbPassFlag  as    AtsbPassFlag
, A.tsbPassDTime  as   AtsbPassDTime
, A.tsbPassUser   as   AtsbPassUser
, A.IsTransfer as AIsTransfer
, A.IsInterest as AIsInterest
          ---tsbdecide
,B.tsbDecideNo  as    BtsbDecideNo
,B.tsbPassFlag AS BtsbPassFlag
,B.tsbMoney as  BtsbMoney
,B.tsbDecideDate  as  BtsbDecideDate
,B.tsbMemo as BtsbMemo ,
--,B.tsbPayeeKind  as  BtsbPayeeKind,
 
           ---tsbpay
C.tsbYear               as       CtsbYear,
C.tsbApplyNo            as       CtsbApplyNo,
C.tsbDecideNo           as       CtsbDecideNo,
C.tsbPayYear            as       CtsbPayYear,
C.tsbPayNo             as       CtsbPayNo,
C.tspPayMonth          as       CtspPayMonth,
C.tspPayDay            as       CtspPayDay,
C.tsbMarkDate          as       CtsbMarkDate,
C.tsbMarkUnitNo        as       CtsbMarkUnitNo,
C.tsbMarkUserNo        as       CtsbMarkUserNo,
C.tsbWorkUnitNo        as       CtsbWorkUnitNo,
C.tsbWorkUserNo        as       CtsbWorkUserNo,
C.tsbMoney             as       CtsbMoney,
C.tsbMemo              as       CtsbMemo,
C.tsbSubMemo           as       CtsbSubMemo,
C.tsbCreateDTime       as       CtsbCreateDTime,
C.tsbCreateUser        as       CtsbCreateUser,
C.tsbModifyDTime       as       CtsbModifyDTime,
C.tsbModifyUser        as       CtsbModifyUser,
C.tsbPassFlag          as       CtsbPassFlag,
C.tsbPassDTime         as       CtsbPassDTime,
C.tsbPassUser           as       CtsbPassUser,

C.tsbProdVisaKind    as      CtsbProdVisaKind,
C.isEtcPayment       as      CisEtcPayment,
C.tsbGroupNo         as      CtsbGroupNo,
C.tsbEtcPayWordNum   as      CtsbEtcPayWordNum,


    --tsbDecideDtl
  D.tsbYear              as      DtsbYear   ,                    
  D.tsbApplyNo           as      DtsbApplyNo   ,                 
  D.tsbApplySeq         as      DtsbApplySeq,                  
  D.tsbDecideNo         as      DtsbDecideNo,                  
  D.tsbDecideSeq        as      DtsbDecideSeq,                 
  D.tsbBgtKind          as      DtsbBgtKind,                   
  D.tsbBgtYear          as      DtsbBgtYear,                   
  D.tsbBgtMonth         as      DtsbBgtMonth,                  
  D.tsbPayeeNo          as      DtsbPayeeNo,                   
  D.tsbPayeeName        as      DtsbPayeeName,                 
  D.tsbOutlayYear       as      DtsbOutlayYear,                
  D.tsbOutlayCode       as      DtsbOutlayCode,                
  D.tsbBgtSourceCode    as      DtsbBgtSourceCode,             
  D.tsbAccKind          as      DtsbAccKind,                   
  D.tsbBizCode          as      DtsbBizCode,                   
  D.tsbMoney            as      DtsbMoney,                     
  D.tsbMoney1           as      DtsbMoney1, 
  D.tsbMoneyTotal       as      DtsbMoneyTotal,                
  D.tsbMemo              as      DtsbMemo,                      
  D.tsbContractDTime     as      DtsbContractDTime,             
--  D.tsbModifyDTime     as      DtsbModifyDTime,               
  D.tsbPlanCode          as      DtsbPlanCode,                  
  D.tsbHostName          as     DtsbHostName,            
  D.tsbCaseKind      as      DtsbCaseKind,      
    --國建疾管新增
  D.tsbBgtDepCode as DtsbBgtDepCode,   
  D.acmNo1 as DacmNo1 

from  dbo.tsbApply as A
INNER  join  dbo.tsbDecide as B 
                 on A.tsbYear =B.tsbYear 
                AND  A.tsbApplyNo =B.tsbApplyNo 

LEFT JOIN    tsbPay  as C
              on   C.tsbYear =B.tsbYear
             AND   C.tsbApplyNo = B.tsbApplyNo
             AND   C.tsbDecideNo = B.tsbDecideNo

INNER JOIN  tsbDecideDtl D
     on  B.tsbYear = D.tsbYear  --核定年度
    AND  B.tsbApplyNo =D.tsbApplyNo --會簽系統號
    AND  B.tsbDecideNo =D.tsbDecideNo   --核定號


WHERE   A.tsbPassFlag='1'      
   AND  B.tsbPassFlag='1'
   AND  B.tsbYear=@tsbYear  --會簽年度
   AND  B.tsbApplyNo =@tsbApplyNo  --會簽系統號
   AND  B.tsbDecideNo=@tsbDecideNo   --核定號
  {@replace} AND  C.tsbPayNo=@tsbPayNo   --核銷號 ";
            // A pay number of 0 turns the prefix into "--", which comments out the tsbPayNo
            // filter. Every pay under the decision is then returned, one row per pay and
            // decision-detail pair. Any other value removes the prefix and keeps the filter.
            if (tmptsbPayNo == 0)
            {
                // With 0, the placeholder line becomes "-- AND C.tsbPayNo=@tsbPayNo", so the WHERE
                // clause ends after the tsbDecideNo condition.
                tmpSql = tmpSql.Replace("{@replace}", "--");
            }
            else
            {
                // Any non-zero value, a negative one included, keeps the condition, and a number
                // with no matching pay then returns no rows.
                tmpSql = tmpSql.Replace("{@replace}", "");
            }

            // @tsbPayNo is always added, even when the filter line has been commented out.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbPayNo" ,tmptsbPayNo)};
            // Example: a passed decision with two detail rows and pays 1 and 2 gives four rows for
            // pay number 0, two rows for 1, and none for 3.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            // Null C columns mark a decision without a pay only in the result of a call with pay
            // number 0, since the filter removes such rows otherwise.
            return tmpResult;
        }
        /// <summary>
        /// Print variant of getData_PayModify01DTO. The pass-flag conditions are commented out, so
        /// unapproved applications and decisions are returned as well. It also omits the pay's visa
        /// kind, group number and ETC columns, and tsbBgtDepCode.
        /// </summary>
        public DataTable getData_PayModify01DTO_ForPrint(int tmptsbYear,
                                 int tmptsbApplyNo,
                                 int tmptsbDecideNo,
                                 int tmptsbPayNo)
        {
            //Modify 進入時取app,dec 都用app+dec判斷，pay,payd 只能用app+dec+pay
            String tmpSql;
            SqlParameter[] sqlParam;

            // WHERE 1 = 1 lets every following condition start with AND, so the two pass-flag
            // lines can stay commented out without leaving a dangling keyword.
            tmpSql =
@"
--//撈取修改或新增畫面所需檔案(modify頁)
--寫在 Pay.DAT 內  Pay01.cs  getData_PayModify01DTO()
--使用DTO 為 Pay.Domain 內 PayModify01DTO.cs
SELECT 

           ---applay
  A.tsbYear    as  AtsbYear
, A.tsbApplyNo   as     AtsbApplyNo
, A.tsbTSBYear   as       AtsbTSBYear
, A.tsbTrustSubsidyName  as   AtsbTrustSubsidyName
--, A.tsbKindID  as   AtsbKindID
, A.tsbPlanCode  as  AtsbPlanCode
, A.tsbBgtYear  as   AtsbBgtYear
, A.tsbBgtMonth  as   AtsbBgtMonth
, A.tsbBgtUnitNo  as   AtsbBgtUnitNo
, A.tsbApplyWordNum  as  AtsbApplyWordNum
, A.tsbMarkDate  as   AtsbMarkDate
, A.tsbMarkUnitNo  as   AtsbMarkUnitNo
, A.tsbMarkUserNo  as   AtsbMarkUserNo
, A.tsbWorkUnitNo  as    AtsbWorkUnitNo
, A.tsbWorkUserNo   as    AtsbWorkUserNo
, A.tsbMoney   as     AtsbMoney
, A.tsbMemo   as    AtsbMemo
, A.tsbSubMemo   as    AtsbSubMemo
, A.tsbCreateDTime   as  AtsbCreateDTime
, A.tsbCreateUser     as  AtsbCreateUser
, A.tsbModifyDTime   as  AtsbModifyDTime
, A.tsbModifyUser   as    AtsbModifyUser
, A.tsbPassFlag  as    AtsbPassFlag
, A.tsbPassDTime  as   AtsbPassDTime
, A.tsbPassUser   as   AtsbPassUser
, A.IsTransfer as AIsTransfer
, A.IsInterest as AIsInterest
          ---tsbdecide
,B.tsbDecideNo  as    BtsbDecideNo
,B.tsbPassFlag AS BtsbPassFlag
,B.tsbMoney as  BtsbMoney
,B.tsbDecideDate  as  BtsbDecideDate
,B.tsbMemo as BtsbMemo ,
--,B.tsbPayeeKind  as  BtsbPayeeKind,
 
           ---tsbpay
C.tsbYear               as       CtsbYear,
C.tsbApplyNo            as       CtsbApplyNo,
C.tsbDecideNo           as       CtsbDecideNo,
C.tsbPayYear            as       CtsbPayYear,
C.tsbPayNo             as       CtsbPayNo,
C.tspPayMonth          as       CtspPayMonth,
C.tspPayDay            as       CtspPayDay,
C.tsbMarkDate          as       CtsbMarkDate,
C.tsbMarkUnitNo        as       CtsbMarkUnitNo,
C.tsbMarkUserNo        as       CtsbMarkUserNo,
C.tsbWorkUnitNo        as       CtsbWorkUnitNo,
C.tsbWorkUserNo        as       CtsbWorkUserNo,
C.tsbMoney             as       CtsbMoney,
C.tsbMemo              as       CtsbMemo,
C.tsbSubMemo           as       CtsbSubMemo,
C.tsbCreateDTime       as       CtsbCreateDTime,
C.tsbCreateUser        as       CtsbCreateUser,
C.tsbModifyDTime       as       CtsbModifyDTime,
C.tsbModifyUser        as       CtsbModifyUser,
C.tsbPassFlag          as       CtsbPassFlag,
C.tsbPassDTime         as       CtsbPassDTime,
C.tsbPassUser           as       CtsbPassUser,
    --tsbDecideDtl
  D.tsbYear              as      DtsbYear   ,                    
  D.tsbApplyNo           as      DtsbApplyNo   ,                 
  D.tsbApplySeq         as      DtsbApplySeq,                  
  D.tsbDecideNo         as      DtsbDecideNo,                  
  D.tsbDecideSeq        as      DtsbDecideSeq,                 
  D.tsbBgtKind          as      DtsbBgtKind,                   
  D.tsbBgtYear          as      DtsbBgtYear,                   
  D.tsbBgtMonth         as      DtsbBgtMonth,                  
  D.tsbPayeeNo          as      DtsbPayeeNo,                   
  D.tsbPayeeName        as      DtsbPayeeName,                 
  D.tsbOutlayYear       as      DtsbOutlayYear,                
  D.tsbOutlayCode       as      DtsbOutlayCode,                
  D.tsbBgtSourceCode    as      DtsbBgtSourceCode,             
  D.tsbAccKind          as      DtsbAccKind,                   
  D.tsbBizCode          as      DtsbBizCode,                   
  D.tsbMoney            as      DtsbMoney,                     
  D.tsbMoney1           as      DtsbMoney1, 
  D.tsbMoneyTotal           as      DtsbMoneyTotal,                
  D.tsbMemo             as      DtsbMemo,                      
  D.tsbContractDTime    as      DtsbContractDTime,             
--  D.tsbModifyDTime      as      DtsbModifyDTime,               
  D.tsbPlanCode         as      DtsbPlanCode,                  
  D.tsbHostName          as     DtsbHostName,            
  D.tsbCaseKind         as      DtsbCaseKind,           
  D.acmNo1 as  DacmNo1


from  dbo.tsbApply as A
INNER  join  dbo.tsbDecide as B 
                 on A.tsbYear =B.tsbYear 
                AND  A.tsbApplyNo =B.tsbApplyNo 

LEFT JOIN    tsbPay  as C
              on   C.tsbYear =B.tsbYear
             AND   C.tsbApplyNo = B.tsbApplyNo
             AND   C.tsbDecideNo = B.tsbDecideNo

INNER JOIN  tsbDecideDtl D
     on  B.tsbYear = D.tsbYear  --核定年度
    AND  B.tsbApplyNo =D.tsbApplyNo --會簽系統號
    AND  B.tsbDecideNo =D.tsbDecideNo   --核定號


WHERE  1 = 1
   --AND  A.tsbPassFlag='1'      
   --AND  B.tsbPassFlag='1'
   AND  B.tsbYear=@tsbYear  --會簽年度
   AND  B.tsbApplyNo =@tsbApplyNo  --會簽系統號
   AND  B.tsbDecideNo=@tsbDecideNo   --核定號
  {@replace} AND  C.tsbPayNo=@tsbPayNo   --核銷號 ";
            // Same switch as the editing query: 0 comments out the tsbPayNo filter, and any other
            // value keeps it.
            if (tmptsbPayNo == 0)
            {
                tmpSql = tmpSql.Replace("{@replace}", "--");
            }
            else
            {
                tmpSql = tmpSql.Replace("{@replace}", "");
            }

            // Bound by name, so @tsbPayNo is accepted here even when the condition that uses it
            // has been commented out.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbPayNo" ,tmptsbPayNo)};
            // A decision whose tsbPassFlag is not '1' still returns its detail rows here, while
            // getData_PayModify01DTO returns none for it.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;
        }


        #region   明細頁

        /// <summary>
        /// Reads decision detail rows by year, apply number, decision number and decision sequence.
        /// The apply sequence is not filtered, so if several apply sequences share one decision
        /// sequence, all of them are returned.
        /// </summary>
        public DataTable gettsbDtlData(int tmptsbYear,
                                       int tmptsbApplyNo,
                                       int tmptsbDecideNo,
                                       int tmptsbDecideSeq)
        {
            String tmpSql;
            SqlParameter[] sqlParam;

            // Only one table is read, so columns keep their own names with no alias prefix. acmNo1
            // is included and tsbModifyDTime is left out.
            tmpSql =
@"
        SELECT
A.tsbYear,
A.tsbApplyNo,
A.tsbApplySeq,
A.tsbDecideNo,
A.tsbDecideSeq,
A.tsbBgtKind,
A.tsbBgtYear,
A.tsbBgtMonth,
A.tsbPayeeNo,
A.tsbPayeeName,
A.tsbOutlayYear,
A.tsbOutlayCode,
A.tsbBgtSourceCode,
A.tsbAccKind,
A.tsbBizCode,
A.tsbMoney,
A.tsbMoney1,
A.tsbMoneyTotal,
A.tsbMemo,
A.tsbContractDTime,
--A.tsbModifyDTime,
A.tsbPlanCode,
A.acmNo1

FROM
dbo.tsbDecideDtl AS A
WHERE
A.tsbYear = @tsbYear AND
A.tsbApplyNo = @tsbApplyNo AND
--A.tsbApplySeq = @tsbApplySeq AND
A.tsbDecideNo =@tsbDecideNo AND
A.tsbDecideSeq = @tsbDecideSeq";
            // The four values match the four live placeholders. The commented @tsbApplySeq
            // condition has no parameter, so turning it on in the SQL also needs a fifth parameter
            // here.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                          new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq)};
            // Example: if apply sequences 1 and 2 both carry decision sequence 3, a call with
            // decision sequence 3 returns two rows.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;
        }

        #endregion

        #region 新增 修改 儲存 動作
        //修改 tsbPayDtl　tsbFinalKind upate 訊息與更新時間
        public void Update_tsbFinalKind(
            string tmpFinalKind, 
            int tmptsbYear , int tmptsbApplyNo ,int tmptsbDecideNo , int tmptsbPayYear , 
            int tmptsbApplySeq , int tmptsbDecideSeq ,int tmptsbPayNo)
        {
            // A null or empty kind is stored as "0" rather than as null or an empty string.
            if(string.IsNullOrEmpty (tmpFinalKind)) tmpFinalKind = "0";
          // tsbFinalDate takes GetDate(), so the stamp comes from the database server's clock, not
          // from the application. The seven key columns are the ones used elsewhere to tie
          // tsbPayOffset to a pay detail, so one call changes only the rows sharing all seven
          // values.
          String tmpSql =@"
                         UPDATE  A

SET   A.tsbFinalKind =@tsbFinalKind,
      A.tsbFinalDate= GetDate()
FROM tsbPayDtl as A 
WHERE A.tsbYear=@tsbYear
AND  A.tsbApplyNo=@tsbApplyNo
AND  A.tsbDecideNo=@tsbDecideNo
AND  A.tsbPayYear=@tsbPayYear
AND  A.tsbPayNo =@tsbPayNo
AND  A.tsbApplySeq=@tsbApplySeq
AND  A.tsbDecideSeq=@tsbDecideSeq";

        // Example: a kind of null or "" is sent as "0", while "2" is sent unchanged. The seven
        // keys are bound as int.
        SqlParameter[] sqlParam = new SqlParameter[]{new SqlParameter("@tsbFinalKind",tmpFinalKind),
                                             new SqlParameter("@tsbYear",tmptsbYear),
                                             new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                             new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                                             new SqlParameter("@tsbPayYear",tmptsbPayYear),
                                             new SqlParameter("@tsbApplySeq",tmptsbApplySeq),
                                             new SqlParameter("@tsbDecideSeq",tmptsbDecideSeq),
                                             new SqlParameter("@tsbPayNo",tmptsbPayNo)};
            // The UPDATE is sent through the query helper. The table it returns is not read, and a
            // key that matches nothing changes no row without raising an error.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
         }




        /// <summary>
        /// Updates only tsbPay. tsbModifyDTime and tsbModifyuser are stamped with the current time
        /// and the passing user on every call, whatever the flag.
        /// </summary>
        public void Update_tsbPay_tsbPassFlag(
          int tmptsbYear
       , int tmptsbApplyNo
       , int tmptsbDecideNo
       , int tmptsbPayYear
       , int tmptsbPayNo
       , string tsbPassFlag
       , string  tmptsbPassUser
        , DateTime? tsbPassDTime
            )
        {
            // {@tsbPassDTime} follows a comma in the SET list, so whatever replaces it must be a
            // complete assignment. The CASE line above it is commented-out SQL, so an approval
            // writes the caller's time instead of keeping an earlier one. tsbPassFlag must not be
            // null, because Equals is called on it below.
            String tmpSql =
    @"
   UPDATE tsbPay SET 
  tsbPassFlag=@tsbPassFlag


--第一次為空值，就塞時間，如果有值就略過
--, tsbPassDTime =  CASE   WHEN  ISNULL(tsbPassDTime,'') = ''  THEN GETDATE() ELSE  tsbPassDTime  END 
,{@tsbPassDTime}
, tsbPassUser= @tsbPassUser

, tsbModifyDTime = GETDATE()  --修改時間
, tsbModifyuser = @tsbPassUser  --修改者


WHERE 
    tsbYear=@tsbYear
AND tsbApplyNo= @tsbApplyNo
AND tsbDecideNo=@tsbDecideNo 
AND tsbPayYear=@tsbPayYear
AND tsbPayNo=@tsbPayNo

";
            // Only flag "1" writes the given time into tsbPassDTime. Any other flag clears it to
            // null, so a later approval starts with no stamp.
            if (tsbPassFlag.Equals("1"))
                tmpSql=tmpSql.Replace("{@tsbPassDTime}", "tsbPassDTime=@tsbPassDTime");
            else
                tmpSql=tmpSql.Replace("{@tsbPassDTime}", "tsbPassDTime=null");

            // The parameter order does not need to follow the SQL, because every value is bound by
            // name.
            SqlParameter[] sqlParam = new SqlParameter[] {
                new SqlParameter("@tsbYear",tmptsbYear),
                            new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                            new SqlParameter("@tsbPayYear",tmptsbPayYear),
                            new SqlParameter("@tsbPayNo",tmptsbPayNo),
                            new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                            new SqlParameter("@tsbPassFlag",tsbPassFlag),
                            new SqlParameter("@tsbPassUser",tmptsbPassUser),
                            new SqlParameter("@tsbPassDTime",tsbPassDTime)

                        };
            // The UPDATE goes through the same query helper used for reads. An unmatched key
            // updates nothing and raises no error.
            DataBaseExt.SelectQueryData(tmpSql, sqlParam);
        }





        /// <summary>
        /// Sets the pass flag on tsbPay the way Update_tsbPay_tsbPassFlag does, then, in the same
        /// SQL text, reads back the stored tsbPassDTime and copies flag, user and time onto actPay.
        /// The actPay rows chosen have the pay's year, apply number and pay year, and an acpPayNo
        /// found among the tsbPayNoMapping values of this pay's details. For any flag other than
        /// "1" the stored time is null, so the three actPay time columns become null.
        /// </summary>
        public void Update_tsbPay_tsbPassFlag_NoTrigger(
          int tmptsbYear
       , int tmptsbApplyNo
       , int tmptsbDecideNo
       , int tmptsbPayYear
       , int tmptsbPayNo
       , string tsbPassFlag
       , string  tmptsbPassUser
        , DateTime? tsbPassDTime
            )
        {
            // The read-back is a scalar subquery, so it needs at most one tsbPay row per key or
            // the batch fails. actPay is matched on year, apply number, pay year and the mapped
            // pay numbers, with tsbDecideNo acting only through the mapping subquery. A detail
            // whose tsbPayNoMapping is null adds nothing that can match in the IN list.
            String tmpSql =
    @"
   UPDATE tsbPay SET 
  tsbPassFlag=@tsbPassFlag


--第一次為空值，就塞時間，如果有值就略過
--, tsbPassDTime =  CASE   WHEN  ISNULL(tsbPassDTime,'') = ''  THEN GETDATE() ELSE  tsbPassDTime  END 
,{@tsbPassDTime}
, tsbPassUser= @tsbPassUser

, tsbModifyDTime = GETDATE()  --修改時間
, tsbModifyuser = @tsbPassUser  --修改者


WHERE 
    tsbYear=@tsbYear
AND tsbApplyNo= @tsbApplyNo
AND tsbDecideNo=@tsbDecideNo 
AND tsbPayYear=@tsbPayYear
AND tsbPayNo=@tsbPayNo



--查詢儲存進去時間值
declare  @tmpResultDTime datetime;
set @tmpResultDTime =  (select  tsbPassDTime  From tsbPay
WHERE 
    tsbYear=@tsbYear
AND tsbApplyNo= @tsbApplyNo
AND tsbDecideNo=@tsbDecideNo 
AND tsbPayYear=@tsbPayYear
AND tsbPayNo=@tsbPayNo);



 --修改主檔
     Update  dbo.actPay  set  

 acpPassFlag         =@tsbPassFlag
,acpPassDate         = CONVERT( DATETIME, CONVERT(VARCHAR (10), @tmpResultDTime, 111), 111 )  --T.tsbPassDTime 去除時間部分
,acpPassUser          = @tsbPassUser
,acpUnitPassFlag   = @tsbPassFlag
,acpUnitPassDate   = CONVERT( DATETIME, CONVERT(VARCHAR (10), @tmpResultDTime, 111), 111 )  --T.tsbPassDTime 去除時間部分
,acpUnitPassDTime  = @tmpResultDTime
,acpUnitPassUser       = @tsbPassUser


        where   1 = 1
             AND  dbo.actPay.acmYear =@tsbYear
             AND  dbo.actPay.acmNo = @tsbApplyNo
             --AND  dbo.actPay.acmNo1 = 0
             AND  dbo.actPay.acpPayYear = @tsbPayYear
             AND  dbo.actPay.acpPayNo in 
                            (
                                      select P.tsbPayNoMapping from tsbPayDtl  P where
                                      1=1
                                      AND P.tsbYear = @tsbYear
                                      AND P.tsbApplyNo = @tsbApplyNo
                                      AND P.tsbDecideNo =@tsbDecideNo
                                      AND P.tsbPayYear =@tsbPayYear  
                                      AND P.tsbPayNo=@tsbPayNo
                            )";


            // Same switch as Update_tsbPay_tsbPassFlag. This must run before the batch is sent,
            // because the actPay update below reads back whatever tsbPassDTime this step stored.
            if (tsbPassFlag.Equals("1"))
                tmpSql=tmpSql.Replace("{@tsbPassDTime}", "tsbPassDTime=@tsbPassDTime");
            else
                tmpSql=tmpSql.Replace("{@tsbPassDTime}", "tsbPassDTime=null");

            // The same named parameters as Update_tsbPay_tsbPassFlag. @tsbPassUser fills
            // tsbPassUser, tsbModifyuser, acpPassUser and acpUnitPassUser, and @tsbPassDTime is
            // only read when the flag is "1".
            SqlParameter[] sqlParam = new SqlParameter[] {
                new SqlParameter("@tsbYear",tmptsbYear),
                            new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                            new SqlParameter("@tsbPayYear",tmptsbPayYear),
                            new SqlParameter("@tsbPayNo",tmptsbPayNo),
                            new SqlParameter("@tsbDecideNo",tmptsbDecideNo),
                            new SqlParameter("@tsbPassFlag",tsbPassFlag),
                            new SqlParameter("@tsbPassUser",tmptsbPassUser),
                            new SqlParameter("@tsbPassDTime",tsbPassDTime)

                        };
            // Example: a stored tsbPassDTime of 15:42 on some day leaves acpUnitPassDTime at
            // 15:42. acpPassDate and acpUnitPassDate become 00:00 of that day, because style 111
            // writes only year, month and day into the ten-character text before it is converted
            // back.
            DataBaseExt.SelectQueryData(tmpSql, sqlParam);
        }

        #endregion






        //檢查是否有實地訪查檔
        public DataTable Chk_HavetsbInspect(int tmptsbYear,
                                            int tmptsbApplyNo,
                                            int tmptsbDecideNo)
        {
            String tmpSql;
            SqlParameter[] sqlParam;

            // Returns every tsbInspect column of each row under the decision with tsbAuditFlag 1.
            // The apply and decision sequence conditions are commented out, so a row under any
            // sequence counts.
            tmpSql =
    @"
      SELECT * from tsbInspect

WHERE tsbYear=@tsbYear
AND   tsbApplyNo =@tsbApplyNo 
--AND   tsbApplySeq =1
AND   tsbDecideNo=@tsbDecideNo
--AND   tsbDecideSeq=1
and   tsbAuditFlag =1";

            // Three parameters for the three live placeholders; the commented sequence conditions
            // need none.
            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo),
                                          new SqlParameter("@tsbDecideNo",tmptsbDecideNo)};
            // Example: audited inspection rows on decision sequences 1 and 2 both come back, and a
            // row whose tsbAuditFlag is not 1 does not.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;
        }


        //取得 tsbApplyRow
        public DataTable Get_tsbapplyRow(int tmptsbYear, int tmptsbApplyNo)
        {
            String tmpSql;
            SqlParameter[] sqlParam;

            // SELECT * returns whatever columns tsbapply defines, so the result's column set
            // follows the table and not this code.
            tmpSql =
    @"
      SELECT * from tsbapply

WHERE tsbYear=@tsbYear
AND   tsbApplyNo =@tsbApplyNo 
";

            sqlParam = new SqlParameter[]{new SqlParameter("@tsbYear",tmptsbYear),
                                          new SqlParameter("@tsbApplyNo",tmptsbApplyNo)};
            // Matched on year and apply number only, with no pass-flag condition, so an unapproved
            // application is returned as well.
            DataTable tmpResult = DataBaseExt.SelectQueryData(tmpSql, sqlParam);
            return tmpResult;

        }

        #endregion
    }
}
