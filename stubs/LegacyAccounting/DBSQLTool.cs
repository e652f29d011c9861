// Stands in for the legacy accounting system's database tools: that system and its database
// are not part of this program, and the calls to it are switched off in Web.config
// (SentVisaDataToAccSys = 0).
using System.Data.SqlClient;

namespace MyDBTools
{
    public static class DBSQLTool
    {
        /// <summary>
        /// Readies the connection, command and transaction for the legacy accounting database.
        /// The stand-in has no such database: it leaves them unset and returns false, so the
        /// caller has no transaction of its own to commit.
        /// </summary>
        public static bool CheckConnection(ref SqlCommand pCommand, ref SqlTransaction pTransaction, ref SqlConnection pConnection)
        {
            return false;
        }
    }
}
