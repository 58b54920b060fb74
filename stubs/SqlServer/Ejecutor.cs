// Stand-in for SQL Server (not available here): runs T-SQL batches statement by statement.
// Control flow (IF, BEGIN/END, DECLARE/SET/SELECT @x)
// is interpreted here; each query or DML statement is translated by Traductor and run on SQLite,
// with the T-SQL variables bound as SQLite parameters.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStub
{
    public sealed class Contexto
    {
        public readonly Dictionary<string, Variable> Vars = new Dictionary<string, Variable>(StringComparer.OrdinalIgnoreCase);
        public TdsEscritor W;
        public bool EnProc;
        public readonly List<string> TablasVariable = new List<string>();
    }

    public sealed partial class Sesion
    {
        const ushort DoneMore = 0x01, DoneCount = 0x10;
        const ushort CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;

        /// <summary>Runs a batch; errors go up as ErrorSql.</summary>
        public void EjecutarLote(string sql, Contexto cx)
        {
            var script = Analizar(sql);
            try
            {
                foreach (var lote in script.Batches)
                    foreach (var st in lote.Statements)
                        Ejecutar(st, cx);
            }
            finally
            {
                foreach (var tv in cx.TablasVariable) { try { Sql("DROP TABLE IF EXISTS " + tv); } catch (ErrorSql) { } }
                cx.TablasVariable.Clear();
            }
        }

        /// <summary>Runs a script file (schema, seed): each statement on its own; failures are reported on stderr.</summary>
        public void EjecutarScript(string sql, string origen)
        {
            TSqlScript script;
            try { script = Analizar(sql); }
            catch (ErrorSql e) { Console.Error.WriteLine($"{origen}: {e.Message}"); return; }
            var cx = new Contexto { W = new TdsEscritor() };
            foreach (var lote in script.Batches)
            {
                foreach (var st in lote.Statements)
                {
                    try { Ejecutar(st, cx); }
                    catch (ErrorSql e) { Console.Error.WriteLine($"{origen}: {e.Message}"); }
                }
                cx.Vars.Clear();
            }
        }

        void Done(Contexto cx, ushort cmd, long filas)
        {
            RowCount = filas;
            cx.W.Done(cx.EnProc ? TdsEscritor.DoneInProc : TdsEscritor.DoneToken, (ushort)(DoneMore | (NoCount ? 0 : DoneCount)), cmd, filas);
        }

        public void Ejecutar(TSqlStatement st, Contexto cx)
        {
            switch (st)
            {
                case SelectStatement s: Select(s, cx); break;
                case InsertStatement or UpdateStatement or DeleteStatement: Modificar((DataModificationStatement)st, cx); break;
                case DeclareVariableStatement dv:
                    {
                        var t = new Traductor(this, dv);
                        foreach (var d in dv.Declarations)
                        {
                            var tipo = Traductor.Tipo(d.DataType);
                            // Declaring a variable again here silently replaces it. SQL Server
                            // instead rejects a second DECLARE of the same name in one batch with
                            // error 134.
                            cx.Vars[d.VariableName.Value] = new Variable(tipo, d.Value == null ? null : Funciones.Convertir(Evaluar(d.Value, t, cx), tipo));
                        }
                        break;
                    }
                case DeclareTableVariableStatement dt:
                    {
                        var nombre = Traductor.NombreVariableTabla(dt.Body.VariableName.Value);
                        Sql("DROP TABLE IF EXISTS " + nombre);
                        CrearTabla(nombre, dt.Body.Definition, new Traductor(this, dt));
                        cx.TablasVariable.Add(nombre);
                        OlvidarTipos();
                        break;
                    }
                case SetVariableStatement sv:
                    {
                        if (sv.Expression == null) throw NoSoportado(st);
                        var t = new Traductor(this, sv);
                        var nombre = sv.Variable.Name;
                        if (!cx.Vars.TryGetValue(nombre, out var v)) throw new ErrorSql(137, $"Must declare the scalar variable \"{nombre}\".", 15);
                        var texto = t.Texto(sv.Expression);
                        if (sv.AssignmentKind != AssignmentKind.Equals) { t.Variables.Add(nombre.ToLowerInvariant()); texto = Traductor.Compuesto(sv.AssignmentKind, nombre.ToLowerInvariant(), texto); }
                        v.Valor = Funciones.Convertir(Escalar("SELECT " + texto, t, cx), v.Tipo);
                        break;
                    }
                case IfStatement ifs:
                    if (Condicion(ifs.Predicate, new Traductor(this, ifs.Predicate), cx)) Ejecutar(ifs.ThenStatement, cx);
                    else if (ifs.ElseStatement != null) Ejecutar(ifs.ElseStatement, cx);
                    break;
                case BeginEndBlockStatement b: Bloque(b.StatementList, cx); break;
                // PRINT is dropped here and nothing reaches the client. SQL Server returns the
                // printed text to the client as an informational message.
                case PrintStatement: break;
                case PredicateSetStatement ps:
                    if (ps.Options.HasFlag(SetOptions.NoCount)) NoCount = ps.IsOn;
                    break;
                case CreateTableStatement ct:
                    CrearTabla(new Traductor(this, ct).NombreTabla(ct.SchemaObjectName), ct.Definition, new Traductor(this, ct));
                    OlvidarTipos();
                    break;
                // Only non-INSTEAD OF triggers whose body is entirely INSERT/UPDATE/DELETE
                // statements are accepted. Any other trigger falls to the default error, whereas
                // SQL Server accepts it.
                case TriggerStatementBody tr when tr.TriggerType != TriggerType.InsteadOf && tr.StatementList.Statements.All(s => s is DataModificationStatement):
                    {
                        // AFTER trigger whose body is plain DML (no inserted/deleted): a SQLite trigger per action, FOR EACH ROW
                        var t = new Traductor(this, tr);
                        var tabla = t.NombreTabla(tr.TriggerObject.Name);
                        var cuerpo = string.Concat(tr.StatementList.Statements.Select(s => t.Texto(s) + "; "));
                        foreach (var a in tr.TriggerActions)
                        {
                            var n = Traductor.Cita(tr.Name.BaseIdentifier.Value + (tr.TriggerActions.Count > 1 ? "_" + a.TriggerActionType : ""));
                            if (tr is AlterTriggerStatement or CreateOrAlterTriggerStatement) Sql("DROP TRIGGER IF EXISTS " + n);
                            // The SQLite trigger fires once for each affected row and has no
                            // inserted/deleted tables. In SQL Server a DML trigger fires once per
                            // statement, even when the statement affects no rows.
                            Sql($"CREATE TRIGGER {n} AFTER {a.TriggerActionType.ToString().ToUpperInvariant()} ON {tabla} FOR EACH ROW BEGIN {cuerpo}END");
                        }
                        break;
                    }
                // These SET statements are accepted and ignored here. In SQL Server, SET ROWCOUNT
                // caps the rows a statement returns or changes, and SET TEXTSIZE cuts long text
                // values.
                case SetOnOffStatement or SetTransactionIsolationLevelStatement or SetRowCountStatement or SetCommandStatement
                    or SetIdentityInsertStatement or SetTextSizeStatement or SetErrorLevelStatement:
                    break;
                // Statements with no case in this switch fail with error 50000 in this stub, where
                // SQL Server would run them.
                default: throw NoSoportado(st);
            }
        }

        static ErrorSql NoSoportado(TSqlFragment f) =>
            new ErrorSql(50000, $"The SQL Server stand-in does not handle this statement ({f.GetType().Name}).");

        void Bloque(StatementList l, Contexto cx)
        {
            foreach (var s in l.Statements)
                Ejecutar(s, cx);
        }

        object Evaluar(ScalarExpression e, Traductor t, Contexto cx) => e == null ? null : Escalar("SELECT " + t.Texto(e), t, cx);

        bool Condicion(BooleanExpression p, Traductor t, Contexto cx) =>
            Funciones.Entero(Escalar($"SELECT CASE WHEN {t.Texto(p)} THEN 1 ELSE 0 END", t, cx) ?? 0L) == 1;

        #region SELECT
        void Select(SelectStatement s, Contexto cx)
        {
            var t = new Traductor(this, s);
            var spec = s.QueryExpression as QuerySpecification;
            int fin = s.QueryExpression.LastTokenIndex;
            if (spec != null && spec.SelectElements.Any(e => e is SelectSetVariable))
            {
                // SELECT @x = ..., @y = ... FROM ...: the variables take the last row's values
                var rs = Consultar(t.Rango(s.FirstTokenIndex, fin), t, cx);
                var asign = spec.SelectElements.Cast<SelectSetVariable>().ToList();
                foreach (var fila in rs.Filas)
                    for (int i = 0; i < asign.Count; i++)
                    {
                        if (!cx.Vars.TryGetValue(asign[i].Variable.Name, out var v)) throw new ErrorSql(137, $"Must declare the scalar variable \"{asign[i].Variable.Name}\".", 15);
                        v.Valor = Funciones.Convertir(fila[i], v.Tipo);
                    }
                RowCount = rs.Filas.Count;
                return;
            }
            if (s.Into != null)
            {
                t.OmitirConClave(s.Into);
                var destino = t.NombreTabla(s.Into);
                Sql($"CREATE TABLE {destino} AS {t.Rango(s.FirstTokenIndex, fin)}", t, cx);
                OlvidarTipos();
                Done(cx, CmdSelect, Escalar($"SELECT count(*) FROM {destino}", null, null) is long n ? n : 0);
                return;
            }
            var res = Consultar(t.Rango(s.FirstTokenIndex, fin), t, cx);
            Tipar(res, s.QueryExpression, t, cx, null);
            cx.W.Resultado(res);
            Done(cx, CmdSelect, res.Filas.Count);
        }

        /// <summary>Column types (and the empty names of unnamed expressions) from the select list, else from SQLite.</summary>
        void Tipar(ResultSet rs, QueryExpression q, Traductor t, Contexto cx, Dictionary<string, string> ambitoExtra)
        {
            var spec = Traductor.PrimeraEspecificacion(q);
            var elementos = spec?.SelectElements;
            bool mapea = elementos != null && elementos.Count == rs.Nombres.Count && elementos.All(e => e is SelectScalarExpression);
            var ambito = spec != null ? t.Ambito(spec.FromClause, ambitoExtra) : null;
            Tipar(rs, mapea ? elementos.Cast<SelectScalarExpression>().ToList() : null, t, cx, ambito);
        }

        void Tipar(ResultSet rs, List<SelectScalarExpression> elementos, Traductor t, Contexto cx, Dictionary<string, string> ambito)
        {
            for (int i = 0; i < rs.Nombres.Count; i++)
            {
                TipoSql tipo = null;
                if (elementos != null)
                {
                    var e = elementos[i];
                    try { tipo = t.Inferir(e.Expression, ambito, cx.Vars); } catch (ErrorSql) { }
                    if (e.ColumnName == null && !(e.Expression is ColumnReferenceExpression)) rs.Nombres[i] = "";
                }
                // declared type of a column; CREATE TABLE AS gives affinities only (NUM: decimals as REAL)
                if (tipo == null && !string.IsNullOrEmpty(rs.Declarados[i]) && rs.Declarados[i] != "NUM")
                    tipo = TipoSql.Parse(rs.Declarados[i] == "TEXT" ? "nvarchar" : rs.Declarados[i] == "REAL" ? "float" : rs.Declarados[i]);
                rs.Tipos.Add(tipo ?? TipoDeValores(rs, i));
            }
        }

        /// <summary>Type of a column known only from its values.</summary>
        static TipoSql TipoDeValores(ResultSet rs, int i)
        {
            bool texto = false, real = false, bin = false, grande = false; int escala = 0;
            foreach (var f in rs.Filas)
            {
                var v = f[i];
                switch (v)
                {
                    case null: continue;
                    case string: texto = true; break;
                    case byte[]: bin = true; break;
                    case double d:
                        real = true;
                        var s = ((decimal)d).ToString(Funciones.Inv);
                        int p = s.IndexOf('.');
                        if (p >= 0) escala = Math.Max(escala, Math.Min(10, s.Length - p - 1));
                        break;
                    case long l: if (l > int.MaxValue || l < int.MinValue) grande = true; break;
                }
            }
            if (texto) return new TipoSql("nvarchar", 4000);
            if (bin) return new TipoSql("varbinary", 8000);
            if (real) return new TipoSql("decimal", 0, 38, (byte)escala);
            return new TipoSql(grande ? "bigint" : "int");
        }
        #endregion

        #region INSERT / UPDATE / DELETE
        static NamedTableReference BuscarTabla(TableReference r, string nombre)
        {
            switch (r)
            {
                case NamedTableReference n when (n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value).Equals(nombre, StringComparison.OrdinalIgnoreCase): return n;
                case JoinTableReference j: return BuscarTabla(j.FirstTableReference, nombre) ?? BuscarTabla(j.SecondTableReference, nombre);
                case JoinParenthesisTableReference p: return BuscarTabla(p.Join, nombre);
            }
            return null;
        }

        /// <summary>The real table of an UPDATE/DELETE, the name its rows go by, and the FROM text that holds it.</summary>
        static (string tabla, string refe, string from) Destino(TableReference target, FromClause from, Traductor t)
        {
            string tabla;
            string nombre;
            switch (target)
            {
                case NamedTableReference n: tabla = t.NombreTabla(n.SchemaObject); nombre = n.SchemaObject.BaseIdentifier.Value; break;
                case VariableTableReference v: tabla = Traductor.NombreVariableTabla(v.Variable.Name); nombre = v.Variable.Name; break;
                default: throw NoSoportado(target);
            }
            if (from == null) return (tabla, tabla, tabla);
            var refs = string.Join(", ", from.TableReferences.Select(t.Texto));
            foreach (var r in from.TableReferences)
            {
                var hallada = BuscarTabla(r, nombre);
                if (hallada != null)
                    return (t.NombreTabla(hallada.SchemaObject), hallada.Alias != null ? Traductor.Cita(hallada.Alias) : t.NombreTabla(hallada.SchemaObject), refs);
            }
            return (tabla, tabla, tabla + ", " + refs);
        }

        static bool UsaDeleted(TSqlFragment f)
        {
            var v = new BuscaPrefijo(); f.Accept(v); return v.Hallado;
        }

        sealed class BuscaPrefijo : TSqlFragmentVisitor
        {
            public bool Hallado;
            public override void Visit(ColumnReferenceExpression n)
            {
                var ids = n.MultiPartIdentifier?.Identifiers;
                if (ids != null && ids.Count >= 2 && ids[ids.Count - 2].Value.Equals("deleted", StringComparison.OrdinalIgnoreCase)) Hallado = true;
            }
            public override void Visit(SelectStarExpression n)
            {
                if (n.Qualifier?.Identifiers.Last().Value.Equals("deleted", StringComparison.OrdinalIgnoreCase) == true) Hallado = true;
            }
        }

        void Modificar(DataModificationStatement st, Contexto cx)
        {
            var t = new Traductor(this, st);
            var prefijo = st.WithCtesAndXmlNamespaces != null ? t.Texto(st.WithCtesAndXmlNamespaces) + " " : "";
            string sql, tabla, refe = null, from = null, where = "";
            OutputClause oc; OutputIntoClause oic; ushort cmd;
            switch (st)
            {
                case InsertStatement ins:
                    {
                        var sp = ins.InsertSpecification;
                        tabla = Destino(sp.Target, null, t).tabla;
                        var cols = sp.Columns.Count > 0 ? " (" + string.Join(", ", sp.Columns.Select(c => Traductor.Cita(c.MultiPartIdentifier.Identifiers.Last()))) + ")" : "";
                        string fuente = sp.InsertSource switch
                        {
                            ValuesInsertSource v when v.IsDefaultValues => "DEFAULT VALUES",
                            ValuesInsertSource v => t.Texto(v),
                            SelectInsertSource s => t.Texto(s.Select),
                            _ => throw NoSoportado(sp.InsertSource)
                        };
                        sql = $"{prefijo}INSERT INTO {tabla}{cols} {fuente}";
                        oc = sp.OutputClause; oic = sp.OutputIntoClause; cmd = CmdInsert;
                        break;
                    }
                case UpdateStatement upd:
                    {
                        var sp = upd.UpdateSpecification;
                        (tabla, refe, from) = Destino(sp.Target, sp.FromClause, t);
                        if (sp.WhereClause?.SearchCondition != null) where = " WHERE " + t.Texto(sp.WhereClause.SearchCondition);
                        if (sp.FromClause == null)
                            sql = $"{prefijo}UPDATE {tabla} SET {string.Join(", ", sp.SetClauses.Select(t.Texto))}{where}";
                        else
                        {
                            // UPDATE x SET ... FROM x JOIN y ...: the new values come from a subquery over the same FROM, by rowid
                            var sets = sp.SetClauses.Cast<AssignmentSetClause>().ToList();
                            var cols = sets.Select(a => Traductor.Cita(a.Column.MultiPartIdentifier.Identifiers.Last())).ToList();
                            var vals = sets.Select((a, i) => Traductor.Compuesto(a.AssignmentKind, refe + "." + cols[i], t.Texto(a.NewValue)) + " AS __v" + i);
                            sql = $"{prefijo}UPDATE {tabla} SET {string.Join(", ", cols.Select((c, i) => $"{c} = __j.__v{i}"))} " +
                                  $"FROM (SELECT {refe}.rowid AS __rid, {string.Join(", ", vals)} FROM {from}{where}) AS __j WHERE {tabla}.rowid = __j.__rid";
                        }
                        oc = sp.OutputClause; oic = sp.OutputIntoClause; cmd = CmdUpdate;
                        break;
                    }
                case DeleteStatement del:
                    {
                        var sp = del.DeleteSpecification;
                        (tabla, refe, from) = Destino(sp.Target, sp.FromClause, t);
                        if (sp.WhereClause?.SearchCondition != null) where = " WHERE " + t.Texto(sp.WhereClause.SearchCondition);
                        sql = sp.FromClause == null ? $"{prefijo}DELETE FROM {tabla}{where}"
                            : $"{prefijo}DELETE FROM {tabla} WHERE rowid IN (SELECT {refe}.rowid FROM {from}{where})";
                        oc = sp.OutputClause; oic = sp.OutputIntoClause; cmd = CmdDelete;
                        break;
                    }
                default: throw NoSoportado(st);
            }

            var salida = oc?.SelectColumns ?? oic?.SelectColumns;
            if (salida == null)
            {
                Done(cx, cmd, Sql(sql, t, cx));
                return;
            }

            // OUTPUT: inserted.* from RETURNING; deleted.* of an UPDATE read before it, matched by rowid
            bool previo = st is UpdateStatement && salida.Any(UsaDeleted);
            var porDeleted = salida.Select(e => previo && UsaDeleted(e)).ToList();
            bool abrir = previo;
            if (abrir) Sql("BEGIN IMMEDIATE");
            try
            {
                Dictionary<long, object[]> antes = null;
                ResultSet pre = null;
                if (previo)
                {
                    t.PrefijoDeleted = refe; t.PrefijoInserted = null;
                    pre = Consultar($"SELECT {refe}.rowid, {string.Join(", ", salida.Where((e, i) => porDeleted[i]).Select(t.Texto))} FROM {from}{where}", t, cx);
                    antes = new Dictionary<long, object[]>();
                    foreach (var f in pre.Filas) antes[(long)f[0]] = f;
                }
                t.PrefijoInserted = ""; t.PrefijoDeleted = st is DeleteStatement ? "" : null;
                var ret = salida.Where((e, i) => !porDeleted[i]).Select(t.Texto).ToList();
                var rs = Consultar($"{sql} RETURNING {tabla}.rowid{string.Concat(ret.Select(r => ", " + r))}", t, cx);
                if (abrir) Sql("COMMIT");
                abrir = false;

                // each OUTPUT element gives one column, inserted.* / deleted.* all the table's columns
                var res = new ResultSet();
                int iRet = 1, iPre = 1, todas = Consultar($"SELECT * FROM {tabla} LIMIT 0", null, null).Nombres.Count;
                var fuentes = new List<(ResultSet rs, int col)>();
                for (int i = 0; i < salida.Count; i++)
                    for (int k = salida[i] is SelectStarExpression ? todas : 1; k > 0; k--)
                        fuentes.Add(porDeleted[i] ? (pre, iPre++) : (rs, iRet++));
                foreach (var (r, col) in fuentes) { res.Nombres.Add(r.Nombres[col]); res.Declarados.Add(r.Declarados[col]); }
                foreach (var f in rs.Filas)
                {
                    object[] fa = null;
                    antes?.TryGetValue((long)f[0], out fa);
                    res.Filas.Add(fuentes.Select(x => x.rs == rs ? f[x.col] : fa?[x.col]).ToArray());
                }
                // names and types from the OUTPUT list
                var escalares = salida.All(e => e is SelectScalarExpression) ? salida.Cast<SelectScalarExpression>().ToList() : null;
                var ambito = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { ["inserted"] = tabla, ["deleted"] = tabla };
                if (escalares != null)
                    for (int i = 0; i < escalares.Count; i++)
                        if (escalares[i].Expression is ColumnReferenceExpression c && escalares[i].ColumnName == null)
                            res.Nombres[i] = c.MultiPartIdentifier.Identifiers.Last().Value;
                        else if (escalares[i].ColumnName != null) res.Nombres[i] = escalares[i].ColumnName.Value;
                Tipar(res, escalares, t, cx, ambito);

                if (oic != null)
                {
                    var destino = oic.IntoTable is VariableTableReference vt ? Traductor.NombreVariableTabla(vt.Variable.Name) : t.NombreTabla(((NamedTableReference)oic.IntoTable).SchemaObject);
                    var cols = oic.IntoTableColumns.Count > 0 ? " (" + string.Join(", ", oic.IntoTableColumns.Select(c => Traductor.Cita(c.MultiPartIdentifier.Identifiers.Last()))) + ")" : "";
                    foreach (var f in res.Filas)
                    {
                        var ps = new Dictionary<string, object>();
                        for (int i = 0; i < f.Length; i++) ps["@__o" + i] = f[i];
                        Sql($"INSERT INTO {destino}{cols} VALUES ({string.Join(", ", ps.Keys)})", null, null, ps);
                    }
                }
                else cx.W.Resultado(res);
                Done(cx, cmd, res.Filas.Count);
            }
            finally { if (abrir) try { Sql("ROLLBACK"); } catch (ErrorSql) { } }
        }
        #endregion

        #region DDL
        static bool EsTextoOGuid(string tipo)
        {
            var t = TipoSql.Parse(tipo);
            return t != null && (t.EsTexto || t.Nombre == "uniqueidentifier");
        }

        string DefinicionColumna(ColumnDefinition c, Traductor t, bool comoIdentidad)
        {
            var nombre = Traductor.Cita(c.ColumnIdentifier);
            // SQLite keeps the declared type as written, but takes only numbers inside its parentheses
            var tipo = c.DataType != null ? Traductor.TipoDe(c.DataType).Replace("(max)", "(-1)") : "";
            var sb = new System.Text.StringBuilder(nombre + " " + tipo);
            if (c.ComputedColumnExpression != null) sb.Append(" GENERATED ALWAYS AS (" + t.Texto(c.ComputedColumnExpression) + ")");
            bool noNulo = false;
            foreach (var k in c.Constraints)
                switch (k)
                {
                    case NullableConstraintDefinition n: noNulo = !n.Nullable; break;
                    case UniqueConstraintDefinition u: sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE"); break;
                    case CheckConstraintDefinition ck: sb.Append(" CHECK (" + t.Texto(ck.CheckCondition) + ")"); break;
                }
            if (tipo is "timestamp" or "rowversion")
                sb.Append(" DEFAULT (tsql_rowversion())");   // 8 bytes, big-endian, growing: compared as SQL Server compares them
            else if (c.DefaultConstraint != null)
            {
                var e = c.DefaultConstraint.Expression;
                while (e is ParenthesisExpression pe) e = pe.Expression;
                sb.Append(" DEFAULT (" + t.Texto(e) + ")");
            }
            if (noNulo && !comoIdentidad) sb.Append(" NOT NULL");
            // A collation name containing _CS maps to binary comparison, and every other name maps
            // to SQLite's NOCASE, which folds only ASCII letters. SQL Server collations also set
            // accent, width and kana sensitivity and their own sort order, and none of these is
            // kept here.
            if (c.Collation != null) sb.Append(c.Collation.Value.IndexOf("_CS", StringComparison.OrdinalIgnoreCase) >= 0 ? " COLLATE BINARY" : " COLLATE NOCASE");
            else if (EsTextoOGuid(tipo)) sb.Append(" COLLATE NOCASE");
            return sb.ToString();
        }

        void CrearTabla(string nombre, TableDefinition def, Traductor t)
        {
            var (esquema, plano) = Partir(nombre);
            bool temporal = esquema == "temp";
            var pkTabla = def.TableConstraints.OfType<UniqueConstraintDefinition>().FirstOrDefault(u => u.IsPrimaryKey);
            var ident = def.ColumnDefinitions.FirstOrDefault(c => c.IdentityOptions != null);
            bool pkEnLinea(ColumnDefinition c) => c.Constraints.OfType<UniqueConstraintDefinition>().Any(u => u.IsPrimaryKey);
            bool identEsPk = ident != null && (pkEnLinea(ident)
                || (pkTabla != null && pkTabla.Columns.Count == 1 && pkTabla.Columns[0].Column.MultiPartIdentifier.Identifiers.Last().Value.Equals(ident.ColumnIdentifier.Value, StringComparison.OrdinalIgnoreCase))
                || (pkTabla == null && !def.ColumnDefinitions.Any(pkEnLinea)));
            var partes = new List<string>(); var despues = new List<string>();
            foreach (var c in def.ColumnDefinitions)
            {
                if (c == ident && identEsPk)
                {
                    partes.Add(Traductor.Cita(c.ColumnIdentifier) + " INTEGER PRIMARY KEY AUTOINCREMENT");
                    var tipo = Traductor.TipoDe(c.DataType);
                    if (tipo != "int" && !temporal)
                        despues.Add($"INSERT OR REPLACE INTO {(esquema != null ? Traductor.Cita(esquema) + "." : "")}__tsql_tipos VALUES ('{plano.Replace("'", "''")}', '{c.ColumnIdentifier.Value.Replace("'", "''")}', '{tipo}')");
                    // Only the IDENTITY seed is carried over, through sqlite_sequence. The
                    // increment is ignored and new values follow SQLite's rowid counter, unlike
                    // SQL Server, where IDENTITY(1,10) gives 1, 11, 21.
                    var semilla = ident.IdentityOptions.IdentitySeed is IntegerLiteral il ? long.Parse(il.Value) : 1;
                    if (semilla != 1)
                        despues.Add($"INSERT INTO {(esquema != null ? Traductor.Cita(esquema) + "." : "")}sqlite_sequence (name, seq) VALUES ('{plano.Replace("'", "''")}', {semilla - 1})");
                    continue;
                }
                partes.Add(DefinicionColumna(c, t, c == ident));
                if (c.DataType != null && Traductor.TipoDe(c.DataType) is "timestamp" or "rowversion")
                    despues.Add($"CREATE {(temporal ? "TEMP " : "")}TRIGGER {Traductor.Cita("__tsql_rv_" + plano)} AFTER UPDATE ON {Traductor.Cita(plano)} FOR EACH ROW " +
                        $"BEGIN UPDATE {Traductor.Cita(plano)} SET {Traductor.Cita(c.ColumnIdentifier)} = tsql_rowversion() WHERE rowid = NEW.rowid; END");
                if (c == ident) despues.Add(TriggerIdentidad(plano, c.ColumnIdentifier.Value, temporal));
            }
            foreach (var k in def.TableConstraints)
                switch (k)
                {
                    case UniqueConstraintDefinition u when !(u.IsPrimaryKey && identEsPk):
                        partes.Add((u.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", u.Columns.Select(x => Traductor.Cita(x.Column.MultiPartIdentifier.Identifiers.Last()))) + ")");
                        break;
                    case CheckConstraintDefinition ck: partes.Add("CHECK (" + t.Texto(ck.CheckCondition) + ")"); break;
                }
            Sql($"CREATE TABLE {nombre} (\n  {string.Join(",\n  ", partes)}\n)");
            foreach (var d in despues) Sql(d);
        }

        static string TriggerIdentidad(string tabla, string col, bool temporal) =>
            $"CREATE {(temporal ? "TEMP " : "")}TRIGGER {Traductor.Cita("__tsql_ident_" + tabla)} AFTER INSERT ON {Traductor.Cita(tabla)} FOR EACH ROW WHEN NEW.{Traductor.Cita(col)} IS NULL " +
            $"BEGIN UPDATE {Traductor.Cita(tabla)} SET {Traductor.Cita(col)} = NEW.rowid WHERE rowid = NEW.rowid; END";
        #endregion

        #region sp_executesql
        public sealed class Argumento
        {
            public string Nombre; public object Valor; public TipoSql Tipo; public bool Salida;
        }

        /// <summary>sp_executesql: args[0] the statement, args[1] the parameter declarations, then the values by name.</summary>
        public void EjecutarSql(List<Argumento> args, TdsEscritor w)
        {
            var cx = new Contexto { W = w, EnProc = true };
            var texto = Funciones.Texto(args[0].Valor) ?? "";
            var declarados = new Dictionary<string, TipoSql>(StringComparer.OrdinalIgnoreCase);
            if (args.Count > 1 && Funciones.Texto(args[1].Valor) is string decl && decl.Trim().Length > 0)
                foreach (var d in DividirDeclaraciones(decl))
                {
                    var m = System.Text.RegularExpressions.Regex.Match(d.Trim(), @"^(@[\w@#$]+)\s+(?:AS\s+)?(.+?)(\s*=\s*.+?)?(\s+(out|output|readonly))?$", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
                    if (m.Success) declarados[m.Groups[1].Value] = TipoSql.Parse(m.Groups[2].Value);
                }
            var valores = args.Skip(2).ToList();
            int pos = 0;
            foreach (var d in declarados)
            {
                var a = valores.FirstOrDefault(x => x.Nombre != null && x.Nombre.Equals(d.Key, StringComparison.OrdinalIgnoreCase)) ?? (pos < valores.Count && valores[pos].Nombre == null ? valores[pos] : null);
                pos++;
                cx.Vars[d.Key] = new Variable(d.Value ?? a?.Tipo, a == null ? null : Funciones.Convertir(a.Valor, d.Value));
            }
            foreach (var a in valores.Where(a => a.Nombre != null && !cx.Vars.ContainsKey(a.Nombre))) cx.Vars[a.Nombre] = new Variable(a.Tipo, a.Valor);
            EjecutarLote(texto, cx);
            foreach (var a in valores.Where(a => a.Salida && a.Nombre != null)) a.Valor = cx.Vars[a.Nombre].Valor;
        }

        static IEnumerable<string> DividirDeclaraciones(string decl)
        {
            int nivel = 0, ini = 0;
            for (int i = 0; i < decl.Length; i++)
            {
                if (decl[i] == '(') nivel++;
                else if (decl[i] == ')') nivel--;
                else if (decl[i] == ',' && nivel == 0) { yield return decl.Substring(ini, i - ini); ini = i + 1; }
            }
            yield return decl.Substring(ini);
        }
        #endregion
    }
}
