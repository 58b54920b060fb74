/*
 * Reads and writes rows of TBACOMPRADET, the detail lines of a purchase, with plain ADO.NET
 * commands against SQL Server. Each method opens its own connection from the given connection
 * string and releases it when its using block ends, so nothing is shared between calls except the
 * database itself. Reads pass each reader row through ToEntity, and writes fill their parameters
 * through ToSql, which sends DBNull for empty values. In GetByCompraId, Insert, Update and Delete,
 * the ralveTiaActivo flag selects a SQL variant that also carries IDAPLICACION, either inserting
 * it or filtering on it. Some reads then fill PRODUCTO and SUCURSAL with one ProductoSql.Get or
 * SucursalSql.Get call per row.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Threading.Tasks;


namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds no fields and every member is static, so each call gets all it needs from its
    /// arguments and the public methods can be called in any order.
    /// </summary>
    public class CompraDetalleSql
    {
        /// <summary>
        /// Finds detail rows through the FOLIO of their parent row in TBACOMPRA, not through
        /// IDCOMPRA, and returns them with PRODUCTO filled wherever IDPRODUCTO is set; an unknown
        /// folio yields an empty list.
        /// </summary>
        public static async Task<List<CompraDetalle>> GetByFolioAsync(string folio, string connString, bool ralveTiaActivo = false)
        {
            var result = new List<CompraDetalle>();
            using (var conn = new SqlConnection(connString))
            {
                // The WHERE on CO.FOLIO drops details whose IDCOMPRA has no TBACOMPRA row, because
                // their FOLIO comes back NULL, so this LEFT JOIN returns the same rows an inner
                // join would. If several purchases share one folio, the details of all of them are
                // returned together.
                var qry = new SqlCommand("SELECT IDCOMPRADET, DET.IDCOMPRA, DET.IDPRODUCTO, DET.IDLOTE, DET.CANTIDAD, DET.COSTOCALC, DET.IMPORTE, DET.PRECIO1, DET.PRECIO2, DET.PRECIO3, DET.PRECIO4, DET.PRECIO5, DET.SUBTOTAL, DET.TOTALIVA, DET.IVA, DET.SUBTOTALU, DET.IVAU, DET.LOTE, DET.FECHACAD, DET.ANTIBIOTICO, DET.UMEDIDA, DET.KIT, DET.UTILIDAD1, DET.UTILIDAD2, DET.UTILIDAD3, DET.UTILIDAD4, DET.UTILIDAD5, DET.EXISTENCIADOC, DET.COSTOUNINETO, DET.IEPS, DET.IEPSUNT, DET.TOTALIEPS, DET.CANTIDADPEDIDO, DET.IDCOMPRADETLOCAL, DET.IDSUCURSAL FROM TBACOMPRADET DET LEFT JOIN TBACOMPRA CO ON CO.IDCOMPRA = DET.IDCOMPRA WHERE CO.FOLIO = @FOLIO", conn);
                // The folio travels as a parameter rather than inside the SQL text, so quotes or
                // other characters in it need no escaping.
                qry.Parameters.AddWithValue("@FOLIO", folio);
                conn.Open();
                // Only the command execution is awaited; the rows below are then read with the
                // synchronous Read.
                var reader = await qry.ExecuteReaderAsync();
                while (reader.Read())
                {
                    CompraDetalle detalle = ToEntity(reader, ralveTiaActivo);
                    // A detail with no product keeps PRODUCTO null instead of triggering a lookup,
                    // so ten rows of which seven have a product cost seven ProductoSql.Get calls.
                    if (detalle.IDPRODUCTO.HasValue)
                        detalle.PRODUCTO = ProductoSql.Get(detalle.IDPRODUCTO.Value, connString);
                    result.Add(detalle);
                }
            }
            return result;
        }

        /// <summary>
        /// Loads the detail lines of one purchase by IDCOMPRA and fills PRODUCTO and SUCURSAL on
        /// each one. With ralveTiaActivo, rows must also match idAplicacion, and IDAPLICACION is
        /// read into each entity.
        /// </summary>
        public static List<CompraDetalle> GetByCompraId(int compraId, string connString, bool ralveTiaActivo = false, Guid? idAplicacion = null)
        {
            List<CompraDetalle> rs = new List<CompraDetalle>();
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string sql = string.Empty;
                if (ralveTiaActivo)
                {
                    // The INNER JOINs leave out any detail whose IDPRODUCTO or IDSUCURSAL is NULL
                    // or has no matching row in TBAPRODUCTO or TBASUCURSAL, so this can return
                    // fewer rows than TBACOMPRADET holds for the purchase.
                    sql = "SELECT IDCOMPRADET, DET.IDCOMPRA, DET.IDPRODUCTO, DET.IDLOTE, DET.CANTIDAD, DET.COSTOCALC, DET.IMPORTE, DET.PRECIO1, DET.PRECIO2, DET.PRECIO3, DET.PRECIO4, DET.PRECIO5, DET.SUBTOTAL, DET.TOTALIVA, DET.IVA, DET.SUBTOTALU, DET.IVAU, DET.LOTE, DET.FECHACAD, DET.ANTIBIOTICO, DET.UMEDIDA, DET.KIT, DET.UTILIDAD1, DET.UTILIDAD2, DET.UTILIDAD3, DET.UTILIDAD4, DET.UTILIDAD5, DET.EXISTENCIADOC, DET.COSTOUNINETO, DET.IEPS, DET.IEPSUNT, DET.TOTALIEPS, DET.CANTIDADPEDIDO, DET.IDCOMPRADETLOCAL,DET.IDSUCURSAL, DET.IDAPLICACION, TBAPRODUCTO.NOMBRE PRODUCTO, TBASUCURSAL.NOMBRE SUCURSAL FROM TBACOMPRADET DET INNER JOIN TBAPRODUCTO ON TBAPRODUCTO.IDPRODUCTO = DET.IDPRODUCTO INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = DET.IDSUCURSAL WHERE DET.IDCOMPRA = @IDCOMPRA AND DET.IDAPLICACION = @IDAPLICACION";
                }
                else
                {
                    sql = "SELECT IDCOMPRADET, DET.IDCOMPRA, DET.IDPRODUCTO, DET.IDLOTE, DET.CANTIDAD, DET.COSTOCALC, DET.IMPORTE, DET.PRECIO1, DET.PRECIO2, DET.PRECIO3, DET.PRECIO4, DET.PRECIO5, DET.SUBTOTAL, DET.TOTALIVA, DET.IVA, DET.SUBTOTALU, DET.IVAU, DET.LOTE, DET.FECHACAD, DET.ANTIBIOTICO, DET.UMEDIDA, DET.KIT, DET.UTILIDAD1, DET.UTILIDAD2, DET.UTILIDAD3, DET.UTILIDAD4, DET.UTILIDAD5, DET.EXISTENCIADOC, DET.COSTOUNINETO, DET.IEPS, DET.IEPSUNT, DET.TOTALIEPS, DET.CANTIDADPEDIDO, DET.IDCOMPRADETLOCAL,DET.IDSUCURSAL, TBAPRODUCTO.NOMBRE PRODUCTO, TBASUCURSAL.NOMBRE SUCURSAL FROM TBACOMPRADET DET INNER JOIN TBAPRODUCTO ON TBAPRODUCTO.IDPRODUCTO = DET.IDPRODUCTO INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = DET.IDSUCURSAL WHERE DET.IDCOMPRA = @IDCOMPRA";
                }
                
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@IDCOMPRA", compraId);
                // @IDAPLICACION is added only for the variant whose SQL names it, which keeps the
                // parameter set in step with the text chosen above.
                if (ralveTiaActivo)
                {
                    cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                }
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    CompraDetalle item = ToEntity(dr, ralveTiaActivo);

                    // Because of the INNER JOINs, every row that reaches this point has non-null
                    // IDPRODUCTO and IDSUCURSAL, which is what lets .Value be read here without a
                    // HasValue check.
                    item.PRODUCTO = ProductoSql.Get(item.IDPRODUCTO.Value, connString);
                    item.SUCURSAL = SucursalSql.Get(item.IDSUCURSAL.Value, connString, false);

                    rs.Add(item);
                }
            }

            return rs;
        }

        /// <summary>
        /// Returns every detail row for one product across all purchases, with no IDAPLICACION
        /// filter and with PRODUCTO and SUCURSAL left unfilled. On any exception the message is
        /// written to the console and the rows read so far, possibly none, are returned instead of
        /// throwing.
        /// </summary>
        public static List<CompraDetalle> GetAllByProductoId(int productoId, string connString, bool ralveTiaActivo = false)
        {
            List<CompraDetalle> rs = new List<CompraDetalle>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Column names are unqualified because only TBACOMPRADET is queried here, with
                    // no join.
                    SqlCommand cmd = new SqlCommand("SELECT IDCOMPRADET, IDCOMPRA, IDPRODUCTO, IDLOTE, CANTIDAD, COSTOCALC, IMPORTE, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, SUBTOTAL, TOTALIVA, IVA, SUBTOTALU, IVAU, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, KIT, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, EXISTENCIADOC, COSTOUNINETO, IEPS, IEPSUNT, TOTALIEPS, CANTIDADPEDIDO, IDCOMPRADETLOCAL,IDSUCURSAL FROM TBACOMPRADET WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    cmd.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        rs.Add(ToEntity(dr, ralveTiaActivo));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return rs;
        }

        /// <summary>
        /// Inserts one detail row and returns the identity value SQL Server generated for it;
        /// IDCOMPRADET in item is ignored, since the database assigns the key.
        /// </summary>
        public static int Insert(CompraDetalle item, string connString, bool ralveTiaActivo = false)
        {
            // Stays 0 only if execution never reaches the assignment below, and in that case the
            // exception propagates, so a normal return always carries the new key.
            int newId = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    if (ralveTiaActivo)
                    {
                        // Differs from the other branch only in the IDAPLICACION column and its
                        // parameter, which ToSql adds exactly when ralveTiaActivo is true.
                        sql = "INSERT TBACOMPRADET(IDCOMPRA, IDPRODUCTO, IDLOTE, CANTIDAD, COSTOCALC, IMPORTE, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, SUBTOTAL, TOTALIVA, IVA, SUBTOTALU, IVAU, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, KIT, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, EXISTENCIADOC, COSTOUNINETO, IEPS, IEPSUNT, TOTALIEPS, CANTIDADPEDIDO, IDCOMPRADETLOCAL,IDSUCURSAL, IDAPLICACION) VALUES (@IDCOMPRA, @IDPRODUCTO, @IDLOTE, @CANTIDAD, @COSTOCALC, @IMPORTE, @PRECIO1, @PRECIO2, @PRECIO3, @PRECIO4, @PRECIO5, @SUBTOTAL, @TOTALIVA, @IVA, @SUBTOTALU, @IVAU, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @KIT, @UTILIDAD1, @UTILIDAD2, @UTILIDAD3, @UTILIDAD4, @UTILIDAD5, @EXISTENCIADOC, @COSTOUNINETO, @IEPS, @IEPSUNT, @TOTALIEPS, @CANTIDADPEDIDO, @IDCOMPRADETLOCAL, @IDSUCURSAL, @IDAPLICACION); SELECT SCOPE_IDENTITY()";
                    }
                    else
                    {
                        sql = "INSERT TBACOMPRADET(IDCOMPRA, IDPRODUCTO, IDLOTE, CANTIDAD, COSTOCALC, IMPORTE, PRECIO1, PRECIO2, PRECIO3, PRECIO4, PRECIO5, SUBTOTAL, TOTALIVA, IVA, SUBTOTALU, IVAU, LOTE, FECHACAD, ANTIBIOTICO, UMEDIDA, KIT, UTILIDAD1, UTILIDAD2, UTILIDAD3, UTILIDAD4, UTILIDAD5, EXISTENCIADOC, COSTOUNINETO, IEPS, IEPSUNT, TOTALIEPS, CANTIDADPEDIDO, IDCOMPRADETLOCAL,IDSUCURSAL) VALUES (@IDCOMPRA, @IDPRODUCTO, @IDLOTE, @CANTIDAD, @COSTOCALC, @IMPORTE, @PRECIO1, @PRECIO2, @PRECIO3, @PRECIO4, @PRECIO5, @SUBTOTAL, @TOTALIVA, @IVA, @SUBTOTALU, @IVAU, @LOTE, @FECHACAD, @ANTIBIOTICO, @UMEDIDA, @KIT, @UTILIDAD1, @UTILIDAD2, @UTILIDAD3, @UTILIDAD4, @UTILIDAD5, @EXISTENCIADOC, @COSTOUNINETO, @IEPS, @IEPSUNT, @TOTALIEPS, @CANTIDADPEDIDO, @IDCOMPRADETLOCAL, @IDSUCURSAL); SELECT SCOPE_IDENTITY()";
                    }
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    // ToSql must run before execution so that every @ name in the SQL has a value.
                    ToSql(item, ref cmd, ralveTiaActivo);
                    conn.Open();
                    // ExecuteScalar reads the first column of the first result set in the batch.
                    // The INSERT produces no result set, so that value is SCOPE_IDENTITY(), which
                    // arrives as a numeric; Convert.ToInt32 turns, for example, 1045 into the int
                    // 1045.
                    newId = Convert.ToInt32(cmd.ExecuteScalar());
                }
            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace, so callers see the same
                // failure they would see without this try block.
                throw;
            }
 
            return newId;
        }

        /// <summary>
        /// Overwrites every column of the row found by IDCOMPRADET with the values in item and
        /// returns the rows changed: 1 on a match and 0 when none matches. With ralveTiaActivo, the
        /// row must also carry item.IDAPLICACION, and that column itself is never changed. Errors
        /// are traced and also return 0.
        /// </summary>
        public static int Update(CompraDetalle item, string connString, bool ralveTiaActivo = false)
        {
            int result = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    if (ralveTiaActivo)
                    {
                        // Null fields in item, and empty LOTE or UMEDIDA strings, become NULL in
                        // the row because ToSql sends DBNull for them, so a caller that filled
                        // only some fields clears the rest.
                        sql = "UPDATE TBACOMPRADET SET IDCOMPRA = @IDCOMPRA, IDPRODUCTO = @IDPRODUCTO, IDLOTE = @IDLOTE, CANTIDAD = @CANTIDAD, COSTOCALC = @COSTOCALC, IMPORTE = @IMPORTE, PRECIO1 = @PRECIO1, PRECIO2 = @PRECIO2, PRECIO3 = @PRECIO3, PRECIO4 = @PRECIO4, PRECIO5 = @PRECIO5, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IVA = @IVA, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, KIT = @KIT, UTILIDAD1 = @UTILIDAD1, UTILIDAD2 = @UTILIDAD2, UTILIDAD3 = @UTILIDAD3, UTILIDAD4 = @UTILIDAD4, UTILIDAD5 = @UTILIDAD5, EXISTENCIADOC = @EXISTENCIADOC, COSTOUNINETO = @COSTOUNINETO, IEPS = @IEPS, IEPSUNT = @IEPSUNT, TOTALIEPS = @TOTALIEPS, CANTIDADPEDIDO = @CANTIDADPEDIDO, IDCOMPRADETLOCAL = @IDCOMPRADETLOCAL, IDSUCURSAL = @IDSUCURSAL WHERE IDCOMPRADET = @IDCOMPRADET AND IDAPLICACION = @IDAPLICACION";
                    }
                    else
                    {
                        sql = "UPDATE TBACOMPRADET SET IDCOMPRA = @IDCOMPRA, IDPRODUCTO = @IDPRODUCTO, IDLOTE = @IDLOTE, CANTIDAD = @CANTIDAD, COSTOCALC = @COSTOCALC, IMPORTE = @IMPORTE, PRECIO1 = @PRECIO1, PRECIO2 = @PRECIO2, PRECIO3 = @PRECIO3, PRECIO4 = @PRECIO4, PRECIO5 = @PRECIO5, SUBTOTAL = @SUBTOTAL, TOTALIVA = @TOTALIVA, IVA = @IVA, SUBTOTALU = @SUBTOTALU, IVAU = @IVAU, LOTE = @LOTE, FECHACAD = @FECHACAD, ANTIBIOTICO = @ANTIBIOTICO, UMEDIDA = @UMEDIDA, KIT = @KIT, UTILIDAD1 = @UTILIDAD1, UTILIDAD2 = @UTILIDAD2, UTILIDAD3 = @UTILIDAD3, UTILIDAD4 = @UTILIDAD4, UTILIDAD5 = @UTILIDAD5, EXISTENCIADOC = @EXISTENCIADOC, COSTOUNINETO = @COSTOUNINETO, IEPS = @IEPS, IEPSUNT = @IEPSUNT, TOTALIEPS = @TOTALIEPS, CANTIDADPEDIDO = @CANTIDADPEDIDO, IDCOMPRADETLOCAL = @IDCOMPRADETLOCAL, IDSUCURSAL = @IDSUCURSAL WHERE IDCOMPRADET = @IDCOMPRADET";
                    }
                    
                    SqlCommand cmd = new SqlCommand(sql, conn);
                    // @IDCOMPRADET is added here rather than in ToSql because only the UPDATE's
                    // WHERE needs it; Insert lets the database create the key.
                    cmd.Parameters.AddWithValue("@IDCOMPRADET", item.IDCOMPRADET);
                    // Under ralveTiaActivo, ToSql also supplies @IDAPLICACION for the WHERE
                    // clause. A null item.IDAPLICACION is sent as NULL, and IDAPLICACION = NULL
                    // matches no row, so the call returns 0.
                    ToSql(item, ref cmd, ralveTiaActivo);
                    conn.Open();
                    result = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // Only the message is traced; control then reaches the return with result still 0,
                // the same value a missing row gives.
                Trace.TraceError(ex.Message);
            }
            return result;
        }

        /// <summary>
        /// Deletes one detail row by IDCOMPRADET and returns the rows affected, 1 or 0. Unlike
        /// Update, it catches nothing, so database errors reach the caller.
        /// </summary>
        public static int Delete(int compraDetalleId, string connString, bool ralveTiaActivo, Guid? idAplicacion)
        {
            int result = 0;
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string sql = string.Empty;
                if (ralveTiaActivo)
                {
                    // With the flag on, a row whose IDAPLICACION differs from idAplicacion is left
                    // in place and the call returns 0.
                    sql = "DELETE FROM TBACOMPRADET WHERE IDCOMPRADET = @IDCOMPRADET AND IDAPLICACION = @IDAPLICACION";
                }
                else
                {
                    sql = "DELETE FROM TBACOMPRADET WHERE IDCOMPRADET = @IDCOMPRADET";
                }
                
                SqlCommand cmd = new SqlCommand(sql, conn);
                cmd.Parameters.AddWithValue("@IDCOMPRADET", compraDetalleId);
                if (ralveTiaActivo)
                {
                    cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                }
                conn.Open();
                result = cmd.ExecuteNonQuery();
            }
            return result;
        }

        #region [MÉTODOS PRIVADOS]
        /// <summary>
        /// Builds a CompraDetalle from the reader's current row by turning each column into text
        /// with ToString and parsing it back into the target type, with DBNull mapped to null.
        /// IDCOMPRADET is parsed without a DBNull check, so every query that feeds this method must
        /// return a non-null key. CANTIDAD goes through float.Parse before being widened to double,
        /// so a stored 0.1 arrives as 0.1f and widens to about 0.10000000149011612.
        /// </summary>
        private static CompraDetalle ToEntity(SqlDataReader reader, bool ralveTiaActivo)
        {
            // IDAPLICACION is read only when ralveTiaActivo is true. The || short-circuits, so
            // reader["IDAPLICACION"] is never indexed for queries that do not select it, where
            // looking up a missing column name would throw.
            return new CompraDetalle
            {
                IDCOMPRADET = int.Parse(reader["IDCOMPRADET"].ToString()),
                IDCOMPRA = reader["IDCOMPRA"] == DBNull.Value ? (int?)null : int.Parse(reader["IDCOMPRA"].ToString()),
                IDPRODUCTO = reader["IDPRODUCTO"] == DBNull.Value ? (int?)null : int.Parse(reader["IDPRODUCTO"].ToString()),
                IDLOTE = reader["IDLOTE"] == DBNull.Value ? (int?)null : int.Parse(reader["IDLOTE"].ToString()),
                CANTIDAD = reader["CANTIDAD"] == DBNull.Value ? (double?)null : float.Parse(reader["CANTIDAD"].ToString()),
                COSTOCALC = reader["COSTOCALC"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["COSTOCALC"].ToString()),
                IMPORTE = reader["IMPORTE"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["IMPORTE"].ToString()),
                PRECIO1 = reader["PRECIO1"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["PRECIO1"].ToString()),
                PRECIO2 = reader["PRECIO2"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["PRECIO2"].ToString()),
                PRECIO3 = reader["PRECIO3"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["PRECIO3"].ToString()),
                PRECIO4 = reader["PRECIO4"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["PRECIO4"].ToString()),
                PRECIO5 = reader["PRECIO5"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["PRECIO5"].ToString()),
                SUBTOTAL = reader["SUBTOTAL"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["SUBTOTAL"].ToString()),
                TOTALIVA = reader["TOTALIVA"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["TOTALIVA"].ToString()),
                IVA = reader["IVA"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["IVA"].ToString()),
                SUBTOTALU = reader["SUBTOTALU"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["SUBTOTALU"].ToString()),
                IVAU = reader["IVAU"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["IVAU"].ToString()),
                LOTE = reader["LOTE"] == DBNull.Value ? null : reader["LOTE"].ToString(),
                FECHACAD = reader["FECHACAD"] == DBNull.Value ? (DateTime?)null : DateTime.Parse(reader["FECHACAD"].ToString()),
                ANTIBIOTICO = reader["ANTIBIOTICO"] == DBNull.Value ? (short?)null : short.Parse(reader["ANTIBIOTICO"].ToString()),
                UMEDIDA = reader["UMEDIDA"] == DBNull.Value ? null : reader["UMEDIDA"].ToString(),
                KIT = reader["KIT"] == DBNull.Value ? (short?)null : short.Parse(reader["KIT"].ToString()),
                UTILIDAD1 = reader["UTILIDAD1"] == DBNull.Value ? (float?)null : float.Parse(reader["UTILIDAD1"].ToString()),
                UTILIDAD2 = reader["UTILIDAD2"] == DBNull.Value ? (float?)null : float.Parse(reader["UTILIDAD2"].ToString()),
                UTILIDAD3 = reader["UTILIDAD3"] == DBNull.Value ? (float?)null : float.Parse(reader["UTILIDAD3"].ToString()),
                UTILIDAD4 = reader["UTILIDAD4"] == DBNull.Value ? (float?)null : float.Parse(reader["UTILIDAD4"].ToString()),
                UTILIDAD5 = reader["UTILIDAD5"] == DBNull.Value ? (float?)null : float.Parse(reader["UTILIDAD5"].ToString()),
                EXISTENCIADOC = reader["EXISTENCIADOC"] == DBNull.Value ? (float?)null : float.Parse(reader["EXISTENCIADOC"].ToString()),
                COSTOUNINETO = reader["COSTOUNINETO"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["COSTOUNINETO"].ToString()),
                IEPS = reader["IEPS"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["IEPS"].ToString()),
                IEPSUNT = reader["IEPSUNT"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["IEPSUNT"].ToString()),
                TOTALIEPS = reader["TOTALIEPS"] == DBNull.Value ? (decimal?)null : decimal.Parse(reader["TOTALIEPS"].ToString()),
                CANTIDADPEDIDO = reader["CANTIDADPEDIDO"] == DBNull.Value ? (float?)null : float.Parse(reader["CANTIDADPEDIDO"].ToString()),
                IDCOMPRADETLOCAL = reader["IDCOMPRADETLOCAL"] == DBNull.Value ? (int?)null : int.Parse(reader["IDCOMPRADETLOCAL"].ToString()),
                IDSUCURSAL = reader["IDSUCURSAL"] == DBNull.Value ? (int?)null : int.Parse(reader["IDSUCURSAL"].ToString()),
                IDAPLICACION = (!ralveTiaActivo || reader["IDAPLICACION"] == DBNull.Value) ? (Guid?)null : Guid.Parse(reader["IDAPLICACION"].ToString()),
            };
        }
        /// <summary>
        /// Adds one named parameter per column to qry, sending DBNull.Value, ADO.NET's marker for
        /// SQL NULL, for a nullable field without a value and for a null or empty string. An empty
        /// LOTE such as "" is therefore stored as NULL and comes back from ToEntity as null, not as
        /// "". AddWithValue infers each parameter's SQL type from the runtime type of its value.
        /// SqlClient binds parameters by name, so their order here need not follow the column order
        /// in the SQL text.
        /// </summary>
        private static void ToSql(CompraDetalle item, ref SqlCommand qry, bool ralveTiaActivo)
        {
            if (item.IDCOMPRA.HasValue)
                qry.Parameters.AddWithValue("@IDCOMPRA", item.IDCOMPRA);
            else
                qry.Parameters.AddWithValue("@IDCOMPRA", DBNull.Value);

            if (item.IDPRODUCTO.HasValue)
                qry.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                qry.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.IDLOTE.HasValue)
                qry.Parameters.AddWithValue("@IDLOTE", item.IDLOTE);
            else
                qry.Parameters.AddWithValue("@IDLOTE", DBNull.Value);

            if (item.CANTIDAD.HasValue)
                qry.Parameters.AddWithValue("@CANTIDAD", item.CANTIDAD);
            else
                qry.Parameters.AddWithValue("@CANTIDAD", DBNull.Value);

            if (item.COSTOCALC.HasValue)
                qry.Parameters.AddWithValue("@COSTOCALC", item.COSTOCALC);
            else
                qry.Parameters.AddWithValue("@COSTOCALC", DBNull.Value);

            if (item.IMPORTE.HasValue)
                qry.Parameters.AddWithValue("@IMPORTE", item.IMPORTE);
            else
                qry.Parameters.AddWithValue("@IMPORTE", DBNull.Value);

            if (item.PRECIO1.HasValue)
                qry.Parameters.AddWithValue("@PRECIO1", item.PRECIO1);
            else
                qry.Parameters.AddWithValue("@PRECIO1", DBNull.Value);

            if (item.PRECIO2.HasValue)
                qry.Parameters.AddWithValue("@PRECIO2", item.PRECIO2);
            else
                qry.Parameters.AddWithValue("@PRECIO2", DBNull.Value);

            if (item.PRECIO3.HasValue)
                qry.Parameters.AddWithValue("@PRECIO3", item.PRECIO3);
            else
                qry.Parameters.AddWithValue("@PRECIO3", DBNull.Value);

            if (item.PRECIO4.HasValue)
                qry.Parameters.AddWithValue("@PRECIO4", item.PRECIO4);
            else
                qry.Parameters.AddWithValue("@PRECIO4", DBNull.Value);

            if (item.PRECIO5.HasValue)
                qry.Parameters.AddWithValue("@PRECIO5", item.PRECIO5);
            else
                qry.Parameters.AddWithValue("@PRECIO5", DBNull.Value);

            if (item.SUBTOTAL.HasValue)
                qry.Parameters.AddWithValue("@SUBTOTAL", item.SUBTOTAL);
            else
                qry.Parameters.AddWithValue("@SUBTOTAL", DBNull.Value);

            if (item.TOTALIVA.HasValue)
                qry.Parameters.AddWithValue("@TOTALIVA", item.TOTALIVA);
            else
                qry.Parameters.AddWithValue("@TOTALIVA", DBNull.Value);

            if (item.IVA.HasValue)
                qry.Parameters.AddWithValue("@IVA", item.IVA);
            else
                qry.Parameters.AddWithValue("@IVA", DBNull.Value);

            if (item.SUBTOTALU.HasValue)
                qry.Parameters.AddWithValue("@SUBTOTALU", item.SUBTOTALU);
            else
                qry.Parameters.AddWithValue("@SUBTOTALU", DBNull.Value);

            if (item.IVAU.HasValue)
                qry.Parameters.AddWithValue("@IVAU", item.IVAU);
            else
                qry.Parameters.AddWithValue("@IVAU", DBNull.Value);

            // IsNullOrEmpty rather than a null check means an empty string and a missing string
            // are stored the same way, as NULL.
            if (!string.IsNullOrEmpty(item.LOTE))
                qry.Parameters.AddWithValue("@LOTE", item.LOTE);
            else
                qry.Parameters.AddWithValue("@LOTE", DBNull.Value);

            if (item.FECHACAD.HasValue)
                qry.Parameters.AddWithValue("@FECHACAD", item.FECHACAD);
            else
                qry.Parameters.AddWithValue("@FECHACAD", DBNull.Value);

            if (item.ANTIBIOTICO.HasValue)
                qry.Parameters.AddWithValue("@ANTIBIOTICO", item.ANTIBIOTICO);
            else
                qry.Parameters.AddWithValue("@ANTIBIOTICO", DBNull.Value);

            if (!string.IsNullOrEmpty(item.UMEDIDA))
                qry.Parameters.AddWithValue("@UMEDIDA", item.UMEDIDA);
            else
                qry.Parameters.AddWithValue("@UMEDIDA", DBNull.Value);

            if (item.KIT.HasValue)
                qry.Parameters.AddWithValue("@KIT", item.KIT);
            else
                qry.Parameters.AddWithValue("@KIT", DBNull.Value);

            if (item.UTILIDAD1.HasValue)
                qry.Parameters.AddWithValue("@UTILIDAD1", item.UTILIDAD1);
            else
                qry.Parameters.AddWithValue("@UTILIDAD1", DBNull.Value);

            if (item.UTILIDAD2.HasValue)
                qry.Parameters.AddWithValue("@UTILIDAD2", item.UTILIDAD2);
            else
                qry.Parameters.AddWithValue("@UTILIDAD2", DBNull.Value);

            if (item.UTILIDAD3.HasValue)
                qry.Parameters.AddWithValue("@UTILIDAD3", item.UTILIDAD3);
            else
                qry.Parameters.AddWithValue("@UTILIDAD3", DBNull.Value);

            if (item.UTILIDAD4.HasValue)
                qry.Parameters.AddWithValue("@UTILIDAD4", item.UTILIDAD4);
            else
                qry.Parameters.AddWithValue("@UTILIDAD4", DBNull.Value);

            if (item.UTILIDAD5.HasValue)
                qry.Parameters.AddWithValue("@UTILIDAD5", item.UTILIDAD5);
            else
                qry.Parameters.AddWithValue("@UTILIDAD5", DBNull.Value);

            if (item.EXISTENCIADOC.HasValue)
                qry.Parameters.AddWithValue("@EXISTENCIADOC", item.EXISTENCIADOC);
            else
                qry.Parameters.AddWithValue("@EXISTENCIADOC", DBNull.Value);

            if (item.COSTOUNINETO.HasValue)
                qry.Parameters.AddWithValue("@COSTOUNINETO", item.COSTOUNINETO);
            else
                qry.Parameters.AddWithValue("@COSTOUNINETO", DBNull.Value);

            if (item.IEPS.HasValue)
                qry.Parameters.AddWithValue("@IEPS", item.IEPS);
            else
                qry.Parameters.AddWithValue("@IEPS", DBNull.Value);

            if (item.IEPSUNT.HasValue)
                qry.Parameters.AddWithValue("@IEPSUNT", item.IEPSUNT);
            else
                qry.Parameters.AddWithValue("@IEPSUNT", DBNull.Value);

            if (item.TOTALIEPS.HasValue)
                qry.Parameters.AddWithValue("@TOTALIEPS", item.TOTALIEPS);
            else
                qry.Parameters.AddWithValue("@TOTALIEPS", DBNull.Value);

            if (item.CANTIDADPEDIDO.HasValue)
                qry.Parameters.AddWithValue("@CANTIDADPEDIDO", item.CANTIDADPEDIDO);
            else
                qry.Parameters.AddWithValue("@CANTIDADPEDIDO", DBNull.Value);

            if (item.IDSUCURSAL.HasValue)
                qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
            else
                qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);

            if (item.IDCOMPRADETLOCAL.HasValue)
                qry.Parameters.AddWithValue("@IDCOMPRADETLOCAL", item.IDCOMPRADETLOCAL);
            else
                qry.Parameters.AddWithValue("@IDCOMPRADETLOCAL", DBNull.Value);

            // @IDAPLICACION is added only with the flag, matching the SQL variants that name it:
            // Insert stores it as a column value and Update uses it in its WHERE clause. Adding it
            // without the flag would leave an unused parameter on commands whose text never
            // references it.
            if (ralveTiaActivo)
            {
                if (item.IDAPLICACION.HasValue)
                    qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                else
                    qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            }
        }
        #endregion
    }
}
