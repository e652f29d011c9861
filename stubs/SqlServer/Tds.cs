// Stands in for SQL Server: the TDS 7.4 protocol as System.Data.SqlClient speaks it (PRELOGIN without
// encryption, LOGIN7, SQL batches, RPC, transaction manager requests, attention) and the tokens of its answers.
using System.Numerics;
using System.Text;

namespace SqlServer;

sealed class Tokens
{
    public const byte DONE = 0xFD, DONEPROC = 0xFE, DONEINPROC = 0xFF;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
    static readonly DateTime Y1900 = new(1900, 1, 1);
    readonly MemoryStream ms = new();
    readonly BinaryWriter w;
    public Tokens() { w = new BinaryWriter(ms); }
    public byte[] Take() { w.Flush(); var b = ms.ToArray(); ms.SetLength(0); return b; }

    void BVar(string s) { s ??= ""; if (s.Length > 255) s = s[..255]; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
    void Wrap(byte token, Action<Tokens> body) { var t = new Tokens(); body(t); var b = t.Take(); w.Write(token); w.Write((ushort)b.Length); w.Write(b); }

    public void Done(byte token, int status, int cmd, long count) { w.Write(token); w.Write((ushort)status); w.Write((ushort)cmd); w.Write(count); }
    public void Error(int number, int cls, string msg) => Msg(0xAA, number, cls, msg);
    void Msg(byte token, int number, int cls, string msg) => Wrap(token, t =>
    {
        t.w.Write(number); t.w.Write((byte)1); t.w.Write((byte)cls);
        msg ??= ""; t.w.Write((ushort)msg.Length); t.w.Write(Encoding.Unicode.GetBytes(msg));
        // The server name is always localhost, the procedure name empty and the line number 1,
        // whatever the batch.
        t.BVar("localhost"); t.BVar(""); t.w.Write(1);
    });
    public void EnvString(byte type, string nv, string ov) => Wrap(0xE3, t => { t.w.Write(type); t.BVar(nv); t.BVar(ov); });
    public void EnvCollation() => Wrap(0xE3, t => { t.w.Write((byte)7); t.w.Write((byte)5); t.w.Write(Collation); t.w.Write((byte)0); });
    public void EnvTran(byte type, long id) => Wrap(0xE3, t =>
    {
        t.w.Write(type);
        if (type == 8) { t.w.Write((byte)8); t.w.Write(id); t.w.Write((byte)0); }
        else { t.w.Write((byte)0); t.w.Write((byte)8); t.w.Write(id); }
    });
    public void LoginAck() => Wrap(0xAD, t =>
    {
        t.w.Write((byte)1); t.w.Write(new byte[] { 0x74, 0, 0, 4 });
        t.BVar("Microsoft SQL Server"); t.w.Write(new byte[] { 11, 0, 2100 >> 8, 2100 & 0xFF });
    });
    public void ReturnStatus(int v) { w.Write((byte)0x79); w.Write(v); }
    public void ReturnValue(int ordinal, string name, SqlType t, object v)
    {
        w.Write((byte)0xAC); w.Write((ushort)ordinal); BVar(name); w.Write((byte)1); w.Write(0); w.Write((ushort)1);
        TypeInfo(t); Value(t, v);
    }

    public void Result(List<Col> cols, List<object[]> rows)
    {
        var vals = rows.Select(r => r.Select((v, i) => Conv.Out(v, cols[i].Type)).ToArray()).ToList();
        w.Write((byte)0x81); w.Write((ushort)cols.Count);
        // Every column is flagged nullable, where SQL Server sets the flag from the column's
        // definition.
        foreach (var c in cols) { w.Write(0); w.Write((ushort)1); TypeInfo(c.Type); BVar(c.Name); }
        foreach (var r in vals)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < r.Length; i++) Value(cols[i].Type, r[i]);
        }
    }

    static bool Max(SqlType t) => t.Size <= 0 || t.Size > (t.IsBinary ? 8000 : 4000);
    void T(int type, int len) { w.Write((byte)type); w.Write((byte)len); }

    void TypeInfo(SqlType t)
    {
        switch (t.Name)
        {
            case "tinyint": T(0x26, 1); break;
            case "smallint": T(0x26, 2); break;
            case "int": T(0x26, 4); break;
            case "bigint": T(0x26, 8); break;
            case "bit": T(0x68, 1); break;
            // Decimal and numeric always go out with the 17-byte length, while SQL Server chooses
            // 5, 9, 13 or 17 bytes by precision.
            case "decimal" or "numeric": T(0x6A, 17); w.Write((byte)Math.Clamp(t.Size, 1, 38)); w.Write((byte)t.Scale); break;
            // smallmoney is sent as 8-byte money, where SQL Server sends its 4-byte form.
            case "money" or "smallmoney": T(0x6E, 8); break;
            case "float": T(0x6D, 8); break;
            case "real": T(0x6D, 4); break;
            // smalldatetime is sent as an 8-byte datetime, where SQL Server sends its 4-byte form.
            case "datetime" or "smalldatetime": T(0x6F, 8); break;
            case "date": w.Write((byte)0x28); break;
            case "time": T(0x29, 7); break;
            // datetimeoffset is sent as datetime2 without its offset, and the scale is always 7,
            // whereas SQL Server sends datetimeoffset with its offset and the column's own scale.
            case "datetime2" or "datetimeoffset": T(0x2A, 7); break;
            case "uniqueidentifier": T(0x24, 16); break;
            default:
                // Every other type, including char, varchar, text and xml, goes out as nvarchar,
                // and image and timestamp as varbinary, where SQL Server keeps their own TDS
                // types.
                w.Write((byte)(t.IsBinary ? 0xA5 : 0xE7));
                w.Write((ushort)(Max(t) ? 0xFFFF : t.IsBinary ? t.Size : t.Size * 2));
                if (!t.IsBinary) w.Write(Collation);
                break;
        }
    }

    void Value(SqlType t, object v)
    {
        if (v == null && t.Name is not ("date" or "time" or "datetime2" or "datetimeoffset") && (t.IsNumber || t.IsDate || t.Name == "uniqueidentifier"))
        { w.Write((byte)0); return; }
        switch (t.Name)
        {
            case "tinyint": w.Write((byte)1); w.Write((byte)v); return;
            case "smallint": w.Write((byte)2); w.Write((short)v); return;
            case "int": w.Write((byte)4); w.Write((int)v); return;
            case "bigint": w.Write((byte)8); w.Write((long)v); return;
            case "bit": w.Write((byte)1); w.Write((bool)v ? (byte)1 : (byte)0); return;
            case "float": w.Write((byte)8); w.Write((double)v); return;
            case "real": w.Write((byte)4); w.Write((float)v); return;
            case "money" or "smallmoney":
                var m = (long)decimal.Round((decimal)v * 10000m);
                w.Write((byte)8); w.Write((int)(m >> 32)); w.Write((int)m);
                return;
            case "decimal" or "numeric":
            {
                var d = (decimal)v;
                var bits = decimal.GetBits(d);
                var mag = new BigInteger((uint)bits[0]) | new BigInteger((uint)bits[1]) << 32 | new BigInteger((uint)bits[2]) << 64;
                int exp = (bits[3] >> 16) & 0xFF;
                mag = exp <= t.Scale ? mag * BigInteger.Pow(10, t.Scale - exp) : mag / BigInteger.Pow(10, exp - t.Scale);
                var b = mag.ToByteArray(true, false);
                w.Write((byte)17); w.Write(d < 0 ? (byte)0 : (byte)1); w.Write(b.Concat(new byte[16]).Take(16).ToArray());
                return;
            }
            case "datetime" or "smalldatetime":
            {
                var dt = (DateTime)v;
                var ticks = (uint)Math.Round(dt.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0));
                var days = (dt.Date - Y1900).Days;
                if (ticks >= 300u * 86400) { ticks = 0; days++; }
                w.Write((byte)8); w.Write(days); w.Write(ticks);
                return;
            }
            case "date":
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)3); Write3(((DateTime)v - DateTime.MinValue).Days);
                return;
            case "time":
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)5); w.Write(BitConverter.GetBytes(((TimeSpan)v).Ticks), 0, 5);
                return;
            case "datetime2" or "datetimeoffset":
                if (v == null) { w.Write((byte)0); return; }
                w.Write((byte)8); w.Write(BitConverter.GetBytes(((DateTime)v).TimeOfDay.Ticks), 0, 5); Write3(((DateTime)v).Date.Subtract(DateTime.MinValue).Days);
                return;
            case "uniqueidentifier": w.Write((byte)16); w.Write(((Guid)v).ToByteArray()); return;
        }
        var bytes = v == null ? null : v as byte[] ?? Encoding.Unicode.GetBytes(v.ToString());
        if (!Max(t)) { w.Write(bytes == null ? (ushort)0xFFFF : (ushort)bytes.Length); if (bytes != null) w.Write(bytes); return; }
        if (bytes == null) { w.Write(ulong.MaxValue); return; }
        w.Write((ulong)bytes.Length);
        if (bytes.Length > 0) { w.Write(bytes.Length); w.Write(bytes); }
        w.Write(0);
    }

    void Write3(int n) { w.Write((byte)n); w.Write((byte)(n >> 8)); w.Write((byte)(n >> 16)); }
}

/// <summary>One client connection: reads TDS messages and answers them through a Session.</summary>
sealed class Connection
{
    readonly Stream s;
    readonly string dataDir;
    int packetSize = 4096;
    byte packetId;
    Session ses;

    public Connection(Stream stream, string dataDir) { s = stream; this.dataDir = dataDir; }

    public void Serve()
    {
        try
        {
            while (Read(out var type, out var status) is { } m)
            {
                if (ses != null && (status & 0x18) != 0) ses.Reset((status & 0x10) != 0);
                switch (type)
                {
                    case 0x12: Send(Prelogin()); break;
                    case 0x10: Login(m); break;
                    case 0x01: ses.Batch(Encoding.Unicode.GetString(m, BitConverter.ToInt32(m, 0), m.Length - BitConverter.ToInt32(m, 0))); Send(ses.Out.Take()); break;
                    case 0x03: Rpc(m); break;
                    case 0x0E: Tm(m); break;
                    // Messages are handled one after another, so an attention is answered only
                    // once the request before it has been fully answered, rather than interrupting
                    // it as in SQL Server.
                    case 0x06: var t = new Tokens(); t.Done(Tokens.DONE, 0x20, 0, 0); Send(t.Take()); break;
                    default: Console.Error.WriteLine($"TDS message type {type} is not supported."); return;
                }
            }
        }
        catch (Exception ex) when (ex is IOException or ObjectDisposedException) { }
        catch (Exception ex) { Console.Error.WriteLine(ex); }
        finally { ses?.Dispose(); s.Dispose(); }
    }

    byte[] Read(out byte type, out byte status)
    {
        type = status = 0;
        var body = new MemoryStream();
        var h = new byte[8];
        for (bool first = true; ; first = false)
        {
            if (!Fill(h)) return null;
            if (first) { type = h[0]; status = h[1]; }
            var data = new byte[(h[2] << 8 | h[3]) - 8];
            if (!Fill(data)) return null;
            body.Write(data);
            if ((h[1] & 1) != 0) return body.ToArray();
        }
    }

    bool Fill(byte[] b)
    {
        for (int n = 0, r; n < b.Length; n += r)
            if ((r = s.Read(b, n, b.Length - n)) == 0) return false;
        return true;
    }

    void Send(byte[] data)
    {
        int off = 0;
        do
        {
            int n = Math.Min(packetSize - 8, data.Length - off);
            bool last = off + n >= data.Length;
            // The SPID bytes are always zero, where SQL Server sends the session's id.
            s.Write(new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, packetId++, 0 });
            s.Write(data, off, n);
            off += n;
        } while (off < data.Length);
        s.Flush();
    }

    static byte[] Prelogin()
    {
        var opts = new (byte, byte[])[] { (0, new byte[] { 11, 0, 0x08, 0x34, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (4, new byte[] { 0 }) };
        var head = new List<byte>(); var data = new List<byte>();
        int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts)
        {
            head.AddRange(new[] { tok, (byte)((off + data.Count) >> 8), (byte)(off + data.Count), (byte)0, (byte)val.Length });
            data.AddRange(val);
        }
        head.Add(0xFF);
        return head.Concat(data).ToArray();
    }

    void Login(byte[] m)
    {
        string Str(int at) => Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, at), BitConverter.ToUInt16(m, at + 2) * 2);
        var size = BitConverter.ToInt32(m, 8);
        var db = Str(68);
        var t = new Tokens();
        try { ses = new Session(dataDir, db); }
        catch (Exception ex)
        {
            Console.Error.WriteLine($"login to '{db}' failed: {ex.Message}");
            t.Error(4060, 11, $"Cannot open database \"{db}\" requested by the login. The login failed.");
            t.Done(Tokens.DONE, 2, 0, 0);
            Send(t.Take());
            return;
        }
        t.EnvString(1, ses.Db, "master");
        t.EnvCollation();
        t.LoginAck();
        if (size >= 512 && size <= 32767) packetSize = size;
        t.EnvString(4, packetSize.ToString(), packetSize.ToString());
        t.Done(Tokens.DONE, 0, 0, 0);
        Send(t.Take());
    }

    void Rpc(byte[] m)
    {
        int p = BitConverter.ToInt32(m, 0);
        while (p < m.Length)
        {
            string name;
            int nl = BitConverter.ToUInt16(m, p); p += 2;
            if (nl == 0xFFFF) { int id = BitConverter.ToUInt16(m, p); p += 2; name = id == 10 ? "sp_executesql" : "sp_procid" + id; }
            else { name = Encoding.Unicode.GetString(m, p, nl * 2); p += nl * 2; }
            p += 2;
            var args = new List<Arg>();
            while (p < m.Length && m[p] < 0xFE)
            {
                int n = m[p++];
                var pn = n == 0 ? null : Encoding.Unicode.GetString(m, p, n * 2);
                p += n * 2;
                var st = m[p++];
                var (t, v) = Param(m, ref p);
                args.Add(new Arg(pn, v, t, (st & 1) != 0, (st & 2) != 0));
            }
            if (p < m.Length) p++;
            ses.Rpc(name, args, p < m.Length);
        }
        Send(ses.Out.Take());
    }

    static (SqlType, object) Param(byte[] m, ref int p)
    {
        int U16(ref int q) { q += 2; return BitConverter.ToUInt16(m, q - 2); }
        var type = m[p++];
        int ml, n, scale;
        switch (type)
        {
            case 0x26 or 0x68 or 0x6D or 0x6E or 0x6F or 0x24:
            {
                ml = m[p++]; n = m[p++];
                var at = p; p += n;
                SqlType t = type switch
                {
                    0x26 => new(ml switch { 1 => "tinyint", 2 => "smallint", 4 => "int", _ => "bigint" }),
                    0x68 => SqlType.Bit, 0x6D => SqlType.Float, 0x6E => SqlType.Money, 0x6F => SqlType.DateTime, _ => SqlType.Guid,
                };
                if (n == 0) return (t, null);
                object v = (type, n) switch
                {
                    (0x26, 1) => (long)m[at], (0x26, 2) => (long)BitConverter.ToInt16(m, at), (0x26, 4) => (long)BitConverter.ToInt32(m, at),
                    (0x26, _) => BitConverter.ToInt64(m, at), (0x68, _) => m[at] != 0,
                    (0x6D, 4) => (double)BitConverter.ToSingle(m, at), (0x6D, _) => BitConverter.ToDouble(m, at),
                    (0x6E, 4) => BitConverter.ToInt32(m, at) / 10000m,
                    (0x6E, _) => ((long)BitConverter.ToInt32(m, at) << 32 | BitConverter.ToUInt32(m, at + 4)) / 10000m,
                    (0x6F, 4) => new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(m, at)).AddMinutes(BitConverter.ToUInt16(m, at + 2)),
                    (0x6F, _) => new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(m, at)).AddTicks((long)Math.Round(BitConverter.ToUInt32(m, at + 4) * (TimeSpan.TicksPerSecond / 300.0))),
                    _ => new Guid(m.AsSpan(at, 16)),
                };
                return (t, v);
            }
            case 0x6A or 0x6C:
            {
                ml = m[p++]; int prec = m[p++]; scale = m[p++]; n = m[p++];
                var t = new SqlType("decimal", prec, scale);
                if (n == 0) return (t, null);
                var mag = new BigInteger(m.AsSpan(p + 1, n - 1), true, false);
                var d = (decimal)mag / (decimal)BigInteger.Pow(10, scale);
                var neg = m[p] == 0; p += n;
                return (t, neg ? -d : d);
            }
            case 0x28 or 0x29 or 0x2A or 0x2B:
            {
                scale = type == 0x28 ? 0 : m[p++];
                n = m[p++];
                var at = p; p += n;
                var t = new SqlType(type switch { 0x28 => "date", 0x29 => "time", 0x2A => "datetime2", _ => "datetimeoffset" });
                if (n == 0) return (t, null);
                long Int(int from, int len) { long r = 0; for (int i = len - 1; i >= 0; i--) r = r << 8 | m[from + i]; return r; }
                int tl = type == 0x28 ? 0 : type == 0x2B ? n - 5 : type == 0x29 ? n : n - 3;
                var time = tl == 0 ? 0 : Int(at, tl) * (long)Math.Pow(10, 7 - scale);
                if (type == 0x29) return (t, new TimeSpan(time));
                var dt = DateTime.MinValue.AddDays(Int(at + tl, 3)).AddTicks(time);
                if (type == 0x2B) dt = dt.AddMinutes(BitConverter.ToInt16(m, at + tl + 3));
                return (t, dt);
            }
            case 0xE7 or 0xEF or 0xA7 or 0xAF or 0xA5 or 0xAD:
            {
                ml = U16(ref p);
                bool bin = type is 0xA5 or 0xAD, uni = type is 0xE7 or 0xEF;
                // The collation bytes are skipped and varchar values are always read as Latin-1,
                // while SQL Server decodes them with the code page of the sent collation.
                if (!bin) p += 5;
                var t = new SqlType(bin ? "varbinary" : uni ? "nvarchar" : "varchar", ml == 0xFFFF ? -1 : uni ? ml / 2 : ml);
                byte[] b;
                if (ml == 0xFFFF) b = Plp(m, ref p);
                else { n = U16(ref p); b = n == 0xFFFF ? null : m[p..(p + n)]; if (b != null) p += n; }
                return (t, b == null ? null : bin ? b : uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b));
            }
            case 0x63 or 0x23 or 0x22:
            {
                p += 4;
                if (type != 0x22) p += 5;
                var len = BitConverter.ToUInt32(m, p); p += 4;
                var t = new SqlType(type == 0x22 ? "varbinary" : "nvarchar", -1);
                if (len == uint.MaxValue) return (t, null);
                var b = m[p..(p + (int)len)]; p += (int)len;
                return (t, type == 0x22 ? b : type == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b));
            }
            case 0xF1:
            {
                if (m[p++] != 0) throw new SqlError(50000, "XML parameters with a schema are not supported.");
                var b = Plp(m, ref p);
                return (new SqlType("nvarchar", -1), b == null ? null : Encoding.Unicode.GetString(b));
            }
        }
        throw new SqlError(50000, $"The SQL Server stand-in does not support parameters of TDS type 0x{type:X2}.");
    }

    static byte[] Plp(byte[] m, ref int p)
    {
        var total = BitConverter.ToUInt64(m, p); p += 8;
        if (total == ulong.MaxValue) return null;
        var b = new MemoryStream();
        for (int n; (n = BitConverter.ToInt32(m, p)) != 0; p += n) { p += 4; b.Write(m, p, n); }
        p += 4;
        return b.ToArray();
    }

    void Tm(byte[] m)
    {
        int p = BitConverter.ToInt32(m, 0);
        int req = BitConverter.ToUInt16(m, p); p += 2;
        try
        {
            switch (req)
            {
                // The isolation level and name carried by a begin request are not read here.
                case 5: ses.Begin(); break;
                case 7 or 8:
                    // The transaction name is skipped, so a rollback naming a savepoint rolls back
                    // the whole transaction here, where SQL Server rolls back only to that
                    // savepoint.
                    p += 1 + m[p] * 2;
                    var begin = p < m.Length && (m[p] & 1) != 0;
                    if (req == 7) ses.Commit(); else ses.Rollback();
                    if (begin) ses.Begin();
                    break;
                default: throw new SqlError(50000, $"The SQL Server stand-in does not support transaction manager request {req}.");
            }
        }
        catch (Exception ex) { ses.Fail(ex, $"transaction manager request {req}"); }
        ses.Out.Done(Tokens.DONE, 0, 0, 0);
        Send(ses.Out.Take());
    }
}
