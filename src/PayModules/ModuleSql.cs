using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using MyLibrary;

namespace PayModules
{
    /// <summary>
    /// Runs the modules' SQL through MyLibrary.DataBaseExt, so it joins the caller's
    /// TransactionScope. Values always travel as parameters: each property of an args object
    /// becomes the parameter of the same name.
    /// </summary>
    internal static class ModuleSql
    {
        public static DataTable Query(string pSQL, object pArgs)
        {
            return DataBaseExt.SelectQueryData(pSQL, Parameters(pArgs, "").ToArray());
        }

        /// <summary>The first cell of the first row, or null when there is none or it is NULL.</summary>
        public static object Scalar(string pSQL, object pArgs)
        {
            DataTable table = Query(pSQL, pArgs);
            return table.Rows.Count == 0 || table.Rows[0][0] is DBNull ? null : table.Rows[0][0];
        }

        /// <summary>Inserts the row's properties into the columns of the same names.</summary>
        public static int Insert(string pTable, object pRow)
        {
            string[] cols = Names(pRow);
            DataBaseExt.SelectQueryData("INSERT INTO " + pTable + " (" + string.Join(", ", cols) + ") VALUES (" + string.Join(", ", cols.Select(c => "@v_" + c)) + ")",
                Parameters(pRow, "v_").ToArray());
            return 1;
        }

        /// <summary>Inserts each row; returns how many.</summary>
        public static int Insert(string pTable, IEnumerable<object> pRows)
        {
            return pRows.Sum(row => Insert(pTable, row));
        }

        /// <summary>
        /// Writes each row over the one that pKeys name (a key column's NULL counts as 0), or
        /// inserts it when there is none; returns how many. Key columns change when the row
        /// carries new values.
        /// </summary>
        public static int Save(string pTable, IEnumerable<object> pRows, object pKeys)
        {
            string where = " WHERE " + string.Join(" AND ", Names(pKeys).Select(k => "ISNULL(" + k + ", 0) = @k_" + k));
            int rows = 0;
            foreach (object row in pRows)
            {
                if (Convert.ToInt32(DataBaseExt.SelectQueryData("SELECT COUNT(*) FROM " + pTable + where, Parameters(pKeys, "k_").ToArray()).Rows[0][0]) == 0)
                    Insert(pTable, row);
                else
                    DataBaseExt.SelectQueryData("UPDATE " + pTable + " SET " + string.Join(", ", Names(row).Select(c => c + " = @v_" + c)) + where,
                        Parameters(row, "v_").Concat(Parameters(pKeys, "k_")).ToArray());
                rows++;
            }
            return rows;
        }

        /// <summary>The WHERE condition on one payment's five keys, with PaymentKeys' parameters.</summary>
        public const string PaymentWhere = " WHERE tsbYear = @tsbYear AND tsbApplyNo = @tsbApplyNo AND tsbDecideNo = @tsbDecideNo AND tsbPayYear = @tsbPayYear AND tsbPayNo = @tsbPayNo";

        public static object PaymentKeys(int pYear, int pApplyNo, int pDecideNo, int pPayYear, int pPayNo)
        {
            return new { tsbYear = pYear, tsbApplyNo = pApplyNo, tsbDecideNo = pDecideNo, tsbPayYear = pPayYear, tsbPayNo = pPayNo };
        }

        static string[] Names(object pArgs)
        {
            return pArgs.GetType().GetProperties().Select(p => p.Name).ToArray();
        }

        static List<SqlParameter> Parameters(object pArgs, string pPrefix)
        {
            if (pArgs == null) return new List<SqlParameter>();
            return pArgs.GetType().GetProperties().Select(p => new SqlParameter("@" + pPrefix + p.Name, p.GetValue(pArgs, null) ?? DBNull.Value)).ToList();
        }
    }
}
