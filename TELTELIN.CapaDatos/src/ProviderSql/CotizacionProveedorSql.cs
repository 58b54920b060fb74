/*
 * Reads and writes supplier quote headers in TBACOTIZACIONPROVEEDOR, with one SqlConnection per
 * call. Get and GetAllByProveedorId join the status and purchase tables. GetByCompraId reads the
 * bare table and then fills each quote's lines through CotizacionProveedorDetalleSql and its
 * supplier through ProveedorSql. GetAllByProveedorId also closes overdue quotes as it reads them
 * and saves each change with UpdateAsync before returning. Readers map rows through ToEntity and
 * Insert binds through ToSql, while the update methods bind their own parameters and touch only
 * status and dates.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CotizacionProveedorSql
    {
        /// <summary>
        /// Returns null when no quote matches. Because of the INNER JOINs, a quote whose IDESTATUS
        /// or IDCOMPRA has no row in TBAESTATUS or TBACOMPRA also yields null. If several rows came
        /// back, the last one read would win.
        /// </summary>
        public async static System.Threading.Tasks.Task<CotizacionProveedor> Get(int id, string connString)
        {
            CotizacionProveedor result = null;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT COTIZACION.IDCOTIZACIONPROVEEDOR, COTIZACION.IDCOMPRA, COMPRA.FOLIO FOLIO, COTIZACION.IDPROVEEDOR IDPROVEEDOR, COTIZACION.IDESTATUS, ESTATUS.DESCRIPCION ESTATUS, COTIZACION.FECHAVENCIMIENTO, COTIZACION.FECHACOTIZADO FROM TBACOTIZACIONPROVEEDOR COTIZACION INNER JOIN TBAESTATUS ESTATUS ON COTIZACION.IDESTATUS = ESTATUS.IDESTATUS INNER JOIN TBACOMPRA COMPRA ON COMPRA.IDCOMPRA = COTIZACION.IDCOMPRA WHERE COTIZACION.IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", id);
                conn.Open();

                SqlDataReader reader = await qry.ExecuteReaderAsync();

                while (reader.Read())
                {
                    result = ToEntity(reader);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns each quote of one purchase with its lines and supplier loaded. The nested loads
        /// run while this reader stays open, so 3 quotes of 4 product lines each cost 1 + 3 + 12 +
        /// 3 = 19 queries.
        /// </summary>
        public static List<CotizacionProveedor> GetByCompraId(int compraId, string connString)
        {
            List<CotizacionProveedor> result = new List<CotizacionProveedor>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT IDCOTIZACIONPROVEEDOR, IDCOMPRA, IDPROVEEDOR, IDESTATUS, FECHAVENCIMIENTO, FECHACOTIZADO FROM TBACOTIZACIONPROVEEDOR WHERE IDCOMPRA = @IDCOMPRA", conn);
                qry.Parameters.AddWithValue("@IDCOMPRA", compraId);
                conn.Open();

                SqlDataReader reader = qry.ExecuteReader();

                while (reader.Read())
                {
                    CotizacionProveedor cotizacion = ToEntity(reader);
                    // The sync detail reader is used, so each line holds its own stored IDPRODUCTO
                    // and PIEZASXCAJA, with no purchase-line fallback.
                    cotizacion.Detalles = CotizacionProveedorDetalleSql.GetAllByCotizacionId(cotizacion.IDCOTIZACIONPROVEEDOR, connString);

                    if (cotizacion.IDPROVEEDOR.HasValue) cotizacion.PROVEEDOR = ProveedorSql.Get(cotizacion.IDPROVEEDOR.Value, connString);
                    result.Add(cotizacion);
                }
            }

            return result;
        }
                
        public async static System.Threading.Tasks.Task<List<CotizacionProveedor>> GetAllByProveedorId(int proveedorId, string connString)
        {
            List<CotizacionProveedor> result = new List<CotizacionProveedor>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT COTIZACION.IDCOTIZACIONPROVEEDOR, COTIZACION.IDCOMPRA, COMPRA.FOLIO FOLIO, COTIZACION.IDPROVEEDOR IDPROVEEDOR, COTIZACION.IDESTATUS, ESTATUS.DESCRIPCION ESTATUS, COTIZACION.FECHAVENCIMIENTO, COTIZACION.FECHACOTIZADO FROM TBACOTIZACIONPROVEEDOR COTIZACION INNER JOIN TBAESTATUS ESTATUS ON COTIZACION.IDESTATUS = ESTATUS.IDESTATUS INNER JOIN TBACOMPRA COMPRA ON COMPRA.IDCOMPRA = COTIZACION.IDCOMPRA WHERE COTIZACION.IDPROVEEDOR = @IDPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDPROVEEDOR", proveedorId);
                conn.Open();

                SqlDataReader reader = await qry.ExecuteReaderAsync();

                while (reader.Read())
                {
                    CotizacionProveedor cotizacion = ToEntity(reader);
                    // Only the day parts are compared, in local time: a quote due yesterday is
                    // closed, while one due today or one with no due date stays as read. A null
                    // IDESTATUS also counts as not 7, so an overdue quote with no status is closed
                    // as well.
                    if (cotizacion.FECHAVENCIMIENTO.HasValue && cotizacion.FECHAVENCIMIENTO.Value.Date < DateTime.Now.Date && cotizacion.IDESTATUS != 7)
                    {
                        cotizacion.IDESTATUS = 7;
                        cotizacion.ESTATUS = "CERRADA";
                        // The write runs on its own connection inside the read loop, before the
                        // quote is added, so the returned item already shows status 7. Its dates
                        // are written back exactly as ToEntity parsed them.
                        await UpdateAsync(cotizacion, connString);
                    }
                    result.Add(cotizacion);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns rows removed, 0 for an unknown id, and SQL errors are not caught. Only
        /// TBACOTIZACIONPROVEEDOR is named, so this statement does not delete lines in
        /// TBACOTIZACIONPROVEEDORDET.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int rows = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string commandString = string.Empty;
                commandString = "DELETE FROM TBACOTIZACIONPROVEEDOR WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR";
                SqlCommand qry = new SqlCommand(commandString, conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", id);

                conn.Open();
                rows = qry.ExecuteNonQuery();
            }
            return rows;
        }

        /// <summary>
        /// Sets status and FECHACOTIZADO and leaves FECHAVENCIMIENTO as stored. It returns rows
        /// affected, 0 when the id does not exist, and estatusId is written unchecked.
        /// </summary>
        public async static System.Threading.Tasks.Task<int> FinalizarAsync(int cotizacionId, int estatusId, DateTime fechaCotizado, string connString)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("UPDATE TBACOTIZACIONPROVEEDOR SET IDESTATUS = @IDESTATUS, FECHACOTIZADO = @FECHACOTIZADO WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", cotizacionId);
                qry.Parameters.AddWithValue("@IDESTATUS", estatusId);
                qry.Parameters.AddWithValue("@FECHACOTIZADO", fechaCotizado);
                conn.Open();

                result = await qry.ExecuteNonQueryAsync();
            }

            return result;
        }

        /// <summary>
        /// Returns the new IDCOTIZACIONPROVEEDOR from SCOPE_IDENTITY in the same batch. Any
        /// exception is logged with Trace.TraceError and yields 0, so callers must treat 0 as
        /// failure.
        /// </summary>
        public static int Insert(CotizacionProveedor item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string commandString = string.Empty;
                    commandString = "INSERT TBACOTIZACIONPROVEEDOR(IDCOMPRA, IDPROVEEDOR, IDESTATUS, FECHAVENCIMIENTO, FECHACOTIZADO) VALUES(@IDCOMPRA, @IDPROVEEDOR, @IDESTATUS, @FECHAVENCIMIENTO, @FECHACOTIZADO); SELECT SCOPE_IDENTITY()";
                    SqlCommand qry = new SqlCommand(commandString, conn);
                    ToSql(item, ref qry);

                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }

            return id;
        }

        /// <summary>
        /// Writes status and both dates. A missing date of either kind is written as
        /// DBNull.Value.
        /// </summary>
        public async static System.Threading.Tasks.Task<int> UpdateAsync(CotizacionProveedor item, string connString)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("UPDATE TBACOTIZACIONPROVEEDOR SET IDESTATUS = @IDESTATUS, FECHAVENCIMIENTO = @FECHAVENCIMIENTO, FECHACOTIZADO = @FECHACOTIZADO WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", item.IDCOTIZACIONPROVEEDOR);
                // IDESTATUS gets no DBNull substitute, so it must have a value, since a parameter
                // whose Value is null counts as not supplied.
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
                if (item.FECHAVENCIMIENTO.HasValue) qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", item.FECHAVENCIMIENTO); else qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", DBNull.Value);
                if (item.FECHACOTIZADO.HasValue) qry.Parameters.AddWithValue("@FECHACOTIZADO", item.FECHACOTIZADO); else qry.Parameters.AddWithValue("@FECHACOTIZADO", DBNull.Value);
                conn.Open();

                result = await qry.ExecuteNonQueryAsync();
            }

            return result;
        }

        /// <summary>
        /// Synchronous twin of UpdateAsync with the same columns, and neither one ever changes
        /// IDCOMPRA or IDPROVEEDOR. It returns rows affected and lets SQL errors through.
        /// </summary>
        public static int Update(CotizacionProveedor item, string connString)
        {
            int rows = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("UPDATE TBACOTIZACIONPROVEEDOR SET IDESTATUS = @IDESTATUS, FECHAVENCIMIENTO = @FECHAVENCIMIENTO, FECHACOTIZADO = @FECHACOTIZADO WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", item.IDCOTIZACIONPROVEEDOR);
                // As in UpdateAsync, IDESTATUS must not be null here.
                qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS);
                if (item.FECHAVENCIMIENTO.HasValue) qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", item.FECHAVENCIMIENTO); else qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", DBNull.Value);
                if (item.FECHACOTIZADO.HasValue) qry.Parameters.AddWithValue("@FECHACOTIZADO", item.FECHACOTIZADO); else qry.Parameters.AddWithValue("@FECHACOTIZADO", DBNull.Value);
                conn.Open();

                rows = qry.ExecuteNonQuery();
            }
            return rows;
        }

        /// <summary>
        /// Binds the five insert parameters, and each null becomes DBNull.Value so the column is
        /// stored as NULL instead of the parameter counting as missing.
        /// </summary>
        private static void ToSql(CotizacionProveedor item, ref SqlCommand qry)
        {
            if (item.IDCOMPRA.HasValue) qry.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA); else qry.Parameters.AddWithValue("@IDCOMPRA", DBNull.Value);
            if (item.IDPROVEEDOR.HasValue) qry.Parameters.AddWithValue("@IDPROVEEDOR", item.IDPROVEEDOR); else qry.Parameters.AddWithValue("@IDPROVEEDOR", DBNull.Value);
            if (item.IDESTATUS.HasValue) qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS); else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (item.FECHAVENCIMIENTO.HasValue) qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", item.FECHAVENCIMIENTO); else qry.Parameters.AddWithValue("@FECHAVENCIMIENTO", DBNull.Value);
            if (item.FECHACOTIZADO.HasValue) qry.Parameters.AddWithValue("@FECHACOTIZADO", item.FECHACOTIZADO); else qry.Parameters.AddWithValue("@FECHACOTIZADO", DBNull.Value);
        }

        /// <summary>
        /// Reads only these six columns by name, so any query feeding it must select at least them,
        /// or the reader's indexer throws. Only the key is read without a DBNull check.
        /// </summary>
        private static CotizacionProveedor ToEntity(SqlDataReader reader)
        {
            CotizacionProveedor item = new CotizacionProveedor();
            item.IDCOTIZACIONPROVEEDOR = int.Parse(reader["IDCOTIZACIONPROVEEDOR"].ToString());
            if (reader["IDCOMPRA"] != DBNull.Value) item.IDCOMPRA = int.Parse(reader["IDCOMPRA"].ToString());
            if (reader["IDPROVEEDOR"] != DBNull.Value) item.IDPROVEEDOR = int.Parse(reader["IDPROVEEDOR"].ToString());
            if (reader["IDESTATUS"] != DBNull.Value) item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            // The DateTime passes through its default string form, which stops at whole seconds,
            // so a stored 10:15:30.750 comes back as 10:15:30. This is the value UpdateAsync
            // writes when GetAllByProveedorId closes a quote.
            if (reader["FECHAVENCIMIENTO"] != DBNull.Value) item.FECHAVENCIMIENTO = DateTime.Parse(reader["FECHAVENCIMIENTO"].ToString());
            if (reader["FECHACOTIZADO"] != DBNull.Value) item.FECHACOTIZADO = DateTime.Parse(reader["FECHACOTIZADO"].ToString());
            return item;
        }

    }
}
