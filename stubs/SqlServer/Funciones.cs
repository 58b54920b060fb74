// Stand-in for SQL Server (not available here): T-SQL types and the T-SQL functions that the
// translated statements call, registered on each SQLite connection. Values live in SQLite as
// long, double, string (datetimes 'yyyy-MM-dd HH:mm:ss.fff', GUIDs uppercase) or byte[].
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStub
{
    /// <summary>Error that reaches the client as an ERROR token (SqlException).</summary>
    public sealed class ErrorSql : Exception
    {
        public int Numero; public byte Clase;
        public ErrorSql(int numero, string mensaje, byte clase = 16) : base(mensaje) { Numero = numero; Clase = clase; }
    }

    /// <summary>Declared T-SQL type of a column, variable or expression.</summary>
    public sealed class TipoSql
    {
        public string Nombre;      // base name in lowercase: int, decimal, nvarchar, datetime...
        public int Longitud;       // -1 = MAX, 0 = not given
        public byte Precision, Escala;

        public TipoSql(string nombre, int longitud = 0, byte precision = 0, byte escala = 0)
        { Nombre = nombre; Longitud = longitud; Precision = precision; Escala = escala; }

        static readonly Regex Forma = new Regex(@"^\s*([a-z_][a-z0-9_ ]*?)\s*(\(\s*(max|-?\d+)\s*(,\s*(\d+)\s*)?\))?\s*$", RegexOptions.IgnoreCase);

        /// <summary>Reads a type text such as "DECIMAL(18, 2)", "[nvarchar](max)" or SQLite's "INTEGER".</summary>
        public static TipoSql Parse(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return null;
            var m = Forma.Match(texto.Replace("[", "").Replace("]", "").Replace("\"", ""));
            if (!m.Success) return null;
            string n = m.Groups[1].Value.ToLowerInvariant().Trim();
            if (n.StartsWith("sys.") || n.StartsWith("dbo.")) n = n.Substring(4);
            int a = 0, b = 0;
            if (m.Groups[3].Success) a = m.Groups[3].Value.Equals("max", StringComparison.OrdinalIgnoreCase) ? -1 : int.Parse(m.Groups[3].Value);
            if (m.Groups[5].Success) b = int.Parse(m.Groups[5].Value);
            switch (n)
            {
                case "integer": return new TipoSql("int");
                case "numeric": case "dec": case "decimal":
                    return new TipoSql("decimal", 0, (byte)(a > 0 ? a : 18), (byte)b);
                case "double precision": case "double": return new TipoSql("float");
                case "float": return new TipoSql(a > 0 && a <= 24 ? "real" : "float");
                case "sysname": return new TipoSql("nvarchar", 128);
                case "rowversion": case "timestamp": return new TipoSql("varbinary", 8);
                case "character varying": return new TipoSql("varchar", a);
                case "boolean": return new TipoSql("bit");
                case "datetime2": case "time": case "datetimeoffset": return new TipoSql(n, 0, 0, (byte)(m.Groups[3].Success ? a : 7));
                default: return new TipoSql(n, a);
            }
        }

        public bool EsTexto => Nombre is "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "xml" or "sql_variant";
        public bool EsFecha => Nombre is "datetime" or "datetime2" or "smalldatetime" or "date" or "time" or "datetimeoffset";
        public bool EsEntero => Nombre is "int" or "bigint" or "smallint" or "tinyint" or "bit";
        public bool EsDecimal => Nombre is "decimal" or "money" or "smallmoney";
        public bool EsFlotante => Nombre is "float" or "real";
        public bool EsNumero => EsEntero || EsDecimal || EsFlotante;
        public bool EsBinario => Nombre is "binary" or "varbinary" or "image";
        public int EscalaEfectiva => Nombre is "money" or "smallmoney" ? 4 : Escala;

        public override string ToString()
        {
            if (Nombre == "decimal") return $"decimal({Precision},{Escala})";
            if (Longitud == -1) return Nombre + "(max)";
            return Longitud > 0 ? $"{Nombre}({Longitud})" : Nombre;
        }
    }

    /// <summary>T-SQL functions and conversions over SQLite values.</summary>
    public static class Funciones
    {
        public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        public const string FormatoFecha = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public static bool Nulo(object o) => o == null || o is DBNull;
        public static string TextoFecha(DateTime d) => d.ToString(FormatoFecha, Inv);

        static readonly string[] FormatosFecha = {
            "yyyy-MM-dd HH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-dd HH:mm:ss.fffffff",
            "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-ddTHH:mm:ss.fffffff", "yyyy-MM-ddTHH:mm:ssK",
            "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm:ss.fff", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "HH:mm:ss", "HH:mm:ss.fff", "HH:mm" };

        /// <summary>Reads a datetime from a stored or literal value; estilo is CONVERT's style (103 = dd/mm/yyyy...).</summary>
        public static bool TryFecha(object v, out DateTime d, int estilo = 0)
        {
            d = default;
            if (Nulo(v)) return false;
            if (v is DateTime dt) { d = dt; return true; }
            if (v is long || v is double) { d = Base1900.AddDays(Convert.ToDouble(v, Inv)); return true; }
            var s = Convert.ToString(v, Inv).Trim();
            if (s.Length == 0) { d = Base1900; return true; }
            if (estilo is 3 or 103 or 4 or 104 or 5 or 105)
            {
                var f = estilo % 100 == 3 ? "dd/MM/yyyy" : estilo % 100 == 4 ? "dd.MM.yyyy" : "dd-MM-yyyy";
                if (DateTime.TryParseExact(s, new[] { f, f + " HH:mm:ss", f + " HH:mm", f.Replace("yyyy", "yy") }, Inv, DateTimeStyles.None, out d)) return true;
            }
            if (DateTime.TryParseExact(s, FormatosFecha, Inv, DateTimeStyles.None, out d))
            {
                if (s.Length <= 12 && s.Contains(':') && !s.Contains('-')) d = Base1900.Add(d.TimeOfDay);
                return true;
            }
            return DateTime.TryParse(s, Inv, DateTimeStyles.None, out d);
        }

        public static DateTime Fecha(object v, int estilo = 0)
        {
            if (TryFecha(v, out var d, estilo)) return d;
            throw new ErrorSql(241, "Conversion failed when converting date and/or time from character string.");
        }

        /// <summary>Number from a SQLite value: long for integers, double otherwise; null when it is no number.</summary>
        public static object Numero(object v)
        {
            switch (v)
            {
                case long or double: return v;
                case int i: return (long)i;
                case bool b: return b ? 1L : 0L;
                case decimal m: return (double)m;
                case string s:
                    s = s.Trim();
                    if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var l)) return l;
                    if (double.TryParse(s, NumberStyles.Float, Inv, out var f)) return f;
                    return null;
                default: return null;
            }
        }

        public static decimal Decimal(object v)
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (decimal)d;
                case decimal m: return m;
                case string s when decimal.TryParse(s.Trim(), NumberStyles.Float, Inv, out var m2): return m2;
                case string s when double.TryParse(s.Trim(), NumberStyles.Float, Inv, out var d2): return (decimal)d2;
            }
            throw new ErrorSql(8114, $"Error converting data type nvarchar to numeric ('{v}').");
        }

        public static long Entero(object v, string tipo = "int")
        {
            switch (v)
            {
                case long l: return l;
                case double d: return (long)Math.Truncate(d);
                case bool b: return b ? 1 : 0;
                case string s:
                    var n = Numero(s);
                    if (n is long l2) return l2;
                    if (n is double d2 && s.Contains('.') == false) return (long)d2;
                    if (n is double d3 && tipo == "bit") return d3 != 0 ? 1 : 0;
                    if (tipo == "bit" && bool.TryParse(s.Trim(), out var bb)) return bb ? 1 : 0;
                    break;
                case byte[] bs when bs.Length <= 8: long r = 0; foreach (var x in bs) r = (r << 8) | x; return r;
            }
            throw new ErrorSql(245, $"Conversion failed when converting the nvarchar value '{v}' to data type {tipo}.");
        }

        public static string Texto(object v)
        {
            switch (v)
            {
                case null: case DBNull: return null;
                case string s: return s;
                case double d: return d.ToString("G15", Inv);
                case byte[] b: return Encoding.Latin1.GetString(b);
                default: return Convert.ToString(v, Inv);
            }
        }

        /// <summary>CAST / CONVERT to a T-SQL type, giving the SQLite value that stands for it.</summary>
        public static object Convertir(object v, TipoSql t, int estilo = 0)
        {
            if (Nulo(v) || t == null) return Nulo(v) ? null : v;
            switch (t.Nombre)
            {
                case "int": case "bigint": case "smallint": case "tinyint":
                    if (v is string s0 && TryFecha(s0, out var f0) && s0.Contains('-') && !Regex.IsMatch(s0.Trim(), @"^-?\d+$"))
                        return (long)(f0 - Base1900).TotalDays;
                    var e = Entero(v, t.Nombre);
                    long lim = t.Nombre == "int" ? int.MaxValue : t.Nombre == "smallint" ? short.MaxValue : t.Nombre == "tinyint" ? byte.MaxValue : long.MaxValue;
                    if (e > lim || e < (t.Nombre == "tinyint" ? 0 : -lim - 1)) throw new ErrorSql(8115, $"Arithmetic overflow error converting expression to data type {t.Nombre}.");
                    return e;
                case "bit": return Entero(v, "bit") != 0 ? 1L : 0L;
                case "decimal": case "money": case "smallmoney":
                    // The value is rounded to the scale but its precision is never checked, so a
                    // value with too many integer digits comes back as is; SQL Server raises an
                    // arithmetic overflow error there. The result is also kept as a double, not an
                    // exact decimal.
                    return (double)Math.Round(Decimal(v), t.EscalaEfectiva, MidpointRounding.AwayFromZero);
                case "float": case "real":
                    var n = Numero(v);
                    if (n == null) throw new ErrorSql(8114, "Error converting data type nvarchar to float.");
                    return Convert.ToDouble(n, Inv);
                case "datetime": case "datetime2": case "smalldatetime": case "datetimeoffset":
                    // Datetime2 and datetimeoffset are stored with milliseconds only, and
                    // datetimeoffset drops the offset. SQL Server keeps up to seven fractional
                    // digits and the offset.
                    return TextoFecha(Fecha(v, estilo));
                case "date": return TextoFecha(Fecha(v, estilo).Date);
                // The time is always given with three fractional digits, whatever scale the type
                // declares, whereas SQL Server's time(7) shows seven.
                case "time": return Fecha(v, estilo).ToString("HH:mm:ss.fff", Inv);
                case "uniqueidentifier":
                    if (v is byte[] g && g.Length == 16) return new Guid(g).ToString().ToUpperInvariant();
                    if (Guid.TryParse(Texto(v), out var guid)) return guid.ToString().ToUpperInvariant();
                    throw new ErrorSql(8169, "Conversion failed when converting from a character string to uniqueidentifier.");
                case "binary": case "varbinary": case "image":
                    if (v is byte[]) return v;
                    if (v is long l) return BitConverter.GetBytes(l).Reverse().ToArray();
                    return Encoding.Unicode.GetBytes(Texto(v));
                default:
                    string r;
                    if (estilo != 0 && v is string sf && TryFecha(sf, out var fd) && sf.Contains('-'))
                        r = FechaConEstilo(fd, estilo);
                    else if (v is double dv && estilo == 0 && t.EsTexto) r = dv.ToString("0.##########", Inv);
                    else r = Texto(v);
                    int largo = t.Longitud == 0 ? 30 : t.Longitud;
                    if (largo > 0 && r.Length > largo) r = r.Substring(0, largo);
                    return r;
            }
        }

        static string FechaConEstilo(DateTime d, int estilo)
        {
            switch (estilo)
            {
                case 1: return d.ToString("MM/dd/yy", Inv);
                case 101: return d.ToString("MM/dd/yyyy", Inv);
                case 3: return d.ToString("dd/MM/yy", Inv);
                case 103: return d.ToString("dd/MM/yyyy", Inv);
                case 4: return d.ToString("dd.MM.yy", Inv);
                case 104: return d.ToString("dd.MM.yyyy", Inv);
                case 5: return d.ToString("dd-MM-yy", Inv);
                case 105: return d.ToString("dd-MM-yyyy", Inv);
                case 8: case 108: return d.ToString("HH:mm:ss", Inv);
                case 10: return d.ToString("MM-dd-yy", Inv);
                case 110: return d.ToString("MM-dd-yyyy", Inv);
                case 11: return d.ToString("yy/MM/dd", Inv);
                case 111: return d.ToString("yyyy/MM/dd", Inv);
                case 12: return d.ToString("yyMMdd", Inv);
                case 112: return d.ToString("yyyyMMdd", Inv);
                case 23: return d.ToString("yyyy-MM-dd", Inv);
                case 20: case 120: return d.ToString("yyyy-MM-dd HH:mm:ss", Inv);
                case 21: case 121: return d.ToString(FormatoFecha, Inv);
                case 126: return d.ToString("yyyy-MM-ddTHH:mm:ss.fff", Inv);
                // Any style not listed, including unknown numbers, falls back to this form, where
                // SQL Server rejects an invalid style number. The day is also zero-padded here,
                // while SQL Server pads it with a space.
                default: return d.ToString("MMM dd yyyy h:mmtt", Inv);
            }
        }

        #region Fechas
        static string Parte(object p)
        {
            var s = Texto(p).ToLowerInvariant();
            switch (s)
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                default: throw new ErrorSql(155, $"'{s}' is not a recognized datepart option.");
            }
        }

        static object DateAdd(object p, object n, object f)
        {
            if (Nulo(n) || Nulo(f)) return null;
            var d = Fecha(f); var k = Convert.ToDouble(Numero(n) ?? 0, Inv); int i = (int)Math.Truncate(k);
            switch (Parte(p))
            {
                case "year": d = d.AddYears(i); break;
                case "quarter": d = d.AddMonths(3 * i); break;
                case "month": d = d.AddMonths(i); break;
                case "dayofyear": case "day": case "weekday": d = d.AddDays(i); break;
                case "week": d = d.AddDays(7 * i); break;
                case "hour": d = d.AddHours(i); break;
                case "minute": d = d.AddMinutes(i); break;
                case "second": d = d.AddSeconds(i); break;
                case "millisecond": d = d.AddMilliseconds(i); break;
            }
            return TextoFecha(d);
        }

        static object DateDiff(object p, object a, object b)
        {
            if (Nulo(a) || Nulo(b)) return null;
            var x = Fecha(a); var y = Fecha(b);
            switch (Parte(p))
            {
                case "year": return (long)(y.Year - x.Year);
                case "quarter": return (long)((y.Year * 4 + (y.Month - 1) / 3) - (x.Year * 4 + (x.Month - 1) / 3));
                case "month": return (long)((y.Year * 12 + y.Month) - (x.Year * 12 + x.Month));
                case "week": return (long)((y.Date.AddDays(-(int)y.DayOfWeek) - x.Date.AddDays(-(int)x.DayOfWeek)).TotalDays / 7);
                case "hour": return (long)((new DateTime(y.Year, y.Month, y.Day, y.Hour, 0, 0) - new DateTime(x.Year, x.Month, x.Day, x.Hour, 0, 0)).TotalHours);
                case "minute": return (long)Math.Floor((y - x).TotalMinutes + (x.Second + x.Millisecond / 1000.0) / 60 - (y.Second + y.Millisecond / 1000.0) / 60 + 1e-9);
                case "second": return (y.Ticks / TimeSpan.TicksPerSecond) - (x.Ticks / TimeSpan.TicksPerSecond);
                case "millisecond": return (long)(y - x).TotalMilliseconds;
                default: return (long)(y.Date - x.Date).TotalDays;
            }
        }

        static object DatePart(object p, object f)
        {
            if (Nulo(f)) return null;
            var d = Fecha(f);
            switch (Parte(p))
            {
                case "year": return (long)d.Year;
                case "quarter": return (long)((d.Month - 1) / 3 + 1);
                case "month": return (long)d.Month;
                case "dayofyear": return (long)d.DayOfYear;
                case "day": return (long)d.Day;
                case "week": return (long)((d.DayOfYear + (int)new DateTime(d.Year, 1, 1).DayOfWeek - 1) / 7 + 1);
                // Sunday is always day 1 here, as if DATEFIRST were 7; SQL Server's weekday and
                // week numbers follow SET DATEFIRST.
                case "weekday": return (long)d.DayOfWeek + 1;
                case "hour": return (long)d.Hour;
                case "minute": return (long)d.Minute;
                case "second": return (long)d.Second;
                default: return (long)d.Millisecond;
            }
        }
        #endregion

        /// <summary>'+' of T-SQL: concatenation when both sides are strings, date plus days, else a sum.</summary>
        static object Sumar(object a, object b)
        {
            if (Nulo(a) || Nulo(b)) return null;
            if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
            if (a is string sa && b is string sb) return sa + sb;
            if (a is string || b is string)
            {
                var s = (a as string) ?? (string)b; var o = a is string ? b : a;
                if (s.Contains('-') && s.Contains(':') && TryFecha(s, out var f)) return TextoFecha(f.AddDays(Convert.ToDouble(Numero(o) ?? 0, Inv)));
                var ns = Numero(s);
                // A string that is neither a number nor a datetime is concatenated with the other
                // operand. SQL Server instead tries to convert the string to a number and fails
                // with a conversion error.
                if (ns == null) return Texto(a) + Texto(b);
                if (a is string) a = ns; else b = ns;
            }
            // Integers are not checked against the int range, and only sums that overflow a long
            // are caught, which then turn into double. SQL Server raises an arithmetic overflow
            // error in both cases.
            if (a is long la && b is long lb) { try { return checked(la + lb); } catch (OverflowException) { return (double)la + lb; } }
            return Convert.ToDouble(a, Inv) + Convert.ToDouble(b, Inv);
        }

        static object Restar(object a, object b)
        {
            if (Nulo(a) || Nulo(b)) return null;
            if (a is string sa && sa.Contains(':') && TryFecha(sa, out var fa))
            {
                if (b is string sb && TryFecha(sb, out var fb)) return TextoFecha(Base1900.Add(fa - fb));
                return TextoFecha(fa.AddDays(-Convert.ToDouble(Numero(b) ?? 0, Inv)));
            }
            var x = Numero(a) ?? throw new ErrorSql(245, $"Conversion failed when converting the nvarchar value '{a}' to data type int.");
            var y = Numero(b) ?? throw new ErrorSql(245, $"Conversion failed when converting the nvarchar value '{b}' to data type int.");
            if (x is long lx && y is long ly) return lx - ly;
            return Convert.ToDouble(x, Inv) - Convert.ToDouble(y, Inv);
        }

        static object Formato(object[] a)
        {
            if (Nulo(a[0])) return null;
            var fmt = Texto(a[1]);
            CultureInfo c;
            try { c = a.Length > 2 && !Nulo(a[2]) ? CultureInfo.GetCultureInfo(Texto(a[2])) : CultureInfo.GetCultureInfo("en-US"); }
            catch (CultureNotFoundException) { c = Inv; }
            var n = a[0] is string ? null : Numero(a[0]);
            if (n is long l) return l.ToString(fmt, c);
            if (n is double d) return ((decimal)d).ToString(fmt, c);
            if (TryFecha(a[0], out var f)) return f.ToString(fmt, c);
            return Texto(a[0]);
        }

        static object Stuff(object[] a)
        {
            if (Nulo(a[0]) || Nulo(a[1]) || Nulo(a[2])) return null;
            var s = Texto(a[0]); int i = (int)Entero(a[1]) - 1, n = (int)Entero(a[2]);
            if (i < 0 || i > s.Length || n < 0) return null;
            return s.Substring(0, i) + (Texto(a[3]) ?? "") + s.Substring(Math.Min(s.Length, i + n));
        }

        /// <summary>Last rowversion given: microseconds since year 1 at the start, so it keeps growing across runs.</summary>
        static long versionFila = DateTime.UtcNow.Ticks / TimeSpan.TicksPerMicrosecond;

        /// <summary>Registers the T-SQL functions on a connection of the session.</summary>
        public static void Registrar(SqliteConnection cn, Sesion sesion)
        {
            void F(string nombre, Func<object[], object> f) => cn.CreateFunction<object>(nombre, a => f(a), false);
            Func<object, object> num = o => Nulo(o) ? null : Numero(o);

            F("getdate", a => TextoFecha(DateTime.Now));
            // Gives the same millisecond precision as getdate, while SQL Server's sysdatetime
            // returns a datetime2 with up to seven fractional digits.
            F("sysdatetime", a => TextoFecha(DateTime.Now));
            F("getutcdate", a => TextoFecha(DateTime.UtcNow));
            F("newid", a => Guid.NewGuid().ToString().ToUpperInvariant());
            F("len", a => Nulo(a[0]) ? null : (object)(long)Texto(a[0]).TrimEnd(' ').Length);
            // Counts characters for text, so for nvarchar values it gives half of SQL Server's
            // result, which counts bytes.
            F("datalength", a => Nulo(a[0]) ? null : (object)(long)(a[0] is byte[] b ? b.Length : Texto(a[0]).Length));
            F("charindex", a =>
            {
                if (Nulo(a[0]) || Nulo(a[1])) return null;
                int ini = a.Length > 2 && !Nulo(a[2]) ? Math.Max(0, (int)Entero(a[2]) - 1) : 0;
                var s = Texto(a[1]);
                // The match always ignores case, whatever the collation; under a case-sensitive
                // collation SQL Server would respect case.
                return ini > s.Length ? 0L : (long)(s.IndexOf(Texto(a[0]), ini, StringComparison.OrdinalIgnoreCase) + 1);
            });
            // A negative length is treated as zero here, but SQL Server raises an invalid length
            // parameter error for LEFT and RIGHT.
            F("tsql_left", a => Nulo(a[0]) || Nulo(a[1]) ? null : Texto(a[0]).Substring(0, Math.Min(Texto(a[0]).Length, Math.Max(0, (int)Entero(a[1])))));
            F("tsql_right", a =>
            {
                if (Nulo(a[0]) || Nulo(a[1])) return null;
                var s = Texto(a[0]); int n = Math.Min(s.Length, Math.Max(0, (int)Entero(a[1])));
                return s.Substring(s.Length - n);
            });
            F("stuff", Stuff);
            // A negative count gives an empty string here, but SQL Server's REPLICATE returns NULL
            // for it.
            F("replicate", a => Nulo(a[0]) || Nulo(a[1]) ? null : string.Concat(Enumerable.Repeat(Texto(a[0]), Math.Max(0, (int)Entero(a[1])))));
            // A negative count gives an empty string here, but SQL Server's SPACE returns NULL for
            // it.
            F("space", a => Nulo(a[0]) ? null : new string(' ', Math.Max(0, (int)Entero(a[0]))));
            F("reverse", a => Nulo(a[0]) ? null : new string(Texto(a[0]).Reverse().ToArray()));
            F("concat", a => string.Concat(a.Select(x => Texto(x) ?? "")));
            F("ascii", a => Nulo(a[0]) || Texto(a[0]).Length == 0 ? null : (object)(long)Texto(a[0])[0]);
            F("str", a =>
            {
                if (Nulo(a[0])) return null;
                int largo = a.Length > 1 ? (int)Entero(a[1]) : 10, dec = a.Length > 2 ? (int)Entero(a[2]) : 0;
                var s = Math.Round(Convert.ToDouble(num(a[0]), Inv), dec, MidpointRounding.AwayFromZero).ToString("F" + dec, Inv);
                return s.Length > largo ? new string('*', largo) : s.PadLeft(largo);
            });
            F("format", Formato);
            // Only text that parses as an integer or a float counts as numeric. SQL Server's
            // ISNUMERIC also accepts forms such as a lone currency sign, '+' or '.', which give 0
            // here.
            F("isnumeric", a => !Nulo(a[0]) && Numero(a[0]) != null ? 1L : 0L);
            F("isdate", a => !Nulo(a[0]) && a[0] is string && TryFecha(a[0], out _) ? 1L : 0L);
            F("dateadd", a => DateAdd(a[0], a[1], a[2]));
            F("datediff", a => DateDiff(a[0], a[1], a[2]));
            F("datepart", a => DatePart(a[0], a[1]));
            F("datename", a =>
            {
                if (Nulo(a[1])) return null;
                var p = Parte(a[0]); var d = Fecha(a[1]);
                return p == "month" ? d.ToString("MMMM", Inv) : p == "weekday" ? d.DayOfWeek.ToString() : Texto(DatePart(a[0], a[1]));
            });
            F("year", a => DatePart("year", a[0]));
            F("month", a => DatePart("month", a[0]));
            F("day", a => DatePart("day", a[0]));
            F("eomonth", a =>
            {
                if (Nulo(a[0])) return null;
                var d = Fecha(a[0]).Date.AddMonths(a.Length > 1 ? (int)Entero(a[1]) : 0);
                return TextoFecha(new DateTime(d.Year, d.Month, DateTime.DaysInMonth(d.Year, d.Month)));
            });
            F("tsql_rowversion", a => BitConverter.GetBytes(Interlocked.Increment(ref versionFila)).Reverse().ToArray());
            F("tsql_add", a => Sumar(a[0], a[1]));
            F("tsql_sub", a => Restar(a[0], a[1]));
            F("tsql_convert", a => Convertir(a[1], TipoSql.Parse(Texto(a[0])), a.Length > 2 && !Nulo(a[2]) ? (int)Entero(a[2]) : 0));
            F("tsql_tryconvert", a =>
            {
                try { return Convertir(a[1], TipoSql.Parse(Texto(a[0])), a.Length > 2 && !Nulo(a[2]) ? (int)Entero(a[2]) : 0); }
                catch (ErrorSql) { return null; }
            });
            F("tsql_objname", a =>
            {
                if (Nulo(a[0])) return null;
                var partes = Texto(a[0]).Split('.');
                return partes[partes.Length - 1].Trim('[', ']', '"');
            });
            F("tsql_tipobase", a => Nulo(a[0]) ? null : TipoSql.Parse(Texto(a[0]))?.Nombre ?? Texto(a[0]).ToLowerInvariant());
            F("tsql_tipolargo", a =>
            {
                var t = Nulo(a[0]) ? null : TipoSql.Parse(Texto(a[0]));
                return t == null || !(t.EsTexto || t.EsBinario) ? null : (object)(long)(t.Longitud == 0 ? 1 : t.Longitud);
            });
            F("ceiling", a => Nulo(a[0]) ? null : num(a[0]) is long l ? l : Math.Ceiling(Convert.ToDouble(num(a[0]), Inv)));
            F("floor", a => Nulo(a[0]) ? null : num(a[0]) is long l ? l : Math.Floor(Convert.ToDouble(num(a[0]), Inv)));
            // The result is always a double, whereas SQL Server returns the type of the first
            // argument, so POWER(2, -1) gives 0 there and 0.5 here.
            F("power", a => Nulo(a[0]) || Nulo(a[1]) ? null : Math.Pow(Convert.ToDouble(num(a[0]), Inv), Convert.ToDouble(num(a[1]), Inv)));
            // A negative argument gives NaN here, where SQL Server raises an invalid floating
            // point operation error.
            F("sqrt", a => Nulo(a[0]) ? null : Math.Sqrt(Convert.ToDouble(num(a[0]), Inv)));
            F("square", a => Nulo(a[0]) ? null : Math.Pow(Convert.ToDouble(num(a[0]), Inv), 2));
            F("sign", a => Nulo(a[0]) ? null : (object)(long)Math.Sign(Convert.ToDouble(num(a[0]), Inv)));
            // Zero or a negative argument gives infinity or NaN here, where SQL Server raises an
            // invalid floating point operation error.
            F("log", a => Nulo(a[0]) ? null : Math.Log(Convert.ToDouble(num(a[0]), Inv)));
            F("log10", a => Nulo(a[0]) ? null : Math.Log10(Convert.ToDouble(num(a[0]), Inv)));
            F("exp", a => Nulo(a[0]) ? null : Math.Exp(Convert.ToDouble(num(a[0]), Inv)));
            F("pi", a => Math.PI);
            F("db_name", a => a.Length == 0 || Nulo(a[0]) ? sesion.Catalogo : sesion.Catalogos.Nombres().ElementAtOrDefault((int)Entero(a[0]) - 1));
            F("db_id", a =>
            {
                var n = a.Length == 0 || Nulo(a[0]) ? sesion.Catalogo : Texto(a[0]);
                int i = sesion.Catalogos.Nombres().FindIndex(x => x.Equals(n, StringComparison.OrdinalIgnoreCase));
                return i < 0 ? null : (object)(long)(i + 1);
            });
            // Fixed values are reported whatever the host, unlike SQL Server, which describes the
            // running instance; unknown properties give NULL in both.
            F("serverproperty", a => Texto(a[0])?.ToLowerInvariant() switch
            {
                "productversion" => "15.0.2000.5", "productlevel" => "RTM", "edition" => "Developer Edition (64-bit)", "engineedition" => (object)3L,
                "servername" or "machinename" => "SQLSTUB", "collation" => "SQL_Latin1_General_CP1_CI_AS", "isfulltextinstalled" => 0L, _ => null
            });
            F("suser_sname", a => sesion.Usuario);
            F("suser_name", a => sesion.Usuario);
            // Always dbo, whatever the login, while SQL Server gives the database user of the
            // session.
            F("user_name", a => "dbo");
            // Always localhost, while SQL Server reports the workstation name sent by the client.
            F("host_name", a => "localhost");
            F("app_name", a => sesion.Aplicacion ?? "");
            F("error_message", a => sesion.UltimoError?.Message);
            F("error_number", a => sesion.UltimoError == null ? null : (object)(long)sesion.UltimoError.Numero);
            F("error_severity", a => sesion.UltimoError == null ? null : (object)(long)sesion.UltimoError.Clase);
            // The state is always 1 here, while SQL Server returns the state the error was raised
            // with.
            F("error_state", a => sesion.UltimoError == null ? null : (object)1L);
        }
    }
}
