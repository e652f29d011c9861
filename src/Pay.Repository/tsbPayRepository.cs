using System;
using Core.Repository;
using Pay.Domain;
using Pay.Interface;
using Pay.Interface.Repository;
using Core;
using MyLibrary;
using System.Data.SqlClient;

namespace Pay.Repository
{
    /// <summary>
    /// Repository for tsbPay rows, keyed by tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear and
    /// tsbPayNo.
    /// Payment rows are keyed by tsbYear, tsbApplyNo, tsbDecideNo, tsbPayYear and tsbPayNo. The
    /// select, delete and update SQL each filter on all five keys.
    /// </summary>
    public class tsbPayRepository : GenericADORepository<tsbPay>, ItsbPayRepository, IDisposable
    {
        /// <summary>
        /// 初始化函式
        /// </summary>
        /// <param name="pConnectionString">連線字串</param>
        /// <param name="pProviderName">資料庫存取物件名稱</param>
        public tsbPayRepository(string pConnectionString, string pProviderName)
            : base(pConnectionString, pProviderName)
        {
        }

        /// <summary>
        /// 傳回「查詢」的基本 SQL。
        /// </summary>
        /// <returns>SQL字串。(未含 WHERE 條件)</returns>
        protected override string SelectSQL()
        {
            // Each key filter is skipped when its parameter is NULL, so any subset of the five key
            // columns narrows the list, and all NULL returns the whole table in key order.
            // Each "OR @x IS NULL" clause makes a filter optional: a key bound as null matches all
            // rows. For example, binding only @tsbYear lists every payment of that year.
            string vstrSQL = @"
SELECT TOP 100 PERCENT *
    FROM tsbPay A
    WHERE 1 = 1
    --AND (A.{@Key} = @{@Key} OR {@Key} IS NULL)
	AND (A.tsbPayYear = @tsbPayYear OR @tsbPayYear IS NULL)
AND (A.tsbApplyNo = @tsbApplyNo OR @tsbApplyNo IS NULL)
AND (A.tsbYear = @tsbYear OR @tsbYear IS NULL)
AND (A.tsbDecideNo = @tsbDecideNo OR @tsbDecideNo IS NULL)
AND (A.tsbPayNo = @tsbPayNo OR @tsbPayNo IS NULL)

    ORDER BY  A.tsbPayYear ,A.tsbApplyNo ,A.tsbYear ,A.tsbDecideNo ,A.tsbPayNo             --A.{@Key}
";

            return vstrSQL;
        }

        //pSELECT:抓取型態(內容:“*”)
        //pWHERE：查詢條件(內容:空值)
        //pORDER：排序條件(內容:空值)
        protected override string SelectAnySQL(string pSELECT, string pWHERE, string pORDER)
        {
            // Only cases whose application and decision both carry tsbPassFlag '1' and whose
            // tsbKindNum is 'Case' are returned.
            // The approved filters sit on A and B only, and tsbPay is left joined. So a passed
            // decision with no payment still gives one row whose C columns are all null, and a
            // decision with three payments gives three rows.
            string vstrSQL = @"
-- 路徑 NORVIREX\Pay.Repository\tsbPayRepository.cs
SELECT
A.tsbApplyWordNum AS AtsbApplyWordNum,
A.tsbPlanCode AS AtsbPlanCode,
A.tsbTrustSubsidyName AS AtsbTrustSubsidyName,
A.tsbLastApplyWordNum as AtsbLastApplyWordNum,
A.tsbBgtYear as AtsbBgtYear,
--A.tsbKindID AS AtsbKindID,
A.tsbKindNum as  AtsbKindNum,

B.tsbYear AS BtsbYear,
B.tsbApplyNo AS BtsbApplyNo,
B.tsbDecideNo AS BtsbDecideNo,
B.tsbDecideDate AS BtsbDecideDate,
--B.tsbPayeeKind AS BtsbPayeeKind,
B.tsbMarkUnitNo AS BtsbMarkUnitNo,
B.tsbMarkUserNo AS BtsbMarkUserNo,
B.tsbWorkUnitNo AS BtsbWorkUnitNo,
B.tsbWorkUserNo AS BtsbWorkUserNo,
B.tsbMoney AS BtsbMoney,
B.tsbMemo AS BtsbMemo,
B.tsbSubMemo AS BtsbSubMemo,
B.tsbCreateDTime AS BtsbCreateDTime,
B.tsbCreateUser AS BtsbCreateUser,
B.tsbModifyDTime AS BtsbModifyDTime,
B.tsbModifyUser AS BtsbModifyUser,
B.tsbPassFlag AS BtsbPassFlag,
B.tsbPassDTime AS BtsbPassDTime,
B.tsbPassUser AS BtsbPassUser,
B.tsbDecideFlag AS BtsbDecideFlag,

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
C.tsbPassUser           as       CtsbPassUser

,tp.tsbPlanCode    as  tptsbPlanCode  --新增(到時候要GROUP過濾讓資料只秀不重複)
,tp.tsbPayeeName   as  tptsbPayeeName   --新增(到時候要GROUP過濾讓資料只秀不重複)


FROM
dbo.tsbApply AS A
INNER JOIN dbo.tsbDecide AS B ON A.tsbYear = B.tsbYear AND A.tsbApplyNo = B.tsbApplyNo
Left JOIN dbo.tsbPay AS C ON B.tsbYear = C.tsbYear AND B.tsbApplyNo = C.tsbApplyNo AND B.tsbDecideNo = C.tsbDecideNo

----因應核定查詢需要可以查核定明細的分項計畫(要用LEFT 否則還沒有核定明細會查不到)
Left JOIN  tsbPayDtl as tp on tp.tsbPayNo = C.tsbPayNo
                             AND tp.tsbApplyNo =C.tsbApplyNo
							 AND tp.tsbYear =C.tsbYear
							 AND tp.tsbPayYear =C.tsbPayYear


WHERE
A.tsbPassFlag = '1' 
AND A.tsbKindNum='Case' 
AND B.tsbPassFlag = '1' ";

            // The extension adds the caller's extra select, filter and order parts to this base
            // query, which already ends in a WHERE clause.
            // The fixed WHERE ends without a trailing AND, so any pWHERE from the caller is joined
            // onto these conditions by SelectExtension.
            return vstrSQL.SelectExtension(pSELECT, pWHERE, pORDER);
        }

        /// <summary>
        /// 傳回「新增」的 SQL。
        /// </summary>
        protected override string InsertSQL()
        {
            // Parameter names must match the tsbPay property names, including the tspPayMonth and
            // tspPayDay spelling.
            // Column and parameter lists must stay in the same order. The month and day columns
            // use the tsp prefix, which the update SQL and the joined select both use as well.
            string vstrSQL = @"
INSERT INTO tsbPay
    ( tsbYear,
tsbApplyNo,
tsbDecideNo,
tsbPayYear,
tsbPayNo,
tspPayMonth,
tspPayDay,
tsbMarkDate,
tsbMarkUnitNo,
tsbMarkUserNo,
tsbWorkUnitNo,
tsbWorkUserNo,
tsbMoney,
tsbMemo,
tsbSubMemo,
tsbCreateDTime,
tsbCreateUser,
tsbModifyDTime,
tsbModifyUser,
tsbPassFlag,
tsbPassDTime,
tsbPassUser
)
VALUES
    (@tsbYear,
@tsbApplyNo,
@tsbDecideNo,
@tsbPayYear,
@tsbPayNo,
@tspPayMonth,
@tspPayDay,
@tsbMarkDate,
@tsbMarkUnitNo,
@tsbMarkUserNo,
@tsbWorkUnitNo,
@tsbWorkUserNo,
@tsbMoney,
@tsbMemo,
@tsbSubMemo,
@tsbCreateDTime,
@tsbCreateUser,
@tsbModifyDTime,
@tsbModifyUser,
@tsbPassFlag,
@tsbPassDTime,
@tsbPassUser
)
";

            return vstrSQL;
        }

        /// <summary>
        /// 傳回「刪除」的 SQL。
        /// </summary>
        /// <param name="pWHERE">查詢條件字串。(不含 WHERE 本文)</param>
        protected override string DeleteSQL(string pWHERE)
        {
            // With every key parameter NULL each predicate is true, so this deletes every row in
            // tsbPay; callers must bind at least one key, normally all five, to remove a single
            // payment.
            // Every key filter matches all rows when its parameter is null, so a delete with all
            // five keys null removes every row in tsbPay. Bind each key that should narrow the
            // delete.
            string vstrSQL = @"
DELETE A
    FROM tsbPay A
    WHERE 1 = 1
	AND (A.tsbPayYear = @tsbPayYear OR @tsbPayYear IS NULL)
AND (A.tsbApplyNo = @tsbApplyNo OR @tsbApplyNo IS NULL)
AND (A.tsbYear = @tsbYear OR @tsbYear IS NULL)
AND (A.tsbDecideNo = @tsbDecideNo OR @tsbDecideNo IS NULL)
AND (A.tsbPayNo = @tsbPayNo OR @tsbPayNo IS NULL)

";

            return vstrSQL.DeleteSqlExtension(pWHERE);
        }

        /// <summary>
        /// 傳回「修改」的 SQL。
        /// </summary>
        protected override string UpdateSQL(string pSET, string pWHERE)
        {
            // The key columns are both set from and matched on the same parameters, so a key
            // column cannot be changed through this statement; with all keys NULL every row is
            // overwritten.
            // The WHERE reuses the SET parameters, so a key column can only be changed to the
            // value it is also matched on. A null key both widens the match and writes null into
            // that column.
            string vstrSQL = @"
UPDATE A
    SET tsbYear = @tsbYear,
tsbApplyNo = @tsbApplyNo,
tsbDecideNo = @tsbDecideNo,
tsbPayYear = @tsbPayYear,
tsbPayNo = @tsbPayNo,
tspPayMonth = @tspPayMonth,
tspPayDay = @tspPayDay,
tsbMarkDate = @tsbMarkDate,
tsbMarkUnitNo = @tsbMarkUnitNo,
tsbMarkUserNo = @tsbMarkUserNo,
tsbWorkUnitNo = @tsbWorkUnitNo,
tsbWorkUserNo = @tsbWorkUserNo,
tsbMoney = @tsbMoney,
tsbMemo = @tsbMemo,
tsbSubMemo = @tsbSubMemo,
tsbCreateDTime = @tsbCreateDTime,
tsbCreateUser = @tsbCreateUser,
tsbModifyDTime = @tsbModifyDTime,
tsbModifyUser = @tsbModifyUser,
tsbPassFlag = @tsbPassFlag,
tsbPassDTime = @tsbPassDTime,
tsbPassUser = @tsbPassUser

    FROM tsbPay A
    WHERE 1 = 1
	AND (A.tsbPayYear = @tsbPayYear OR @tsbPayYear IS NULL)
AND (A.tsbApplyNo = @tsbApplyNo OR @tsbApplyNo IS NULL)
AND (A.tsbYear = @tsbYear OR @tsbYear IS NULL)
AND (A.tsbDecideNo = @tsbDecideNo OR @tsbDecideNo IS NULL)
AND (A.tsbPayNo = @tsbPayNo OR @tsbPayNo IS NULL)

";

            return vstrSQL.UpdateSqlExtension(pSET, pWHERE);
        }
    }
}
