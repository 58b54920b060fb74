// Stand-in for SQL Server (not available here): rewrites T-SQL statements, parsed by ScriptDom,
// into SQLite SQL. The text is rebuilt from the statement's tokens; the nodes that differ between
// the two dialects (TOP, hints, names, CONVERT/CAST, '+', T-SQL functions...) are rendered by rules.
// It also infers the T-SQL type of select expressions for the result's column metadata.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub
{
    public sealed class Traductor
    {
        readonly Sesion S;
        readonly IList<TSqlParserToken> T;
        readonly Dictionary<int, List<TSqlFragment>> reglas = new Dictionary<int, List<TSqlFragment>>();
        readonly HashSet<TSqlFragment> enCurso = new HashSet<TSqlFragment>();
        readonly List<(int a, int b)> omitidos = new List<(int, int)>();

        /// <summary>Variables (@name, lowercase) that the rendered text binds.</summary>
        public readonly HashSet<string> Variables = new HashSet<string>();
        /// <summary>In an OUTPUT clause: what stands for the inserted. / deleted. prefixes ("" drops them).</summary>
        public string PrefijoInserted, PrefijoDeleted;

        static readonly HashSet<string> FuncionesReescritas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "ISNULL", "DATEADD", "DATEDIFF", "DATEPART", "DATENAME", "SCOPE_IDENTITY", "IDENT_CURRENT", "OBJECT_ID",
            "COUNT_BIG", "SUBSTRING", "STRING_AGG", "GETDATE", "SYSDATETIME", "CHOOSE" };

        public Traductor(Sesion sesion, TSqlFragment raiz)
        {
            S = sesion; T = raiz.ScriptTokenStream;
            raiz.Accept(new Recolector(this));
        }

        sealed class Recolector : TSqlFragmentVisitor
        {
            readonly Traductor t;
            public Recolector(Traductor t) { this.t = t; }
            public override void Visit(TSqlFragment n)
            {
                bool regla = n switch
                {
                    QuerySpecification or NamedTableReference or VariableTableReference or ColumnReferenceExpression
                        or ConvertCall or CastCall or TryConvertCall or TryCastCall or GlobalVariableExpression or LeftFunctionCall
                        or RightFunctionCall or IIfCall or ParameterlessCall or OffsetClause or TopRowFilter or SelectScalarExpression
                        or SelectSetVariable or AssignmentSetClause or SelectStarExpression or ForClause => true,
                    FunctionCall f => FuncionesReescritas.Contains(f.FunctionName.Value) || f.CallTarget != null,
                    BinaryExpression b => b.BinaryExpressionType is BinaryExpressionType.Add or BinaryExpressionType.Subtract,
                    _ => false
                };
                if (regla && n.FirstTokenIndex >= 0)
                {
                    if (!t.reglas.TryGetValue(n.FirstTokenIndex, out var l)) t.reglas[n.FirstTokenIndex] = l = new List<TSqlFragment>();
                    l.Add(n);
                }
            }
        }

        #region Rendering
        public string Texto(TSqlFragment f) => f == null ? "" : Rango(f.FirstTokenIndex, f.LastTokenIndex);

        /// <summary>Leaves tokens a..b out of every rendering.</summary>
        public void Omitir(int a, int b) => omitidos.Add((a, b));
        public void Omitir(TSqlFragment f) { if (f != null) Omitir(f.FirstTokenIndex, f.LastTokenIndex); }
        /// <summary>Leaves out f and the keyword before it (e.g. INTO name).</summary>
        public void OmitirConClave(TSqlFragment f)
        {
            int i = f.FirstTokenIndex - 1;
            while (i > 0 && T[i].TokenType is TSqlTokenType.WhiteSpace or TSqlTokenType.MultilineComment or TSqlTokenType.SingleLineComment) i--;
            Omitir(i, f.LastTokenIndex);
        }

        public string Rango(int a, int b)
        {
            var sb = new StringBuilder();
            for (int i = a; i <= b; i++)
            {
                var om = omitidos.FirstOrDefault(o => o.a <= i && i <= o.b && o.b <= b);
                if (om != default) { i = om.b; sb.Append(' '); continue; }
                TSqlFragment mejor = null;
                if (reglas.TryGetValue(i, out var l))
                    foreach (var n in l)
                        if (n.LastTokenIndex <= b && !enCurso.Contains(n) && (mejor == null || n.LastTokenIndex > mejor.LastTokenIndex)) mejor = n;
                if (mejor != null)
                {
                    enCurso.Add(mejor);
                    try { sb.Append(Regla(mejor)); } finally { enCurso.Remove(mejor); }
                    i = mejor.LastTokenIndex;
                    continue;
                }
                sb.Append(Token(i));
            }
            return sb.ToString();
        }

        string Token(int i)
        {
            var k = T[i];
            switch (k.TokenType)
            {
                case TSqlTokenType.QuotedIdentifier: return Cita(Desbracket(k.Text));
                case TSqlTokenType.UnicodeStringLiteral: return k.Text.Substring(1);
                case TSqlTokenType.Variable:
                    if (k.Text.StartsWith("@@")) return Global(k.Text);
                    var v = k.Text.ToLowerInvariant(); Variables.Add(v); return v;
                case TSqlTokenType.HexLiteral: return k.Text.Length > 2 ? "X'" + (k.Text.Length % 2 == 1 ? "0" : "") + k.Text.Substring(2) + "'" : "X''";
                case TSqlTokenType.SingleLineComment: return "\n";
                case TSqlTokenType.MultilineComment: return " ";
                case TSqlTokenType.Identifier:
                    int j = i - 1;
                    while (j > 0 && T[j].TokenType == TSqlTokenType.WhiteSpace) j--;
                    if (j >= 0 && T[j].TokenType == TSqlTokenType.Collate)
                        return k.Text.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 || k.Text.EndsWith("_BIN", StringComparison.OrdinalIgnoreCase) ? "BINARY" : "NOCASE";
                    return k.Text;
                default: return k.Text;
            }
        }

        static string Desbracket(string s) =>
            s.StartsWith("[") ? s.Substring(1, s.Length - 2).Replace("]]", "]") : s.StartsWith("\"") ? s.Substring(1, s.Length - 2).Replace("\"\"", "\"") : s;

        static readonly HashSet<string> Reservadas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
            "ABORT","ACTION","ADD","AFTER","ALL","ALTER","ALWAYS","ANALYZE","AND","AS","ASC","ATTACH","AUTOINCREMENT","BEFORE","BEGIN",
            "BETWEEN","BY","CASCADE","CASE","CAST","CHECK","COLLATE","COLUMN","COMMIT","CONFLICT","CONSTRAINT","CREATE","CROSS","CURRENT",
            "CURRENT_DATE","CURRENT_TIME","CURRENT_TIMESTAMP","DATABASE","DEFAULT","DEFERRABLE","DEFERRED","DELETE","DESC","DETACH",
            "DISTINCT","DO","DROP","EACH","ELSE","END","ESCAPE","EXCEPT","EXCLUDE","EXCLUSIVE","EXISTS","EXPLAIN","FAIL","FILTER","FIRST",
            "FOLLOWING","FOR","FOREIGN","FROM","FULL","GENERATED","GLOB","GROUP","GROUPS","HAVING","IF","IGNORE","IMMEDIATE","IN","INDEX",
            "INDEXED","INITIALLY","INNER","INSERT","INSTEAD","INTERSECT","INTO","IS","ISNULL","JOIN","KEY","LAST","LEFT","LIKE","LIMIT",
            "MATCH","MATERIALIZED","NATURAL","NO","NOT","NOTHING","NOTNULL","NULL","NULLS","OF","OFFSET","ON","OR","ORDER","OTHERS",
            "OUTER","OVER","PARTITION","PLAN","PRAGMA","PRECEDING","PRIMARY","QUERY","RAISE","RANGE","RECURSIVE","REFERENCES","REGEXP",
            "REINDEX","RELEASE","RENAME","REPLACE","RESTRICT","RETURNING","RIGHT","ROLLBACK","ROW","ROWS","SAVEPOINT","SELECT","SET",
            "TABLE","TEMP","TEMPORARY","THEN","TIES","TO","TRANSACTION","TRIGGER","UNBOUNDED","UNION","UNIQUE","UPDATE","USING","VACUUM",
            "VALUES","VIEW","VIRTUAL","WHEN","WHERE","WINDOW","WITH","WITHOUT" };

        /// <summary>An identifier for SQLite: bare when it can be, else in double quotes.</summary>
        public static string Cita(string nombre) =>
            Regex.IsMatch(nombre, "^[A-Za-z_][A-Za-z0-9_]*$") && !Reservadas.Contains(nombre) ? nombre : "\"" + nombre.Replace("\"", "\"\"") + "\"";

        public static string Cita(Identifier id) => Cita(id.Value);

        string Global(string nombre)
        {
            switch (nombre.ToUpperInvariant())
            {
                case "@@ROWCOUNT": return S.RowCount.ToString(CultureInfo.InvariantCulture);
                case "@@IDENTITY": return "last_insert_rowid()";
                case "@@ERROR": return (S.UltimoError?.Numero ?? 0).ToString(CultureInfo.InvariantCulture);
                case "@@SPID": return S.Spid.ToString(CultureInfo.InvariantCulture);
                case "@@VERSION": return "'Microsoft SQL Server 2019 (stand-in over SQLite)'";
                case "@@SERVERNAME": case "@@SERVICENAME": return "'SQLSTUB'";
                // @@FETCH_STATUS is always -1 in this stub, as if no cursor row had been fetched,
                // while SQL Server gives 0 after a FETCH that returned a row.
                case "@@FETCH_STATUS": return "-1";
                // @@LANGID is always 0 and @@LANGUAGE always 'us_english' in this stub, whatever
                // SET LANGUAGE chose; SQL Server reports the session's current language.
                case "@@LANGID": return "0";
                case "@@LANGUAGE": return "'us_english'";
                default: throw new ErrorSql(137, $"Must declare the scalar variable \"{nombre}\".", 15);
            }
        }

        /// <summary>Name of a table for SQLite: schema dropped, sys./INFORMATION_SCHEMA. views, #temp, other catalogs attached.</summary>
        public string NombreTabla(SchemaObjectName n)
        {
            var b = n.BaseIdentifier.Value;
            var esquema = n.SchemaIdentifier?.Value;
            if (esquema != null && esquema.Equals("sys", StringComparison.OrdinalIgnoreCase)) return "sys_" + b.ToLowerInvariant();
            if (esquema != null && esquema.Equals("INFORMATION_SCHEMA", StringComparison.OrdinalIgnoreCase)) return "information_schema_" + b.ToLowerInvariant();
            if (b.StartsWith("#")) return "temp." + Cita(b);
            var db = n.DatabaseIdentifier?.Value;
            if (db != null && !db.Equals(S.Catalogo, StringComparison.OrdinalIgnoreCase) && !db.Equals("tempdb", StringComparison.OrdinalIgnoreCase))
                return Cita(S.Adjuntar(db)) + "." + Cita(b);
            return Cita(b);
        }

        public static string NombreVariableTabla(string variable) => "temp." + Cita(variable.ToLowerInvariant());

        string Lista(IEnumerable<TSqlFragment> l) => string.Join(", ", l.Select(Texto));

        string Regla(TSqlFragment n)
        {
            switch (n)
            {
                case QuerySpecification q: return Consulta(q);
                // TOP and FOR clauses are dropped from the text here. Consulta adds a LIMIT for
                // TOP, and FOR XML gets handled only in the concatenation pattern; FOR JSON and
                // other FOR XML forms lose their formatting, unlike SQL Server, which returns JSON
                // or XML text.
                case TopRowFilter: case ForClause: return " ";
                case OffsetClause o:
                    return " LIMIT " + (o.FetchExpression != null ? Texto(o.FetchExpression) : "-1") + " OFFSET " + Texto(o.OffsetExpression) + " ";
                case NamedTableReference t:
                    return NombreTabla(t.SchemaObject) + (t.Alias != null ? " AS " + Cita(t.Alias) : "");
                case VariableTableReference v:
                    return NombreVariableTabla(v.Variable.Name) + (v.Alias != null ? " AS " + Cita(v.Alias) : "");
                case ColumnReferenceExpression c: return Columna(c);
                case SelectStarExpression st:
                    if (st.Qualifier == null) return "*";
                    var q0 = st.Qualifier.Identifiers.Last().Value;
                    if (EsPseudo(q0, out var p0)) return p0 == "" ? "*" : p0 + ".*";
                    return Cita(q0) + ".*";
                case SelectScalarExpression se:
                    return Texto(se.Expression) + (se.ColumnName != null ? " AS " + Cita(se.ColumnName.Value) : "");
                case SelectSetVariable sv: return Texto(sv.Expression);
                case AssignmentSetClause a:
                    if (a.Variable != null || a.Column == null) throw new ErrorSql(50000, "SET @variable = column = value is not supported by the SQL Server stand-in.");
                    var col = Cita(a.Column.MultiPartIdentifier.Identifiers.Last());
                    return col + " = " + Compuesto(a.AssignmentKind, col, Texto(a.NewValue));
                case ConvertCall cv: return $"tsql_convert('{TipoDe(cv.DataType)}', {Texto(cv.Parameter)}{(cv.Style != null ? ", " + Texto(cv.Style) : "")})";
                case CastCall ca: return $"tsql_convert('{TipoDe(ca.DataType)}', {Texto(ca.Parameter)})";
                case TryConvertCall tc: return $"tsql_tryconvert('{TipoDe(tc.DataType)}', {Texto(tc.Parameter)}{(tc.Style != null ? ", " + Texto(tc.Style) : "")})";
                case TryCastCall tca: return $"tsql_tryconvert('{TipoDe(tca.DataType)}', {Texto(tca.Parameter)})";
                case GlobalVariableExpression g: return Global(g.Name);
                case LeftFunctionCall lf: return "tsql_left(" + Lista(lf.Parameters) + ")";
                case RightFunctionCall rf: return "tsql_right(" + Lista(rf.Parameters) + ")";
                case IIfCall ii: return $"(CASE WHEN {Texto(ii.Predicate)} THEN {Texto(ii.ThenExpression)} ELSE {Texto(ii.ElseExpression)} END)";
                case ParameterlessCall pc:
                    // Every parameterless call other than CURRENT_TIMESTAMP gives the fixed string
                    // 'dbo' in this stub. SQL Server returns the current database user for USER,
                    // CURRENT_USER and SESSION_USER, and the login name for SYSTEM_USER.
                    return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? "getdate()" : "'dbo'";
                case BinaryExpression be:
                    return (be.BinaryExpressionType == BinaryExpressionType.Add ? "tsql_add(" : "tsql_sub(") + Texto(be.FirstExpression) + ", " + Texto(be.SecondExpression) + ")";
                case FunctionCall f: return Funcion(f);
            }
            throw new InvalidOperationException(n.GetType().Name);
        }

        public static string Compuesto(AssignmentKind k, string izq, string der)
        {
            switch (k)
            {
                case AssignmentKind.Equals: return der;
                case AssignmentKind.AddEquals: return $"tsql_add({izq}, {der})";
                case AssignmentKind.SubtractEquals: return $"tsql_sub({izq}, {der})";
                case AssignmentKind.MultiplyEquals: return $"({izq}) * ({der})";
                case AssignmentKind.DivideEquals: return $"({izq}) / ({der})";
                case AssignmentKind.ModEquals: return $"({izq}) % ({der})";
                case AssignmentKind.BitwiseAndEquals: return $"({izq}) & ({der})";
                case AssignmentKind.BitwiseOrEquals: return $"({izq}) | ({der})";
                default: throw new ErrorSql(50000, "Compound assignment not supported: " + k);
            }
        }

        bool EsPseudo(string prefijo, out string reemplazo)
        {
            reemplazo = null;
            if (PrefijoInserted != null && prefijo.Equals("inserted", StringComparison.OrdinalIgnoreCase)) reemplazo = PrefijoInserted;
            else if (PrefijoDeleted != null && prefijo.Equals("deleted", StringComparison.OrdinalIgnoreCase)) reemplazo = PrefijoDeleted;
            return reemplazo != null;
        }

        string Columna(ColumnReferenceExpression c)
        {
            if (c.MultiPartIdentifier == null) return c.ColumnType == ColumnType.Wildcard ? "*" : "rowid";
            var ids = c.MultiPartIdentifier.Identifiers;
            var col = c.ColumnType == ColumnType.Wildcard ? "*" : Cita(ids.Last());
            if (ids.Count == 1) return col;
            if (c.ColumnType == ColumnType.Wildcard) ids = ids.Concat(new[] { ids.Last() }).ToList();
            var tabla = ids[ids.Count - 2].Value;
            if (EsPseudo(tabla, out var r)) return r == "" ? col : r + "." + col;
            var pref = tabla.StartsWith("#") ? "temp." + Cita(tabla) : Cita(tabla);
            return pref + "." + col;
        }

        string Consulta(QuerySpecification q)
        {
            var xml = q.ForClause as XmlForClause;
            if (xml != null && q.SelectElements.Count > 0)
            {
                // SELECT ', ' + X FROM ... FOR XML PATH('') concatenates the rows: group_concat.
                var primero = q.SelectElements.First(); var ultimo = q.SelectElements.Last();
                var partes = q.SelectElements.Select(e => e is SelectScalarExpression s ? Texto(s.Expression) : Texto(e)).ToList();
                var expr = partes.Aggregate((x, y) => $"tsql_add({x}, {y})");
                int fin = q.ForClause.FirstTokenIndex - 1;
                while (fin > ultimo.LastTokenIndex && T[fin].TokenType != TSqlTokenType.For) fin--;
                // This rewrites FOR XML into plain group_concat with an empty separator, so
                // characters such as & and < stay as they are and named columns get no element
                // tags. SQL Server's FOR XML PATH escapes those characters and wraps each named
                // column in an element.
                return Rango(q.FirstTokenIndex, primero.FirstTokenIndex - 1) + " group_concat(" + expr + ", '') " + Rango(ultimo.LastTokenIndex + 1, fin - 1);
            }
            var texto = Rango(q.FirstTokenIndex, q.LastTokenIndex);
            // TOP n PERCENT adds no LIMIT here, so all rows come back, and WITH TIES is ignored,
            // so LIMIT cuts off tied rows. SQL Server returns that share of the rows and keeps the
            // ties.
            if (q.TopRowFilter != null && !q.TopRowFilter.Percent)
                texto += " LIMIT " + Texto(q.TopRowFilter.Expression);
            return texto;
        }

        string Funcion(FunctionCall f)
        {
            var nombre = f.FunctionName.Value.ToUpperInvariant();
            var p = f.Parameters;
            switch (nombre)
            {
                case "ISNULL": return "ifnull(" + Lista(p) + ")";
                case "DATEADD": case "DATEDIFF": case "DATEPART": case "DATENAME":
                    // the date part (day, mm...) is a keyword in T-SQL and a string for the registered function
                    var parte = p[0] is StringLiteral or VariableReference ? Texto(p[0])
                        : "'" + string.Concat(Enumerable.Range(p[0].FirstTokenIndex, p[0].LastTokenIndex - p[0].FirstTokenIndex + 1).Select(i => T[i].Text)).Trim('[', ']', ' ') + "'";
                    return nombre.ToLowerInvariant() + "(" + string.Join(", ", new[] { parte }.Concat(p.Skip(1).Select(Texto))) + ")";
                case "SCOPE_IDENTITY": return "last_insert_rowid()";
                case "IDENT_CURRENT": return $"(SELECT seq FROM main.sqlite_sequence WHERE name = tsql_objname({Texto(p[0])}) COLLATE NOCASE)";
                // Only tables and views in main, and tables in temp, are searched, and any second
                // argument (the object type) is ignored. SQL Server also returns ids for
                // procedures, functions and other objects and filters by the given type.
                case "OBJECT_ID":
                    return "(SELECT id FROM (SELECT rowid AS id, name FROM main.sqlite_master WHERE type IN ('table','view') " +
                           "UNION ALL SELECT rowid + 1000000, name FROM temp.sqlite_master WHERE type = 'table') " +
                           $"WHERE name = tsql_objname({Texto(p[0])}) COLLATE NOCASE LIMIT 1)";
                case "COUNT_BIG": return "count(" + (f.UniqueRowFilter == UniqueRowFilter.Distinct ? "DISTINCT " : "") + Lista(p) + ")";
                // SQLite's substr counts a negative start from the end of the string.
                // SUBSTRING('abc', -1, 3) gives 'a' in SQL Server but substr gives 'c'.
                case "SUBSTRING": return "substr(" + Lista(p) + ")";
                // Only the arguments are rendered, so a WITHIN GROUP (ORDER BY ...) clause is
                // dropped and the concatenation order is whatever SQLite produces. SQL Server
                // orders the values as the clause says.
                case "STRING_AGG": return "group_concat(" + Lista(p) + ")";
                case "GETDATE": case "SYSDATETIME": return nombre.ToLowerInvariant() + "()";
                case "CHOOSE": return "(CASE " + Texto(p[0]) + string.Concat(p.Skip(1).Select((x, i) => $" WHEN {i + 1} THEN {Texto(x)}")) + " END)";
            }
            // dbo.Funcion(...): the schema drops
            return Cita(f.FunctionName) + Rango(f.FunctionName.LastTokenIndex + 1, f.LastTokenIndex);
        }

        /// <summary>Text of a data type as T-SQL declares it, e.g. nvarchar(50), decimal(18,2).</summary>
        public static string TipoDe(DataTypeReference d)
        {
            var nombre = d.Name.BaseIdentifier.Value;
            if (d is ParameterizedDataTypeReference p && p.Parameters.Count > 0)
                nombre += "(" + string.Join(",", p.Parameters.Select(x => x.Value)) + ")";
            return nombre.ToLowerInvariant();
        }

        public static TipoSql Tipo(DataTypeReference d) => d == null ? null : TipoSql.Parse(TipoDe(d));
        #endregion

        #region Types of expressions
        /// <summary>Tables in scope of a query: alias or name (lowercase) to table name for SQLite.</summary>
        public Dictionary<string, string> Ambito(FromClause from, Dictionary<string, string> exterior = null)
        {
            var d = exterior != null ? new Dictionary<string, string>(exterior, StringComparer.OrdinalIgnoreCase) : new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            void Agregar(TableReference r)
            {
                switch (r)
                {
                    case NamedTableReference n:
                        d[n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value] = NombreTabla(n.SchemaObject);
                        break;
                    case VariableTableReference v: d[v.Alias?.Value ?? v.Variable.Name] = NombreVariableTabla(v.Variable.Name); break;
                    case JoinTableReference j: Agregar(j.FirstTableReference); Agregar(j.SecondTableReference); break;
                    case JoinParenthesisTableReference jp: Agregar(jp.Join); break;
                }
            }
            if (from != null) foreach (var r in from.TableReferences) Agregar(r);
            return d;
        }

        static TipoSql Entero(string n) => new TipoSql(n);

        /// <summary>T-SQL type of an expression, or null when it is only known from the values.</summary>
        public TipoSql Inferir(ScalarExpression e, Dictionary<string, string> ambito, IDictionary<string, Variable> vars)
        {
            switch (e)
            {
                case null: return null;
                case ColumnReferenceExpression c when c.MultiPartIdentifier != null:
                    var ids = c.MultiPartIdentifier.Identifiers;
                    var col = ids.Last().Value;
                    if (ids.Count >= 2)
                        return ambito.TryGetValue(ids[ids.Count - 2].Value, out var tb) ? S.TipoColumna(tb, col) : null;
                    foreach (var t in ambito.Values.Distinct())
                    {
                        var tipo = S.TipoColumna(t, col);
                        if (tipo != null) return tipo;
                    }
                    return null;
                case VariableReference v: return vars != null && vars.TryGetValue(v.Name, out var va) ? va.Tipo : null;
                case GlobalVariableExpression g:
                    return g.Name.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? new TipoSql("decimal", 0, 38, 0)
                         : g.Name.StartsWith("@@VERSION", StringComparison.OrdinalIgnoreCase) || g.Name.Contains("NAME") ? new TipoSql("nvarchar", 128) : Entero("int");
                case IntegerLiteral il: return long.TryParse(il.Value, out var lv) && lv > int.MaxValue ? new TipoSql("decimal", 0, (byte)il.Value.Length, 0) : Entero("int");
                case NumericLiteral nl:
                    var dig = nl.Value.Replace("-", "").Replace("+", "");
                    var pto = dig.IndexOf('.');
                    if (dig.Contains('E') || dig.Contains('e')) return new TipoSql("float");
                    return new TipoSql("decimal", 0, (byte)Math.Max(1, dig.Length - (pto >= 0 ? 1 : 0)), (byte)(pto >= 0 ? dig.Length - pto - 1 : 0));
                case RealLiteral: return new TipoSql("float");
                case MoneyLiteral: return new TipoSql("money");
                case StringLiteral sl: return new TipoSql(sl.IsNational ? "nvarchar" : "varchar", Math.Max(1, sl.Value.Length));
                case BinaryLiteral: return new TipoSql("varbinary");
                case ConvertCall cv: return TipoConLargo(cv.DataType);
                case CastCall ca: return TipoConLargo(ca.DataType);
                case TryConvertCall tc: return TipoConLargo(tc.DataType);
                case TryCastCall tca: return TipoConLargo(tca.DataType);
                case ParenthesisExpression pe: return Inferir(pe.Expression, ambito, vars);
                case UnaryExpression ue: return Inferir(ue.Expression, ambito, vars);
                case CoalesceExpression co: return co.Expressions.Select(x => Inferir(x, ambito, vars)).FirstOrDefault(x => x != null);
                case NullIfExpression ni: return Inferir(ni.FirstExpression, ambito, vars);
                case SearchedCaseExpression sc:
                    return sc.WhenClauses.Select(w => Inferir(w.ThenExpression, ambito, vars)).Append(Inferir(sc.ElseExpression, ambito, vars)).FirstOrDefault(x => x != null);
                case SimpleCaseExpression sic:
                    return sic.WhenClauses.Select(w => Inferir(w.ThenExpression, ambito, vars)).Append(Inferir(sic.ElseExpression, ambito, vars)).FirstOrDefault(x => x != null);
                case IIfCall ii: return Inferir(ii.ThenExpression, ambito, vars) ?? Inferir(ii.ElseExpression, ambito, vars);
                // LEFT and RIGHT are always typed nvarchar(4000) here. SQL Server returns varchar
                // or nvarchar matching the argument's type.
                case LeftFunctionCall: case RightFunctionCall: return new TipoSql("nvarchar", 4000);
                case ParameterlessCall pc: return pc.ParameterlessCallType == ParameterlessCallType.CurrentTimestamp ? new TipoSql("datetime") : new TipoSql("nvarchar", 128);
                case ScalarSubquery sq:
                    var qs = PrimeraEspecificacion(sq.QueryExpression);
                    if (qs == null || qs.SelectElements.Count != 1 || !(qs.SelectElements[0] is SelectScalarExpression se)) return null;
                    return Inferir(se.Expression, Ambito(qs.FromClause, ambito), vars);
                case BinaryExpression be:
                    var a = Inferir(be.FirstExpression, ambito, vars); var b = Inferir(be.SecondExpression, ambito, vars);
                    if (a == null || b == null) return a != null && (a.EsTexto || a.EsFecha) ? a : b != null && (b.EsTexto || b.EsFecha) ? b : null;
                    if (a.EsTexto || b.EsTexto) return new TipoSql("nvarchar", 4000);
                    if (a.EsFecha) return a;
                    if (b.EsFecha) return b;
                    if (a.EsFlotante || b.EsFlotante) return new TipoSql("float");
                    if (a.Nombre == "money" && b.Nombre is "money" or "int" or "smallint" or "tinyint" or "bigint") return a;
                    if (b.Nombre == "money" && a.EsEntero) return b;
                    if (a.EsDecimal || b.EsDecimal)
                    {
                        int sa = a.EsDecimal ? a.EscalaEfectiva : 0, sb = b.EsDecimal ? b.EscalaEfectiva : 0;
                        int esc = be.BinaryExpressionType == BinaryExpressionType.Multiply ? Math.Min(sa + sb, 12)
                                : be.BinaryExpressionType == BinaryExpressionType.Divide ? Math.Max(6, sa) : Math.Max(sa, sb);
                        // The precision of a decimal result is always 38 in this stub. SQL Server
                        // derives it from the operands, for example max(s1,s2) + max(p1-s1,p2-s2)
                        // + 1 for addition, capped at 38.
                        return new TipoSql("decimal", 0, 38, (byte)esc);
                    }
                    if (a.Nombre == "bigint" || b.Nombre == "bigint") return Entero("bigint");
                    return Entero("int");
                case FunctionCall f: return InferirFuncion(f, ambito, vars);
            }
            return null;
        }

        static TipoSql TipoConLargo(DataTypeReference d)
        {
            var t = Tipo(d);
            if (t != null && (t.EsTexto || t.EsBinario) && t.Longitud == 0) t.Longitud = 30;
            return t;
        }

        public static QuerySpecification PrimeraEspecificacion(QueryExpression q)
        {
            while (true)
            {
                switch (q)
                {
                    case QuerySpecification s: return s;
                    case BinaryQueryExpression b: q = b.FirstQueryExpression; break;
                    case QueryParenthesisExpression p: q = p.QueryExpression; break;
                    default: return null;
                }
            }
        }

        TipoSql InferirFuncion(FunctionCall f, Dictionary<string, string> ambito, IDictionary<string, Variable> vars)
        {
            var p = f.Parameters;
            TipoSql Arg(int i) => p.Count > i ? Inferir(p[i], ambito, vars) : null;
            switch (f.FunctionName.Value.ToUpperInvariant())
            {
                case "COUNT": case "LEN": case "CHARINDEX": case "DATALENGTH": case "DATEDIFF": case "DATEPART": case "YEAR": case "MONTH": case "DAY":
                case "OBJECT_ID": case "PATINDEX": case "ISNUMERIC": case "ISDATE": case "SIGN": case "ASCII": case "UNICODE": case "ERROR_NUMBER":
                case "ERROR_SEVERITY": case "ERROR_STATE":
                    return Entero("int");
                case "COUNT_BIG": case "ROW_NUMBER": case "RANK": case "DENSE_RANK": case "NTILE": return Entero("bigint");
                case "SUM":
                    var s = Arg(0);
                    if (s == null) return null;
                    if (s.Nombre is "int" or "smallint" or "tinyint" or "bit") return Entero("int");
                    if (s.Nombre == "decimal") return new TipoSql("decimal", 0, 38, s.Escala);
                    return s;
                case "AVG":
                    var av = Arg(0);
                    if (av == null) return null;
                    if (av.Nombre is "smallint" or "tinyint" or "bit") return Entero("int");
                    if (av.Nombre == "decimal") return new TipoSql("decimal", 0, 38, (byte)Math.Max(6, (int)av.Escala));
                    return av;
                case "MIN": case "MAX": case "ABS": case "ROUND": case "CEILING": case "FLOOR": case "FIRST_VALUE": case "LAST_VALUE": case "LAG": case "LEAD":
                    return Arg(0);
                case "ISNULL": return Arg(0) ?? Arg(1);
                case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": case "EOMONTH": return new TipoSql("datetime");
                case "DATEADD": return Arg(2) is TipoSql tf && tf.EsFecha ? tf : new TipoSql("datetime");
                case "NEWID": return new TipoSql("uniqueidentifier");
                case "SCOPE_IDENTITY": case "IDENT_CURRENT": return new TipoSql("decimal", 0, 38, 0);
                case "POWER": case "SQRT": case "SQUARE": case "LOG": case "LOG10": case "EXP": case "PI": case "RAND": return new TipoSql("float");
                case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "TRIM": case "REPLACE": case "SUBSTRING": case "STUFF": case "REPLICATE":
                case "FORMAT": case "CONCAT": case "STR": case "REVERSE": case "SPACE": case "DB_NAME": case "SUSER_SNAME": case "SUSER_NAME": case "USER_NAME":
                case "HOST_NAME": case "APP_NAME": case "ERROR_MESSAGE": case "DATENAME": case "STRING_AGG": case "CHAR": case "NCHAR":
                    // All these string functions are typed nvarchar(4000) in this stub. SQL Server
                    // keeps the argument's type for functions such as UPPER, LOWER or REPLACE, so
                    // a varchar(10) input stays varchar.
                    return new TipoSql("nvarchar", 4000);
                case "CHOOSE": return Arg(1);
            }
            return null;
        }
        #endregion
    }
}
