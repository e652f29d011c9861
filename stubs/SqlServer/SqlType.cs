// Stands in for SQL Server: its data types, how their values are kept in SQLite, and the conversions
// between them (CAST/CONVERT, implicit conversions, and the values sent to the client).
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServer;

sealed class SqlError : Exception
{
    public readonly int Number, Class;
    public SqlError(int number, string message, int cls = 16) : base(message) { Number = number; Class = cls; }
}

sealed class SqlType
{
    public readonly string Name; public readonly int Size, Scale; // Size: length (-1 = max) or precision
    public SqlType(string name, int size = 0, int scale = 0) { Name = name; Size = size; Scale = scale; }
    public static readonly SqlType Int = new("int"), BigInt = new("bigint"), Bit = new("bit"), Float = new("float"),
        DateTime = new("datetime"), NVarChar = new("nvarchar"), Guid = new("uniqueidentifier"), Money = new("money"),
        VarBinary = new("varbinary", -1), Numeric = new("numeric", 38), Time = new("time");
    public bool IsString => Name is "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "xml";
    public bool IsInt => Name is "tinyint" or "smallint" or "int" or "bigint";
    public bool IsDecimal => Name is "decimal" or "numeric" or "money" or "smallmoney";
    public bool IsNumber => IsInt || IsDecimal || Name is "bit" or "float" or "real";
    public bool IsDate => Name is "datetime" or "smalldatetime" or "date" or "datetime2" or "datetimeoffset";
    public bool IsBinary => Name is "binary" or "varbinary" or "image" or "timestamp";
    public override string ToString() => Name + (Size == 0 ? "" : Size < 0 ? "(max)" : Name is "decimal" or "numeric" ? $"({Size},{Scale})" : $"({Size})");

    static readonly Regex TypeRx = new(@"^\s*\[?(\w+(?: \w+)?)\]?\s*(?:\(\s*(max|-?\d+)\s*(?:,\s*(\d+)\s*)?\))?", RegexOptions.IgnoreCase);
    public static SqlType Parse(string s)
    {
        var m = TypeRx.Match(s ?? "");
        if (!m.Success) return null;
        var n = m.Groups[1].Value.ToLowerInvariant();
        int size = !m.Groups[2].Success ? 0 : m.Groups[2].Value.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : Math.Max(-1, int.Parse(m.Groups[2].Value));
        int scale = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : 0;
        switch (n)
        {
            case "integer": n = "int"; break;
            case "dec": n = "decimal"; break;
            case "double precision": n = "float"; break;
            case "sysname": return new("nvarchar", 128);
            case "rowversion": n = "timestamp"; break;
        }
        if (n is "decimal" or "numeric" && size == 0) size = 18;
        return new SqlType(n, size, scale);
    }

    /// <summary>
    /// xml ranks last here, while SQL Server ranks it above every date, number and string type.
    /// </summary>
    static readonly string[] Order = { "datetimeoffset", "datetime2", "datetime", "smalldatetime", "date", "time", "float", "real",
        "decimal", "numeric", "money", "smallmoney", "bigint", "int", "smallint", "tinyint", "bit", "ntext", "text", "image",
        "timestamp", "uniqueidentifier", "nvarchar", "nchar", "varchar", "char", "varbinary", "binary", "xml" };
    static int Rank(SqlType t) { int i = Array.IndexOf(Order, t.Name); return i < 0 ? 99 : i; }
    /// <summary>The type SQL Server's data type precedence gives an expression mixing a and b.</summary>
    public static SqlType Higher(SqlType a, SqlType b)
    {
        if (a == null) return b;
        if (b == null) return a;
        // Two decimal or numeric types always give precision 38 here; SQL Server derives precision
        // and scale from both types.
        if (a.IsDecimal && b.IsDecimal && a.Name is "decimal" or "numeric" && b.Name is "decimal" or "numeric")
            return new SqlType("decimal", 38, Math.Max(a.Scale, b.Scale));
        if (a.IsString && b.IsString) return new SqlType(a.Name.StartsWith('n') || b.Name.StartsWith('n') ? "nvarchar" : "varchar",
            a.Size < 0 || b.Size < 0 ? -1 : Math.Max(a.Size, b.Size));
        return Rank(a) <= Rank(b) ? a : b;
    }

    public static SqlType OfValue(object v) => v switch
    {
        null or DBNull => null,
        long l => l is >= int.MinValue and <= int.MaxValue ? Int : BigInt,
        int => Int, short => new("smallint"), byte => new("tinyint"), bool => Bit,
        double => Float, float => new("real"), decimal => new("decimal", 38, 10),
        System.DateTime => DateTime, System.Guid => Guid, TimeSpan => Time, byte[] => VarBinary,
        _ => NVarChar,
    };
}

/// <summary>Values as SQLite keeps them: integers and bit as long, decimal/money/float as double, dates as
/// "yyyy-MM-dd HH:mm:ss.fffffff" text (so that they compare and sort as text), uniqueidentifier as upper-case text.</summary>
static class Conv
{
    const string DateFmt = "yyyy-MM-dd HH:mm:ss.fffffff";
    static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    static SqlError Fail(object v, SqlType src, SqlType dst) =>
        new(245, $"Conversion failed when converting the {src?.Name ?? "nvarchar"} value '{v}' to data type {dst.Name}.");

    public static object To(object v, SqlType dst, SqlType src = null, int style = 0)
    {
        if (v == null || v is DBNull || dst == null) return v is DBNull ? null : v;
        src ??= SqlType.OfValue(v);
        // A string type without a length is never truncated here, while CAST and CONVERT in SQL
        // Server take a missing length as 30.
        if (dst.IsString) { var s = Text(v, src, style); return dst.Size > 0 && s.Length > dst.Size ? s[..dst.Size] : s; }
        if (dst.IsInt || dst.Name == "bit")
        {
            long r;
            switch (v)
            {
                case string s:
                    s = s.Trim();
                    if (dst.Name == "bit" && bool.TryParse(s, out var b)) r = b ? 1 : 0;
                    else if (s.Length == 0) r = 0;
                    else if (!long.TryParse(s, NumberStyles.Integer, Inv, out r))
                    {
                        if (src.IsString || !double.TryParse(s, NumberStyles.Float, Inv, out var d)) throw Fail(v, src, dst);
                        r = (long)d;
                    }
                    break;
                // Dates become days by truncation here; SQL Server rounds to the nearest day, so
                // noon or later counts as the next day.
                case System.DateTime dt: r = (long)(dt - new System.DateTime(1900, 1, 1)).TotalDays; break;
                default: r = System.Convert.ToInt64(v is double or float or decimal ? Math.Truncate(System.Convert.ToDecimal(v)) : v, Inv); break;
            }
            return dst.Name == "bit" ? (r != 0 ? 1L : 0L) : r;
        }
        if (dst.IsNumber)
        {
            double d;
            if (v is string s)
            {
                s = s.Trim().TrimStart('$');
                // Blank strings give 0 for every number type here; SQL Server gives 0 for float
                // but fails when converting them to decimal or numeric.
                if (s.Length == 0) d = 0;
                else if (!double.TryParse(s, NumberStyles.Float, Inv, out d)) throw Fail(v, src, dst);
            }
            else if (v is System.DateTime dt) d = (dt - new System.DateTime(1900, 1, 1)).TotalDays;
            else d = System.Convert.ToDouble(v, Inv);
            // No precision check is made, so too many integer digits pass here, where SQL Server
            // raises an arithmetic overflow error.
            if (dst.Name is "decimal" or "numeric") d = Math.Round(d, dst.Scale, MidpointRounding.AwayFromZero);
            else if (dst.Name is "money" or "smallmoney") d = Math.Round(d, 4, MidpointRounding.AwayFromZero);
            return d;
        }
        if (dst.IsDate || dst.Name == "time")
        {
            var dt = Date(v, src, dst);
            if (dst.Name == "time") return dt.ToString("HH:mm:ss.fffffff", Inv);
            if (dst.Name == "date") dt = dt.Date;
            else if (dst.Name == "datetime") dt = new System.DateTime(dt.Ticks - dt.Ticks % TimeSpan.TicksPerMillisecond);
            return dt.ToString(DateFmt, Inv);
        }
        if (dst.Name == "uniqueidentifier")
        {
            if (v is System.Guid g) return g.ToString("D").ToUpperInvariant();
            if (v is byte[] bs && bs.Length == 16) return new System.Guid(bs).ToString("D").ToUpperInvariant();
            if (System.Guid.TryParse(v.ToString(), out g)) return g.ToString("D").ToUpperInvariant();
            throw new SqlError(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
        }
        if (dst.IsBinary)
            return v switch { byte[] b => b, System.Guid g => g.ToByteArray(), string s => System.Text.Encoding.Unicode.GetBytes(s), long l => BitConverter.GetBytes(l).Reverse().ToArray(), _ => throw Fail(v, src, dst) };
        return v;
    }

    static System.DateTime Date(object v, SqlType src, SqlType dst)
    {
        switch (v)
        {
            case System.DateTime dt: return dt;
            case DateTimeOffset o: return o.DateTime;
            case TimeSpan ts: return new System.DateTime(1900, 1, 1) + ts;
            case long or double when !src.IsString: return new System.DateTime(1900, 1, 1).AddDays(System.Convert.ToDouble(v));
        }
        var s = v.ToString().Trim();
        if (s.Length == 8 && System.DateTime.TryParseExact(s, "yyyyMMdd", Inv, DateTimeStyles.None, out var r)) return r;
        if (System.DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out r)) return r;
        throw new SqlError(241, $"Conversion failed when converting date and/or time from character string.");
    }

    static readonly Dictionary<int, string> Styles = new()
    {
        [1] = "MM/dd/yy", [101] = "MM/dd/yyyy", [2] = "yy.MM.dd", [102] = "yyyy.MM.dd", [3] = "dd/MM/yy", [103] = "dd/MM/yyyy",
        [4] = "dd.MM.yy", [104] = "dd.MM.yyyy", [5] = "dd-MM-yy", [105] = "dd-MM-yyyy", [8] = "HH:mm:ss", [108] = "HH:mm:ss",
        [10] = "MM-dd-yy", [110] = "MM-dd-yyyy", [11] = "yy/MM/dd", [111] = "yyyy/MM/dd", [12] = "yyMMdd", [112] = "yyyyMMdd",
        [20] = "yyyy-MM-dd HH:mm:ss", [120] = "yyyy-MM-dd HH:mm:ss", [21] = "yyyy-MM-dd HH:mm:ss.fff", [121] = "yyyy-MM-dd HH:mm:ss.fff",
        [23] = "yyyy-MM-dd", [126] = "yyyy-MM-ddTHH:mm:ss.fff", [127] = "yyyy-MM-ddTHH:mm:ss.fff",
    };

    static string Text(object v, SqlType src, int style)
    {
        if (src.IsDate || src.Name == "time" || v is System.DateTime)
        {
            var dt = Date(v, src, src);
            if (Styles.TryGetValue(style, out var f)) return dt.ToString(f, Inv);
            return src.Name switch
            {
                "date" => dt.ToString("yyyy-MM-dd", Inv),
                "time" => dt.ToString("HH:mm:ss.fffffff", Inv),
                "datetime2" => dt.ToString(DateFmt, Inv),
                _ => dt.ToString("MMM ", Inv) + dt.Day.ToString(Inv).PadLeft(2) + dt.ToString(" yyyy ", Inv) + dt.ToString("h:mmtt", Inv).PadLeft(7),
            };
        }
        return v switch
        {
            string s => src.Name == "uniqueidentifier" ? s.ToUpperInvariant() : s,
            double d when src.Name is "decimal" or "numeric" => d.ToString("F" + src.Scale, Inv),
            double d when src.Name is "money" or "smallmoney" => d.ToString(style == 2 ? "F4" : "F2", Inv),
            double d => d.ToString("R", Inv),
            decimal m => m.ToString(Inv),
            bool b => b ? "1" : "0",
            System.Guid g => g.ToString("D").ToUpperInvariant(),
            byte[] b => System.Text.Encoding.Unicode.GetString(b),
            _ => System.Convert.ToString(v, Inv),
        };
    }

    /// <summary>A kept value as the .NET value that goes to the client for a column of type t.</summary>
    public static object Out(object v, SqlType t)
    {
        v = To(v, t);
        if (v == null) return null;
        switch (t.Name)
        {
            case "tinyint": return (byte)(long)v;
            case "smallint": return (short)(long)v;
            case "int": return checked((int)(long)v);
            case "bigint": return (long)v;
            case "bit": return (long)v != 0;
            case "float": return (double)v;
            case "real": return (float)(double)v;
            case "decimal": case "numeric": case "money": case "smallmoney":
                return Math.Round((decimal)(double)v, t.Name is "money" or "smallmoney" ? 4 : t.Scale, MidpointRounding.AwayFromZero);
            case "uniqueidentifier": return System.Guid.Parse((string)v);
            case "time": return TimeSpan.Parse((string)v, Inv);
        }
        if (t.IsDate) return System.DateTime.ParseExact((string)v, DateFmt, Inv);
        return v;
    }

    // SQLite functions that the translated SQL calls.
    static string DatePart(object p) => p?.ToString().ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
        "dy" or "y" or "dayofyear" => "dayofyear", "dd" or "d" or "day" => "day", "wk" or "ww" or "week" => "week",
        "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
        "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var x => throw new SqlError(155, $"'{x}' is not a recognized datepart option."),
    };
    static System.DateTime D(object v) => Date(v, SqlType.OfValue(v) ?? SqlType.DateTime, SqlType.DateTime);
    static string K(System.DateTime d) => d.ToString(DateFmt, Inv);

    public static void Register(SqliteConnection c)
    {
        c.CreateCollation("CI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        c.CreateFunction("tsql_conv", (object v, string dst, string src, long style) => To(v, SqlType.Parse(dst), SqlType.Parse(src), (int)style), true);
        c.CreateFunction<string>("getdate", () => K(System.DateTime.Now), false);
        c.CreateFunction<string>("newid", () => System.Guid.NewGuid().ToString("D").ToUpperInvariant(), false);
        c.CreateFunction("dateadd", (string p, long n, object d) =>
        {
            if (d == null) return null;
            var x = D(d); var k = DatePart(p);
            return K(k switch
            {
                "year" => x.AddYears((int)n), "quarter" => x.AddMonths(3 * (int)n), "month" => x.AddMonths((int)n),
                "week" => x.AddDays(7 * n), "hour" => x.AddHours(n), "minute" => x.AddMinutes(n), "second" => x.AddSeconds(n),
                "millisecond" => x.AddMilliseconds(n), _ => x.AddDays(n),
            });
        }, true);
    }
}
