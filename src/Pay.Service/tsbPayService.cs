/*
 * Connects callers that work with tsbPayDTO objects to the ItsbPayRepository, and converts between
 * DTO and tsbPay entity through the static AutoMapper Mapper. NewData runs CheckDataBeforeSave,
 * the repository insert and CheckDataAfterSave inside one TransactionScope, so an exception in any
 * of them leaves nothing written. The search methods turn a dictionary of search values into a SQL
 * filter fragment with quote-escaped literals. The repository fetches every match in the requested
 * order, and the service then removes duplicate rows and pages the result in memory while
 * reporting the total. Lookup and delete take the same five integer key values and put them into
 * the Ctsb key fields of a tsbPay object passed to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections;
using AutoMapper;
using System.Transactions;
using Core.Interface;
using Pay.Domain;
using Pay.Domain.DTOs;
using Pay.Interface.Repository;
using Pay.Interface.Service;

namespace Pay.Service
{
    /// <summary>
    /// tsbPayService
    /// </summary>
    public class tsbPayService : ItsbPayService
    {
        /// <summary>
        /// Set once in the constructor and never replaced. Every query, insert and delete in this
        /// class goes through this repository instance.
        /// </summary>
        private ItsbPayRepository _tsbPayRepository;

        /// <summary>
        /// tsbPayService
        /// </summary>
        /// <param name="tsbPayRepository">資料存取</param>
        public tsbPayService(ItsbPayRepository tsbPayRepository)
        {
            // The repository is stored as given. A null here only shows up later, as a
            // NullReferenceException on the first repository call.
            _tsbPayRepository = tsbPayRepository;
        }

        #region 新增

        /// <summary>
        /// NewData
        /// </summary>
        public int NewData(tsbPayDTO pDataModel)
        {
            // The insert and both checks run under one ambient transaction. Any exception before
            // Complete rolls back the insert. A null model still completes and returns 0.
            using (TransactionScope scope = new TransactionScope())
            {
                // Holds the count returned by InsertData. It stays 0 when no model is supplied.
                int RowsAffected = 0;
                try
                {
                    // A null model skips the checks and the insert, but the scope is still
                    // completed. The caller gets 0 rows affected rather than an exception.
                    if (pDataModel != null)
                    {
                        // This check runs before the mapping and insert, so an exception here
                        // means nothing is written.
                        CheckDataBeforeSave(pDataModel);
                        // Needs a tsbPay-from-tsbPayDTO map in the static AutoMapper
                        // configuration. Without one, Map throws and the transaction rolls back
                        // before anything is inserted.
                        tsbPay model = Mapper.Map<tsbPay>(pDataModel);
                        // The repository's return value is added as the row count. For a single
                        // insert this is normally 1.
                        RowsAffected += _tsbPayRepository.InsertData(model);
                        // This runs after the insert but inside the same transaction, so an
                        // exception here undoes the row just written.
                        CheckDataAfterSave(pDataModel);
                    }
                    // Complete only marks the transaction for commit. The commit itself happens
                    // when the using block disposes the scope, after the return value has been
                    // computed.
                    scope.Complete();
                }
                catch (Exception)
                {
                    throw;
                }
                // The return sits inside the using block, so Dispose runs afterwards. If the
                // commit fails at that point, the exception reaches the caller instead of this
                // count.
                return RowsAffected;
            }
        }

        #endregion

        #region 修改

        /// <summary>
        /// EditData
        /// </summary>
        public int EditData(tsbPayDTO pDataModel, int ptsbPayYearOld, int ptsbApplyNoOld, int ptsbYearOld, int ptsbDecideNoOld, int ptsbPayNoOld)
        {
            return 0;
        }

        #endregion

        #region CheckData

        /// <summary>
        /// 交易前
        /// </summary>
        public void CheckDataBeforeSave(tsbPayDTO pDataModel)
        {
            // A TransactionScope created with the default option joins the caller's ambient
            // transaction. When called from NewData, it neither commits nor rolls back on its own.
            using (TransactionScope scope = new TransactionScope())
            {
                try
                {
                    // Collects validation messages. A message left empty means the model passed.
                    string msgErr = string.Empty;

                    // A non-empty message is thrown as a plain Exception. That aborts this scope,
                    // so the insert in NewData never runs and the caller's transaction rolls back.
                    if (!string.IsNullOrEmpty(msgErr))
                    {
                        throw new Exception(msgErr);
                    }

                    // A scope that joined an ambient transaction must call Complete. Disposing it
                    // without Complete would abort the caller's transaction even when no check
                    // failed.
                    scope.Complete();
                }
                catch (Exception)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 交易後
        /// </summary>
        public void CheckDataAfterSave(tsbPayDTO pDataModel)
        {

        }

        #endregion

        #region 查詢

        /// <summary>
        /// SelectDataWithSearchByPage
        /// </summary>
        public IEnumerable<tsbPayDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, string pORDER, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // Builds the extra WHERE text from the search dictionary. An empty dictionary yields
            // an empty string, and the repository then returns all rows.
            string addFiltersql = GetSearchFilterSQL(pSearchValue);
            // The filter fragment and the caller's order text go to the repository. Every matching
            // row comes back before any paging is applied.
            var data = _tsbPayRepository.SelectAnyData("", addFiltersql, pORDER, null);
            // Collects one rebuilt tsbPay per distinct group, in the order the groups first
            // appear. GroupBy keeps the repository's ordering, so the requested sort still holds
            // after duplicates are removed.
            List<tsbPay> lstData = new List<tsbPay>();
            // Rows that are equal on every listed field collapse into one group, so duplicates
            // from the repository appear only once. Any tsbPay field not in this key is left at
            // its default on the rebuilt model and in the mapped DTO.
            var grpdata = data.GroupBy(x => new { x.AtsbApplyWordNum, x.AtsbPlanCode, x.AtsbTrustSubsidyName, x.AtsbLastApplyWordNum, x.AtsbBgtYear, x.AtsbKindNum, x.BtsbYear, x.BtsbApplyNo, x.BtsbDecideNo, x.BtsbDecideDate, x.BtsbMarkUnitNo, x.BtsbMarkUserNo, x.BtsbWorkUnitNo, x.BtsbWorkUserNo, x.BtsbMoney, x.BtsbMemo, x.BtsbSubMemo, x.BtsbCreateDTime, x.BtsbCreateUser, x.BtsbModifyDTime, x.BtsbModifyUser, x.BtsbPassFlag, x.BtsbPassDTime, x.BtsbPassUser, x.BtsbDecideFlag, x.CtsbYear, x.CtsbApplyNo, x.CtsbDecideNo, x.CtsbPayYear, x.CtsbPayNo, x.CtspPayMonth, x.CtspPayDay, x.CtsbMarkDate, x.CtsbMarkUnitNo, x.CtsbMarkUserNo, x.CtsbWorkUnitNo, x.CtsbWorkUserNo, x.CtsbMoney, x.CtsbMemo, x.CtsbSubMemo, x.CtsbCreateDTime, x.CtsbCreateUser, x.CtsbModifyDTime, x.CtsbModifyUser, x.CtsbPassFlag, x.CtsbPassDTime, x.CtsbPassUser }).Select(g => new
            {
                AtsbApplyWordNum = g.Key.AtsbApplyWordNum,
                AtsbPlanCode = g.Key.AtsbPlanCode,
                AtsbTrustSubsidyName = g.Key.AtsbTrustSubsidyName,
                AtsbLastApplyWordNum = g.Key.AtsbLastApplyWordNum,
                AtsbBgtYear = g.Key.AtsbBgtYear,
                AtsbKindNum = g.Key.AtsbKindNum,
                BtsbYear = g.Key.BtsbYear,
                BtsbApplyNo = g.Key.BtsbApplyNo,
                BtsbDecideNo = g.Key.BtsbDecideNo,
                BtsbDecideDate = g.Key.BtsbDecideDate,
                BtsbMarkUnitNo = g.Key.BtsbMarkUnitNo,
                BtsbMarkUserNo = g.Key.BtsbMarkUserNo,
                BtsbWorkUnitNo = g.Key.BtsbWorkUnitNo,
                BtsbWorkUserNo = g.Key.BtsbWorkUserNo,
                BtsbMoney = g.Key.BtsbMoney,
                BtsbMemo = g.Key.BtsbMemo,
                BtsbSubMemo = g.Key.BtsbSubMemo,
                BtsbCreateDTime = g.Key.BtsbCreateDTime,
                BtsbCreateUser = g.Key.BtsbCreateUser,
                BtsbModifyDTime = g.Key.BtsbModifyDTime,
                BtsbModifyUser = g.Key.BtsbModifyUser,
                BtsbPassFlag = g.Key.BtsbPassFlag,
                BtsbPassDTime = g.Key.BtsbPassDTime,
                BtsbPassUser = g.Key.BtsbPassUser,
                BtsbDecideFlag = g.Key.BtsbDecideFlag,
                CtsbYear = g.Key.CtsbYear,
                CtsbApplyNo = g.Key.CtsbApplyNo,
                CtsbDecideNo = g.Key.CtsbDecideNo,
                CtsbPayYear = g.Key.CtsbPayYear,
                CtsbPayNo = g.Key.CtsbPayNo,
                CtspPayMonth = g.Key.CtspPayMonth,
                CtspPayDay = g.Key.CtspPayDay,
                CtsbMarkDate = g.Key.CtsbMarkDate,
                CtsbMarkUnitNo = g.Key.CtsbMarkUnitNo,
                CtsbMarkUserNo = g.Key.CtsbMarkUserNo,
                CtsbWorkUnitNo = g.Key.CtsbWorkUnitNo,
                CtsbWorkUserNo = g.Key.CtsbWorkUserNo,
                CtsbMoney = g.Key.CtsbMoney,
                CtsbMemo = g.Key.CtsbMemo,
                CtsbSubMemo = g.Key.CtsbSubMemo,
                CtsbCreateDTime = g.Key.CtsbCreateDTime,
                CtsbCreateUser = g.Key.CtsbCreateUser,
                CtsbModifyDTime = g.Key.CtsbModifyDTime,
                CtsbModifyUser = g.Key.CtsbModifyUser,
                CtsbPassFlag = g.Key.CtsbPassFlag,
                CtsbPassDTime = g.Key.CtsbPassDTime,
                CtsbPassUser = g.Key.CtsbPassUser
            });
            // When nothing matches, the list stays empty, the total count is 0 and an empty page
            // is returned.
            if (grpdata.Count() > 0)
            {
                // Enumerating grpdata runs the grouping again, because Count() above already
                // enumerated it once. Both passes work over the same fetched data.
                foreach (var itemData in grpdata)
                {
                    // The row is rebuilt as a plain tsbPay so that the existing tsbPay-to-DTO
                    // mapping can be reused. Only the key fields are copied, so every other
                    // property keeps its default value.
                    tsbPay m = new tsbPay();
                    m.AtsbApplyWordNum = itemData.AtsbApplyWordNum;
                    m.AtsbPlanCode = itemData.AtsbPlanCode;
                    m.AtsbTrustSubsidyName = itemData.AtsbTrustSubsidyName;
                    m.AtsbLastApplyWordNum = itemData.AtsbLastApplyWordNum;
                    m.AtsbBgtYear = itemData.AtsbBgtYear;
                    m.AtsbKindNum = itemData.AtsbKindNum;
                    m.BtsbYear = itemData.BtsbYear;
                    m.BtsbApplyNo = itemData.BtsbApplyNo;
                    m.BtsbDecideNo = itemData.BtsbDecideNo;
                    m.BtsbDecideDate = itemData.BtsbDecideDate;
                    m.BtsbMarkUnitNo = itemData.BtsbMarkUnitNo;
                    m.BtsbMarkUserNo = itemData.BtsbMarkUserNo;
                    m.BtsbWorkUnitNo = itemData.BtsbWorkUnitNo;
                    m.BtsbWorkUserNo = itemData.BtsbWorkUserNo;
                    m.BtsbMoney = itemData.BtsbMoney;
                    m.BtsbMemo = itemData.BtsbMemo;
                    m.BtsbSubMemo = itemData.BtsbSubMemo;
                    m.BtsbCreateDTime = itemData.BtsbCreateDTime;
                    m.BtsbCreateUser = itemData.BtsbCreateUser;
                    m.BtsbModifyDTime = itemData.BtsbModifyDTime;
                    m.BtsbModifyUser = itemData.BtsbModifyUser;
                    m.BtsbPassFlag = itemData.BtsbPassFlag;
                    m.BtsbPassDTime = itemData.BtsbPassDTime;
                    m.BtsbPassUser = itemData.BtsbPassUser;
                    m.BtsbDecideFlag = itemData.BtsbDecideFlag;
                    m.CtsbYear = itemData.CtsbYear;
                    m.CtsbApplyNo = itemData.CtsbApplyNo;
                    m.CtsbDecideNo = itemData.CtsbDecideNo;
                    m.CtsbPayYear = itemData.CtsbPayYear;
                    m.CtsbPayNo = itemData.CtsbPayNo;
                    m.CtspPayMonth = itemData.CtspPayMonth;
                    m.CtspPayDay = itemData.CtspPayDay;
                    m.CtsbMarkDate = itemData.CtsbMarkDate;
                    m.CtsbMarkUnitNo = itemData.CtsbMarkUnitNo;
                    m.CtsbMarkUserNo = itemData.CtsbMarkUserNo;
                    m.CtsbWorkUnitNo = itemData.CtsbWorkUnitNo;
                    m.CtsbWorkUserNo = itemData.CtsbWorkUserNo;
                    m.CtsbMoney = itemData.CtsbMoney;
                    m.CtsbMemo = itemData.CtsbMemo;
                    m.CtsbSubMemo = itemData.CtsbSubMemo;
                    m.CtsbCreateDTime = itemData.CtsbCreateDTime;
                    m.CtsbCreateUser = itemData.CtsbCreateUser;
                    m.CtsbModifyDTime = itemData.CtsbModifyDTime;
                    m.CtsbModifyUser = itemData.CtsbModifyUser;
                    m.CtsbPassFlag = itemData.CtsbPassFlag;
                    m.CtsbPassDTime = itemData.CtsbPassDTime;
                    m.CtsbPassUser = itemData.CtsbPassUser;

                    // Each group adds exactly one entry. For example, three identical repository
                    // rows plus one distinct row give a list of two.
                    lstData.Add(m);
                }
            }
            // The total count is the number of distinct groups before paging, so callers can work
            // out the page count from it.
            pTotalCount = lstData.AsEnumerable().Count();
            // Paging is zero-based and done in memory after every matching row has been fetched.
            // With page index 2 and size 10, the first 20 groups are skipped and groups 21 to 30
            // are returned.
            data = lstData.AsQueryable().Skip(pPageIndex * pPageSize).Take(pPageSize);
            // AutoMapper maps the page through its tsbPay-to-tsbPayDTO configuration. A page index
            // past the end gives an empty sequence, while pTotalCount still reports the full
            // count.
            return Mapper.Map<IEnumerable<tsbPayDTO>>(data);
        }

        /// <summary>
        /// Convenience overload for callers that don't choose a sort. It forwards everything,
        /// including the out total, to the full overload with a fixed order.
        /// </summary>
        public IEnumerable<tsbPayDTO> SelectDataWithSearchByPage(Dictionary<string, string> pSearchValue, int pPageIndex, int pPageSize, out int pTotalCount)
        {
            // This is the default sort. In SQL the DESC applies only to tsbPayNo, and the earlier
            // columns sort ascending.
            return SelectDataWithSearchByPage(pSearchValue, "A.tsbPayYear,A.tsbApplyNo,A.tsbYear,A.tsbDecideNo,A.tsbPayNo  DESC", pPageIndex, pPageSize, out pTotalCount);
        }

        /// <summary>
        /// 查詢用條件組合
        /// </summary>
        private string GetSearchFilterSQL(Dictionary<string, string> pSearchValue)
        {
            // An empty string adds no filter. This is the result for a null or empty dictionary
            // and for keys whose values are null or empty.
            string where = "";
            // Holds the dictionary key currently being tested. Reusing one variable keeps each key
            // name and its lookup together in every block below.
            string tsbField = "";
            // Each block below only tests for its own key. Keys that are not listed are ignored,
            // and the fragments appear in this fixed order whatever the dictionary's order is.
            if (pSearchValue != null && pSearchValue.Count > 0)
            {

                // Exact match on the year. The value is quoted as a string literal, and SQL Server
                // converts it for the comparison when the column is numeric.
                tsbField = "BtsbYear";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.BtsbYear = '" + EscapeSqlValue(pSearchValue[tsbField]) + "' " + Environment.NewLine;
                }
                // One search value is matched against both the current and the last apply word
                // number. The parentheses keep the OR from loosening the other AND conditions.
                tsbField = "AtsbApplyWordNum";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND ( A.AtsbApplyWordNum LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                    where += "OR A.AtsbLastApplyWordNum LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' )" + Environment.NewLine;
                }
                // Partial match. Only quotes are escaped, so a % or _ inside the value still acts
                // as a LIKE wildcard.
                tsbField = "AtsbTrustSubsidyName";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.AtsbTrustSubsidyName LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
                // The dictionary key AtsbPlanCode filters the column tptsbPlanCode, so callers
                // must use the key name rather than the column name.
                tsbField = "AtsbPlanCode";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.tptsbPlanCode LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
                // The dictionary key DtsbPayeeName filters the column tptsbPayeeName. No payee
                // field is part of the grouped result, so this value narrows the rows without
                // being returned.
                tsbField = "DtsbPayeeName";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.tptsbPayeeName LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
                // Exact match on AtsbKindID. That column is not in the GroupBy key, so rows
                // differing only in kind ID collapse into one result.
                tsbField = "AtsbKindID";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.AtsbKindID  = '" + EscapeSqlValue(pSearchValue[tsbField]) + "' " + Environment.NewLine;
                }
                // Exact match on the flag, compared as quoted text.
                tsbField = "CtsbPassFlag";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.CtsbPassFlag = '" + EscapeSqlValue(pSearchValue[tsbField]) + "' " + Environment.NewLine;
                }
                // SQL Server's ISNULL uses BtsbWorkUnitNo when it is present and falls back to
                // CtsbWorkUnitNo only when it is NULL. A row with a B work unit set is therefore
                // judged on that value alone.
                tsbField = "CtsbWorkUnitNo";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND isnull(BtsbWorkUnitNo, CtsbWorkUnitNo) = '" + EscapeSqlValue(pSearchValue[tsbField]) + "' " + Environment.NewLine;
                }
                // Style 111 renders the date as year/month/day with slashes, and LIKE then matches
                // any part of that text. A value giving just year and month with a slash matches
                // every day of that month.
                tsbField = "CtsbMarkDate";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND convert(varchar(10),A.CtsbMarkDate,111) LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
                // Partial match anywhere in the memo text.
                tsbField = "CtsbMemo";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.CtsbMemo LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
                // Partial match, so a short value matches every user number that contains it.
                tsbField = "CtsbWorkUserNo";
                if (pSearchValue.ContainsKey(tsbField) && !string.IsNullOrEmpty(pSearchValue[tsbField]))
                {
                    where += "AND A.CtsbWorkUserNo LIKE '%" + EscapeSqlValue(pSearchValue[tsbField]) + "%' " + Environment.NewLine;
                }
            }
            // Each fragment starts with AND and ends with a newline, so any number of fragments
            // concatenate into a valid chain of conditions.
            return where;
        }

        /// <summary>
        /// 字串值跳脫單引號
        /// </summary>
        private static string EscapeSqlValue(string pValue)
        {
            // Doubling each single quote keeps the value inside the SQL string literal. A null
            // value is returned unchanged.
            return pValue == null ? pValue : pValue.Replace("'", "''");
        }

        /// <summary>
        /// 查詢所有
        /// </summary>
        public IEnumerable<tsbPayDTO> SelectAllData()
        {
            // This fetches every record with no filter and no order, so the result can be large.
            var data = _tsbPayRepository.SelectAnyData("", "", "", null);
            // Maps every fetched row through the tsbPay-to-tsbPayDTO configuration. No
            // de-duplication is done here, unlike the paged search.
            return Mapper.Map<IEnumerable<tsbPayDTO>>(data);
        }


        #endregion

        #region 查詢(By Key)

        /// <summary>
        /// SelectDataByKeys
        /// </summary>
        public IEnumerable<tsbPayDTO> SelectDataByKeys(int ptsbPayYear, int ptsbApplyNo, int ptsbYear, int ptsbDecideNo, int ptsbPayNo)
        {
            if (string.IsNullOrEmpty(ptsbPayYear.ToString()))
            {
                throw new ArgumentNullException("ptsbPayYear");
            }
            if (string.IsNullOrEmpty(ptsbApplyNo.ToString()))
            {
                throw new ArgumentNullException("ptsbApplyNo");
            }
            if (string.IsNullOrEmpty(ptsbYear.ToString()))
            {
                throw new ArgumentNullException("ptsbYear");
            }
            if (string.IsNullOrEmpty(ptsbDecideNo.ToString()))
            {
                throw new ArgumentNullException("ptsbDecideNo");
            }
            if (string.IsNullOrEmpty(ptsbPayNo.ToString()))
            {
                throw new ArgumentNullException("ptsbPayNo");
            }
            // The five parameters become the Ctsb key fields of a tsbPay object, and all other
            // fields are left at their defaults. The repository's SelectData receives that object
            // as the lookup key.
            var data = _tsbPayRepository.SelectData(new tsbPay { CtsbPayYear = ptsbPayYear, CtsbApplyNo = ptsbApplyNo, CtsbYear = ptsbYear, CtsbDecideNo = ptsbDecideNo, CtsbPayNo = ptsbPayNo });
            // The result is a sequence, so callers get an empty or a multi-item result rather than
            // a null when the key does not match exactly one row.
            return Mapper.Map<IEnumerable<tsbPayDTO>>(data);
        }

        #endregion

        #region 刪除
        /// <summary>
        /// DeleteDataByKeys
        /// </summary>
        public int DeleteDataByKeys(int ptsbPayYear, int ptsbApplyNo, int ptsbYear, int ptsbDecideNo, int ptsbPayNo)
        {
            if (string.IsNullOrEmpty(ptsbPayYear.ToString()))
            {
                throw new ArgumentNullException("ptsbPayYear");
            }
            if (string.IsNullOrEmpty(ptsbApplyNo.ToString()))
            {
                throw new ArgumentNullException("ptsbApplyNo");
            }
            if (string.IsNullOrEmpty(ptsbYear.ToString()))
            {
                throw new ArgumentNullException("ptsbYear");
            }
            if (string.IsNullOrEmpty(ptsbDecideNo.ToString()))
            {
                throw new ArgumentNullException("ptsbDecideNo");
            }
            if (string.IsNullOrEmpty(ptsbPayNo.ToString()))
            {
                throw new ArgumentNullException("ptsbPayNo");
            }
            // The delete runs in its own transaction scope. It commits only if the repository call
            // returns without throwing, and the repository's row count is passed back.
            using (TransactionScope scope = new TransactionScope())
            {
                // Stays 0 if the repository throws. In that case the exception propagates and this
                // value is never returned.
                int RowsAffected = 0;
                try
                {
                    // Uses the same key layout as SelectDataByKeys: the five values go into the
                    // Ctsb fields of a tsbPay object. A key that matches nothing gives whatever
                    // count the repository reports, typically 0.
                    RowsAffected = _tsbPayRepository.DeleteData(new tsbPay { CtsbPayYear = ptsbPayYear, CtsbApplyNo = ptsbApplyNo, CtsbYear = ptsbYear, CtsbDecideNo = ptsbDecideNo, CtsbPayNo = ptsbPayNo });
                    scope.Complete();
                }
                catch (Exception)
                {
                    throw;
                }
                // The count is returned after Complete. The delete only commits when the using
                // block disposes the scope, or joins the outer transaction if one is already
                // ambient.
                return RowsAffected;
            }
        }
        #endregion
    }
}
