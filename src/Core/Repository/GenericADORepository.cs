/*
 * Every public call goes through Run, which gets an open connection from TransactionConnection,
 * binds each parameter that the statement names, and passes the command to ExecuteNonQuery or to
 * Read. PropertyFor matches both parameter names and result column names to T's properties, so one
 * lookup rule covers input and output. The derived class only supplies SQL text plus a connection
 * string and a provider name.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Core.Interface;

namespace Core.Repository
{
    /// <summary>
    /// ADO.NET repository of T over the SQL that the derived class gives. Each "@name" of that SQL
    /// takes its value from T's property "name", else from an alias-prefixed one ("Cname") of an
    /// entity that carries the columns of several joined tables; the repository's own table is
    /// the last of those groups. Result columns fill T's properties the same way. Inside a
    /// TransactionScope a call runs in that transaction.
    /// </summary>
    public abstract class GenericADORepository<T> : IGenericADORepository<T>, IDisposable where T : new()
    {
        readonly string connectionString;
        readonly DbProviderFactory factory;

        protected GenericADORepository(string pConnectionString, string pProviderName)
        {
            connectionString = pConnectionString;
            // The provider name must be registered with DbProviderFactories, or construction
            // throws before any SQL runs.
            factory = DbProviderFactories.GetFactory(pProviderName);
        }

        protected abstract string SelectSQL();
        protected abstract string SelectAnySQL(string pSELECT, string pWHERE, string pORDER);
        protected abstract string InsertSQL();
        protected abstract string DeleteSQL(string pWHERE);
        protected abstract string UpdateSQL(string pSET, string pWHERE);

        public int InsertData(T pDataModel)
        {
            return Run(InsertSQL(), pDataModel, cmd => cmd.ExecuteNonQuery());
        }

        public IEnumerable<T> SelectData(T pDataModel)
        {
            return Run(SelectSQL(), pDataModel, Read);
        }

        public IEnumerable<T> SelectAnyData(string pSELECT, string pWHERE, string pORDER, T pDataModel)
        {
            return Run(SelectAnySQL(pSELECT, pWHERE, pORDER), pDataModel, Read);
        }

        public int DeleteData(T pDataModel)
        {
            // The empty condition leaves the rows deleted to the derived statement's own WHERE and
            // the model's key values.
            return Run(DeleteSQL(""), pDataModel, cmd => cmd.ExecuteNonQuery());
        }

        public void Dispose()
        {
        }

        TResult Run<TResult>(string pSQL, T pDataModel, Func<DbCommand, TResult> pAction)
        {
            return TransactionConnection.Run(factory.CreateConnection, connectionString, conn =>
            {
                using (DbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = pSQL;
                    // Names come from the SQL text itself, so only what the statement uses is
                    // bound. The lookbehind skips "@@ROWCOUNT" and text like "a@b". Distinct
                    // ignores case, so "@Id" and "@ID" become one parameter.
                    foreach (string name in Regex.Matches(pSQL, @"(?<![@\w])@(\w+)").Cast<Match>().Select(m => m.Groups[1].Value).Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        PropertyInfo prop = PropertyFor(name);
                        DbParameter par = cmd.CreateParameter();
                        par.ParameterName = "@" + name;
                        // A name with no matching property, or a null model, is sent as DBNull, so
                        // the statement still runs.
                        par.Value = (prop == null || pDataModel == null ? null : prop.GetValue(pDataModel, null)) ?? DBNull.Value;
                        cmd.Parameters.Add(par);
                    }
                    return pAction(cmd);
                }
            });
        }

        List<T> Read(DbCommand pCommand)
        {
            List<T> list = new List<T>();
            using (DbDataReader reader = pCommand.ExecuteReader())
            {
                // Columns are matched to properties once per result set, not once per row. A
                // column with no property gets null and is skipped below.
                PropertyInfo[] props = Enumerable.Range(0, reader.FieldCount).Select(i => PropertyFor(reader.GetName(i))).ToArray();
                while (reader.Read())
                {
                    T item = new T();
                    for (int i = 0; i < props.Length; i++)
                    {
                        if (props[i] == null || reader.IsDBNull(i)) continue;
                        // Nullable<X> is unwrapped because Convert.ChangeType cannot target a
                        // Nullable type. A decimal column still fills an int property.
                        Type type = Nullable.GetUnderlyingType(props[i].PropertyType) ?? props[i].PropertyType;
                        props[i].SetValue(item, Convert.ChangeType(reader.GetValue(i), type), null);
                    }
                    list.Add(item);
                }
            }
            return list;
        }

        static PropertyInfo PropertyFor(string pName)
        {
            PropertyInfo[] props = typeof(T).GetProperties();
            // With the name "tsbMemo" and properties AtsbMemo and CtsbMemo, neither matches
            // exactly, both are one upper-case letter plus the name, and the last one
            // GetProperties returns wins.
            return props.FirstOrDefault(p => string.Equals(p.Name, pName, StringComparison.OrdinalIgnoreCase))
                ?? props.LastOrDefault(p => p.Name.Length == pName.Length + 1 && char.IsUpper(p.Name[0]) && p.Name.EndsWith(pName, StringComparison.OrdinalIgnoreCase));
        }
    }
}
