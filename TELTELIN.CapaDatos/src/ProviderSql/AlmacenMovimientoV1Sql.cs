/*
 * Reads and writes warehouse movement rows in the TBAALMMOV table over plain ADO.NET, one new
 * connection per call. The esRalveTiaHabilitado flag switches between two column layouts. When it
 * is set, the extended layout uses separate origin and destination branches, an application Guid,
 * a related movement, a reconciliation flag and an app user id. When it is not set, the legacy
 * layout stores a single branch in IDSUCURSAL. Each query picks its SQL text by that flag, then
 * hands the command to ToSql or the reader to ToEntity with the same flag, so the SQL text and the
 * mapping must always be chosen together. The two list methods also load each movement's detail
 * lines through AlmacenMovimientoDetalleSql. Error handling differs by method: Get, Insert and
 * Update log and return null or 0, the async list rethrows, and GetAllByIdTipoMov lets exceptions
 * propagate.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Stateless apart from the instance field; every public member is static and takes the
    /// connection string on each call.
    /// </summary>
    public class AlmacenMovimientoV1Sql
    {
        private AlmacenMovimientoDetalleSql detalleSql;
        /// <summary>
        /// Returns the movement with the given id, or null when no row matches or any error occurs.
        /// In extended mode the row must also belong to aplicacionId.
        /// </summary>
        public static AlmacenMovimiento Get(int id, string connString, bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            AlmacenMovimiento almacenMovimiento = null;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    SqlCommand qry;
                    if (esRalveTiaHabilitado)
                    {
                        // This exception is raised inside the try, so the catch below only writes
                        // its message and the method returns null instead of throwing.
                        if (!aplicacionId.HasValue) throw new NullReferenceException("La AplicacionId no puede ser nula cuando se activa el párametro TELTELIN Cloud");
                        query = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO, USUARIOIDAPP FROM TBAALMMOV A WHERE IDALMMOV = @IDALMMOV AND IDAPLICACION = @IDAPLICACION";
                        qry = new SqlCommand(query, conn);
                        qry.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                    }
                    else
                    {
                        // The legacy table has IDSUCURSAL rather than an origin/destination pair.
                        // It is aliased to IDSUCURSALDESTINO so that ToEntity can read one column
                        // name in both modes. The extended-only columns are not selected, which is
                        // why ToEntity must receive false here; asking for a missing column would
                        // fail.
                        query = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSAL AS IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV FROM TBAALMMOV A WHERE IDALMMOV = @IDALMMOV";
                        qry = new SqlCommand(query, conn);
                    }
                    // Added after the branch so that both query texts get the id parameter; the
                    // extended branch has already added @IDAPLICACION.
                    qry.Parameters.AddWithValue("@IDALMMOV", id);
                    conn.Open();

                    SqlDataReader reader = qry.ExecuteReader();
                    // If several rows matched, only the last one read would be kept; no row leaves
                    // the result null.
                    while (reader.Read())
                    {
                        almacenMovimiento = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return almacenMovimiento;
        }
        /// <summary>
        /// Lists movements of the given type that leave branch sucursalId, have AFECTO = -1, and
        /// are not yet reconciled (CONCILIADO null or 0). It always uses the extended layout. Each
        /// movement comes back with its detail lines filled in. No catch is present, so SQL or
        /// mapping errors reach the caller.
        /// </summary>
        public static List<AlmacenMovimiento> GetAllByIdTipoMov(string connString, int sucursalId, int tipoMovimientoTraspasoId = (int)TipoMovEnum.SalidaTraspaso)
        {
            List<AlmacenMovimiento> result = new List<AlmacenMovimiento>();
            using (SqlConnection conn = new SqlConnection(connString))
            {

                // The filter treats NULL CONCILIADO the same as 0. Rows written before the column
                // was filled in therefore still count as pending.
                SqlCommand qry = new SqlCommand("SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO, USUARIOIDAPP FROM TBAALMMOV A WHERE IDTIPOMOV = @IDTIPOMOV AND AFECTO = -1 AND IDSUCURSALORIGEN = @IDSUCURSAL AND (CONCILIADO IS NULL OR CONCILIADO = 0)", conn);
                qry.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimientoTraspasoId);
                qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    AlmacenMovimiento alm = ToEntity(reader, true);
                    // Runs a separate detail query per movement, on its own connection, while this
                    // reader is still open. N movements therefore cost N + 1 queries.
                    alm.AlmacenMovimientoDetalles = AlmacenMovimientoDetalleSql.GetAllByAlmacenMovimiento(alm.IDALMMOV, connString, true, alm.IDAPLICACION);
                    result.Add(alm);
                }
            }
            return result;
        }
        /// <summary>
        /// Lists unreconciled movements arriving at sucursalDestinoId whose type is either of the
        /// two given type ids. By default these are a transfer-out and a return against a transfer.
        /// It uses the extended layout and loads details for each movement, as GetAllByIdTipoMov
        /// does.
        /// </summary>
        public static async Task<List<AlmacenMovimiento>> GetAllBySucursalDestinoAsync(int sucursalDestinoId, string connString, int tipoMovimientoTraspasoId = (int)TipoMovEnum.SalidaTraspaso, int tipoMovimientoDevolucionId = (int)TipoMovEnum.DevolucionSobreTraspaso)
        {
            List<AlmacenMovimiento> result = new List<AlmacenMovimiento>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {

                    // Both type ids are matched with OR inside parentheses, so the branch and
                    // CONCILIADO conditions apply to each type. Passing the same id twice simply
                    // matches one type.
                    SqlCommand qry = new SqlCommand("SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO, USUARIOIDAPP FROM TBAALMMOV A WHERE (IDTIPOMOV = @IDTIPOMOV OR IDTIPOMOV = @IDTIPOMOV1) AND IDSUCURSALDESTINO = @IDSUCURSALDESTINO AND (CONCILIADO IS NULL OR CONCILIADO = 0)", conn);
                    qry.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimientoTraspasoId);
                    qry.Parameters.AddWithValue("@IDTIPOMOV1", tipoMovimientoDevolucionId);
                    qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", sucursalDestinoId);
                    conn.Open();
                    SqlDataReader reader = await qry.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        AlmacenMovimiento alm = ToEntity(reader, true);
                        // Details are fetched with the movement's own IDAPLICACION. A movement
                        // with a null application id is passed on with null.
                        alm.AlmacenMovimientoDetalles = AlmacenMovimientoDetalleSql.GetAllByAlmacenMovimiento(alm.IDALMMOV, connString, true, alm.IDAPLICACION);
                        result.Add(alm);
                    }
                }
            }
            catch (Exception ex)
            {
                // The message is written to the console and the error is rethrown, so the caller
                // never mistakes a failure or a partial list for "nothing pending".
                Console.Write(ex.Message);
                throw;
            }
            return result;
        }
        /// <summary>
        /// Inserts a movement and returns its new identity. It returns 0 if anything fails, since
        /// the error is only traced. The caller must therefore treat 0 as failure.
        /// </summary>
        public static int Insert(AlmacenMovimiento item, string connString, bool esRalveTiaHabilitado = false)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    if (esRalveTiaHabilitado)
                    {
                        query = "INSERT TBAALMMOV(IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALORIGEN, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDALMMOVRELACIONADO, CONCILIADO, IDAPLICACIONRELACIONADO, USUARIOIDAPP) VALUES(@IDTIPOMOV, @FECHA, @FOLIO, @OBSERVACIONES, @SUBTOTAL, @IVA, @TOTAL, @AFECTO, @CANCELADO, @FECHACANCELADO, @IDESTATUS, @IDUSUARIO, @IDSUCURSALORIGEN, @IDSUCURSALDESTINO, @FACTURADO, @IDCAUSA, @IDMOTIVOMOV, @IDAPLICACION, @IDALMMOVRELACIONADO, @CONCILIADO, @IDAPLICACIONRELACIONADO, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        // Legacy mode writes the entity's IDSUCURSALDESTINO into the single
                        // IDSUCURSAL column. IDSUCURSALORIGEN and the other extended fields are
                        // dropped.
                        query = "INSERT TBAALMMOV(IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSAL, FACTURADO, IDCAUSA, IDMOTIVOMOV) VALUES(@IDTIPOMOV, @FECHA, @FOLIO, @OBSERVACIONES, @SUBTOTAL, @IVA, @TOTAL, @AFECTO, @CANCELADO, @FECHACANCELADO, @IDESTATUS, @IDUSUARIO, @IDSUCURSALDESTINO, @FACTURADO, @IDCAUSA, @IDMOTIVOMOV); SELECT SCOPE_IDENTITY()";
                    }
                    SqlCommand qry = new SqlCommand(query, conn);
                    // ToSql adds exactly the parameters this query text names: the common set
                    // always, and the extended set only when the flag is true.
                    ToSql(item, ref qry, esRalveTiaHabilitado);
                    conn.Open();
                    // SCOPE_IDENTITY() returns the identity created in this batch as a numeric
                    // value, so it is converted to int. A trigger inserting into another table
                    // would not change it.
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError(ex.Message);
            }
            return id;
        }
        /// <summary>
        /// Overwrites every mapped column of the row identified by item.IDALMMOV. It returns the
        /// affected row count, which is 0 when nothing matched or when an error was traced.
        /// </summary>
        public static int Update(AlmacenMovimiento item, string connString, bool esRalveTiaHabilitado = false)
        {
            int filasAfectadas = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    if (esRalveTiaHabilitado)
                    {
                        // In extended mode the row must also match IDAPLICACION, taken from the
                        // item through ToSql. If the item's IDAPLICACION is null, the comparison
                        // with NULL matches nothing under default ANSI_NULLS, and the method
                        // returns 0. IDAPLICACION itself is never changed by this statement.
                        query = "UPDATE TBAALMMOV SET IDTIPOMOV = @IDTIPOMOV, FECHA = @FECHA, FOLIO = @FOLIO, OBSERVACIONES = @OBSERVACIONES, SUBTOTAL = @SUBTOTAL, IVA = @IVA, TOTAL = @TOTAL, AFECTO = @AFECTO, CANCELADO = @CANCELADO, FECHACANCELADO = @FECHACANCELADO, IDESTATUS = @IDESTATUS, IDUSUARIO = @IDUSUARIO, IDSUCURSALORIGEN = @IDSUCURSALORIGEN, IDSUCURSALDESTINO = @IDSUCURSALDESTINO, FACTURADO = @FACTURADO, IDCAUSA = @IDCAUSA, IDMOTIVOMOV = @IDMOTIVOMOV, IDALMMOVRELACIONADO = @IDALMMOVRELACIONADO, CONCILIADO = @CONCILIADO, IDAPLICACIONRELACIONADO = @IDAPLICACIONRELACIONADO, USUARIOIDAPP=@USUARIOIDAPP WHERE IDALMMOV = @IDALMMOV AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                        query = "UPDATE TBAALMMOV SET IDTIPOMOV = @IDTIPOMOV, FECHA = @FECHA, FOLIO = @FOLIO, OBSERVACIONES = @OBSERVACIONES, SUBTOTAL = @SUBTOTAL, IVA = @IVA, TOTAL = @TOTAL, AFECTO = @AFECTO, CANCELADO = @CANCELADO, FECHACANCELADO = @FECHACANCELADO, IDESTATUS = @IDESTATUS, IDUSUARIO = @IDUSUARIO, IDSUCURSAL = @IDSUCURSALDESTINO, FACTURADO = @FACTURADO, IDCAUSA = @IDCAUSA, IDMOTIVOMOV = @IDMOTIVOMOV WHERE IDALMMOV = @IDALMMOV";
                    }
                    SqlCommand qry = new SqlCommand(query, conn);
                    // The key parameter is added here because ToSql only adds the column values,
                    // not the row id.
                    qry.Parameters.AddWithValue("@IDALMMOV", item.IDALMMOV);
                    ToSql(item, ref qry, esRalveTiaHabilitado);
                    conn.Open();
                    filasAfectadas = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return filasAfectadas;
        }
        /// <summary>
        /// Builds an entity from the current reader row. Each nullable column is assigned only when
        /// not DBNull, so those properties stay null. Values go through ToString and then a Parse
        /// call. The extended columns are read only when the flag says the query selected them.
        /// </summary>
        private static AlmacenMovimiento ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            AlmacenMovimiento entity = new AlmacenMovimiento();
            // IDALMMOV is read without a DBNull check, so a null key would make int.Parse throw.
            entity.IDALMMOV = int.Parse(reader["IDALMMOV"].ToString());
            if (!DBNull.Value.Equals(reader["IDTIPOMOV"])) entity.IDTIPOMOV = int.Parse(reader["IDTIPOMOV"].ToString());
            // The date is converted to text and parsed back with the current culture on both
            // sides, so the round trip stays consistent within one process.
            if (!DBNull.Value.Equals(reader["FECHA"])) entity.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (!DBNull.Value.Equals(reader["FOLIO"])) entity.FOLIO = reader["FOLIO"].ToString();
            if (!DBNull.Value.Equals(reader["OBSERVACIONES"])) entity.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (!DBNull.Value.Equals(reader["SUBTOTAL"])) entity.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (!DBNull.Value.Equals(reader["IVA"])) entity.IVA = decimal.Parse(reader["IVA"].ToString());
            if (!DBNull.Value.Equals(reader["TOTAL"])) entity.TOTAL = decimal.Parse(reader["TOTAL"].ToString());
            if (!DBNull.Value.Equals(reader["AFECTO"])) entity.AFECTO = short.Parse(reader["AFECTO"].ToString());
            if (!DBNull.Value.Equals(reader["CANCELADO"])) entity.CANCELADO = short.Parse(reader["CANCELADO"].ToString());
            if (!DBNull.Value.Equals(reader["FECHACANCELADO"])) entity.FECHACANCELADO = DateTime.Parse(reader["FECHACANCELADO"].ToString());
            if (!DBNull.Value.Equals(reader["IDESTATUS"])) entity.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (!DBNull.Value.Equals(reader["IDUSUARIO"])) entity.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (!DBNull.Value.Equals(reader["FACTURADO"])) entity.FACTURADO = short.Parse(reader["FACTURADO"].ToString());
            if (!DBNull.Value.Equals(reader["IDCAUSA"])) entity.IDCAUSA = int.Parse(reader["IDCAUSA"].ToString());
            if (!DBNull.Value.Equals(reader["IDMOTIVOMOV"])) entity.IDMOTIVOMOV = int.Parse(reader["IDMOTIVOMOV"].ToString());
            if (!DBNull.Value.Equals(reader["IDSUCURSALDESTINO"])) entity.IDSUCURSALDESTINO = int.Parse(reader["IDSUCURSALDESTINO"].ToString());
            if (esRalveTiaHabilitado)
            {
                if (!DBNull.Value.Equals(reader["IDAPLICACION"])) entity.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
                if (!DBNull.Value.Equals(reader["IDALMMOVRELACIONADO"])) entity.IDALMMOVRELACIONADO = int.Parse(reader["IDALMMOVRELACIONADO"].ToString());
                if (!DBNull.Value.Equals(reader["IDAPLICACIONRELACIONADO"])) entity.IDAPLICACIONRELACIONADO = new Guid(reader["IDAPLICACIONRELACIONADO"].ToString());
                // A bit column's ToString gives "True" or "False", which bool.Parse accepts. For
                // example, a stored 1 becomes "True" and then true.
                if (!DBNull.Value.Equals(reader["CONCILIADO"])) entity.CONCILIADO = bool.Parse(reader["CONCILIADO"].ToString());
                if (!DBNull.Value.Equals(reader["IDSUCURSALORIGEN"])) entity.IDSUCURSALORIGEN = int.Parse(reader["IDSUCURSALORIGEN"].ToString());
                if (!DBNull.Value.Equals(reader["USUARIOIDAPP"])) entity.USUARIOIDAPP = new Guid(reader["USUARIOIDAPP"].ToString());
            }
            return entity;
        }
        /// <summary>
        /// Adds one parameter per mapped property, using DBNull.Value for missing values. A
        /// parameter whose Value is plain null counts as not supplied, and SQL Server would reject
        /// the command.
        /// </summary>
        private static void ToSql(AlmacenMovimiento almacenMovimiento, ref SqlCommand qry, bool esRalveTiaHabilitado)
        {
            if (almacenMovimiento.IDTIPOMOV.HasValue) qry.Parameters.AddWithValue("@IDTIPOMOV", almacenMovimiento.IDTIPOMOV);
            else qry.Parameters.AddWithValue("@IDTIPOMOV", DBNull.Value);
            if (almacenMovimiento.FECHA.HasValue) qry.Parameters.AddWithValue("@FECHA", almacenMovimiento.FECHA);
            else qry.Parameters.AddWithValue("@FECHA", DBNull.Value);
            // Strings are tested with IsNullOrEmpty, so an empty FOLIO or OBSERVACIONES is stored
            // as NULL. ToEntity will read it back as null, not "".
            if (!string.IsNullOrEmpty(almacenMovimiento.FOLIO)) qry.Parameters.AddWithValue("@FOLIO", almacenMovimiento.FOLIO);
            else qry.Parameters.AddWithValue("@FOLIO", DBNull.Value);
            if (!string.IsNullOrEmpty(almacenMovimiento.OBSERVACIONES)) qry.Parameters.AddWithValue("@OBSERVACIONES", almacenMovimiento.OBSERVACIONES);
            else qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (almacenMovimiento.SUBTOTAL.HasValue) qry.Parameters.AddWithValue("@SUBTOTAL", almacenMovimiento.SUBTOTAL);
            else qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);
            if (almacenMovimiento.IVA.HasValue) qry.Parameters.AddWithValue("@IVA", almacenMovimiento.IVA);
            else qry.Parameters.AddWithValue("@IVA", DBNull.Value);
            if (almacenMovimiento.TOTAL.HasValue) qry.Parameters.AddWithValue("@TOTAL", almacenMovimiento.TOTAL);
            else qry.Parameters.AddWithValue("@TOTAL", DBNull.Value);
            if (almacenMovimiento.AFECTO.HasValue) qry.Parameters.AddWithValue("@AFECTO", almacenMovimiento.AFECTO);
            else qry.Parameters.AddWithValue("@AFECTO", DBNull.Value);
            if (almacenMovimiento.CANCELADO.HasValue) qry.Parameters.AddWithValue("@CANCELADO", almacenMovimiento.CANCELADO);
            else qry.Parameters.AddWithValue("@CANCELADO", DBNull.Value);
            if (almacenMovimiento.FECHACANCELADO.HasValue) qry.Parameters.AddWithValue("@FECHACANCELADO", almacenMovimiento.FECHACANCELADO);
            else qry.Parameters.AddWithValue("@FECHACANCELADO", DBNull.Value);
            if (almacenMovimiento.IDESTATUS.HasValue) qry.Parameters.AddWithValue("@IDESTATUS", almacenMovimiento.IDESTATUS);
            else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (almacenMovimiento.IDUSUARIO.HasValue) qry.Parameters.AddWithValue("@IDUSUARIO", almacenMovimiento.IDUSUARIO);
            else qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            if (almacenMovimiento.IDSUCURSALDESTINO.HasValue) qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", almacenMovimiento.IDSUCURSALDESTINO);
            else qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", DBNull.Value);
            if (almacenMovimiento.FACTURADO.HasValue) qry.Parameters.AddWithValue("@FACTURADO", almacenMovimiento.FACTURADO);
            else qry.Parameters.AddWithValue("@FACTURADO", DBNull.Value);
            if (almacenMovimiento.IDCAUSA.HasValue) qry.Parameters.AddWithValue("@IDCAUSA", almacenMovimiento.IDCAUSA);
            else qry.Parameters.AddWithValue("@IDCAUSA", DBNull.Value);
            if (almacenMovimiento.IDMOTIVOMOV.HasValue) qry.Parameters.AddWithValue("@IDMOTIVOMOV", almacenMovimiento.IDMOTIVOMOV);
            else qry.Parameters.AddWithValue("@IDMOTIVOMOV", DBNull.Value);
            // The extended parameters are added only in extended mode. The legacy query texts do
            // not reference them.
            if (esRalveTiaHabilitado)
            {
                if (almacenMovimiento.IDSUCURSALORIGEN.HasValue) qry.Parameters.AddWithValue("@IDSUCURSALORIGEN", almacenMovimiento.IDSUCURSALORIGEN);
                else qry.Parameters.AddWithValue("@IDSUCURSALORIGEN", DBNull.Value);
                if (almacenMovimiento.IDALMMOVRELACIONADO.HasValue) qry.Parameters.AddWithValue("@IDALMMOVRELACIONADO", almacenMovimiento.IDALMMOVRELACIONADO);
                else qry.Parameters.AddWithValue("@IDALMMOVRELACIONADO", DBNull.Value);
                if (almacenMovimiento.CONCILIADO.HasValue) qry.Parameters.AddWithValue("@CONCILIADO", almacenMovimiento.CONCILIADO);
                else qry.Parameters.AddWithValue("@CONCILIADO", DBNull.Value);
                if (almacenMovimiento.IDAPLICACIONRELACIONADO.HasValue) qry.Parameters.AddWithValue("@IDAPLICACIONRELACIONADO", almacenMovimiento.IDAPLICACIONRELACIONADO);
                else qry.Parameters.AddWithValue("@IDAPLICACIONRELACIONADO", DBNull.Value);
                // For Update, this value serves only in the WHERE clause; for Insert, it is
                // written to the new row's IDAPLICACION.
                if (almacenMovimiento.IDAPLICACION.HasValue) qry.Parameters.AddWithValue("@IDAPLICACION", almacenMovimiento.IDAPLICACION);
                else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
                if (almacenMovimiento.USUARIOIDAPP.HasValue) qry.Parameters.AddWithValue("@USUARIOIDAPP", almacenMovimiento.USUARIOIDAPP);
                else qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
            }
        }
    }
}
