using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

namespace shareFunction01
{
    /// <summary>
    /// SQL that writes rows back as they stand in a DataTable.
    /// </summary>
    public static class fun06
    {
        /// <summary>
        /// One UPDATE per row of pData, setting every column that is not a key of pKeys to the
        /// row's value, on the row of pTable that pKeys name. The caller runs the text as a batch
        /// of its own with no parameters, so the values are written as escaped literals.
        /// </summary>
        public static string getExtra_UpdateData(string pTable, Dictionary<string, object> pKeys, DataTable pData)
        {
            string where = " WHERE " + string.Join(" AND ", pKeys.Select(k => k.Key + " = " + Literal(k.Value)));
            string sql = "";
            foreach (DataRow row in pData.Rows)
            {
                var set = pData.Columns.Cast<DataColumn>().Where(c => !pKeys.ContainsKey(c.ColumnName)).Select(c => c.ColumnName + " = " + Literal(row[c]));
                sql += "UPDATE " + pTable + " SET " + string.Join(", ", set) + where + ";" + Environment.NewLine;
            }
            return sql;
        }

        static string Literal(object pValue)
        {
            if (pValue == null || pValue is DBNull) return "NULL";
            if (pValue is string) return "N'" + ((string)pValue).Replace("'", "''") + "'";
            if (pValue is DateTime) return "'" + ((DateTime)pValue).ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            if (pValue is bool) return (bool)pValue ? "1" : "0";
            return Convert.ToString(pValue, CultureInfo.InvariantCulture);
        }
    }
}
