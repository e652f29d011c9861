using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using Core;

namespace MyLibrary
{
    /// <summary>
    /// Runs SQL on the tsbPay database named by the "tsbPayConnection" connection string.
    /// </summary>
    public static class DataBaseExt
    {
        public const string ConnectionName = "tsbPayConnection";

        /// <summary>
        /// Runs the text as one batch with its parameters (a null value goes as DBNull) and
        /// returns its first result set, or an empty table for a batch that returns none. Inside
        /// a TransactionScope it runs in that transaction.
        /// </summary>
        public static DataTable SelectQueryData(string pSQL, params SqlParameter[] pParameters)
        {
            return TransactionConnection.Run(() => new SqlConnection(), ConfigurationManager.ConnectionStrings[ConnectionName].ConnectionString, conn =>
            {
                DataTable table = new DataTable();
                using (SqlCommand cmd = new SqlCommand(pSQL, (SqlConnection)conn))
                {
                    foreach (SqlParameter p in pParameters ?? new SqlParameter[0])
                    {
                        if (p.Value == null) p.Value = DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                    new SqlDataAdapter(cmd).Fill(table);
                    cmd.Parameters.Clear();
                }
                return table;
            });
        }
    }
}
