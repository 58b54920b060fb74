/*
 * Reads and writes the line items of a supplier quote in TBACOTIZACIONPROVEEDORDET, and each call
 * opens and disposes its own SqlConnection from the given connection string. Both readers turn
 * rows into entities through ToEntity, which looks up thirteen columns by name, so every query
 * that feeds it must select all of them. Insert and Update fill their parameters through ToSql.
 * The async reader joins purchase line, product and presentation data in SQL. The sync reader
 * reads the bare table and then loads each line's product with a separate ProductoSql.Get call.
 * Insert and Update log errors and return 0, while Delete and both readers let exceptions reach
 * the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class CotizacionProveedorDetalleSql
    {
        /// <summary>
        /// Returns every line of quote cotizacionId, or an empty list when it has none. The reader
        /// is closed when the connection is disposed at the end of the using block.
        /// </summary>
        public async static System.Threading.Tasks.Task<List<CotizacionProveedorDetalle>> GetAllByCotizacionIdAsync(int cotizacionId, string connString)
        {
            List<CotizacionProveedorDetalle> result = new List<CotizacionProveedorDetalle>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                // When the line has no own PIEZASXCAJA, the product's value is used instead. The
                // LEFT JOINs keep lines whose purchase line or product is gone, with those columns
                // as NULL. This query also selects COSTOUNITARIOOFERTA, which ToEntity reads.
                SqlCommand qry = new SqlCommand("SELECT IDCOTIZACIONPROVEEDORDET, IDCOTIZACIONPROVEEDOR, CP.IDCOMPRADET, CP.COSTO, OFERTA, OBSERVACION, PIEZASXCAJA = CASE WHEN CP.PIEZASXCAJA IS NULL THEN (SELECT PIEZASXCAJA FROM TBAPRODUCTO WHERE IDPRODUCTO = P.IDPRODUCTO) ELSE CP.PIEZASXCAJA END, COSTOCAJA, P.CODIGO CODIGO, P.NOMBRE PRODUCTO, PRE.DESCRIPCION PRESENTACION, P.IDPRESENTACIONPROD IDPRESENTACIONPROD, ISNULL(DE.IDPRODUCTO, CP.IDPRODUCTO) IDPRODUCTO, DESCONTINUADO, DISPONIBLE, CP.COSTOUNITARIOOFERTA COSTOUNITARIOOFERTA, COSTOCAJAOFERTA, CP.IDBESTPROVEEDOR IDBESTPROVEEDOR FROM TBACOTIZACIONPROVEEDORDET CP LEFT JOIN TBACOMPRADET DE ON CP.IDCOMPRADET = DE.IDCOMPRADET LEFT JOIN TBAPRODUCTO P ON P.IDPRODUCTO = ISNULL(DE.IDPRODUCTO, CP.IDPRODUCTO) LEFT JOIN TBAPRESENTACIONPROD PRE ON PRE.IDPRESENTACIONPROD = P.IDPRESENTACIONPROD WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", cotizacionId);
                conn.Open();

                SqlDataReader reader = await qry.ExecuteReaderAsync();

                while (reader.Read())
                {
                    // IDPRODUCTO here is ISNULL(DE.IDPRODUCTO, CP.IDPRODUCTO). A line tied to a
                    // purchase line for product 40 that also stores product 55 comes back with 40,
                    // and a line with no purchase line keeps 55.
                    result.Add(ToEntity(reader));
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the lines of quote cotizacionId straight from the table. IDPRODUCTO and
        /// PIEZASXCAJA are therefore the line's own stored values, with no fallback to the purchase
        /// line or the product as in GetAllByCotizacionIdAsync.
        /// </summary>
        public static List<CotizacionProveedorDetalle> GetAllByCotizacionId(int cotizacionId, string connString)
        {
            List<CotizacionProveedorDetalle> result = new List<CotizacionProveedorDetalle>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT IDCOTIZACIONPROVEEDORDET, IDCOTIZACIONPROVEEDOR, COSTO, OFERTA, OBSERVACION, PIEZASXCAJA, DESCONTINUADO, DISPONIBLE, COSTOCAJA, COSTOUNITARIOOFERTA, COSTOCAJAOFERTA, IDPRODUCTO, IDBESTPROVEEDOR FROM TBACOTIZACIONPROVEEDORDET WHERE IDCOTIZACIONPROVEEDOR = @IDCOTIZACIONPROVEEDOR", conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", cotizacionId);
                conn.Open();

                SqlDataReader reader = qry.ExecuteReader();

                while (reader.Read())
                {
                    CotizacionProveedorDetalle detalle = ToEntity(reader);
                    // ProductoSql.Get runs while this reader is still open, and it is given the
                    // connection string rather than this connection. A quote with 10 lines that
                    // all have a product costs 11 queries, and lines without IDPRODUCTO keep
                    // PRODUCTO unset.
                    if (detalle.IDPRODUCTO.HasValue) detalle.PRODUCTO = ProductoSql.Get(detalle.IDPRODUCTO.Value, connString);   
                    result.Add(detalle);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the new identity from SELECT SCOPE_IDENTITY() in the same batch; that value
        /// arrives as a decimal, hence Convert.ToInt32. Any exception is only logged through
        /// Trace.TraceError, and 0 is returned, so callers must treat 0 as failure.
        /// </summary>
        public static int Insert(CotizacionProveedorDetalle item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string commandString = string.Empty;
                    commandString = "INSERT TBACOTIZACIONPROVEEDORDET(IDCOTIZACIONPROVEEDOR, COSTO, OFERTA, OBSERVACION, PIEZASXCAJA, DESCONTINUADO, DISPONIBLE, COSTOCAJA, COSTOUNITARIOOFERTA, COSTOCAJAOFERTA, IDPRODUCTO, IDBESTPROVEEDOR) VALUES(@IDCOTIZACIONPROVEEDOR, @COSTO, @OFERTA, @OBSERVACION, @PIEZASXCAJA, @DESCONTINUADO, @DISPONIBLE, @COSTOCAJA, @COSTOUNITARIOOFERTA, @COSTOCAJAOFERTA, @IDPRODUCTO, @IDBESTPROVEEDOR); SELECT SCOPE_IDENTITY()";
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
        /// Returns the number of rows removed, which is 0 when no line has that id. There is no
        /// catch, so SQL errors reach the caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int rows = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string commandString = string.Empty;
                commandString = "DELETE FROM TBACOTIZACIONPROVEEDORDET WHERE IDCOTIZACIONPROVEEDORDET = @IDCOTIZACIONPROVEEDORDET";
                SqlCommand qry = new SqlCommand(commandString, conn);
                qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDORDET", id);

                conn.Open();
                rows = qry.ExecuteNonQuery();
            }
            return rows;
        }

        /// <summary>
        /// Rewrites every data column of the line with item.IDCOTIZACIONPROVEEDORDET and returns
        /// rows affected. The result is 0 for an unknown id or after a logged exception. A null
        /// member clears its column, so the item must be fully loaded, not carry only the changed
        /// fields.
        /// </summary>
        public static int Update(CotizacionProveedorDetalle item, string connString)
        {
            int rows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string commandString = string.Empty;
                    commandString = "UPDATE TBACOTIZACIONPROVEEDORDET SET COSTO = @COSTO, OFERTA = @OFERTA, OBSERVACION = @OBSERVACION, PIEZASXCAJA = @PIEZASXCAJA, DESCONTINUADO = @DESCONTINUADO, DISPONIBLE = @DISPONIBLE, COSTOCAJA = @COSTOCAJA, COSTOUNITARIOOFERTA = @COSTOUNITARIOOFERTA, COSTOCAJAOFERTA = @COSTOCAJAOFERTA, IDPRODUCTO = @IDPRODUCTO, IDBESTPROVEEDOR = @IDBESTPROVEEDOR WHERE IDCOTIZACIONPROVEEDORDET = @IDCOTIZACIONPROVEEDORDET";
                    SqlCommand qry = new SqlCommand(commandString, conn);
                    qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDORDET", item.IDCOTIZACIONPROVEEDORDET);
                    // ToSql also adds @IDCOTIZACIONPROVEEDOR, which this statement never
                    // references, so an update cannot move a line to another quote.
                    ToSql(item, ref qry);

                    conn.Open();
                    rows = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Trace.TraceError(ex.Message);
            }
            return rows;
        }

        /// <summary>
        /// Adds the twelve parameters shared by Insert and Update, and each null becomes
        /// DBNull.Value, because a parameter whose Value is null counts as not supplied. The
        /// strings are tested with IsNullOrEmpty, so an empty OFERTA is stored as NULL and reads
        /// back as null.
        /// </summary>
        private static void ToSql(CotizacionProveedorDetalle item, ref SqlCommand qry)
        {
            if (item.IDCOTIZACIONPROVEEDOR.HasValue) qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", item.IDCOTIZACIONPROVEEDOR); else qry.Parameters.AddWithValue("@IDCOTIZACIONPROVEEDOR", DBNull.Value);
            if (item.COSTO.HasValue) qry.Parameters.AddWithValue("@COSTO", item.COSTO); else qry.Parameters.AddWithValue("@COSTO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.OFERTA)) qry.Parameters.AddWithValue("@OFERTA", item.OFERTA); else qry.Parameters.AddWithValue("@OFERTA", DBNull.Value);
            if (!String.IsNullOrEmpty(item.OBSERVACION)) qry.Parameters.AddWithValue("@OBSERVACION", item.OBSERVACION); else qry.Parameters.AddWithValue("@OBSERVACION", DBNull.Value);
            if (item.PIEZASXCAJA.HasValue) qry.Parameters.AddWithValue("@PIEZASXCAJA", item.PIEZASXCAJA); else qry.Parameters.AddWithValue("@PIEZASXCAJA", DBNull.Value);
            if (item.DESCONTINUADO.HasValue) qry.Parameters.AddWithValue("@DESCONTINUADO", item.DESCONTINUADO); else qry.Parameters.AddWithValue("@DESCONTINUADO", DBNull.Value);
            if (item.DISPONIBLE.HasValue) qry.Parameters.AddWithValue("@DISPONIBLE", item.DISPONIBLE); else qry.Parameters.AddWithValue("@DISPONIBLE", DBNull.Value);
            if (item.COSTOCAJA.HasValue) qry.Parameters.AddWithValue("@COSTOCAJA", item.COSTOCAJA); else qry.Parameters.AddWithValue("@COSTOCAJA", DBNull.Value);
            if (item.COSTOUNITARIOOFERTA.HasValue) qry.Parameters.AddWithValue("@COSTOUNITARIOOFERTA", item.COSTOUNITARIOOFERTA); else qry.Parameters.AddWithValue("@COSTOUNITARIOOFERTA", DBNull.Value);
            if (item.COSTOCAJAOFERTA.HasValue) qry.Parameters.AddWithValue("@COSTOCAJAOFERTA", item.COSTOCAJAOFERTA); else qry.Parameters.AddWithValue("@COSTOCAJAOFERTA", DBNull.Value);
            if (item.IDPRODUCTO.HasValue) qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO); else qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);
            if (item.IDBESTPROVEEDOR.HasValue) qry.Parameters.AddWithValue("@IDBESTPROVEEDOR", item.IDBESTPROVEEDOR); else qry.Parameters.AddWithValue("@IDBESTPROVEEDOR", DBNull.Value);
        }

        /// <summary>
        /// A column the query did not select makes the reader's name indexer throw
        /// IndexOutOfRangeException. NULL columns are skipped and leave their property null. Every
        /// other value goes through ToString and is parsed back under the same current culture.
        /// </summary>
        private static CotizacionProveedorDetalle ToEntity(SqlDataReader reader)
        {
            CotizacionProveedorDetalle item = new CotizacionProveedorDetalle();
            // The key is parsed with no DBNull check, so every row must carry it.
            item.IDCOTIZACIONPROVEEDORDET = int.Parse(reader["IDCOTIZACIONPROVEEDORDET"].ToString());
            if (reader["IDCOTIZACIONPROVEEDOR"] != DBNull.Value) item.IDCOTIZACIONPROVEEDOR = int.Parse(reader["IDCOTIZACIONPROVEEDOR"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value) item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["COSTO"] != DBNull.Value) item.COSTO = decimal.Parse(reader["COSTO"].ToString());
            if (reader["COSTOCAJA"] != DBNull.Value) item.COSTOCAJA = decimal.Parse(reader["COSTOCAJA"].ToString());
            if (reader["COSTOUNITARIOOFERTA"] != DBNull.Value) item.COSTOUNITARIOOFERTA = decimal.Parse(reader["COSTOUNITARIOOFERTA"].ToString());
            if (reader["COSTOCAJAOFERTA"] != DBNull.Value) item.COSTOCAJAOFERTA = decimal.Parse(reader["COSTOCAJAOFERTA"].ToString());
            if (reader["OFERTA"] != DBNull.Value) item.OFERTA = reader["OFERTA"].ToString();
            if (reader["OBSERVACION"] != DBNull.Value) item.OBSERVACION = reader["OBSERVACION"].ToString();
            if (reader["PIEZASXCAJA"] != DBNull.Value) item.PIEZASXCAJA = int.Parse(reader["PIEZASXCAJA"].ToString());
            // A bit column's string form is True or False, which bool.Parse accepts.
            if (reader["DESCONTINUADO"] != DBNull.Value) item.DESCONTINUADO = bool.Parse(reader["DESCONTINUADO"].ToString());
            if (reader["DISPONIBLE"] != DBNull.Value) item.DISPONIBLE = bool.Parse(reader["DISPONIBLE"].ToString());
            if (reader["IDBESTPROVEEDOR"] != DBNull.Value) item.IDBESTPROVEEDOR = int.Parse(reader["IDBESTPROVEEDOR"].ToString());
            return item;
        }

    }
}
