using System;
using System.Data.SqlClient;

namespace ToolsFun
{
    /// <summary>
    /// SQL Server helpers.
    /// </summary>
    public static class MsDbFun
    {
        /// <summary>
        /// Steps the yearly counter pNoField of table pTable (one row per pYearField value) by
        /// pStep and returns the new number; the first number of a year is pStep. Runs on the
        /// caller's connection and transaction; pCommit true commits that transaction here.
        /// </summary>
        public static int GetDbTableYearInc(string pTable, string pYearField, int pYear, string pNoField, int pStep, bool pCommit, ref SqlConnection pConn, ref SqlTransaction pTran)
        {
            string where = " FROM " + pTable + " WHERE " + pYearField + " = @year";
            bool exists = Run("SELECT COUNT(*)" + where, pYear, pStep, pConn, pTran) > 0;
            Run(exists ? "UPDATE " + pTable + " SET " + pNoField + " = " + pNoField + " + @step WHERE " + pYearField + " = @year"
                       : "INSERT INTO " + pTable + " (" + pYearField + ", " + pNoField + ") VALUES (@year, @step)", pYear, pStep, pConn, pTran);
            int no = Run("SELECT " + pNoField + where, pYear, pStep, pConn, pTran);
            if (pCommit) pTran.Commit();
            return no;
        }

        static int Run(string pSQL, int pYear, int pStep, SqlConnection pConn, SqlTransaction pTran)
        {
            using (SqlCommand cmd = new SqlCommand(pSQL, pConn, pTran))
            {
                cmd.Parameters.AddWithValue("@year", pYear);
                cmd.Parameters.AddWithValue("@step", pStep);
                object result = cmd.ExecuteScalar();
                return result == null || result is DBNull ? 0 : Convert.ToInt32(result);
            }
        }
    }
}
