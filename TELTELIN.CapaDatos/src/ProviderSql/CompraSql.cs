/*
 * Reads and writes purchase rows in the TBACOMPRA table with ADO.NET, and every public method
 * opens its own SqlConnection from the connection string it is given. Reads turn each result row
 * into a Compra through ToEntity, and the list readers also fill CompraDetalles by calling
 * CompraDetalleSql.GetByCompraId once per row. Writes bind named parameters through ToSql. The
 * ralveTiaActivo flag must be passed the same way to the query text, ToEntity and ToSql, because
 * it alone decides whether the IDAPLICACION column and parameter exist. The read methods and
 * Update catch exceptions and return null, a possibly partial list, or 0, while Insert and
 * GetCompraByIdProducto let failures reach the caller.
 */
using System;
using System.Data.SqlClient;
using System.Collections.Generic;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no fields, so calls share nothing but the database, and each one stands on its own.
    /// </summary>
    public class CompraSql
    {
        #region Get
        /// <summary>
        /// Looks up a purchase by its IDCOMPRAFOREIGN inside one branch (IDSUCURSAL), and both
        /// values must match. If several rows match, the loop overwrites item on each read, so the
        /// last row returned wins. With no match, or on any exception, the result is null and the
        /// message goes only to the console. Detail lines are not loaded.
        /// </summary>
        public static Compra GetByForeignId(int foreignId, int sucursalId, string connString)
        {
            Compra item = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP FROM TBACOMPRA WHERE IDCOMPRAFOREIGN = @IDCOMPRAFOREIGN AND IDSUCURSAL = @IDSUCURSAL";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    // Parameters are bound by name, so the order they are added in need not follow
                    // their order in the query text.
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    sqlCmd.Parameters.AddWithValue("@IDCOMPRAFOREIGN", foreignId);
                    conn.Open();
                    // The reader is not disposed on its own; it is closed when conn is disposed at
                    // the end of the using block.
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return item;
        }
        /// <summary>
        /// Same pattern as GetByForeignId but keyed on IDCOMPRA alone. It returns null when the id
        /// is absent or the query fails, and it leaves CompraDetalles unloaded, so callers who need
        /// the lines must fetch them separately.
        /// </summary>
        public static Compra Get(int compraId, string connString)
        {
            Compra compra = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP FROM TBACOMPRA WHERE IDCOMPRA = @IDCOMPRA";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDCOMPRA", compraId);
                    conn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        compra = ToEntity(dr);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return compra;
        }
        /// <summary>
        /// Returns one branch's purchases filtered by document type and AFECTO, each with its
        /// detail lines filled in. Rows whose ESSINCRONIZADO is NULL are always included along with
        /// those equal to esSincronizado, so asking for false also returns rows that were never
        /// flagged. On an exception, the rows gathered so far are returned rather than an empty
        /// list.
        /// </summary>
        public static List<Compra> GetAll(int sucursalId, string connString, int tipoDoc, short afecto, bool esSincronizado)
        {
            List<Compra> list = new List<Compra>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP FROM TBACOMPRA WHERE IDSUCURSAL = @IDSUCURSAL AND TIPODOC LIKE @TIPODOC AND AFECTO = @AFECTO AND (ESSINCRONIZADO = @ESSINCRONIZADO OR ESSINCRONIZADO IS NULL)";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    // tipoDoc becomes plain text such as "3" for the LIKE. It contains no % or _
                    // wildcard, so it acts as a text comparison against TIPODOC, not a prefix
                    // search.
                    sqlCmd.Parameters.AddWithValue("@TIPODOC", tipoDoc.ToString());
                    sqlCmd.Parameters.AddWithValue("@AFECTO", afecto);
                    sqlCmd.Parameters.AddWithValue("@ESSINCRONIZADO", esSincronizado);
                    conn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        Compra item = ToEntity(dr);
                        // This is one extra query per purchase, so a branch with 50 purchases
                        // costs 51 queries. Each detail query runs while this reader is still open
                        // on conn.
                        item.CompraDetalles = CompraDetalleSql.GetByCompraId(item.IDCOMPRA, connString);
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }
        /// <summary>
        /// Has no type or sync-flag filter and returns every purchase of the branch with its
        /// details. Only ExecuteReaderAsync is awaited; opening the connection, each Read and each
        /// per-row detail lookup run synchronously. Exceptions go to the console, and whatever was
        /// collected is returned.
        /// </summary>
        public async static System.Threading.Tasks.Task<List<Compra>> GetAllAsync(int sucursalId, string connString)
        {
            List<Compra> list = new List<Compra>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO," +
                        " CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP" +
                        " FROM TBACOMPRA WHERE IDSUCURSAL = @IDSUCURSAL";
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    conn.Open();
                    SqlDataReader reader = await sqlCmd.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        Compra item = ToEntity(reader);
                        item.CompraDetalles = CompraDetalleSql.GetByCompraId(item.IDCOMPRA, connString);
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }
        /// <summary>
        /// Fetches one supplier's purchases of a document type (default "3") whose FECHA day falls
        /// in the range, each with its details. When ralveTiaActivo is true, the query also selects
        /// IDAPLICACION. The same flag goes to ToEntity so it reads that column, and the detail
        /// lookup then also receives item.IDAPLICACION.
        /// </summary>
        public static List<Compra> GetAllPedidoSugeridos(int proveedorId, DateTime fechaInicio, DateTime fechaFin, string connString, string tipoDoc = "3", bool ralveTiaActivo = false)
        {
            List<Compra> list = new List<Compra>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    if (ralveTiaActivo)
                    {
                        // Converting FECHA to style 103 text (day/month/year, no time) and back
                        // gives midnight of that day, so the time of day is dropped before
                        // BETWEEN, which includes both ends. A purchase at 18:45 on fechaFin's day
                        // still matches when fechaFin is that day at 00:00. If fechaInicio carries
                        // 08:00, its own day's purchases fall at midnight, before 08:00, and are
                        // excluded.
                        qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, " +
                            "AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, " +
                            "CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS," +
                            "IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, IDAPLICACION, USUARIOIDAPP FROM TBACOMPRA WHERE IDPROVEEDOR = @IDPROVEEDOR " +
                            "AND TIPODOC LIKE @TIPODOC AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";
                    }
                    else
                    {
                        qry = "SELECT IDCOMPRA, IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, " +
                            "AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, " +
                            "CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, TOTALIEPS," +
                            "IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP FROM TBACOMPRA WHERE IDPROVEEDOR = @IDPROVEEDOR " +
                            "AND TIPODOC LIKE @TIPODOC AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";
                    }

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@desde", fechaInicio);
                    sqlCmd.Parameters.AddWithValue("@hasta", fechaFin);
                    // tipoDoc goes into LIKE unchanged, so a caller may pass a pattern such as "%"
                    // to accept any type.
                    sqlCmd.Parameters.AddWithValue("@TIPODOC", tipoDoc);
                    sqlCmd.Parameters.AddWithValue("@IDPROVEEDOR", proveedorId);
                    conn.Open();
                    SqlDataReader dr = sqlCmd.ExecuteReader();
                    while (dr.Read())
                    {
                        Compra item = ToEntity(dr, ralveTiaActivo);
                        // The application id is passed to the detail lookup only in flagged mode;
                        // otherwise the two-argument overload is used, as in GetAll.
                        if (ralveTiaActivo)
                            item.CompraDetalles = CompraDetalleSql.GetByCompraId(item.IDCOMPRA, connString, ralveTiaActivo, item.IDAPLICACION);
                        else
                            item.CompraDetalles = CompraDetalleSql.GetByCompraId(item.IDCOMPRA, connString);
                        list.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return list;
        }
        #endregion

        #region Insert, Update
        public static int Insert(Compra item, string connString, bool ralveTiaActivo = false)
        {
            int newId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;

                    if (ralveTiaActivo)
                    {
                        // SELECT SCOPE_IDENTITY() in the same batch returns the identity created
                        // by this INSERT in this scope, not one created by a trigger on the table.
                        qry = "INSERT TBACOMPRA(IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, " +
                            "AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, " +
                            "CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, " +
                            "TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP, IDAPLICACION) " +
                            "VALUES" +
                            "(@IDPROVEEDOR, @FECHA, @NODOC, @TIPODOC, @FECHADOC, @FECHARECEP, @SUBTOTAL, @IVA, @TOTAL, " +
                            "@AFECTO, @CANCELADO, @FECHACANCELADO, @FOLIO, @IDESTATUS, @IDTIPODOC, @OBSERVACIONES, @IDUSUARIO, " +
                            "@CONDPAGO, @SALDO, @ANTICIPO, @PORCDESC, @IMPORTEDESC, @FECHAVENCIMIENTO, @DIASCREDITO, @COMPRADO, " +
                            "@TOTALIEPS, @IDSUCURSAL, @ESSINCRONIZADO, @IDCOMPRAFOREIGN, @USUARIOIDAPP, @IDAPLICACION); " +
                            "SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qry = "INSERT TBACOMPRA(IDPROVEEDOR, FECHA, NODOC, TIPODOC, FECHADOC, FECHARECEP, SUBTOTAL, IVA, TOTAL, " +
                            "AFECTO, CANCELADO, FECHACANCELADO, FOLIO, IDESTATUS, IDTIPODOC, OBSERVACIONES, IDUSUARIO, " +
                            "CONDPAGO, SALDO, ANTICIPO, PORCDESC, IMPORTEDESC, FECHAVENCIMIENTO, DIASCREDITO, COMPRADO, " +
                            "TOTALIEPS, IDSUCURSAL, ESSINCRONIZADO, IDCOMPRAFOREIGN, USUARIOIDAPP) " +
                            "VALUES" +
                            "(@IDPROVEEDOR, @FECHA, @NODOC, @TIPODOC, @FECHADOC, @FECHARECEP, @SUBTOTAL, @IVA, @TOTAL, " +
                            "@AFECTO, @CANCELADO, @FECHACANCELADO, @FOLIO, @IDESTATUS, @IDTIPODOC, @OBSERVACIONES, @IDUSUARIO, " +
                            "@CONDPAGO, @SALDO, @ANTICIPO, @PORCDESC, @IMPORTEDESC, @FECHAVENCIMIENTO, @DIASCREDITO, @COMPRADO, " +
                            "@TOTALIEPS, @IDSUCURSAL, @ESSINCRONIZADO, @IDCOMPRAFOREIGN, @USUARIOIDAPP); " +
                            "SELECT SCOPE_IDENTITY()";
                    }

                    SqlCommand cmd = new SqlCommand(qry, conn);
                    // ToSql supplies every @name used by either INSERT text; the forwarded flag
                    // decides whether @IDAPLICACION is added.
                    ToSql(item, ref cmd, ralveTiaActivo);
                    conn.Open();
                    // SCOPE_IDENTITY comes back as a numeric value, which ExecuteScalar returns as
                    // a decimal; Convert.ToInt32 turns, for example, 1042m into 1042.
                    newId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception)
            {
                // The bare throw keeps the original stack trace, so a failed insert reaches the
                // caller instead of returning 0.
                throw;
            }
            return newId;
        }
        /// <summary>
        /// Changes only ESSINCRONIZADO for the row whose IDCOMPRA matches item.IDCOMPRA, and the
        /// statement ignores every other field of item. It returns the affected row count: 1 when
        /// the id exists, and 0 when it does not or when an error occurred. Errors are written to
        /// Trace instead of thrown.
        /// </summary>
        public static int Update(Compra item, string connString)
        {
            int rowsAffected = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = string.Empty;
                    qry = "UPDATE TBACOMPRA SET ESSINCRONIZADO = @ESSINCRONIZADO WHERE IDCOMPRA = @IDCOMPRA";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    // ToSql never adds @IDCOMPRA, so it is bound here before the rest.
                    cmd.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA);
                    // ToSql adds the full parameter set, including @ESSINCRONIZADO. The statement
                    // references only that one and @IDCOMPRA; the others are bound but not
                    // referenced. Passing false keeps @IDAPLICACION out.
                    ToSql(item, ref cmd,false);
                    conn.Open();
                    rowsAffected = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
            return rowsAffected;
        }
        #endregion
        /// <summary>
        /// Lists the purchase history of one product by joining each detail line to its purchase
        /// and supplier, which yields the supplier name, document data and the line's COSTO. GROUP
        /// BY names every selected column and has no aggregate, so it only collapses rows that are
        /// identical in those columns. For example, two lines of the same document at the same cost
        /// appear once.
        /// </summary>
        public static List<CompraByIdProducto> GetCompraByIdProducto(string connString,int? IdProducto)
        {
            List<CompraByIdProducto> list = new List<CompraByIdProducto>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qry = "SELECT TBACOMPRA.IDPROVEEDOR,TBAPRODUCTO.IDPRODUCTO,FECHA, TBAPROVEEDOR.NOMBRE AS PROVEEDOR,TIPODOC, NODOC, FECHADOC, COSTO "+
                                 "FROM TBAPRODUCTO INNER Join TBACOMPRADET ON TBAPRODUCTO.IDPRODUCTO=TBACOMPRADET.IDPRODUCTO "+
                                 "INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA=TBACOMPRA.IDCOMPRA INNER JOIN TBAPROVEEDOR ON TBAPROVEEDOR.IDPROVEEDOR = TBACOMPRA.IDPROVEEDOR "+
                                 "WHERE TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO "+
                                 "GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, FECHA,TBAPROVEEDOR.NOMBRE,TIPODOC,NODOC,FECHADOC,COSTO,TBAPRODUCTO.IDPRODUCTO,TBACOMPRA.IDPROVEEDOR "+
                                 "ORDER BY TBAPRODUCTO.NOMBRE";
                    SqlCommand cmd = new SqlCommand(qry, conn);
                    // A null IdProducto is sent as DBNull. Under the default ANSI_NULLS setting,
                    // "IDPRODUCTO = NULL" is never true, so the list comes back empty rather than
                    // covering every product.
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", (object)IdProducto ?? DBNull.Value);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntityCompraByIdProducto(dr));
                    }
                }
            }catch (Exception ex)
            {
                // Failures are passed on to the caller, unlike the Get methods, which swallow
                // them.
                throw ex;
            }
            return list;

        }
        #region entities
        /// <summary>
        /// Maps one row of the product-history query. The inner joins and the WHERE clause ensure
        /// IDPRODUCTO and IDPROVEEDOR are non-null, so they are parsed without a DBNull check.
        /// </summary>
        private static CompraByIdProducto ToEntityCompraByIdProducto(SqlDataReader reader)
        {
            CompraByIdProducto item = new CompraByIdProducto();
            item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            item.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            // Both dates stay as text produced by the current culture's default DateTime format,
            // so their layout depends on the machine running the code.
            if (reader["FECHA"] != System.DBNull.Value)
                item.FECHA = (reader["FECHA"]).ToString();
            if (reader["PROVEEDOR"] != System.DBNull.Value)
                item.PROVEEDOR = (reader["PROVEEDOR"]).ToString();
            if (reader["TIPODOC"] != System.DBNull.Value)
                item.TIPODOC = reader["TIPODOC"].ToString();
            if (reader["NODOC"] != System.DBNull.Value)
                item.NODOC = (reader["NODOC"]).ToString();
            if (reader["FECHADOC"] != System.DBNull.Value)
                item.FECHADOC = (reader["FECHADOC"]).ToString();
            // COSTO goes through its current-culture text and double.Parse under the same culture,
            // so the decimal separator round-trips, and it ends up stored as a double.
            if (reader["COSTO"] != System.DBNull.Value)
                item.COSTO = double.Parse((reader["COSTO"]).ToString());

            return item;
        }
        /// <summary>
        /// Builds a Compra from the current reader row. Nullable columns stay unset when they hold
        /// DBNull. For text columns an empty string is also left unset, so empty and NULL both come
        /// back as null. Pass ralveTiaActivo as true only when the query selected
        /// IDAPLICACION; otherwise reading that column throws because it is missing from the row.
        /// </summary>
        private static Compra ToEntity(SqlDataReader reader, bool ralveTiaActivo = false)
        {
            Compra item = new Compra();
            // IDCOMPRA alone has no DBNull check; int.Parse of an empty string throws
            // FormatException, so every row must carry an id.
            item.IDCOMPRA = int.Parse(reader["IDCOMPRA"].ToString());
            if(reader["IDPROVEEDOR"] != System.DBNull.Value)
                item.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            // Dates round-trip through ToString and DateTime.Parse in the current culture. The
            // default general format shows whole seconds only, so a FECHA of 10:15:30.750 comes
            // back as 10:15:30.
            if (reader["FECHA"] != System.DBNull.Value)
                item.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (!string.IsNullOrEmpty(reader["NODOC"].ToString()))
                item.NODOC = reader["NODOC"].ToString();
            if (!string.IsNullOrEmpty(reader["TIPODOC"].ToString()))
                item.TIPODOC = reader["TIPODOC"].ToString();
            if (reader["FECHADOC"] != System.DBNull.Value)
                item.FECHADOC = DateTime.Parse(reader["FECHADOC"].ToString());
            if (reader["FECHARECEP"] != System.DBNull.Value)
                item.FECHARECEP = DateTime.Parse(reader["FECHARECEP"].ToString());
            // Decimals round-trip exactly through their text form, and the scale is kept: 1234.50
            // parses back as 1234.50.
            if (reader["SUBTOTAL"] != System.DBNull.Value)
                item.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (reader["IVA"] != System.DBNull.Value)
                item.IVA = decimal.Parse(reader["IVA"].ToString());
            if (reader["TOTAL"] != System.DBNull.Value)
                item.TOTAL = decimal.Parse(reader["TOTAL"].ToString());
            if (reader["AFECTO"] != System.DBNull.Value)
                item.AFECTO = short.Parse(reader["AFECTO"].ToString());
            if (reader["CANCELADO"] != System.DBNull.Value)
                item.CANCELADO = short.Parse(reader["CANCELADO"].ToString());
            if (reader["FECHACANCELADO"] != System.DBNull.Value)
                item.FECHACANCELADO = DateTime.Parse(reader["FECHACANCELADO"].ToString());
            if (!string.IsNullOrEmpty(reader["FOLIO"].ToString()))
                item.FOLIO = reader["FOLIO"].ToString();
            if (reader["IDESTATUS"] != System.DBNull.Value)
                item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (reader["IDTIPODOC"] != System.DBNull.Value)
                item.IDTIPODOC = int.Parse(reader["IDTIPODOC"].ToString());
            if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString()))
                item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (reader["IDUSUARIO"] != System.DBNull.Value)
                item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (!string.IsNullOrEmpty(reader["CONDPAGO"].ToString()))
                item.CONDPAGO = reader["CONDPAGO"].ToString();
            if (reader["SALDO"] != System.DBNull.Value)
                item.SALDO = decimal.Parse(reader["SALDO"].ToString());
            if (reader["ANTICIPO"] != System.DBNull.Value)
                item.ANTICIPO = decimal.Parse(reader["ANTICIPO"].ToString());
            // PORCDESC is held as a float, so a stored 12.5 comes back exactly, but a value like
            // 0.1 is only approximated in binary.
            if (reader["PORCDESC"] != System.DBNull.Value)
                item.PORCDESC = float.Parse(reader["PORCDESC"].ToString());
            if (reader["IMPORTEDESC"] != System.DBNull.Value)
                item.IMPORTEDESC = decimal.Parse(reader["IMPORTEDESC"].ToString());
            if (reader["FECHAVENCIMIENTO"] != System.DBNull.Value)
                item.FECHAVENCIMIENTO = DateTime.Parse(reader["FECHAVENCIMIENTO"].ToString());
            if (reader["DIASCREDITO"] != System.DBNull.Value)
                item.DIASCREDITO = int.Parse(reader["DIASCREDITO"].ToString());
            if (reader["COMPRADO"] != System.DBNull.Value)
                item.COMPRADO = short.Parse(reader["COMPRADO"].ToString());
            if (reader["TOTALIEPS"] != System.DBNull.Value)
                item.TOTALIEPS = decimal.Parse(reader["TOTALIEPS"].ToString());
            if (reader["IDSUCURSAL"] != System.DBNull.Value)
                item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            // A boolean value prints as "True" or "False", which bool.Parse accepts; any other
            // text would throw FormatException.
            if (reader["ESSINCRONIZADO"] != System.DBNull.Value)
                item.ESSINCRONIZADO = bool.Parse(reader["ESSINCRONIZADO"].ToString());
            if (reader["IDCOMPRAFOREIGN"] != System.DBNull.Value)
                item.IDCOMPRAFOREIGN = int.Parse(reader["IDCOMPRAFOREIGN"].ToString());
            if (reader["USUARIOIDAPP"] != System.DBNull.Value)
                item.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());

            if (ralveTiaActivo)
            {
                if (reader["IDAPLICACION"] != System.DBNull.Value)
                    item.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            }

            return item;
        }
        /// <summary>
        /// Adds one named parameter for each INSERT placeholder, turning every empty nullable into
        /// DBNull.Value so the column is stored as NULL. Text fields mirror ToEntity, so an empty
        /// string is written as NULL, except for CONDPAGO. It runs once per command, before
        /// execution; adding the same names again would declare them twice in the batch.
        /// </summary>
        private static void ToSql(Compra compra, ref SqlCommand qry, bool ralveTiaActivo = false)
        {
            // AddWithValue does not turn a C# null into SQL NULL, which is why each else branch
            // passes DBNull.Value explicitly.
            if (compra.IDPROVEEDOR.HasValue)
                qry.Parameters.AddWithValue("@IDPROVEEDOR", compra.IDPROVEEDOR);
            else
                qry.Parameters.AddWithValue("@IDPROVEEDOR", DBNull.Value);
            if (compra.FECHA.HasValue)
                qry.Parameters.AddWithValue("@FECHA", compra.FECHA);
            else
                qry.Parameters.AddWithValue("@FECHA", DBNull.Value);
            // IsNullOrEmpty sends both null and "" as NULL, matching ToEntity, which reads an
            // empty NODOC back as null.
            if (!string.IsNullOrEmpty(compra.NODOC))
                qry.Parameters.AddWithValue("@NODOC", compra.NODOC);
            else
                qry.Parameters.AddWithValue("@NODOC", DBNull.Value);
            if (!string.IsNullOrEmpty(compra.TIPODOC))
                qry.Parameters.AddWithValue("@TIPODOC", compra.TIPODOC);
            else
                qry.Parameters.AddWithValue("@TIPODOC", DBNull.Value);
            if (compra.FECHADOC.HasValue)
                qry.Parameters.AddWithValue("@FECHADOC", compra.FECHADOC);
            else
                qry.Parameters.AddWithValue("@FECHADOC", DBNull.Value);
            if (compra.FECHARECEP.HasValue)
                qry.Parameters.AddWithValue("@FECHARECEP", compra.FECHARECEP);
            else
                qry.Parameters.AddWithValue("@FECHARECEP", DBNull.Value);
            if (compra.SUBTOTAL.HasValue)
                qry.Parameters.AddWithValue("@SUBTOTAL", compra.SUBTOTAL);
            else
                qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);
            if (compra.IVA.HasValue)
                qry.Parameters.AddWithValue("@IVA", compra.IVA);
            else
                qry.Parameters.AddWithValue("@IVA", DBNull.Value);
            if (compra.TOTAL.HasValue)
                qry.Parameters.AddWithValue("@TOTAL", compra.TOTAL);
            else
                qry.Parameters.AddWithValue("@TOTAL", DBNull.Value);
            if (compra.AFECTO.HasValue)
                qry.Parameters.AddWithValue("@AFECTO", compra.AFECTO);
            else
                qry.Parameters.AddWithValue("@AFECTO", DBNull.Value);
            if (compra.CANCELADO.HasValue)
                qry.Parameters.AddWithValue("@CANCELADO", compra.CANCELADO);
            else
                qry.Parameters.AddWithValue("@CANCELADO", DBNull.Value);
            if (compra.FECHACANCELADO.HasValue)
                qry.Parameters.AddWithValue("@FECHACANCELADO", compra.FECHACANCELADO);
            else
                qry.Parameters.AddWithValue("@FECHACANCELADO", DBNull.Value);
            if (!string.IsNullOrEmpty(compra.FOLIO))
                qry.Parameters.AddWithValue("@FOLIO", compra.FOLIO);
            else
                qry.Parameters.AddWithValue("@FOLIO", DBNull.Value);
            if (compra.IDESTATUS.HasValue)
                qry.Parameters.AddWithValue("@IDESTATUS", compra.IDESTATUS);
            else
                qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (compra.IDTIPODOC.HasValue)
                qry.Parameters.AddWithValue("@IDTIPODOC", compra.IDTIPODOC);
            else
                qry.Parameters.AddWithValue("@IDTIPODOC", DBNull.Value);
            if (!string.IsNullOrEmpty(compra.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", compra.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (compra.IDUSUARIO.HasValue)
                qry.Parameters.AddWithValue("@IDUSUARIO", compra.IDUSUARIO);
            else
                qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            // Here only null becomes DBNull, so an empty CONDPAGO is stored as "" even though
            // ToEntity later reads that "" back as null.
            qry.Parameters.AddWithValue("@CONDPAGO", (object)compra.CONDPAGO ?? DBNull.Value);
            if (compra.SALDO.HasValue)
                qry.Parameters.AddWithValue("@SALDO", compra.SALDO);
            else
                qry.Parameters.AddWithValue("@SALDO", DBNull.Value);
            if (compra.ANTICIPO.HasValue)
                qry.Parameters.AddWithValue("@ANTICIPO", compra.ANTICIPO);
            else
                qry.Parameters.AddWithValue("@ANTICIPO", DBNull.Value);
            if (compra.PORCDESC.HasValue)
                qry.Parameters.AddWithValue("@PORCDESC", compra.PORCDESC);
            else
                qry.Parameters.AddWithValue("@PORCDESC", DBNull.Value);
            if (compra.IMPORTEDESC.HasValue)
                qry.Parameters.AddWithValue("@IMPORTEDESC", compra.IMPORTEDESC);
            else
                qry.Parameters.AddWithValue("@IMPORTEDESC", DBNull.Value);
            if (compra.FECHAVENCIMIENTO.HasValue)
                qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", compra.FECHAVENCIMIENTO);
            else
                qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", DBNull.Value);
            if (compra.DIASCREDITO.HasValue)
                qry.Parameters.AddWithValue("@DIASCREDITO", compra.DIASCREDITO);
            else
                qry.Parameters.AddWithValue("@DIASCREDITO", DBNull.Value);
            if (compra.COMPRADO.HasValue)
                qry.Parameters.AddWithValue("@COMPRADO", compra.COMPRADO);
            else
                qry.Parameters.AddWithValue("@COMPRADO", DBNull.Value);
            if (compra.TOTALIEPS.HasValue)
                qry.Parameters.AddWithValue("@TOTALIEPS", compra.TOTALIEPS);
            else
                qry.Parameters.AddWithValue("@TOTALIEPS", DBNull.Value);
            if (compra.IDSUCURSAL.HasValue)
                qry.Parameters.AddWithValue("@IDSUCURSAL", compra.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            if (compra.ESSINCRONIZADO.HasValue)
                qry.Parameters.AddWithValue("@ESSINCRONIZADO", compra.ESSINCRONIZADO);
            else
                qry.Parameters.AddWithValue("@ESSINCRONIZADO", DBNull.Value);
            if (compra.IDCOMPRAFOREIGN.HasValue)
                qry.Parameters.AddWithValue("@IDCOMPRAFOREIGN", compra.IDCOMPRAFOREIGN);
            else
                qry.Parameters.AddWithValue("@IDCOMPRAFOREIGN", DBNull.Value);
            if (compra.USUARIOIDAPP.HasValue)
                qry.Parameters.AddWithValue("@USUARIOIDAPP", compra.USUARIOIDAPP);
            else
                qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);

            // @IDAPLICACION is added only under the flag, matching the Insert text that names the
            // column; Update passes false, so it never has this parameter.
            if (ralveTiaActivo)
            {
                if (compra.IDAPLICACION.HasValue)
                    qry.Parameters.AddWithValue("@IDAPLICACION", compra.IDAPLICACION);
                else
                    qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }
        #endregion
    }
}
