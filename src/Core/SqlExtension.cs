using System.Text.RegularExpressions;

namespace Core
{
    /// <summary>
    /// Builds the final SQL of a repository from its base statement and the caller's parts.
    /// </summary>
    public static class SqlExtension
    {
        /// <summary>
        /// Wraps the query as derived table A, so that pWHERE ("AND ...") and pORDER can name its
        /// output columns: SELECT pSELECT (empty: *) FROM (sql) A WHERE 1 = 1 pWHERE ORDER BY pORDER.
        /// </summary>
        public static string SelectExtension(this string pSQL, string pSELECT, string pWHERE, string pORDER)
        {
            string sql = "SELECT " + (string.IsNullOrWhiteSpace(pSELECT) ? "*" : pSELECT) + " FROM (" + pSQL + "\n) A WHERE 1 = 1 " + pWHERE;
            return string.IsNullOrWhiteSpace(pORDER) ? sql : sql + "\nORDER BY " + pORDER;
        }

        /// <summary>Appends pWHERE ("AND ...") to the statement's WHERE conditions.</summary>
        public static string DeleteSqlExtension(this string pSQL, string pWHERE)
        {
            return pSQL + " " + pWHERE;
        }

        /// <summary>
        /// Adds pSET ("col = @col, ...") to the SET list, before the statement's FROM, and
        /// appends pWHERE ("AND ...") to its WHERE conditions.
        /// </summary>
        public static string UpdateSqlExtension(this string pSQL, string pSET, string pWHERE)
        {
            if (!string.IsNullOrWhiteSpace(pSET)) pSQL = new Regex(@"\bFROM\b", RegexOptions.IgnoreCase).Replace(pSQL, ", " + pSET + "\nFROM", 1);
            return pSQL + " " + pWHERE;
        }
    }
}
