// Stands in for SQL Server: one client session that runs T-SQL batches, stored procedures and transactions
// on the SQLite file of its database, and writes the answers as TDS tokens.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed class Frame
{
    public readonly Dictionary<string, (SqlType T, object V)> Vars = new(StringComparer.OrdinalIgnoreCase);
    public readonly Dictionary<string, string> Tables = new(StringComparer.OrdinalIgnoreCase);
    public long? Return; public bool Returned;
}

sealed record Arg(string Name, object Value, SqlType Type, bool Output, bool Default = false);

sealed class Session : IDisposable
{
    static long trans;
    static readonly object createLock = new();
    public readonly string Db;
    public readonly Tokens Out = new();
    public long RowCount, TranId; public int TranCount; public bool NoCount;
    SqliteConnection conn;
    Frame F = new();
    int depth, tempN;
    readonly Dictionary<string, List<Col>> colCache = new(StringComparer.OrdinalIgnoreCase);

    public Session(string dataDir, string db)
    {
        db = string.IsNullOrEmpty(db) ? "master" : db;
        lock (createLock)
        {
            // A name with no file gets a new empty database file here, whereas SQL Server refuses
            // to open a database that does not exist.
            var path = Directory.GetFiles(dataDir, "*.db").FirstOrDefault(f => Path.GetFileNameWithoutExtension(f).Equals(db, StringComparison.OrdinalIgnoreCase))
                       ?? Path.Combine(dataDir, db + ".db");
            Db = Path.GetFileNameWithoutExtension(path);
            conn = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = path, Pooling = false }.ToString());
            conn.Open();
            Conv.Register(conn);
            Exec("PRAGMA journal_mode=WAL");
            Exec("CREATE TABLE IF NOT EXISTS __procs (name TEXT PRIMARY KEY COLLATE NOCASE, def TEXT)");
        }
    }

    public void Dispose() => conn.Dispose();

    public static bool Exists(string dataDir, string db) =>
        Directory.GetFiles(dataDir, "*.db").Any(f => Path.GetFileNameWithoutExtension(f).Equals(db, StringComparison.OrdinalIgnoreCase));

    // ---- entry points ----
    public void Batch(string text)
    {
        try
        {
            // Any error ends the whole batch here, while SQL Server goes on with the next
            // statement after statement-level errors such as a duplicate key.
            foreach (var b in Parse(text).Batches) RunList(b.Statements);
        }
        catch (Exception ex) { Fail(ex, text); }
        finally { EndFrame(F); F = new Frame(); }
        Out.Done(Tokens.DONE, 0, 0, 0);
    }

    public void Rpc(string name, List<Arg> args, bool more)
    {
        depth = 1;
        try
        {
            var status = Call(name, args, out var outs);
            Out.ReturnStatus((int)status);
            int ord = 0;
            foreach (var a in args)
            {
                if (a.Output && outs.TryGetValue(a.Name ?? "", out var o)) Out.ReturnValue(ord, a.Name, o.T, Conv.Out(o.V, o.T));
                ord++;
            }
            Out.Done(Tokens.DONEPROC, more ? 1 : 0, 0xE0, 0);
        }
        catch (Exception ex)
        {
            Fail(ex, args.Count > 0 && name == "sp_executesql" ? args[0].Value as string : name);
            Out.Done(Tokens.DONEPROC, more ? 3 : 2, 0xE0, 0);
        }
        finally { depth = 0; }
    }

    public void Fail(Exception ex, string text)
    {
        var e = ToSqlError(ex);
        Console.Error.WriteLine($"error {e.Number}: {e.Message}\n  in: {text.Trim()}" + (e == ex || ex is SqliteException ? "" : "\n" + ex));
        Out.Error(e.Number, e.Class, e.Message);
        Out.Done(depth == 0 ? Tokens.DONE : Tokens.DONEINPROC, 3, 0, 0);
    }

    static SqlError ToSqlError(Exception ex)
    {
        if (ex is SqlError s) return s;
        var m = ex.Message;
        if (ex is SqliteException se)
        {
            m = System.Text.RegularExpressions.Regex.Replace(m, @"^SQLite Error \d+: '(.*)'\.?$", "$1", System.Text.RegularExpressions.RegexOptions.Singleline);
            var r = System.Text.RegularExpressions.Regex.Match(m, @"^(no such table|no such column|UNIQUE constraint failed|NOT NULL constraint failed): (\S+)");
            if (r.Success)
            {
                var what = r.Groups[2].Value; var tbl = what.Split('.')[0]; var col = what.Split('.')[^1];
                // A UNIQUE failure on any index is reported as error 2627 on PK_<table>, while SQL
                // Server names the real constraint and uses 2601 for a unique index.
                return r.Groups[1].Value switch
                {
                    "no such table" => new SqlError(208, $"Invalid object name '{what}'."),
                    "no such column" => new SqlError(207, $"Invalid column name '{col}'."),
                    "UNIQUE constraint failed" => new SqlError(2627, $"Violation of PRIMARY KEY constraint 'PK_{tbl}'. Cannot insert duplicate key in object 'dbo.{tbl}'.", 14),
                    _ => new SqlError(515, $"Cannot insert the value NULL into column '{col}', table 'dbo.{tbl}'; column does not allow nulls. INSERT fails."),
                };
            }
        }
        return new SqlError(m.StartsWith("Conversion failed") ? 245 : 50000, m);
    }

    // ---- statements ----
    static TSqlScript Parse(string sql)
    {
        var f = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out var errs);
        if (errs.Count > 0) throw new SqlError(102, $"Incorrect syntax (line {errs[0].Line}): {errs[0].Message}", 15);
        return f;
    }

    void RunList(IList<TSqlStatement> list)
    {
        foreach (var s in list)
        {
            if (F.Returned) return;
            Run(s);
        }
    }

    void Run(TSqlStatement st)
    {
        var tr = new Translator(this);
        switch (st)
        {
            case BeginEndBlockStatement b: RunList(b.StatementList.Statements); return;
            case IfStatement i:
                if (Test(i.Predicate)) Run(i.ThenStatement); else if (i.ElseStatement != null) Run(i.ElseStatement);
                return;
            case ReturnStatement r:
                F.Return = r.Expression == null ? 0 : (long?)Conv.To(Scalar(r.Expression, out var rt), SqlType.Int, rt) ?? 0;
                F.Returned = true;
                return;
            case DeclareVariableStatement d:
                foreach (var x in d.Declarations)
                {
                    var t = Translator.TypeOf(x.DataType);
                    F.Vars[x.VariableName.Value] = (t, x.Value == null ? null : Conv.To(Scalar(x.Value, out var xt), t, xt));
                }
                return;
            case DeclareTableVariableStatement d:
            {
                var name = $"tv{++tempN}_{d.Body.VariableName.Value.TrimStart('@')}";
                Exec(tr.CreateTable(name, d.Body.Definition, true));
                F.Tables[d.Body.VariableName.Value] = name;
                return;
            }
            case SetVariableStatement s when s.Variable != null:
            {
                var (t, _) = Var(s.Variable.Name);
                ScalarExpression e = s.AssignmentKind == AssignmentKind.Equals ? s.Expression : new BinaryExpression
                {
                    FirstExpression = s.Variable, SecondExpression = s.Expression,
                    BinaryExpressionType = s.AssignmentKind switch
                    {
                        AssignmentKind.AddEquals => BinaryExpressionType.Add, AssignmentKind.SubtractEquals => BinaryExpressionType.Subtract,
                        AssignmentKind.MultiplyEquals => BinaryExpressionType.Multiply, AssignmentKind.DivideEquals => BinaryExpressionType.Divide,
                        _ => throw Translator.Unsupported(s),
                    },
                };
                F.Vars[s.Variable.Name] = (t, Conv.To(Scalar(e, out var vt), t, vt));
                return;
            }
            case SelectStatement s: Select(s, tr); return;
            case InsertStatement i: RowCount = Exec(tr.Insert(i.InsertSpecification, out _), tr.Args); Done(0xC3, RowCount); return;
            case UpdateStatement u: RowCount = Exec(tr.Update(u.UpdateSpecification, out _), tr.Args); Done(0xC5, RowCount); return;
            case DeleteStatement d: RowCount = Exec(tr.Delete(d.DeleteSpecification, out _), tr.Args); Done(0xC4, RowCount); return;
            // #tables are not recorded in the frame, so one made in a procedure outlives it until
            // Reset, unlike SQL Server, which drops it when the procedure ends.
            case CreateTableStatement c:
            {
                var name = c.SchemaObjectName.BaseIdentifier.Value;
                Exec(tr.CreateTable(name, c.Definition, name.StartsWith('#')));
                return;
            }
            // These are accepted and ignored: USE does not change database and SET ROWCOUNT does
            // not limit rows, unlike SQL Server.
            case AlterTableConstraintModificationStatement or DropIndexStatement or UseStatement
                or SetTransactionIsolationLevelStatement or SetCommandStatement or SetRowCountStatement: return;
            // CREATE PROCEDURE replaces an existing procedure of that name, where SQL Server fails
            // because the object already exists; the schema part of the name is dropped.
            case ProcedureStatementBody p:
                tr.Bind(p.ProcedureReference.Name.BaseIdentifier.Value);
                tr.Bind(Translator.Text(p));
                Exec("INSERT OR REPLACE INTO __procs (name, def) VALUES (@a0, @a1)", tr.Args);
                return;
            case ExecuteStatement e: Execute(e.ExecuteSpecification); return;
            case BeginTransactionStatement: Begin(); return;
            case CommitTransactionStatement: Commit(); return;
            case RollbackTransactionStatement: Rollback(); return;
            case PredicateSetStatement p:
                if (p.Options.HasFlag(SetOptions.NoCount)) NoCount = p.IsOn;
                return;
        }
        // Statements not handled above, such as WHILE or TRY...CATCH, are rejected, though SQL
        // Server runs them.
        throw Translator.Unsupported(st);
    }

    void Select(SelectStatement s, Translator tr)
    {
        var assigns = new List<(string, AssignmentKind)>();
        var sql = tr.Select(s, out var cols, assigns);
        var rows = Query(sql, tr.Args);
        RowCount = rows.Count;
        if (assigns.Count > 0)
        {
            if (rows.Count > 0)
                for (int i = 0; i < assigns.Count; i++)
                {
                    var (name, kind) = assigns[i];
                    if (kind != AssignmentKind.Equals) throw Translator.Unsupported(s);
                    var (t, _) = Var(name);
                    F.Vars[name] = (t, Conv.To(rows[^1][i], t, cols[i].Type));
                }
            return;
        }
        Result(cols, rows);
        Done(0xC1, rows.Count);
    }

    void Result(List<Col> cols, List<object[]> rows)
    {
        for (int i = 0; i < cols.Count; i++)
            if (cols[i].Type == null)
            {
                var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
                // Columns without a declared type take one from their values: no values give int,
                // all integers give int or bigint by range, numbers give float, and anything else
                // gives nvarchar(max). SQL Server instead reports the expression's own type.
                cols[i] = new Col(cols[i].Name, vals.Count == 0 ? SqlType.Int
                    : vals.All(v => v is long) ? (vals.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? SqlType.Int : SqlType.BigInt)
                    : vals.All(v => v is long or double) ? SqlType.Float : vals.All(v => v is byte[]) ? SqlType.VarBinary : new SqlType("nvarchar", -1));
            }
        Out.Result(cols, rows);
    }

    void Done(byte cmd, long count) => Out.Done(depth == 0 ? Tokens.DONE : Tokens.DONEINPROC, NoCount ? 1 : 0x11, cmd, count);

    object Scalar(ScalarExpression e, out SqlType t)
    {
        var tr = new Translator(this);
        var sql = "SELECT " + tr.Expr(e, null, out t);
        return Query(sql, tr.Args)[0][0];
    }

    bool Test(BooleanExpression b)
    {
        var tr = new Translator(this);
        var sql = $"SELECT CASE WHEN {tr.Bool(b, null)} THEN 1 ELSE 0 END";
        return (long)Query(sql, tr.Args)[0][0] == 1;
    }

    // ---- procedures ----
    void Execute(ExecuteSpecification spec)
    {
        var p = spec.ExecutableEntity as ExecutableProcedureReference ?? throw Translator.Unsupported(spec);
        var name = p.ProcedureReference.ProcedureReference.Name.BaseIdentifier.Value;
        var args = p.Parameters.Select(x =>
        {
            if (x.ParameterValue is DefaultLiteral) return new Arg(x.Variable?.Name, null, null, false, true);
            var v = Scalar(x.ParameterValue, out var t);
            return new Arg(x.Variable?.Name, v, t, x.IsOutput);
        }).ToList();
        var status = Call(name, args, out var outs);
        for (int i = 0; i < args.Count; i++)
            if (args[i].Output && p.Parameters[i].ParameterValue is VariableReference vr && outs.TryGetValue(args[i].Name ?? "", out var o))
                F.Vars[vr.Name] = (Var(vr.Name).T, Conv.To(o.V, Var(vr.Name).T, o.T));
        if (spec.Variable != null) F.Vars[spec.Variable.Name] = (SqlType.Int, status);
    }

    static ProcedureStatementBody ParseProc(string def) =>
        Parse(def).Batches.SelectMany(b => b.Statements).OfType<ProcedureStatementBody>().FirstOrDefault() ?? throw new SqlError(2812, "Could not find stored procedure.");

    long Call(string name, List<Arg> args, out Dictionary<string, (SqlType T, object V)> outs)
    {
        IList<ProcedureParameter> ps; IList<TSqlStatement> body;
        if (name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
        {
            var text = (string)Conv.To(args[0].Value, SqlType.NVarChar);
            var decl = args.Count > 1 ? (string)Conv.To(args[1].Value, SqlType.NVarChar) : null;
            ps = string.IsNullOrWhiteSpace(decl) ? new List<ProcedureParameter>() : ParseProc($"CREATE PROCEDURE p {decl} AS RETURN").Parameters;
            body = Parse(text).Batches.SelectMany(b => b.Statements).ToList();
            args = args.Skip(2).ToList();
        }
        else
        {
            var def = Query("SELECT def FROM __procs WHERE name = @a0", new() { ["@a0"] = name.Split('.')[^1].Trim('[', ']', '"') }).FirstOrDefault()?[0] as string
                      ?? throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
            var proc = ParseProc(def);
            ps = proc.Parameters; body = proc.StatementList?.Statements ?? new List<TSqlStatement>();
        }
        var frame = new Frame();
        for (int i = 0; i < ps.Count; i++)
        {
            var pn = ps[i].VariableName.Value;
            var t = Translator.TypeOf(ps[i].DataType);
            var a = args.FirstOrDefault(x => pn.Equals(x.Name, StringComparison.OrdinalIgnoreCase)) ?? (i < args.Count && args[i].Name == null ? args[i] : null);
            object v;
            // An OUTPUT parameter with no default may be left out and starts as null, whereas SQL
            // Server raises error 201 for it as for any other parameter.
            if (a != null && !a.Default) v = Conv.To(a.Value, t, a.Type);
            else if (ps[i].Value != null) v = Conv.To(Scalar(ps[i].Value, out var dt), t, dt);
            else if (ps[i].Modifier == ParameterModifier.Output) v = null;
            else throw new SqlError(201, $"Procedure or function '{name}' expects parameter '{pn}', which was not supplied.");
            frame.Vars[pn] = (t, v);
        }
        var (saved, noCount) = (F, NoCount); F = frame; depth++;
        try { RunList(body); }
        finally { EndFrame(frame); F = saved; NoCount = noCount; depth--; }
        outs = frame.Vars.ToDictionary(kv => kv.Key, kv => kv.Value, StringComparer.OrdinalIgnoreCase);
        return frame.Return ?? 0;
    }

    void EndFrame(Frame f)
    {
        foreach (var t in f.Tables.Values) { Exec($"DROP TABLE IF EXISTS temp.{Translator.Q(t)}"); colCache.Remove(t); }
    }

    // ---- transactions ----
    public void Begin()
    {
        if (TranCount++ > 0) return;
        // BEGIN IMMEDIATE takes SQLite's write lock on the whole file, so a second session's
        // transaction waits or fails at its begin, unlike SQL Server's row and page locks.
        Exec("BEGIN IMMEDIATE");
        TranId = Interlocked.Increment(ref trans);
        Out.EnvTran(8, TranId);
    }

    public void Commit()
    {
        if (TranCount == 0) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        if (--TranCount > 0) return;
        Exec("COMMIT");
        Out.EnvTran(9, TranId);
    }

    public void Rollback()
    {
        if (TranCount == 0) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        TranCount = 0;
        Exec("ROLLBACK");
        Out.EnvTran(10, TranId);
    }

    /// <summary>What sp_reset_connection does for a pooled connection.</summary>
    public void Reset(bool keepTransaction)
    {
        if (!keepTransaction && TranCount > 0) { TranCount = 0; Exec("ROLLBACK"); }
        foreach (var r in Query("SELECT name FROM sqlite_temp_master WHERE type = 'table'", null)) Exec($"DROP TABLE temp.{Translator.Q((string)r[0])}");
        colCache.Clear();
        NoCount = false; F = new Frame();
    }

    // ---- catalog and SQLite ----
    public (SqlType T, object V) Var(string name) =>
        F.Vars.TryGetValue(name, out var v) ? v : throw new SqlError(137, $"Must declare the scalar variable \"{name}\".");

    public string TableVar(string name) =>
        F.Tables.TryGetValue(name, out var v) ? v : throw new SqlError(1087, $"Must declare the table variable \"{name}\".");

    public List<Col> Columns(string name)
    {
        if (colCache.TryGetValue(name, out var c)) return c;
        var rows = Query("SELECT name, type FROM pragma_table_info(@a0)", new() { ["@a0"] = name });
        if (rows.Count == 0) return null;
        return colCache[name] = rows.Select(r => new Col((string)r[0], SqlType.Parse((string)r[1]))).ToList();
    }

    SqliteCommand Cmd(string sql, Dictionary<string, object> args)
    {
        var c = conn.CreateCommand();
        c.CommandText = sql;
        if (args != null) foreach (var (k, v) in args) c.Parameters.AddWithValue(k, v ?? DBNull.Value);
        return c;
    }

    int Exec(string sql, Dictionary<string, object> args = null)
    {
        if (sql.StartsWith("CREATE") || sql.StartsWith("DROP") || sql.StartsWith("ALTER")) colCache.Clear();
        using var c = Cmd(sql, args);
        return c.ExecuteNonQuery();
    }

    List<object[]> Query(string sql, Dictionary<string, object> args)
    {
        using var c = Cmd(sql, args);
        using var r = c.ExecuteReader();
        var rows = new List<object[]>();
        while (r.Read())
        {
            var row = new object[r.FieldCount];
            for (int i = 0; i < row.Length; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
            rows.Add(row);
        }
        return rows;
    }
}
