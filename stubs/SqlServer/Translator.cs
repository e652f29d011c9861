// Stands in for SQL Server: turns T-SQL statements (parsed with ScriptDom) into SQLite SQL, working out the
// SQL Server type of each expression on the way (implicit conversions, string +, case-insensitive text compares).
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServer;

sealed class Col
{
    public string Name; public SqlType Type;
    public Col(string name, SqlType type) { Name = name; Type = type; }
}
sealed class Src { public string Alias, Table; public List<Col> Cols; }
sealed class Scope { public readonly List<Src> Srcs = new(); public Scope Outer; }

sealed class Translator
{
    readonly Session S;
    public readonly Dictionary<string, object> Args = new();
    public Translator(Session s) { S = s; }

    public static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
    static bool Eq(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    public static Exception Unsupported(TSqlFragment f) => new SqlError(50000, $"The SQL Server stand-in does not support {f?.GetType().Name}: {Text(f)}");
    public static string Text(TSqlFragment f) => f == null ? "" : string.Concat(Enumerable.Range(f.FirstTokenIndex, Math.Max(0, f.LastTokenIndex - f.FirstTokenIndex + 1)).Select(i => f.ScriptTokenStream[i].Text));
    public string Bind(object v) { var n = "@a" + Args.Count; Args[n] = v; return n; }
    static bool Str(SqlType t) => t != null && t.IsString;

    // ---- queries ----
    public string Select(SelectStatement s, out List<Col> cols, List<(string, AssignmentKind)> assigns = null)
    {
        // Common table expressions (WITH) raise error 50000 in this stub, while SQL Server runs
        // them.
        if (s.WithCtesAndXmlNamespaces != null) throw Unsupported(s.WithCtesAndXmlNamespaces);
        // SELECT ... INTO raises error 50000 here, whereas SQL Server creates and fills a new
        // table.
        if (s.Into != null) throw Unsupported(s.Into);
        return Query(s.QueryExpression, null, out cols, assigns);
    }

    public string Query(QueryExpression q, Scope outer, out List<Col> cols, List<(string, AssignmentKind)> assigns = null, bool positional = false)
    {
        switch (q)
        {
            case QuerySpecification s: return Spec(s, outer, out cols, assigns, positional);
            case QueryParenthesisExpression p when p.OrderByClause == null && p.OffsetClause == null:
                return Query(p.QueryExpression, outer, out cols, assigns, positional);
        }
        // Set operations such as UNION, EXCEPT and INTERSECT reach this throw, so this stub
        // rejects them, unlike SQL Server.
        throw Unsupported(q);
    }

    string Spec(QuerySpecification q, Scope outer, out List<Col> cols, List<(string, AssignmentKind)> assigns, bool positional)
    {
        var sc = new Scope { Outer = outer };
        var from = q.FromClause == null ? "" : " FROM " + string.Join(", ", q.FromClause.TableReferences.Select(t => From(t, sc)));
        cols = new List<Col>();
        var items = new List<string>();
        foreach (var e in q.SelectElements)
            switch (e)
            {
                case SelectStarExpression st:
                    var qual = st.Qualifier?.Identifiers.Last().Value;
                    foreach (var src in sc.Srcs.Where(x => qual == null || Eq(x.Alias, qual) || Eq(x.Table, qual)))
                        foreach (var c in src.Cols) { items.Add($"{Q(src.Alias)}.{Q(c.Name)}"); cols.Add(new Col(c.Name, c.Type)); }
                    break;
                case SelectScalarExpression se:
                    items.Add(Expr(se.Expression, sc, out var t));
                    cols.Add(new Col(se.ColumnName?.Value ?? (se.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value ?? "", t));
                    break;
                case SelectSetVariable sv:
                    if (assigns == null) throw Unsupported(sv);
                    items.Add(Expr(sv.Expression, sc, out var vt));
                    assigns.Add((sv.Variable.Name, sv.AssignmentKind));
                    cols.Add(new Col("", vt));
                    break;
                default: throw Unsupported(e);
            }
        for (int i = 0; i < items.Count; i++)
            if (positional) items[i] += " AS " + Q("c" + i);
            else if (cols[i].Name != "") items[i] += " AS " + Q(cols[i].Name);
        var sql = "SELECT " + (q.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + string.Join(", ", items) + from;
        if (q.WhereClause != null) sql += " WHERE " + Bool(q.WhereClause.SearchCondition, sc);
        // Only plain expressions are accepted in GROUP BY, so ROLLUP, CUBE and GROUPING SETS throw
        // here, though SQL Server supports them.
        if (q.GroupByClause != null)
            sql += " GROUP BY " + string.Join(", ", q.GroupByClause.GroupingSpecifications.Select(g =>
                g is ExpressionGroupingSpecification eg ? Expr(eg.Expression, sc, out _) : throw Unsupported(g)));
        if (q.HavingClause != null) sql += " HAVING " + Bool(q.HavingClause.SearchCondition, sc);
        return sql + OrderBy(q.OrderByClause, sc, cols) + Limit(q.TopRowFilter, q.OffsetClause, sc);
    }

    string OrderBy(OrderByClause o, Scope sc, List<Col> cols)
    {
        if (o == null) return "";
        return " ORDER BY " + string.Join(", ", o.OrderByElements.Select(e =>
        {
            string x; SqlType t;
            var out1 = e.Expression is ColumnReferenceExpression c && c.MultiPartIdentifier?.Count == 1
                ? cols.FirstOrDefault(k => Eq(k.Name, c.MultiPartIdentifier[0].Value)) : null;
            if (out1 != null) { x = Q(out1.Name); t = out1.Type; }
            else x = Expr(e.Expression, sc, out t);
            return x + (Str(t) ? " COLLATE CI" : "") + (e.SortOrder == SortOrder.Descending ? " DESC" : "");
        }));
    }

    string Limit(TopRowFilter top, OffsetClause off, Scope sc)
    {
        if (off != null) return $" LIMIT {(off.FetchExpression == null ? "-1" : Expr(off.FetchExpression, sc, out _))} OFFSET {Expr(off.OffsetExpression, sc, out _)}";
        if (top == null) return "";
        // TOP (n) PERCENT is accepted only when n is 100, and then it is dropped; SQL Server
        // honors any percentage.
        if (top.Percent) return Eq(Text(top.Expression).Trim('(', ')', ' '), "100") ? "" : throw Unsupported(top);
        return " LIMIT " + Expr(top.Expression, sc, out _);
    }

    string From(TableReference t, Scope sc)
    {
        switch (t)
        {
            case NamedTableReference n:
            {
                var name = n.SchemaObject.BaseIdentifier.Value;
                var schema = n.SchemaObject.SchemaIdentifier?.Value;
                var alias = n.Alias?.Value ?? name;
                var cols = S.Columns(name)
                    ?? throw new SqlError(208, $"Invalid object name '{(schema == null ? "" : schema + ".")}{name}'.");
                sc.Srcs.Add(new Src { Alias = alias, Table = name, Cols = cols });
                return $"{Q(name)} AS {Q(alias)}";
            }
            case VariableTableReference v:
            {
                var name = S.TableVar(v.Variable.Name);
                var alias = v.Alias?.Value ?? v.Variable.Name;
                sc.Srcs.Add(new Src { Alias = alias, Table = name, Cols = S.Columns(name) });
                return $"{Q(name)} AS {Q(alias)}";
            }
            case QueryDerivedTable d:
            {
                var named = d.Columns.Count > 0;
                var sql = Query(d.QueryExpression, sc.Outer, out var cols, null, named);
                if (named)
                {
                    sql = "SELECT " + string.Join(", ", cols.Select((c, i) => $"\"c{i}\" AS {Q(i < d.Columns.Count ? d.Columns[i].Value : c.Name)}")) + $" FROM ({sql})";
                    cols = cols.Select((c, i) => new Col(i < d.Columns.Count ? d.Columns[i].Value : c.Name, c.Type)).ToList();
                }
                sc.Srcs.Add(new Src { Alias = d.Alias.Value, Cols = cols });
                return $"({sql}) AS {Q(d.Alias.Value)}";
            }
            case QualifiedJoin j:
            {
                var l = From(j.FirstTableReference, sc);
                var r = From(j.SecondTableReference, sc);
                var kind = j.QualifiedJoinType switch
                {
                    QualifiedJoinType.Inner => "JOIN", QualifiedJoinType.LeftOuter => "LEFT JOIN",
                    QualifiedJoinType.RightOuter => "RIGHT JOIN", _ => "FULL JOIN",
                };
                return $"{l} {kind} {r} ON {Bool(j.SearchCondition, sc)}";
            }
            // CROSS JOIN is the only unqualified join accepted, so CROSS APPLY and OUTER APPLY
            // fall through to the error, while SQL Server runs them.
            case UnqualifiedJoin u when u.UnqualifiedJoinType == UnqualifiedJoinType.CrossJoin:
                return $"{From(u.FirstTableReference, sc)} CROSS JOIN {From(u.SecondTableReference, sc)}";
            case JoinParenthesisTableReference p: return "(" + From(p.Join, sc) + ")";
        }
        throw Unsupported(t);
    }

    // ---- expressions ----
    public string Expr(ScalarExpression e, Scope sc, out SqlType t)
    {
        t = null;
        switch (e)
        {
            case null or NullLiteral: return "NULL";
            case IntegerLiteral i:
                t = long.TryParse(i.Value, out var lv) && lv <= int.MaxValue ? SqlType.Int : new SqlType("numeric", i.Value.Length);
                return i.Value;
            case NumericLiteral n:
            {
                var dot = n.Value.IndexOf('.');
                t = new SqlType("numeric", Math.Max(1, n.Value.Length - (dot < 0 ? 0 : 1)), dot < 0 ? 0 : n.Value.Length - dot - 1);
                return n.Value.StartsWith('.') ? "0" + n.Value : n.Value.EndsWith('.') ? n.Value + "0" : n.Value;
            }
            case RealLiteral r: t = SqlType.Float; return r.Value;
            case MoneyLiteral m: t = SqlType.Money; return new string(m.Value.Where(ch => char.IsDigit(ch) || ch is '.' or '-').ToArray());
            case StringLiteral s: t = new SqlType(s.IsNational ? "nvarchar" : "varchar", Math.Max(1, s.Value.Length)); return "'" + s.Value.Replace("'", "''") + "'";
            case BinaryLiteral b: t = SqlType.VarBinary; var hex = b.Value[2..]; return "X'" + (hex.Length % 2 == 1 ? "0" : "") + hex + "'";
            case VariableReference v: { var (vt, val) = S.Var(v.Name); t = vt; return Bind(val); }
            case ColumnReferenceExpression c: return Column(c, sc, out t);
            case ParenthesisExpression p: return "(" + Expr(p.Expression, sc, out t) + ")";
            case UnaryExpression u:
            {
                var x = Expr(u.Expression, sc, out t);
                return u.UnaryExpressionType switch { UnaryExpressionType.Negative => $"(- {x})", UnaryExpressionType.Positive => x, _ => $"(~ {x})" };
            }
            case BinaryExpression b: return Binary(b, sc, out t);
            case FunctionCall f: return Func(f, sc, out t);
            case CastCall c: return Cast(c.Parameter, c.DataType, null, sc, out t);
            case ConvertCall c: return Cast(c.Parameter, c.DataType, c.Style, sc, out t);
            case ScalarSubquery q: { var x = Query(q.QueryExpression, sc, out var cols); t = cols.FirstOrDefault()?.Type; return "(" + x + ")"; }
            case CoalesceExpression c:
            {
                var xs = c.Expressions.Select(x => (Expr(x, sc, out var xt), xt)).ToList();
                t = xs.Aggregate((SqlType)null, (a, x) => SqlType.Higher(a, x.xt));
                var tt = t;
                return "coalesce(" + string.Join(", ", xs.Select(x => Coerce(x.Item1, x.xt, tt))) + ")";
            }
            case NullIfExpression n: return $"nullif({Expr(n.FirstExpression, sc, out t)}, {Expr(n.SecondExpression, sc, out _)})";
            case SearchedCaseExpression c:
                return Case(c.WhenClauses.Select(w => (Bool(w.WhenExpression, sc), w.ThenExpression)).ToList(), c.ElseExpression, sc, out t);
            case SimpleCaseExpression c:
            {
                var inp = Expr(c.InputExpression, sc, out var it);
                return Case(c.WhenClauses.Select(w => { var x = Expr(w.WhenExpression, sc, out var wt); return (Cmp(inp, it, "=", x, wt), w.ThenExpression); }).ToList(), c.ElseExpression, sc, out t);
            }
        }
        throw Unsupported(e);
    }

    string Case(IList<(string when, ScalarExpression then)> whens, ScalarExpression els, Scope sc, out SqlType t)
    {
        var thens = whens.Select(w => (Expr(w.then, sc, out var tt), tt)).ToList();
        var e = Expr(els, sc, out var et);
        t = thens.Aggregate(et, (a, x) => SqlType.Higher(a, x.tt));
        var rt = t;
        return "CASE" + string.Concat(whens.Select((w, i) => $" WHEN {w.when} THEN {Coerce(thens[i].Item1, thens[i].tt, rt)}")) + $" ELSE {Coerce(e, et, rt)} END";
    }

    string Column(ColumnReferenceExpression c, Scope sc, out SqlType t)
    {
        t = null;
        if (c.ColumnType == ColumnType.Wildcard) return "*";
        var ids = c.MultiPartIdentifier?.Identifiers ?? throw Unsupported(c);
        var name = ids[^1].Value;
        var qual = ids.Count > 1 ? ids[^2].Value : null;
        for (var s = sc; s != null; s = s.Outer)
            foreach (var src in s.Srcs)
            {
                if (qual != null && !Eq(src.Alias, qual) && !Eq(src.Table, qual)) continue;
                var col = src.Cols?.FirstOrDefault(k => Eq(k.Name, name));
                if (col == null && (qual == null || src.Cols != null)) continue;
                t = col?.Type;
                return $"{Q(src.Alias)}.{Q(col?.Name ?? name)}";
            }
        if (qual == null && sc == null) return Q(name);
        throw new SqlError(qual == null ? 207 : 4104, qual == null ? $"Invalid column name '{name}'." : $"The multi-part identifier \"{string.Join(".", ids.Select(i => i.Value))}\" could not be bound.");
    }

    /// <summary>
    /// Only these two string functions are translated; other SQL Server string functions, such as
    /// upper, len or substring, are rejected at the end of Func.
    /// </summary>
    static readonly HashSet<string> Conc = new() { "ltrim", "lower" };
    string Func(FunctionCall f, Scope sc, out SqlType t)
    {
        var n = f.FunctionName.Value.ToLowerInvariant();
        var p = f.Parameters;
        string A(int i) => Expr(p[i], sc, out _);
        var over = f.OverClause == null ? "" : Over(f.OverClause, sc);
        var distinct = f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "";
        if (f.CallTarget != null) throw Unsupported(f);
        t = SqlType.Int;
        switch (n)
        {
            case "isnull":
            {
                var a = Expr(p[0], sc, out t); var b = Expr(p[1], sc, out var bt);
                t ??= bt;
                return $"ifnull({a}, {Coerce(b, bt, t)})";
            }
            case "getdate": t = SqlType.DateTime; return "getdate()";
            case "newid": t = SqlType.Guid; return "newid()";
            // The result is always typed nvarchar here, whereas SQL Server's lower and ltrim
            // return varchar for varchar input.
            case var _ when Conc.Contains(n): t = SqlType.NVarChar; return $"{n}({AsText(p[0], sc)})";
            case "count" or "count_big":
                if (n == "count_big") t = SqlType.BigInt;
                return $"count({distinct}{(p[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : A(0))}){over}";
            case "sum" or "avg" or "min" or "max":
            {
                var a = Expr(p[0], sc, out var at);
                // Over a bit column, this stub types sum and avg as int, whereas SQL Server
                // refuses sum and avg on bit.
                t = n is "min" or "max" || at == null ? at
                    : at.IsInt || at.Name == "bit" ? (at.Name == "bigint" ? at : SqlType.Int)
                    : at.Name is "decimal" or "numeric" ? new SqlType("decimal", 38, n == "avg" ? Math.Max(at.Scale, 6) : at.Scale)
                    : at.Name is "money" or "smallmoney" ? SqlType.Money : SqlType.Float;
                return $"{n}({distinct}{a}){over}";
            }
            // row_number is the only ranking function accepted; rank, dense_rank, ntile and any
            // other unlisted function reach the throw below, unlike SQL Server.
            case "row_number": t = SqlType.BigInt; return $"{n}(){over}";
        }
        throw Unsupported(f);
    }

    string Over(OverClause o, Scope sc)
    {
        var parts = new List<string>();
        if (o.Partitions.Count > 0) parts.Add("PARTITION BY " + string.Join(", ", o.Partitions.Select(x => Expr(x, sc, out _))));
        if (o.OrderByClause != null) parts.Add(OrderBy(o.OrderByClause, sc, new List<Col>()).Trim());
        return " OVER (" + string.Join(" ", parts) + ")";
    }

    string AsText(ScalarExpression e, Scope sc) { var x = Expr(e, sc, out var t); return Coerce(x, t, SqlType.NVarChar); }

    string Cast(ScalarExpression e, DataTypeReference dt, ScalarExpression style, Scope sc, out SqlType t)
    {
        var x = Expr(e, sc, out var st);
        t = TypeOf(dt, true);
        return $"tsql_conv({x}, '{t}', '{st}', {(style == null ? "0" : Expr(style, sc, out _))})";
    }

    public static SqlType TypeOf(DataTypeReference dt, bool cast = false)
    {
        var name = dt.Name.BaseIdentifier.Value;
        var ps = (dt as ParameterizedDataTypeReference)?.Parameters;
        var t = SqlType.Parse(ps == null || ps.Count == 0 ? name : $"{name}({string.Join(",", ps.Select(p => p is MaxLiteral ? "max" : p.Value))})")
            ?? throw new SqlError(2715, $"Column, parameter, or variable: Cannot find data type {name}.");
        return cast && t.IsString && t.Size == 0 ? new SqlType(t.Name, 30) : t;
    }

    /// <summary>The conversion SQL Server makes implicitly when a value of type from meets type to.</summary>
    public static string Coerce(string x, SqlType from, SqlType to)
    {
        if (to == null || x == "NULL" || from != null && from.Name == to.Name && (!to.IsString || to.Size <= 0 || from.Size > 0 && from.Size <= to.Size)) return x;
        bool need = to.IsDate || to.Name is "time" ? from == null || !(from.IsDate || from.Name == "time") || to.Name is "date" or "time" && from.Name != to.Name
            : to.Name == "uniqueidentifier" ? from?.Name != to.Name
            : to.IsNumber ? from == null || from.IsString || from.IsDate
            : to.IsString ? from != null && !from.IsString : to.IsBinary;
        return need ? $"tsql_conv({x}, '{to}', '{from}', 0)" : x;
    }

    string Binary(BinaryExpression b, Scope sc, out SqlType t)
    {
        var a = Expr(b.FirstExpression, sc, out var ta);
        var c = Expr(b.SecondExpression, sc, out var tb);
        t = SqlType.Higher(ta, tb);
        switch (b.BinaryExpressionType)
        {
            case BinaryExpressionType.Add when Str(ta) && (tb == null || Str(tb)) || Str(tb) && ta == null:
                // Every string concatenation is typed nvarchar with size -1 here, whatever the
                // operand types and lengths; SQL Server keeps varchar when both operands are
                // varchar and sizes the result from the operands.
                t = new SqlType("nvarchar", -1); return $"({a} || {c})";
            case BinaryExpressionType.Add when t.IsDate: return ta.IsDate ? $"dateadd('day', {c}, {a})" : $"dateadd('day', {a}, {c})";
            case BinaryExpressionType.Subtract when ta?.IsDate == true && tb?.IsNumber == true: t = ta; return $"dateadd('day', - ({c}), {a})";
            case BinaryExpressionType.Add: return $"({a} + {c})";
            case BinaryExpressionType.Subtract: return $"({a} - {c})";
            case BinaryExpressionType.Multiply: return $"({a} * {c})";
            // Non-integer division is done as SQLite REAL, which is floating point, so decimal and
            // money quotients can differ from SQL Server, which divides those types exactly with a
            // fixed precision and scale.
            case BinaryExpressionType.Divide: return t != null && (t.IsInt || t.Name == "bit") ? $"({a} / {c})" : $"(CAST({a} AS REAL) / {c})";
            case BinaryExpressionType.Modulo: return $"({a} % {c})";
            case BinaryExpressionType.BitwiseAnd: return $"({a} & {c})";
            case BinaryExpressionType.BitwiseOr: return $"({a} | {c})";
            case BinaryExpressionType.BitwiseXor: return $"(({a} | {c}) - ({a} & {c}))";
        }
        throw Unsupported(b);
    }

    // ---- predicates ----
    string Cmp(string a, SqlType ta, string op, string b, SqlType tb)
    {
        var t = SqlType.Higher(ta, tb);
        if (!(Str(ta) && Str(tb))) { a = Coerce(a, ta, t); b = Coerce(b, tb, t); }
        return $"{a} {op} {b}" + (Str(t) ? " COLLATE CI" : "");
    }

    public string Bool(BooleanExpression e, Scope sc)
    {
        switch (e)
        {
            case BooleanComparisonExpression c:
            {
                var a = Expr(c.FirstExpression, sc, out var ta); var b = Expr(c.SecondExpression, sc, out var tb);
                var op = c.ComparisonType switch
                {
                    BooleanComparisonType.Equals => "=", BooleanComparisonType.GreaterThan => ">", BooleanComparisonType.LessThan => "<",
                    BooleanComparisonType.GreaterThanOrEqualTo or BooleanComparisonType.NotLessThan => ">=",
                    BooleanComparisonType.LessThanOrEqualTo or BooleanComparisonType.NotGreaterThan => "<=",
                    BooleanComparisonType.NotEqualToBrackets or BooleanComparisonType.NotEqualToExclamation => "<>",
                    _ => throw Unsupported(c),
                };
                return Cmp(a, ta, op, b, tb);
            }
            case BooleanBinaryExpression b:
                return $"({Bool(b.FirstExpression, sc)}) {(b.BinaryExpressionType == BooleanBinaryExpressionType.And ? "AND" : "OR")} ({Bool(b.SecondExpression, sc)})";
            case BooleanNotExpression n: return $"NOT ({Bool(n.Expression, sc)})";
            case BooleanParenthesisExpression p: return "(" + Bool(p.Expression, sc) + ")";
            case BooleanIsNullExpression i: return $"{Expr(i.Expression, sc, out _)} IS {(i.IsNot ? "NOT " : "")}NULL";
            case InPredicate i:
            {
                var x = Expr(i.Expression, sc, out var tx);
                string list;
                if (i.Subquery != null) list = Query(i.Subquery.QueryExpression, sc, out _);
                else
                {
                    var vs = i.Values.Select(v => (Expr(v, sc, out var vt), vt)).ToList();
                    var tt = vs.Aggregate(tx, (a, v) => SqlType.Higher(a, v.vt));
                    if (!Str(tx)) x = Coerce(x, tx, tt);
                    list = string.Join(", ", vs.Select(v => Str(tx) && Str(v.vt) ? v.Item1 : Coerce(v.Item1, v.vt, tt)));
                }
                return $"{x}{(Str(tx) ? " COLLATE CI" : "")} {(i.NotDefined ? "NOT " : "")}IN ({list})";
            }
            case LikePredicate l:
                return $"{AsText(l.FirstExpression, sc)} {(l.NotDefined ? "NOT " : "")}LIKE {AsText(l.SecondExpression, sc)}" +
                       (l.EscapeExpression == null ? "" : " ESCAPE " + Expr(l.EscapeExpression, sc, out _));
            case BooleanTernaryExpression t:
            {
                var x = Expr(t.FirstExpression, sc, out var tx);
                var lo = Expr(t.SecondExpression, sc, out var tl);
                var hi = Expr(t.ThirdExpression, sc, out var th);
                var tt = SqlType.Higher(SqlType.Higher(tx, tl), th);
                var s = $"{Coerce(x, tx, tt)}{(Str(tt) ? " COLLATE CI" : "")} BETWEEN {Coerce(lo, tl, tt)} AND {Coerce(hi, th, tt)}";
                return t.TernaryExpressionType == BooleanTernaryExpressionType.NotBetween ? $"NOT ({s})" : s;
            }
            case ExistsPredicate x: return $"EXISTS ({Query(x.Subquery.QueryExpression, sc, out _)})";
        }
        throw Unsupported(e);
    }

    // ---- data changes ----
    (string table, List<Col> cols, string alias) Target(TableReference t, bool alias = false)
    {
        switch (t)
        {
            case NamedTableReference n:
                var name = n.SchemaObject.BaseIdentifier.Value;
                var cols = S.Columns(name);
                return (name, cols ?? (alias ? null : throw new SqlError(208, $"Invalid object name '{name}'.")), n.Alias?.Value ?? name);
            case VariableTableReference v:
                var tv = S.TableVar(v.Variable.Name);
                return (tv, S.Columns(tv), v.Variable.Name);
        }
        throw Unsupported(t);
    }

    public string Insert(InsertSpecification ins, out string table)
    {
        // An OUTPUT clause makes this stub throw, while SQL Server returns the inserted rows.
        if (ins.OutputClause != null || ins.OutputIntoClause != null) throw Unsupported(ins);
        var (name, tcols, _) = Target(ins.Target);
        table = name;
        var cols = ins.Columns.Count == 0 ? tcols
            : ins.Columns.Select(c => Find(tcols, c.MultiPartIdentifier[^1].Value)).ToList();
        string src;
        switch (ins.InsertSource)
        {
            case ValuesInsertSource v when v.IsDefaultValues: src = "DEFAULT VALUES"; break;
            case ValuesInsertSource v:
                src = "VALUES " + string.Join(", ", v.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select((x, i) =>
                    i < cols.Count ? Coerce(Expr(x, null, out var xt), xt, cols[i].Type) : throw new SqlError(110, "There are more columns in the INSERT statement than values specified in the VALUES clause."))) + ")"));
                break;
            case SelectInsertSource s:
                var q = Query(s.Select, null, out var qc, null, true);
                if (qc.Count != cols.Count) throw new SqlError(121, "The select list for the INSERT statement contains a different number of items than the insert list.");
                src = "SELECT " + string.Join(", ", qc.Select((c, i) => Coerce($"\"q\".\"c{i}\"", c.Type, cols[i].Type))) + $" FROM ({q}) AS \"q\" WHERE 1";
                break;
            default: throw Unsupported(ins.InsertSource);
        }
        return $"INSERT INTO {Q(name)} ({string.Join(", ", cols.Select(c => Q(c.Name)))}) {src}";
    }

    static Col Find(List<Col> cols, string name) => cols.FirstOrDefault(c => Eq(c.Name, name)) ?? throw new SqlError(207, $"Invalid column name '{name}'.");

    public string Update(UpdateSpecification u, out string table)
    {
        // UPDATE TOP (n) and OUTPUT are rejected here, though SQL Server accepts both.
        if (u.TopRowFilter != null || u.OutputClause != null || u.OutputIntoClause != null) throw Unsupported(u);
        var (name, tcols, alias) = Target(u.Target, u.FromClause != null);
        var sc = new Scope();
        string from = "", where = "";
        if (u.FromClause != null)
        {
            from = " FROM " + string.Join(", ", u.FromClause.TableReferences.Select(t => From(t, sc)));
            var src = sc.Srcs.FirstOrDefault(s => Eq(s.Alias, alias)) ?? sc.Srcs.FirstOrDefault(s => Eq(s.Table, name))
                ?? throw Unsupported(u.Target);
            name = src.Table; tcols = src.Cols;
            where = $" WHERE {Q(src.Alias)}.rowid = \"__t\".rowid";
            alias = "__t";
        }
        else sc.Srcs.Add(new Src { Alias = alias, Table = name, Cols = tcols });
        table = name;
        var sets = u.SetClauses.Select(s =>
        {
            if (s is not AssignmentSetClause a || a.Column == null) throw Unsupported(s);
            var col = Find(tcols, a.Column.MultiPartIdentifier[^1].Value);
            var x = Expr(a.NewValue, sc, out var xt);
            if (a.AssignmentKind != AssignmentKind.Equals)
                x = $"{Q(alias)}.{Q(col.Name)} {a.AssignmentKind switch { AssignmentKind.AddEquals => Str(col.Type) ? "||" : "+", AssignmentKind.SubtractEquals => "-", AssignmentKind.MultiplyEquals => "*", AssignmentKind.DivideEquals => "/", _ => throw Unsupported(s) }} {x}";
            return $"{Q(col.Name)} = {Coerce(x, xt, col.Type)}";
        });
        var sql = $"UPDATE {Q(name)} AS {Q(alias)} SET {string.Join(", ", sets)}{from}";
        if (u.WhereClause != null) where += (where == "" ? " WHERE " : " AND (") + Bool(u.WhereClause.SearchCondition, sc) + (where == "" ? "" : ")");
        return sql + where;
    }

    public string Delete(DeleteSpecification d, out string table)
    {
        // Likewise, DELETE TOP (n) and OUTPUT throw in this stub but run in SQL Server.
        if (d.TopRowFilter != null || d.OutputClause != null || d.OutputIntoClause != null) throw Unsupported(d);
        var (name, tcols, alias) = Target(d.Target, d.FromClause != null);
        var sc = new Scope();
        if (d.FromClause == null)
        {
            table = name;
            sc.Srcs.Add(new Src { Alias = alias, Table = name, Cols = tcols });
            return $"DELETE FROM {Q(name)} AS {Q(alias)}" + (d.WhereClause == null ? "" : " WHERE " + Bool(d.WhereClause.SearchCondition, sc));
        }
        var from = string.Join(", ", d.FromClause.TableReferences.Select(t => From(t, sc)));
        var src = sc.Srcs.FirstOrDefault(s => Eq(s.Alias, alias)) ?? sc.Srcs.FirstOrDefault(s => Eq(s.Table, name)) ?? throw Unsupported(d.Target);
        table = src.Table;
        return $"DELETE FROM {Q(src.Table)} WHERE rowid IN (SELECT {Q(src.Alias)}.rowid FROM {from}" +
               (d.WhereClause == null ? "" : " WHERE " + Bool(d.WhereClause.SearchCondition, sc)) + ")";
    }

    // ---- tables ----
    public string CreateTable(string name, TableDefinition def, bool temp)
    {
        var items = new List<string>();
        foreach (var c in def.ColumnDefinitions)
        {
            // IDENTITY columns and computed columns (which have no data type) raise error 50000
            // here; SQL Server creates them.
            if (c.DataType == null || c.IdentityOptions != null) throw Unsupported(c);
            var t = TypeOf(c.DataType);
            var s = Q(c.ColumnIdentifier.Value) + " " + t.ToString().Replace("(max)", "(-1)");
            if (t.IsString || t.Name == "uniqueidentifier") s += " COLLATE CI";
            // Column constraints other than NOT NULL, PRIMARY KEY and UNIQUE, such as CHECK and
            // foreign keys, are skipped without error, so this stub never enforces them, while SQL
            // Server does.
            foreach (var k in c.Constraints)
                if (k is NullableConstraintDefinition { Nullable: false }) s += " NOT NULL";
                else if (k is UniqueConstraintDefinition u) s += u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE";
            if (c.DefaultConstraint != null) s += $" DEFAULT ({Coerce(Expr(c.DefaultConstraint.Expression, null, out var dt), dt, t)})";
            items.Add(s);
        }
        // Table-level CHECK and FOREIGN KEY constraints are filtered out by OfType and silently
        // dropped, unlike SQL Server, which enforces them.
        foreach (var k in def.TableConstraints.OfType<UniqueConstraintDefinition>())
        {
            var cs = k.Columns.Select(c => c.Column.MultiPartIdentifier[^1].Value).ToList();
            items.Add((k.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", cs.Select(Q)) + ")");
        }
        if (Args.Count > 0) throw new SqlError(50000, "The SQL Server stand-in takes no variables in a table definition.");
        return $"CREATE {(temp ? "TEMP " : "")}TABLE {Q(name)} ({string.Join(", ", items)})";
    }
}
