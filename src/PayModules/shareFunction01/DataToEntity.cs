using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;

namespace shareFunction01
{
    /// <summary>
    /// Moves rows between query results and DTO lists.
    /// </summary>
    public static class DataToEntity
    {
        /// <summary>
        /// One T per row: each column fills the property of the same name (any case), converted
        /// to its type (smallint to int, money to decimal); NULL leaves the property's default.
        /// Columns without a property are skipped.
        /// </summary>
        public static List<T> ToList<T>(this DataTable pTable) where T : new()
        {
            PropertyInfo[] props = typeof(T).GetProperties().Where(p => p.CanWrite).ToArray();
            var columns = pTable.Columns.Cast<DataColumn>()
                .Select(c => new { c.Ordinal, Prop = props.FirstOrDefault(p => string.Equals(p.Name, c.ColumnName, StringComparison.OrdinalIgnoreCase)) })
                .Where(c => c.Prop != null).ToList();
            List<T> list = new List<T>();
            foreach (DataRow row in pTable.Rows)
            {
                T item = new T();
                foreach (var c in columns)
                {
                    object value = row[c.Ordinal];
                    if (value is DBNull) continue;
                    Type type = Nullable.GetUnderlyingType(c.Prop.PropertyType) ?? c.Prop.PropertyType;
                    c.Prop.SetValue(item, type.IsInstanceOfType(value) ? value : Convert.ChangeType(value, type), null);
                }
                list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// A table with one column per public property of T (nullable types as their underlying
        /// type, null as DBNull) and one row per item.
        /// </summary>
        public static DataTable LinqQueryToDataTable<T>(this IEnumerable<T> pItems)
        {
            PropertyInfo[] props = typeof(T).GetProperties().Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToArray();
            DataTable table = new DataTable(typeof(T).Name);
            foreach (PropertyInfo p in props)
                table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            foreach (T item in pItems ?? Enumerable.Empty<T>())
                table.Rows.Add(props.Select(p => p.GetValue(item, null) ?? DBNull.Value).ToArray());
            return table;
        }
    }
}
