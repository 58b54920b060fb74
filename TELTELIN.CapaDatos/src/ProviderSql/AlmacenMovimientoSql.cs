/*
 * Reads and writes warehouse movement rows of table TBAALMMOV through ADO.NET, with every public
 * method static and each call opening and disposing its own SqlConnection built from the
 * connString argument. The esRalveTiaHabilitado flag picks between two column layouts. When true,
 * queries use IDSUCURSALORIGEN, IDSUCURSALDESTINO, IDAPLICACION and the related-movement and
 * CONCILIADO columns, and Get and Update also filter by IDAPLICACION. When false, a single
 * IDSUCURSAL column is used and exposed as IDSUCURSALDESTINO. ToEntity turns a reader row into an
 * AlmacenMovimiento and ToSql adds the matching command parameters; both must get the same flag as
 * the SQL text they serve, and the two list methods always use the extended layout and attach each
 * movement's detail lines from AlmacenMovimientoDetalleSql.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading.Tasks;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AlmacenMovimientoSql
    {
        private AlmacenMovimientoDetalleSql detalleSql;

        /// <summary>
        /// Obtener un registro a partir de un id
        /// </summary>
        public static AlmacenMovimiento Get(int id, string connString, bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Stays null when no row matches; errors are logged and rethrown.
            AlmacenMovimiento item = null;
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    SqlCommand qry;

                    // With the flag on, the id alone is not enough: the row must also carry
                    // aplicacionId, so a movement id stored under another application gives null.
                    if (esRalveTiaHabilitado)
                    {
                        // This exception is thrown inside the try; the catch below logs and
                        // rethrows it.
                        if (aplicacionId == null)
                            throw new NullReferenceException("La AplicacionId no puede ser nula cuando se activa el párametro TELTELIN Cloud");

                        // This column list matches what ToEntity reads when its flag is true;
                        // dropping a column that ToEntity reads makes the reader indexer throw
                        // IndexOutOfRangeException.
                        qryStr = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO FROM TBAALMMOV A WHERE IDALMMOV = @IDALMMOV AND IDAPLICACION = @IDAPLICACION";
                        qry = new SqlCommand(qryStr, conn);
                        qry.Parameters.AddWithValue("@IDAPLICACION", aplicacionId);
                    }
                    else
                    {
                        // IDSUCURSAL is aliased to IDSUCURSALDESTINO so ToEntity reads one column
                        // name in both layouts; the extended columns are absent here, and ToEntity
                        // receives false in this branch so it does not look for them.
                        qryStr = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSAL AS IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV FROM TBAALMMOV A WHERE IDALMMOV = @IDALMMOV";
                        qry = new SqlCommand(qryStr, conn);
                    }

                    // Added after the branch because both query texts use @IDALMMOV.
                    qry.Parameters.AddWithValue("@IDALMMOV", id);

                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    // Each row read replaces item, so if more than one row matched, the last one
                    // read is returned.
                    while (reader.Read())
                    {
                        item = ToEntity(reader, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
                throw;
            }
            return item;
        }

        /// <summary>
        /// Obtiene todos los movimientos de almacen de tipo traspaso (6)
        /// </summary>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static List<AlmacenMovimiento> GetAllByIdTipoMov(string connString, int sucursalId, int tipoMovimientoTraspasoId = (int)TipoMovEnum.SalidaTraspaso)
        {
            // Lists movements of the given type leaving sucursalId (matched on IDSUCURSALORIGEN)
            // with AFECTO equal to -1 and CONCILIADO null or 0. There is no try/catch, so
            // connection and SQL errors reach the caller; with no match the empty list is
            // returned.
            var list = new List<AlmacenMovimiento>();

            using (var conn = new SqlConnection(connString))
            {
                // CONCILIADO IS NULL is tested on its own because CONCILIADO = 0 is not true for
                // NULL, so rows with no value there would otherwise be left out.
                var qryStr = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO FROM TBAALMMOV A WHERE IDTIPOMOV = @IDTIPOMOV AND AFECTO = -1 AND IDSUCURSALORIGEN = @IDSUCURSAL AND (CONCILIADO IS NULL OR CONCILIADO = 0)";
                SqlCommand qry = new SqlCommand(qryStr, conn);
                qry.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimientoTraspasoId);
                qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);

                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                while (reader.Read())
                {
                    // ToEntity gets true because this query selects the extended columns, which
                    // fills IDAPLICACION for the detail lookup below.
                    var item = ToEntity(reader, true);

                    // Details are requested once per movement while this reader is still open,
                    // scoped by the movement's own IDALMMOV and IDAPLICACION.
                    item.AlmacenMovimientoDetalles = AlmacenMovimientoDetalleSql.GetAllByAlmacenMovimiento(item.IDALMMOV, connString, true, item.IDAPLICACION);
                    list.Add(item);
                }
            }

            return list;
        }



        /// <summary>
        /// Obtiene todos los movimientos de almacen de tipo traspaso o devolución a una sucursal específica
        /// </summary>
        /// <param name="connString"></param>
        /// <param name="sucursalDestinoId">la sucursal destino es a la que se tiene que cargar los traspasos</param>
        /// <param name="tipoMovimientoTraspasoId"></param>
        /// <returns></returns>
        public static async Task<List<AlmacenMovimiento>> GetAllBySucursalDestinoAsync(int sucursalDestinoId, string connString, int tipoMovimientoTraspasoId = (int)TipoMovEnum.SalidaTraspaso, int tipoMovimientoDevolucionId = (int)TipoMovEnum.DevolucionSobreTraspaso)
        {
            // Holds the rows added before any failure; the catch below only writes the message, so
            // a caller gets an empty or partial list instead of an exception.
            var result = new List<AlmacenMovimiento>();

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    // Matches either movement type sent to sucursalDestinoId and skips rows whose
                    // CONCILIADO is set to a nonzero value; if both type ids are equal, the OR
                    // reduces to a single type.
                    var qryStr = "SELECT IDALMMOV, IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDSUCURSALORIGEN, IDALMMOVRELACIONADO, IDAPLICACIONRELACIONADO, CONCILIADO FROM TBAALMMOV A WHERE (IDTIPOMOV = @IDTIPOMOV OR IDTIPOMOV = @IDTIPOMOV1) AND IDSUCURSALDESTINO = @IDSUCURSALDESTINO AND (CONCILIADO IS NULL OR CONCILIADO = 0)";
                    SqlCommand qry = new SqlCommand(qryStr, conn);
                    qry.Parameters.AddWithValue("@IDTIPOMOV", tipoMovimientoTraspasoId);
                    qry.Parameters.AddWithValue("@IDTIPOMOV1", tipoMovimientoDevolucionId);
                    qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", sucursalDestinoId);

                    conn.Open();
                    // Only opening the reader is awaited; conn.Open, reader.Read and the per-row
                    // detail lookups run synchronously on the calling thread.
                    SqlDataReader reader = await qry.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        var item = ToEntity(reader, true);
                        // Each movement's details are loaded with its own IDAPLICACION, as in
                        // GetAllByIdTipoMov.
                        item.AlmacenMovimientoDetalles = AlmacenMovimientoDetalleSql.GetAllByAlmacenMovimiento(item.IDALMMOV, connString, true, item.IDAPLICACION);

                        result.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// True when a movement related to this one (its id and application) is already stored.
        /// </summary>
        public static bool ExistsByRelacionado(int idAlmMovRelacionado, Guid? idAplicacionRelacionado, string connString)
        {
            // No try/catch here, so connection or SQL errors reach the caller.
            using (var conn = new SqlConnection(connString))
            {
                var qryStr = "SELECT COUNT(*) FROM TBAALMMOV WHERE IDALMMOVRELACIONADO = @IDALMMOVRELACIONADO AND IDAPLICACIONRELACIONADO = @IDAPLICACIONRELACIONADO";
                SqlCommand qry = new SqlCommand(qryStr, conn);
                qry.Parameters.AddWithValue("@IDALMMOVRELACIONADO", idAlmMovRelacionado);
                // A null idAplicacionRelacionado is sent as DBNull; since '= NULL' is never true
                // in SQL, the count is then 0 and the method returns false even when rows with a
                // NULL IDAPLICACIONRELACIONADO exist.
                qry.Parameters.AddWithValue("@IDAPLICACIONRELACIONADO", (object)idAplicacionRelacionado ?? DBNull.Value);
                conn.Open();
                // COUNT(*) comes back boxed as an object; any count above 0, for example 2, gives
                // true.
                return Convert.ToInt32(qry.ExecuteScalar()) > 0;
            }
        }



        /// <summary>
        /// Inserta un nuevo registro con los datos de la entidad recibida
        /// </summary>
        public static Int32 Insert(AlmacenMovimiento item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Stays 0 when the insert fails, because the catch below only traces the error;
            // callers see 0 rather than an exception.
            Int32 result = 0;

            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    // Flag on: both branch columns, IDAPLICACION and the related and CONCILIADO
                    // columns are written. Flag off: only IDSUCURSAL is written, filled from
                    // @IDSUCURSALDESTINO, so the entity's IDSUCURSALORIGEN and IDAPLICACION are
                    // not stored.
                    if (esRalveTiaHabilitado)
                    {
                        // SELECT SCOPE_IDENTITY() runs in the same batch, so it returns the
                        // identity generated by this INSERT rather than one from another scope.
                        qryStr = "INSERT TBAALMMOV(IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSALORIGEN, IDSUCURSALDESTINO, FACTURADO, IDCAUSA, IDMOTIVOMOV, IDAPLICACION, IDALMMOVRELACIONADO, CONCILIADO, IDAPLICACIONRELACIONADO) VALUES(@IDTIPOMOV, @FECHA, @FOLIO, @OBSERVACIONES, @SUBTOTAL, @IVA, @TOTAL, @AFECTO, @CANCELADO, @FECHACANCELADO, @IDESTATUS, @IDUSUARIO, @IDSUCURSALORIGEN, @IDSUCURSALDESTINO, @FACTURADO, @IDCAUSA, @IDMOTIVOMOV, @IDAPLICACION, @IDALMMOVRELACIONADO, @CONCILIADO, @IDAPLICACIONRELACIONADO); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        qryStr = "INSERT TBAALMMOV(IDTIPOMOV, FECHA, FOLIO, OBSERVACIONES, SUBTOTAL, IVA, TOTAL, AFECTO, CANCELADO, FECHACANCELADO, IDESTATUS, IDUSUARIO, IDSUCURSAL, FACTURADO, IDCAUSA, IDMOTIVOMOV) VALUES(@IDTIPOMOV, @FECHA, @FOLIO, @OBSERVACIONES, @SUBTOTAL, @IVA, @TOTAL, @AFECTO, @CANCELADO, @FECHACANCELADO, @IDESTATUS, @IDUSUARIO, @IDSUCURSALDESTINO, @FACTURADO, @IDCAUSA, @IDMOTIVOMOV); SELECT SCOPE_IDENTITY()";
                    }
                    var qry = new SqlCommand(qryStr, conn);

                    // ToSql must get the same flag as the text chosen above: with the flag off it
                    // adds no @IDAPLICACION, @IDSUCURSALORIGEN or related parameters, which only
                    // the long statement needs.
                    ToSql(item, ref qry, esRalveTiaHabilitado);

                    conn.Open();

                    // SCOPE_IDENTITY() returns a numeric value, which Convert.ToInt32 turns into
                    // the new IDALMMOV.
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }                
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Actualiza un registro existente con los datos de la entidad recibida
        /// </summary>
        public static Int32 Update(AlmacenMovimiento item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Holds rows affected: 1 when the row was updated, 0 when no row matched or an error
            // was traced.
            Int32 result = 0;
            
            try
            {
                using (var conn = new SqlConnection(connString))
                {
                    var qryStr = string.Empty;
                    // With the flag on, the WHERE also requires IDAPLICACION to match and that
                    // column is never changed; a null item.IDAPLICACION is sent as DBNull, no row
                    // matches, and 0 is returned.
                    if (esRalveTiaHabilitado)
                    {
                        qryStr = "UPDATE TBAALMMOV SET IDTIPOMOV = @IDTIPOMOV, FECHA = @FECHA, FOLIO = @FOLIO, OBSERVACIONES = @OBSERVACIONES, SUBTOTAL = @SUBTOTAL, IVA = @IVA, TOTAL = @TOTAL, AFECTO = @AFECTO, CANCELADO = @CANCELADO, FECHACANCELADO = @FECHACANCELADO, IDESTATUS = @IDESTATUS, IDUSUARIO = @IDUSUARIO, IDSUCURSALORIGEN = @IDSUCURSALORIGEN, IDSUCURSALDESTINO = @IDSUCURSALDESTINO, FACTURADO = @FACTURADO, IDCAUSA = @IDCAUSA, IDMOTIVOMOV = @IDMOTIVOMOV, IDALMMOVRELACIONADO = @IDALMMOVRELACIONADO, CONCILIADO = @CONCILIADO, IDAPLICACIONRELACIONADO = @IDAPLICACIONRELACIONADO WHERE IDALMMOV = @IDALMMOV AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                        // IDSUCURSAL receives the entity's IDSUCURSALDESTINO, mirroring the alias
                        // used when reading in Get.
                        qryStr = "UPDATE TBAALMMOV SET IDTIPOMOV = @IDTIPOMOV, FECHA = @FECHA, FOLIO = @FOLIO, OBSERVACIONES = @OBSERVACIONES, SUBTOTAL = @SUBTOTAL, IVA = @IVA, TOTAL = @TOTAL, AFECTO = @AFECTO, CANCELADO = @CANCELADO, FECHACANCELADO = @FECHACANCELADO, IDESTATUS = @IDESTATUS, IDUSUARIO = @IDUSUARIO, IDSUCURSAL = @IDSUCURSALDESTINO, FACTURADO = @FACTURADO, IDCAUSA = @IDCAUSA, IDMOTIVOMOV = @IDMOTIVOMOV WHERE IDALMMOV = @IDALMMOV";
                    }
                    var qry = new SqlCommand(qryStr, conn);
                    // The key is added here because ToSql only adds the column values, not
                    // @IDALMMOV.
                    qry.Parameters.AddWithValue("@IDALMMOV", item.IDALMMOV);

                    ToSql(item, ref qry, esRalveTiaHabilitado);

                    conn.Open();

                    result = qry.ExecuteNonQuery(); //returns rows affected
                }                
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return result;
        }

        

        #region helpers

        /// <summary>
        /// Builds an entity from the current reader row, reading each value through its text form
        /// and parsing it back into the property type; NULL columns leave the property unset. With
        /// the flag true the row must also hold IDAPLICACION, IDALMMOVRELACIONADO,
        /// IDAPLICACIONRELACIONADO, CONCILIADO and IDSUCURSALORIGEN, or the indexer throws.
        /// </summary>
        private static AlmacenMovimiento ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado)
        {
            var item = new AlmacenMovimiento();

            // Parsed without a DBNull check: a NULL here turns into an empty string and int.Parse
            // throws FormatException.
            item.IDALMMOV = int.Parse(reader["IDALMMOV"].ToString()); //required field
            if (reader["IDTIPOMOV"] != DBNull.Value) item.IDTIPOMOV = int.Parse(reader["IDTIPOMOV"].ToString());
            if (reader["FECHA"] != DBNull.Value) item.FECHA = DateTime.Parse(reader["FECHA"].ToString());
            if (reader["FOLIO"] != DBNull.Value) item.FOLIO = reader["FOLIO"].ToString();
            if (reader["OBSERVACIONES"] != DBNull.Value) item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            if (reader["SUBTOTAL"] != DBNull.Value) item.SUBTOTAL = decimal.Parse(reader["SUBTOTAL"].ToString());
            if (reader["IVA"] != DBNull.Value) item.IVA = decimal.Parse(reader["IVA"].ToString());
            if (reader["TOTAL"] != DBNull.Value) item.TOTAL = decimal.Parse(reader["TOTAL"].ToString());
            if (reader["AFECTO"] != DBNull.Value) item.AFECTO = short.Parse(reader["AFECTO"].ToString());
            if (reader["CANCELADO"] != DBNull.Value) item.CANCELADO = short.Parse(reader["CANCELADO"].ToString());
            if (reader["FECHACANCELADO"] != DBNull.Value) item.FECHACANCELADO = DateTime.Parse(reader["FECHACANCELADO"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value) item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (reader["IDUSUARIO"] != DBNull.Value) item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            
            if (reader["FACTURADO"] != DBNull.Value) item.FACTURADO = short.Parse(reader["FACTURADO"].ToString());
            if (reader["IDCAUSA"] != DBNull.Value) item.IDCAUSA = int.Parse(reader["IDCAUSA"].ToString()); 
            if (reader["IDMOTIVOMOV"] != DBNull.Value) item.IDMOTIVOMOV = int.Parse(reader["IDMOTIVOMOV"].ToString()); 

            // Read the same way in both layouts, since the flag-off query aliases IDSUCURSAL to
            // this name.
            if (reader["IDSUCURSALDESTINO"] != DBNull.Value) item.IDSUCURSALDESTINO = int.Parse(reader["IDSUCURSALDESTINO"].ToString());

            if (esRalveTiaHabilitado)
            {
                // The Guid is rebuilt from the value's string form.
                if (reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = new Guid(reader["IDAPLICACION"].ToString());
                if (reader["IDALMMOVRELACIONADO"] != DBNull.Value) item.IDALMMOVRELACIONADO = int.Parse(reader["IDALMMOVRELACIONADO"].ToString());
                if (reader["IDAPLICACIONRELACIONADO"] != DBNull.Value) item.IDAPLICACIONRELACIONADO = new Guid(reader["IDAPLICACIONRELACIONADO"].ToString());
                if (reader["CONCILIADO"] != DBNull.Value) item.CONCILIADO = bool.Parse(reader["CONCILIADO"].ToString());
                if (reader["IDSUCURSALORIGEN"] != DBNull.Value) item.IDSUCURSALORIGEN = int.Parse(reader["IDSUCURSALORIGEN"].ToString());
            }


            return item;
        }

        private static void ToSql(AlmacenMovimiento almacenMovimiento, ref SqlCommand qry, bool esRalveTiaHabilitado)
        {
            if (almacenMovimiento.IDTIPOMOV != null) qry.Parameters.AddWithValue("@IDTIPOMOV", almacenMovimiento.IDTIPOMOV); else qry.Parameters.AddWithValue("@IDTIPOMOV", DBNull.Value);
            if (almacenMovimiento.FECHA != null) qry.Parameters.AddWithValue("@FECHA", almacenMovimiento.FECHA); else qry.Parameters.AddWithValue("@FECHA", DBNull.Value);
            if (!String.IsNullOrEmpty(almacenMovimiento.FOLIO)) qry.Parameters.AddWithValue("@FOLIO", almacenMovimiento.FOLIO); else qry.Parameters.AddWithValue("@FOLIO", DBNull.Value);
            if (!String.IsNullOrEmpty(almacenMovimiento.OBSERVACIONES)) qry.Parameters.AddWithValue("@OBSERVACIONES", almacenMovimiento.OBSERVACIONES); else qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (almacenMovimiento.SUBTOTAL != null) qry.Parameters.AddWithValue("@SUBTOTAL", almacenMovimiento.SUBTOTAL); else qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);
            if (almacenMovimiento.IVA != null) qry.Parameters.AddWithValue("@IVA", almacenMovimiento.IVA); else qry.Parameters.AddWithValue("@IVA", DBNull.Value);
            if (almacenMovimiento.TOTAL != null) qry.Parameters.AddWithValue("@TOTAL", almacenMovimiento.TOTAL); else qry.Parameters.AddWithValue("@TOTAL", DBNull.Value);
            if (almacenMovimiento.AFECTO != null) qry.Parameters.AddWithValue("@AFECTO", almacenMovimiento.AFECTO); else qry.Parameters.AddWithValue("@AFECTO", DBNull.Value);
            if (almacenMovimiento.CANCELADO != null) qry.Parameters.AddWithValue("@CANCELADO", almacenMovimiento.CANCELADO); else qry.Parameters.AddWithValue("@CANCELADO", DBNull.Value);
            if (almacenMovimiento.FECHACANCELADO != null) qry.Parameters.AddWithValue("@FECHACANCELADO", almacenMovimiento.FECHACANCELADO); else qry.Parameters.AddWithValue("@FECHACANCELADO", DBNull.Value);
            if (almacenMovimiento.IDESTATUS != null) qry.Parameters.AddWithValue("@IDESTATUS", almacenMovimiento.IDESTATUS); else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (almacenMovimiento.IDUSUARIO != null) qry.Parameters.AddWithValue("@IDUSUARIO", almacenMovimiento.IDUSUARIO); else qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);

            if (almacenMovimiento.IDSUCURSALDESTINO != null) qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", almacenMovimiento.IDSUCURSALDESTINO); else qry.Parameters.AddWithValue("@IDSUCURSALDESTINO", DBNull.Value);

            if (almacenMovimiento.FACTURADO != null) qry.Parameters.AddWithValue("@FACTURADO", almacenMovimiento.FACTURADO); else qry.Parameters.AddWithValue("@FACTURADO", DBNull.Value);
            if (almacenMovimiento.IDCAUSA != null) qry.Parameters.AddWithValue("@IDCAUSA", almacenMovimiento.IDCAUSA); else qry.Parameters.AddWithValue("@IDCAUSA", DBNull.Value);
            if (almacenMovimiento.IDMOTIVOMOV != null) qry.Parameters.AddWithValue("@IDMOTIVOMOV", almacenMovimiento.IDMOTIVOMOV); else qry.Parameters.AddWithValue("@IDMOTIVOMOV", DBNull.Value);

            if (esRalveTiaHabilitado)
            {
                if (almacenMovimiento.IDSUCURSALORIGEN != null) qry.Parameters.AddWithValue("@IDSUCURSALORIGEN", almacenMovimiento.IDSUCURSALORIGEN); else qry.Parameters.AddWithValue("@IDSUCURSALORIGEN", DBNull.Value);
                if (almacenMovimiento.IDALMMOVRELACIONADO != null) qry.Parameters.AddWithValue("@IDALMMOVRELACIONADO", almacenMovimiento.IDALMMOVRELACIONADO); else qry.Parameters.AddWithValue("@IDALMMOVRELACIONADO", DBNull.Value);
                if (almacenMovimiento.CONCILIADO != null) qry.Parameters.AddWithValue("@CONCILIADO", almacenMovimiento.CONCILIADO); else qry.Parameters.AddWithValue("@CONCILIADO", DBNull.Value);
                if (almacenMovimiento.IDAPLICACIONRELACIONADO != null) qry.Parameters.AddWithValue("@IDAPLICACIONRELACIONADO", almacenMovimiento.IDAPLICACIONRELACIONADO); else qry.Parameters.AddWithValue("@IDAPLICACIONRELACIONADO", DBNull.Value);
                if (almacenMovimiento.IDAPLICACION != null) qry.Parameters.AddWithValue("@IDAPLICACION", almacenMovimiento.IDAPLICACION); else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }

        }

        #endregion
    }
}
