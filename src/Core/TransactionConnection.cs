using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Transactions;

namespace Core
{
    /// <summary>
    /// Opens the connection a data call runs on. Inside an ambient TransactionScope every call on
    /// the same connection string shares one connection, which stays open until the transaction
    /// completes: Mono's SqlClient fails to commit or roll back a scope whose connection was
    /// closed before it ended, and cannot enlist a second connection in one transaction.
    /// </summary>
    internal static class TransactionConnection
    {
        static readonly Dictionary<string, DbConnection> shared = new Dictionary<string, DbConnection>();

        /// <summary>
        /// Runs pAction on an open connection: the one the ambient transaction shares, else a new
        /// one that is closed afterwards.
        /// </summary>
        public static TResult Run<TResult>(Func<DbConnection> pCreate, string pConnectionString, Func<DbConnection, TResult> pAction)
        {
            Transaction tx = Transaction.Current;
            if (tx == null)
                using (DbConnection conn = Open(pCreate, pConnectionString)) return pAction(conn);
            return pAction(Shared(tx, pCreate, pConnectionString));
        }

        static DbConnection Shared(Transaction tx, Func<DbConnection> pCreate, string pConnectionString)
        {
            string key = tx.TransactionInformation.LocalIdentifier + "|" + pConnectionString;
            lock (shared)
            {
                DbConnection conn;
                if (shared.TryGetValue(key, out conn)) return conn;
                conn = Open(pCreate, pConnectionString);
                shared.Add(key, conn);
                tx.TransactionCompleted += (s, e) =>
                {
                    lock (shared) shared.Remove(key);
                    conn.Dispose();
                };
                return conn;
            }
        }

        static DbConnection Open(Func<DbConnection> pCreate, string pConnectionString)
        {
            DbConnection conn = pCreate();
            conn.ConnectionString = pConnectionString;
            conn.Open();
            return conn;
        }
    }
}
