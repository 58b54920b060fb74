// Stand-in for SQL Server (not available here): a TDS 7.4 endpoint on 127.0.0.1 that a SqlClient
// (Mono's System.Data.SqlClient) talks to unchanged. PRELOGIN is answered without encryption; then
// LOGIN7, SQL batches, RPC (sp_executesql) and ATTENTION.
//   SqlServerStub --port 1433 --data DIR --schema schema.sql [--seed CATALOG=seed.sql ...]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;

namespace SqlServerStub
{
    /// <summary>
    /// Serves TDS on the loopback address only. Main reads --port, --data, --schema and --seed,
    /// builds one shared Catalogos, then accepts clients forever; each client gets a ConexionTds
    /// with a rising spid (the first is 51) on its own background thread. In each connection, a
    /// reader thread queues whole messages and handles ATTENTION at once, and Atender answers the
    /// queued messages in order. TdsEscritor and Formato build each reply's token stream, and
    /// Enviar splits it into packets. LeerTipo and LeerValor decode RPC parameters into values for
    /// SQLite.
    /// </summary>
    public static class Programa
    {
        public static int Main(string[] args)
        {
            int puerto = 1433; string datos = "data", esquema = null;
            var semillas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < args.Length; i++)
            {
                string Sig() => i + 1 < args.Length ? args[++i] : throw new ArgumentException("value missing after " + args[i]);
                switch (args[i])
                {
                    case "--port": puerto = int.Parse(Sig()); break;
                    case "--data": datos = Sig(); break;
                    case "--schema": esquema = Path.GetFullPath(Sig()); break;
                    case "--seed":
                        var s = Sig(); int k = s.IndexOf('=');
                        if (k <= 0) throw new ArgumentException("--seed CATALOG=FILE");
                        semillas[s.Substring(0, k)] = Path.GetFullPath(s.Substring(k + 1));
                        break;
                    default:
                        Console.Error.WriteLine("usage: SqlServerStub [--port N] [--data DIR] [--schema FILE.sql] [--seed CATALOG=FILE.sql]...");
                        return 2;
                }
            }
            var catalogos = new Catalogos(datos, esquema, semillas);
            var escucha = new TcpListener(IPAddress.Loopback, puerto);
            escucha.Start();
            Console.WriteLine($"listening on 127.0.0.1:{puerto}");
            Console.Out.Flush();
            int spid = 50;
            while (true)
            {
                var cliente = escucha.AcceptTcpClient();
                var c = new ConexionTds(cliente, catalogos, Interlocked.Increment(ref spid));
                new Thread(c.Atender) { IsBackground = true }.Start();
            }
        }
    }

    /// <summary>Token stream of one answer (the TDS tokens the server sends back).</summary>
    public sealed class TdsEscritor
    {
        public const byte DoneToken = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF;
        public const ushort DoneError = 0x02, DoneAttn = 0x20;
        /// <summary>
        /// Every text column and parameter is described with this one fixed collation, whatever the
        /// schema declares, whereas SQL Server reports each column's own collation.
        /// </summary>
        static readonly byte[] Colacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
        readonly MemoryStream ms = new MemoryStream();
        readonly BinaryWriter w;

        public TdsEscritor() { w = new BinaryWriter(ms, Encoding.Unicode); }
        public TdsEscritor(byte[] crudo) : this() { w.Write(crudo); }
        public byte[] Bytes() => ms.ToArray();

        static void BVarchar(BinaryWriter w, string s) { s ??= ""; w.Write((byte)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }
        static void UsVarchar(BinaryWriter w, string s) { s ??= ""; w.Write((ushort)s.Length); w.Write(Encoding.Unicode.GetBytes(s)); }

        /// <summary>A token with a USHORT length before its body.</summary>
        void ConLargo(byte token, Action<BinaryWriter> cuerpo)
        {
            var m = new MemoryStream(); var b = new BinaryWriter(m);
            cuerpo(b); b.Flush();
            w.Write(token); w.Write((ushort)m.Length); w.Write(m.ToArray());
        }

        public void Done(byte token, ushort estado, ushort cmd, long filas)
        {
            w.Write(token); w.Write(estado); w.Write(cmd); w.Write(filas);
        }

        public void Error(ErrorSql e, int linea = 1) => ConLargo(0xAA, b =>
        {
            b.Write(e.Numero); b.Write((byte)1); b.Write(e.Clase);
            UsVarchar(b, e.Message.Length > 4000 ? e.Message.Substring(0, 4000) : e.Message);
            // Every error carries the server name SQLSTUB, an empty procedure name and state 1,
            // whereas SQL Server sends its own instance name and the real procedure and state.
            BVarchar(b, "SQLSTUB"); BVarchar(b, ""); b.Write(linea);
        });

        public void Env(byte tipo, string nuevo, string viejo) => ConLargo(0xE3, b => { b.Write(tipo); BVarchar(b, nuevo); BVarchar(b, viejo); });

        void EnvBytes(byte tipo, byte[] nuevo, byte[] viejo) => ConLargo(0xE3, b =>
        {
            b.Write(tipo);
            b.Write((byte)nuevo.Length); b.Write(nuevo);
            b.Write((byte)viejo.Length); b.Write(viejo);
        });

        public void CambioBase(string nueva, string vieja) => Env(1, nueva, vieja);
        public void Colaciones() => EnvBytes(7, Colacion, new byte[0]);
        public void ResetAck() => EnvBytes(18, new byte[0], new byte[0]);

        public void LoginAck() => ConLargo(0xAD, b =>
        {
            // The TDS version (7.4) and server version (15.0.2000) are fixed here, whatever
            // version the client asked for in LOGIN7, unlike SQL Server, which answers with the
            // version it negotiates.
            b.Write((byte)1); b.Write(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarchar(b, "Microsoft SQL Server");
            b.Write(new byte[] { 15, 0, 0x07, 0xD0 });
        });

        public void EstadoRetorno(int estado) { w.Write((byte)0x79); w.Write(estado); }

        public void ValorRetorno(int ordinal, string nombre, TipoSql tipo, object valor)
        {
            var f = Formato.De(tipo, new[] { valor });
            var m = new MemoryStream(); var b = new BinaryWriter(m);
            f.Valor(b, valor); b.Flush();   // conversion errors come out before anything is written
            w.Write((byte)0xAC); w.Write((ushort)ordinal); BVarchar(w, nombre); w.Write((byte)0x01);
            w.Write(0); w.Write((ushort)0x0001); f.TipoInfo(w); w.Write(m.ToArray());
        }

        /// <summary>COLMETADATA and ROW tokens of a result set.</summary>
        public void Resultado(ResultSet rs)
        {
            var m = new MemoryStream(); var b = new BinaryWriter(m);
            var formatos = rs.Tipos.Select((t, i) => Formato.De(t, rs.Filas.Select(f => f[i]))).ToList();
            b.Write((byte)0x81); b.Write((ushort)formatos.Count);
            for (int i = 0; i < formatos.Count; i++)
            {
                b.Write(0); b.Write((ushort)0x0009); formatos[i].TipoInfo(b);
                BVarchar(b, rs.Nombres[i]);
            }
            foreach (var fila in rs.Filas)
            {
                b.Write((byte)0xD1);
                for (int i = 0; i < formatos.Count; i++) formatos[i].Valor(b, fila[i]);
            }
            b.Flush();
            w.Write(m.ToArray());
        }
    }

    /// <summary>How a T-SQL type goes on the wire (always a nullable TDS type).</summary>
    sealed class Formato
    {
        static readonly byte[] Colacion = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);
        TipoSql t; byte codigo, largo, escala; bool plp; int relleno;

        public static Formato De(TipoSql tipo, IEnumerable<object> valores)
        {
            tipo ??= new TipoSql("nvarchar");
            var f = new Formato { t = tipo };
            switch (tipo.Nombre)
            {
                case "int": f.codigo = 0x26; f.largo = 4; break;
                case "bigint": f.codigo = 0x26; f.largo = 8; break;
                case "smallint": f.codigo = 0x26; f.largo = 2; break;
                case "tinyint": f.codigo = 0x26; f.largo = 1; break;
                case "bit": f.codigo = 0x68; f.largo = 1; break;
                case "decimal": f.codigo = 0x6A; f.largo = 17; f.escala = Math.Min((byte)38, tipo.Escala); break;
                case "money": f.codigo = 0x6E; f.largo = 8; break;
                case "smallmoney": f.codigo = 0x6E; f.largo = 4; break;
                case "float": f.codigo = 0x6D; f.largo = 8; break;
                case "real": f.codigo = 0x6D; f.largo = 4; break;
                case "datetime": f.codigo = 0x6F; f.largo = 8; break;
                case "smalldatetime": f.codigo = 0x6F; f.largo = 4; break;
                case "date": f.codigo = 0x28; break;
                // A datetimeoffset value is sent as datetime2 (0x2A) with scale 7 and no offset,
                // whereas SQL Server sends type 0x2B with the offset. The scale is always 7 in
                // this code, even when the declared scale is smaller.
                case "datetime2": case "datetimeoffset": f.codigo = 0x2A; f.escala = 7; break;
                case "time": f.codigo = 0x29; f.escala = 7; break;
                case "uniqueidentifier": f.codigo = 0x24; f.largo = 16; break;
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion":
                    f.codigo = 0xA5;
                    f.plp = tipo.Longitud == -1 || tipo.Nombre == "image" || valores.Any(v => v is byte[] b && b.Length > 8000);
                    break;
                default:
                    f.codigo = 0xE7;
                    if (tipo.Nombre is "char" or "nchar" && tipo.Longitud > 0) f.relleno = tipo.Longitud;
                    f.plp = tipo.Longitud == -1 || tipo.Nombre is "text" or "ntext" or "xml" || valores.Any(v => v != null && (Funciones.Texto(v)?.Length ?? 0) > 4000);
                    break;
            }
            return f;
        }

        public void TipoInfo(BinaryWriter b)
        {
            b.Write(codigo);
            switch (codigo)
            {
                case 0x26: case 0x68: case 0x6E: case 0x6D: case 0x6F: case 0x24: b.Write(largo); break;
                // The precision byte is always 38, whatever precision the column declares, whereas
                // SQL Server reports the declared precision.
                case 0x6A: b.Write(largo); b.Write((byte)38); b.Write(escala); break;
                case 0x29: case 0x2A: b.Write(escala); break;
                case 0xA5: b.Write(plp ? (ushort)0xFFFF : (ushort)8000); break;
                case 0xE7: b.Write(plp ? (ushort)0xFFFF : (ushort)8000); b.Write(Colacion); break;
            }
        }

        static void Tres(BinaryWriter b, int n) { b.Write((byte)n); b.Write((byte)(n >> 8)); b.Write((byte)(n >> 16)); }
        static void Cinco(BinaryWriter b, long n) { for (int i = 0; i < 5; i++) b.Write((byte)(n >> (8 * i))); }

        public void Valor(BinaryWriter b, object v)
        {
            if (Funciones.Nulo(v))
            {
                if (plp) b.Write(ulong.MaxValue);
                else if (codigo is 0xA5 or 0xE7) b.Write((ushort)0xFFFF);
                else b.Write((byte)0);
                return;
            }
            switch (codigo)
            {
                case 0x26:
                    var e = (long)Funciones.Convertir(v, t);
                    b.Write(largo);
                    if (largo == 1) b.Write((byte)e); else if (largo == 2) b.Write((short)e); else if (largo == 4) b.Write((int)e); else b.Write(e);
                    break;
                case 0x68: b.Write((byte)1); b.Write((byte)(Funciones.Entero(v, "bit") != 0 ? 1 : 0)); break;
                case 0x6A:
                    {
                        var d = Math.Round(Funciones.Decimal(v), escala, MidpointRounding.AwayFromZero);
                        var bits = decimal.GetBits(d);
                        int esc = (bits[3] >> 16) & 0xFF;
                        var mant = ((BigInteger)(uint)bits[2] << 64) | ((BigInteger)(uint)bits[1] << 32) | (uint)bits[0];
                        mant *= BigInteger.Pow(10, escala - esc);
                        var bytes = mant.ToByteArray(isUnsigned: true, isBigEndian: false);
                        b.Write((byte)17); b.Write((byte)(d < 0 ? 0 : 1));
                        var dieciseis = new byte[16]; Array.Copy(bytes, dieciseis, Math.Min(16, bytes.Length));
                        b.Write(dieciseis);
                        break;
                    }
                case 0x6E:
                    {
                        var x = (long)Math.Round(Funciones.Decimal(v) * 10000m, MidpointRounding.AwayFromZero);
                        b.Write(largo);
                        if (largo == 8) { b.Write((int)(x >> 32)); b.Write((uint)x); } else b.Write((int)x);
                        break;
                    }
                case 0x6D:
                    var n = Funciones.Numero(v) ?? throw new ErrorSql(8114, "Error converting data type nvarchar to float.");
                    b.Write(largo);
                    if (largo == 8) b.Write(Convert.ToDouble(n, Funciones.Inv)); else b.Write(Convert.ToSingle(n, Funciones.Inv));
                    break;
                case 0x6F:
                    {
                        var f = Funciones.Fecha(v);
                        b.Write(largo);
                        if (largo == 8)
                        {
                            int dias = (f.Date - Base1900).Days;
                            long tic = (long)Math.Round(f.TimeOfDay.Ticks / 10000.0 * 0.3);
                            if (tic >= 25920000) { dias++; tic = 0; }
                            b.Write(dias); b.Write((uint)tic);
                        }
                        else { b.Write((ushort)(f.Date - Base1900).Days); b.Write((ushort)f.TimeOfDay.TotalMinutes); }
                        break;
                    }
                case 0x28: b.Write((byte)3); Tres(b, (Funciones.Fecha(v).Date - DateTime.MinValue).Days); break;
                case 0x2A:
                    {
                        var f = Funciones.Fecha(v);
                        b.Write((byte)8); Cinco(b, f.TimeOfDay.Ticks); Tres(b, (f.Date - DateTime.MinValue).Days);
                        break;
                    }
                case 0x29: b.Write((byte)5); Cinco(b, Funciones.Fecha(v).TimeOfDay.Ticks); break;
                case 0x24:
                    {
                        var g = v is byte[] gb && gb.Length == 16 ? new Guid(gb) : Guid.Parse((string)Funciones.Convertir(v, t));
                        b.Write((byte)16); b.Write(g.ToByteArray());
                        break;
                    }
                case 0xA5:
                    {
                        var bytes = v as byte[] ?? (byte[])Funciones.Convertir(v, new TipoSql("varbinary"));
                        if (plp) Plp(b, bytes); else { b.Write((ushort)bytes.Length); b.Write(bytes); }
                        break;
                    }
                default:
                    {
                        var s = Funciones.Texto(v);
                        if (relleno > 0 && s.Length < relleno) s = s.PadRight(relleno);
                        var bytes = Encoding.Unicode.GetBytes(s);
                        if (plp) Plp(b, bytes); else { b.Write((ushort)bytes.Length); b.Write(bytes); }
                        break;
                    }
            }
        }

        static void Plp(BinaryWriter b, byte[] datos)
        {
            b.Write((ulong)datos.Length);
            if (datos.Length > 0) { b.Write((uint)datos.Length); b.Write(datos); }
            b.Write(0u);
        }
    }

    /// <summary>Reader of a client message.</summary>
    sealed class LectorTds
    {
        public readonly byte[] D; public int P;
        public LectorTds(byte[] d) { D = d; }
        public bool Fin => P >= D.Length;
        public byte Byte() => D[P++];
        public ushort U16() { var v = BitConverter.ToUInt16(D, P); P += 2; return v; }
        public int I32() { var v = BitConverter.ToInt32(D, P); P += 4; return v; }
        public long I64() { var v = BitConverter.ToInt64(D, P); P += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(D, P, r, 0, n); P += n; return r; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(D, P, chars * 2); P += chars * 2; return s; }
        public string BVarchar() => Unicode(Byte());
        public void SaltarEncabezados() { if (D.Length >= 4) { int total = BitConverter.ToInt32(D, 0); if (total >= 4 && total <= D.Length) P = total; } }
    }

    /// <summary>Type of an RPC parameter as the client sends it.</summary>
    sealed class TipoParam
    {
        public byte Codigo; public int Max, Fijo; public byte Prec, Esc; public TipoSql Tipo;
    }

    public sealed class ConexionTds
    {
        readonly TcpClient cliente; readonly NetworkStream red; readonly Catalogos catalogos; readonly int spid;
        int tamPaquete = 4096;
        Sesion S;
        static readonly DateTime Base1900 = new DateTime(1900, 1, 1);

        public ConexionTds(TcpClient c, Catalogos cats, int spid)
        {
            cliente = c; red = c.GetStream(); catalogos = cats; this.spid = spid;
            c.NoDelay = true;
        }

        readonly System.Collections.Concurrent.BlockingCollection<(byte tipo, byte estado, byte[] datos)> cola = new System.Collections.Concurrent.BlockingCollection<(byte, byte, byte[])>();
        readonly object cerrojo = new object();
        bool procesando, atencion;

        /// <summary>Reads the client's messages; an ATTENTION during a request interrupts SQLite at once.</summary>
        void Recibir()
        {
            try
            {
                while (true)
                {
                    var m = Leer();
                    if (m.datos == null) break;
                    lock (cerrojo)
                    {
                        if (m.tipo == 0x06 && procesando)
                        {
                            if (Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1") Console.Error.WriteLine($"[{spid}] ATTENTION");
                            atencion = true;
                            var cn = S?.Cn;
                            if (cn != null) SQLitePCL.raw.sqlite3_interrupt(cn.Handle);
                            continue;
                        }
                    }
                    cola.Add(m);
                }
            }
            catch (Exception) { }
            finally
            {
                // the client went away (e.g. its command timed out): a running statement stops
                lock (cerrojo) { var cn = S?.Cn; if (procesando && cn != null) SQLitePCL.raw.sqlite3_interrupt(cn.Handle); }
                cola.CompleteAdding();
            }
        }

        public void Atender()
        {
            try
            {
                new Thread(Recibir) { IsBackground = true }.Start();
                foreach (var (tipo, estado, datos) in cola.GetConsumingEnumerable())
                {
                    var w = new TdsEscritor();
                    lock (cerrojo) procesando = true;
                    if (S != null && (estado & 0x18) != 0 && tipo != 0x06) Restablecer(w);
                    switch (tipo)
                    {
                        case 0x12: w = new TdsEscritor(Prelogin()); break;
                        case 0x10: if (!Login(new LectorTds(datos), w)) { Enviar(0x04, w.Bytes()); return; } break;
                        case 0x01: Lote(new LectorTds(datos), w); break;
                        case 0x03: Rpc(new LectorTds(datos), w); break;
                        case 0x06: w.Done(TdsEscritor.DoneToken, TdsEscritor.DoneAttn, 0, 0); break;
                        // Any other message type gets error 50000, including transaction manager
                        // requests, which SQL Server carries out.
                        default: w.Error(new ErrorSql(50000, $"TDS message type {tipo} is not handled by the SQL Server stand-in.")); w.Done(TdsEscritor.DoneToken, TdsEscritor.DoneError, 0, 0); break;
                    }
                    lock (cerrojo)
                    {
                        procesando = false;
                        if (atencion) { w.Done(TdsEscritor.DoneToken, TdsEscritor.DoneAttn, 0, 0); atencion = false; }
                    }
                    Enviar(0x04, w.Bytes());
                }
            }
            catch (IOException) { }
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine("connection " + spid + ": " + e); }
            finally { S?.Dispose(); cliente.Close(); }
        }

        #region Packets
        (byte tipo, byte estado, byte[] datos) Leer()
        {
            var todo = new MemoryStream(); byte tipo = 0, primero = 0; bool inicio = true;
            var h = new byte[8];
            while (true)
            {
                if (!Exacto(h, 8)) return (0, 0, null);
                int largo = (h[2] << 8) | h[3];
                var cuerpo = new byte[largo - 8];
                if (!Exacto(cuerpo, cuerpo.Length)) return (0, 0, null);
                if (inicio) { tipo = h[0]; primero = h[1]; inicio = false; }
                todo.Write(cuerpo, 0, cuerpo.Length);
                if ((h[1] & 0x01) != 0) return (tipo, primero, todo.ToArray());
            }
        }

        bool Exacto(byte[] b, int n)
        {
            int leidos = 0;
            while (leidos < n)
            {
                int r = red.Read(b, leidos, n - leidos);
                if (r <= 0) return false;
                leidos += r;
            }
            return true;
        }

        void Enviar(byte tipo, byte[] datos)
        {
            int max = tamPaquete - 8, pos = 0; byte id = 1;
            var salida = new MemoryStream();
            do
            {
                int n = Math.Min(max, datos.Length - pos);
                bool ultimo = pos + n >= datos.Length;
                int total = n + 8;
                salida.Write(new byte[] { tipo, (byte)(ultimo ? 1 : 0), (byte)(total >> 8), (byte)total, (byte)(spid >> 8), (byte)spid, id++, 0 });
                salida.Write(datos, pos, n);
                pos += n;
            } while (pos < datos.Length);
            var todo = salida.ToArray();
            red.Write(todo, 0, todo.Length);
        }
        #endregion

        #region Login
        static byte[] Prelogin()
        {
            // VERSION, ENCRYPTION (2 = not supported), INSTOPT, THREADID, MARS (off)
            var opciones = new (byte tipo, byte[] valor)[] {
                (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new byte[] { 0 }) };
            var m = new MemoryStream();
            int desplazamiento = opciones.Length * 5 + 1;
            foreach (var (tipo, valor) in opciones)
            {
                m.WriteByte(tipo); m.WriteByte((byte)(desplazamiento >> 8)); m.WriteByte((byte)desplazamiento);
                m.WriteByte((byte)(valor.Length >> 8)); m.WriteByte((byte)valor.Length);
                desplazamiento += valor.Length;
            }
            m.WriteByte(0xFF);
            foreach (var (_, valor) in opciones) m.Write(valor);
            return m.ToArray();
        }

        bool Login(LectorTds r, TdsEscritor w)
        {
            var d = r.D;
            int paquete = BitConverter.ToInt32(d, 8);
            string Campo(int pos) { int ib = BitConverter.ToUInt16(d, pos), cch = BitConverter.ToUInt16(d, pos + 2); return Encoding.Unicode.GetString(d, ib, cch * 2); }
            var usuario = Campo(40); var app = Campo(48); var db = Campo(68);
            if (string.IsNullOrEmpty(db)) db = "master";
            S = new Sesion(catalogos, spid) { Usuario = string.IsNullOrEmpty(usuario) ? "sa" : usuario, Aplicacion = app };
            try { S.Usar(db); }
            catch (ErrorSql e)
            {
                w.Error(new ErrorSql(4060, e.Message, 11)); w.Done(TdsEscritor.DoneToken, TdsEscritor.DoneError, 0, 0);
                return false;
            }
            if (paquete >= 512 && paquete <= 32767) tamPaquete = paquete;
            w.CambioBase(S.Catalogo, "master");
            w.Colaciones();
            w.Env(2, "us_english", "");
            w.LoginAck();
            w.Env(4, tamPaquete.ToString(), "4096");
            w.Done(TdsEscritor.DoneToken, 0, 0, 0);
            return true;
        }

        /// <summary>A pooled connection handed out again: the session starts over.</summary>
        void Restablecer(TdsEscritor w)
        {
            // A reset only acknowledges and clears NoCount and the last error. Unlike SQL Server,
            // whose reset also drops temporary objects and restores the other session settings,
            // the current catalog and everything else in the Sesion stay as they were.
            w.ResetAck();
            S.NoCount = false; S.UltimoError = null;
        }
        #endregion

        #region Requests
        static ErrorSql ComoError(Exception e) => e as ErrorSql ?? (e is Microsoft.Data.Sqlite.SqliteException se ? Sesion.Mapear(se, "") : new ErrorSql(50000, e.Message));

        void Fallo(TdsEscritor w, Exception e, byte token, ushort mas = 0)
        {
            var err = ComoError(e);
            if (!(e is ErrorSql)) Console.Error.WriteLine("connection " + spid + ": " + e);
            S.UltimoError = err;
            w.Error(err);
            w.Done(token, (ushort)(TdsEscritor.DoneError | mas), 0, 0);
        }

        void Lote(LectorTds r, TdsEscritor w)
        {
            r.SaltarEncabezados();
            var sql = Encoding.Unicode.GetString(r.D, r.P, r.D.Length - r.P);
            try
            {
                S.EjecutarLote(sql, new Contexto { W = w });
                w.Done(TdsEscritor.DoneToken, 0, 0, 0);
            }
            catch (Exception e) { Fallo(w, e, TdsEscritor.DoneToken); }
        }

        void Rpc(LectorTds r, TdsEscritor w)
        {
            r.SaltarEncabezados();
            while (!r.Fin)
            {
                ushort largo = r.U16();
                string nombre = null; int id = 0;
                if (largo == 0xFFFF) id = r.U16(); else nombre = r.Unicode(largo);
                r.U16(); // option flags
                var args = new List<Sesion.Argumento>();
                while (!r.Fin)
                {
                    byte b = r.D[r.P];
                    if (b == 0x80 || b == 0xFF || b == 0xFE) { r.P++; break; }
                    var pn = r.BVarchar(); byte est = r.Byte();
                    var tp = LeerTipo(r);
                    args.Add(new Sesion.Argumento { Nombre = pn.Length == 0 ? null : pn, Salida = (est & 1) != 0, Tipo = tp.Tipo, Valor = LeerValor(r, tp) });
                }
                ushort mas = r.Fin ? (ushort)0 : (ushort)0x01;
                try
                {
                    // Only sp_executesql is run, found by its procedure id 10 or by a name ending
                    // in sp_executesql. Every other procedure, such as sp_prepare or a stored
                    // procedure, ends in error 50000 in this code, whereas SQL Server runs it.
                    if (id == 10 || (nombre != null && nombre.EndsWith("sp_executesql", StringComparison.OrdinalIgnoreCase))) S.EjecutarSql(args, w);
                    else throw new ErrorSql(50000, $"RPC procedure {nombre ?? id.ToString()} is not handled by the SQL Server stand-in.");
                    w.EstadoRetorno(0);
                    for (int i = 0; i < args.Count; i++)
                        if (args[i].Salida) w.ValorRetorno(i, args[i].Nombre, args[i].Tipo, Funciones.Convertir(args[i].Valor, args[i].Tipo));
                    w.Done(TdsEscritor.DoneProc, mas, 0, 0);
                }
                catch (Exception e) { Fallo(w, e, TdsEscritor.DoneProc, mas); }
            }
        }
        #endregion

        #region RPC parameter values
        static TipoParam LeerTipo(LectorTds r)
        {
            var p = new TipoParam { Codigo = r.Byte() };
            switch (p.Codigo)
            {
                case 0x1F: break;
                case 0x30: p.Fijo = 1; p.Tipo = new TipoSql("tinyint"); break;
                case 0x32: p.Fijo = 1; p.Tipo = new TipoSql("bit"); break;
                case 0x34: p.Fijo = 2; p.Tipo = new TipoSql("smallint"); break;
                case 0x38: p.Fijo = 4; p.Tipo = new TipoSql("int"); break;
                case 0x7F: p.Fijo = 8; p.Tipo = new TipoSql("bigint"); break;
                case 0x3B: p.Fijo = 4; p.Tipo = new TipoSql("real"); break;
                case 0x3E: p.Fijo = 8; p.Tipo = new TipoSql("float"); break;
                case 0x3C: p.Fijo = 8; p.Tipo = new TipoSql("money"); break;
                case 0x7A: p.Fijo = 4; p.Tipo = new TipoSql("smallmoney"); break;
                case 0x3D: p.Fijo = 8; p.Tipo = new TipoSql("datetime"); break;
                case 0x3A: p.Fijo = 4; p.Tipo = new TipoSql("smalldatetime"); break;
                case 0x26: p.Max = r.Byte(); p.Tipo = new TipoSql(p.Max == 1 ? "tinyint" : p.Max == 2 ? "smallint" : p.Max == 8 ? "bigint" : "int"); break;
                case 0x68: p.Max = r.Byte(); p.Tipo = new TipoSql("bit"); break;
                case 0x6D: p.Max = r.Byte(); p.Tipo = new TipoSql(p.Max == 4 ? "real" : "float"); break;
                case 0x6E: p.Max = r.Byte(); p.Tipo = new TipoSql(p.Max == 4 ? "smallmoney" : "money"); break;
                case 0x6F: p.Max = r.Byte(); p.Tipo = new TipoSql(p.Max == 4 ? "smalldatetime" : "datetime"); break;
                case 0x24: p.Max = r.Byte(); p.Tipo = new TipoSql("uniqueidentifier"); break;
                case 0x6A: case 0x6C: case 0x37: case 0x3F:
                    p.Max = r.Byte(); p.Prec = r.Byte(); p.Esc = r.Byte(); p.Tipo = new TipoSql("decimal", 0, p.Prec, p.Esc); break;
                case 0x28: p.Tipo = new TipoSql("date"); break;
                case 0x29: p.Esc = r.Byte(); p.Tipo = new TipoSql("time", 0, 0, p.Esc); break;
                case 0x2A: p.Esc = r.Byte(); p.Tipo = new TipoSql("datetime2", 0, 0, p.Esc); break;
                case 0x2B: p.Esc = r.Byte(); p.Tipo = new TipoSql("datetimeoffset", 0, 0, p.Esc); break;
                case 0xA5: case 0xAD: p.Max = r.U16(); p.Tipo = new TipoSql(p.Codigo == 0xA5 ? "varbinary" : "binary", p.Max == 0xFFFF ? -1 : p.Max); break;
                case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                    p.Max = r.U16(); r.Bytes(5);
                    bool uni = p.Codigo is 0xE7 or 0xEF;
                    p.Tipo = new TipoSql(p.Codigo switch { 0xA7 => "varchar", 0xAF => "char", 0xE7 => "nvarchar", _ => "nchar" }, p.Max == 0xFFFF ? -1 : uni ? p.Max / 2 : p.Max);
                    break;
                case 0x22: p.Max = r.I32(); p.Tipo = new TipoSql("image"); break;
                case 0x23: case 0x63: p.Max = r.I32(); r.Bytes(5); p.Tipo = new TipoSql(p.Codigo == 0x23 ? "text" : "ntext"); break;
                case 0xF1:
                    if (r.Byte() != 0) { r.BVarchar(); r.BVarchar(); r.Unicode(r.U16()); }
                    p.Max = 0xFFFF; p.Tipo = new TipoSql("xml", -1); break;
                default: throw new ErrorSql(50000, $"Parameter type 0x{p.Codigo:X2} is not handled by the SQL Server stand-in.");
            }
            return p;
        }

        static int Tres(LectorTds r) { var b = r.Bytes(3); return b[0] | (b[1] << 8) | (b[2] << 16); }
        static long EnteroLE(LectorTds r, int n) { long v = 0; var b = r.Bytes(n); for (int i = n - 1; i >= 0; i--) v = (v << 8) | b[i]; return v; }

        static byte[] LeerPlp(LectorTds r)
        {
            ulong total = (ulong)r.I64();
            if (total == ulong.MaxValue) return null;
            var m = new MemoryStream();
            while (true) { int n = r.I32(); if (n == 0) break; m.Write(r.Bytes(n)); }
            return m.ToArray();
        }

        /// <summary>Value of an RPC parameter as SQLite keeps it.</summary>
        static object LeerValor(LectorTds r, TipoParam p)
        {
            int n;
            switch (p.Codigo)
            {
                case 0x1F: return null;
                case 0x28: n = r.Byte(); return n == 0 ? null : Funciones.TextoFecha(DateTime.MinValue.AddDays(Tres(r)));
                case 0x29: case 0x2A: case 0x2B:
                    {
                        n = r.Byte(); if (n == 0) return null;
                        int lt = p.Esc <= 2 ? 3 : p.Esc <= 4 ? 4 : 5;
                        long tic = EnteroLE(r, lt) * (long)Math.Pow(10, 7 - p.Esc);
                        if (p.Codigo == 0x29) return new DateTime(tic).ToString("HH:mm:ss.fff", Funciones.Inv);
                        var f = DateTime.MinValue.AddDays(Tres(r)).AddTicks(tic);
                        if (p.Codigo == 0x2B) f = f.AddMinutes((short)r.U16());
                        return Funciones.TextoFecha(f);
                    }
                case 0xA5: case 0xAD: case 0xA7: case 0xAF: case 0xE7: case 0xEF: case 0xF1:
                    {
                        byte[] datos;
                        if (p.Max == 0xFFFF) datos = LeerPlp(r);
                        else { n = r.U16(); datos = n == 0xFFFF ? null : r.Bytes(n); }
                        if (datos == null) return null;
                        if (p.Codigo is 0xA5 or 0xAD) return datos;
                        return p.Codigo is 0xA7 or 0xAF ? Encoding.Latin1.GetString(datos) : Encoding.Unicode.GetString(datos);
                    }
                case 0x22: case 0x23: case 0x63:
                    {
                        n = r.I32(); if (n == -1) return null;
                        var datos = r.Bytes(n);
                        return p.Codigo == 0x22 ? datos : p.Codigo == 0x23 ? Encoding.Latin1.GetString(datos) : Encoding.Unicode.GetString(datos);
                    }
            }
            n = p.Fijo > 0 ? p.Fijo : r.Byte();
            if (n == 0) return null;
            switch (p.Codigo)
            {
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x68:
                    return n == 1 ? r.Byte() : n == 2 ? (short)r.U16() : n == 4 ? r.I32() : r.I64();
                case 0x3B: case 0x3E: case 0x6D:
                    { var b = r.Bytes(n); return n == 4 ? BitConverter.ToSingle(b, 0) : BitConverter.ToDouble(b, 0); }
                case 0x3C: case 0x7A: case 0x6E:
                    {
                        long x = n == 4 ? r.I32() : ((long)r.I32() << 32) | (uint)r.I32();
                        return (double)(x / 10000m);
                    }
                case 0x3D: case 0x3A: case 0x6F:
                    {
                        if (n == 4) { int dd = r.U16(), mi = r.U16(); return Funciones.TextoFecha(Base1900.AddDays(dd).AddMinutes(mi)); }
                        int dias = r.I32(); uint tic = (uint)r.I32();
                        return Funciones.TextoFecha(Base1900.AddDays(dias).AddMilliseconds(Math.Round(tic / 0.3)));
                    }
                case 0x24: return new Guid(r.Bytes(16)).ToString().ToUpperInvariant();
                default:
                    {
                        bool positivo = r.Byte() == 1;
                        var mant = new BigInteger(r.Bytes(n - 1), isUnsigned: true, isBigEndian: false);
                        var d = (decimal)mant / (decimal)Math.Pow(10, p.Esc);
                        return (double)(positivo ? d : -d);
                    }
            }
        }
        #endregion
    }
}
