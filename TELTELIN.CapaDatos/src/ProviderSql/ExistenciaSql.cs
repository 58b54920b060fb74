/*
 * Reads and writes stock rows in the TBAEXISTENCIA table through ADO.NET. Each public static
 * method opens its own SqlConnection from the given connection string and disposes it at the end
 * of its using block, so no connection or state is shared between calls. A boolean flag switches
 * most methods between two layouts: a per-branch layout, where queries filter on IDSUCURSAL and
 * write ULTIMACTUALIZACION, and a per-product layout that ignores both columns. Rows come back
 * through ToEntity and parameters go out through ToSql, so the flag passed to them must match the
 * SQL text chosen. Save calls GetExistenciaByProductoId to decide between insert and update.
 * ActualizarExistencia moves stock in one batch and reports the before and after values in
 * ExistenciaResult.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Only static methods and a nested result type, so calls need no setup and can come in any
    /// order.
    /// </summary>
    public class ExistenciaSql
    {
        /// <summary>
        /// Returns the entity built from the last row the reader yields, or null when no row
        /// matches. When esRalveTiaHabilitado is true, the row must also belong to sucursalId. No
        /// exception is caught here, so SQL and parsing errors reach the caller.
        /// </summary>
        public static Existencia GetExistenciaByProductoId(int productoId, string connString,bool esRalveTiaHabilitado = false, int? sucursalId = null)
        {
            Existencia result = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string sentencia = string.Empty;
                SqlCommand qry = null;

                if (esRalveTiaHabilitado)
                {
                    sentencia = "SELECT IDEXISTENCIA, IDPRODUCTO, EXISTENCIA, MINIMA, IDEAL, IDSUCURSAL, ULTIMACTUALIZACION FROM TBAEXISTENCIA WHERE IDPRODUCTO = @IDPRODUCTO AND IDSUCURSAL = @IDSUCURSAL";
                    qry = new SqlCommand(sentencia, conn);
                    // sucursalId should be set in this branch. A parameter whose value is null, as
                    // opposed to DBNull.Value as used in ToSql, is not sent as SQL NULL.
                    qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                }
                else
                {
                    // This text does not select IDSUCURSAL, so ToEntity receives false below and
                    // skips that column; passing true would make the column lookup fail.
                    sentencia = "SELECT IDEXISTENCIA, IDPRODUCTO, EXISTENCIA, MINIMA, IDEAL, ULTIMACTUALIZACION FROM TBAEXISTENCIA WHERE IDPRODUCTO = @IDPRODUCTO";
                    qry = new SqlCommand(sentencia, conn);
                }

                qry.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                conn.Open();

                SqlDataReader dr = qry.ExecuteReader();
                // Each row overwrites result. For example, if a product has rows for branches 1
                // and 2 and the unfiltered query runs, whichever row comes last is returned.
                while (dr.Read())
                {
                    result = ToEntity(dr, esRalveTiaHabilitado);
                }
            }

            return result;
        }

        /// <summary>
        /// Lists every stock row of a product with the product and branch names. The LEFT JOINs
        /// keep a stock row even when its product or branch row is missing; the name is then left
        /// unset. Any exception is written to the console and swallowed, so a failure returns an
        /// empty or partly filled list instead of throwing.
        /// </summary>
        public static async Task<List<Existencia>> GetAllFromProductoIdAsync(int productoId, string connString)
        {
            List<Existencia> result = new List<Existencia>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT E.IDEXISTENCIA, E.IDPRODUCTO, E.EXISTENCIA, E.MINIMA, E.IDEAL, E.IDSUCURSAL, E.ULTIMACTUALIZACION, P.NOMBRE PRODUCTO, S.NOMBRE SUCURSAL FROM TBAEXISTENCIA E LEFT JOIN TBAPRODUCTO P ON P.IDPRODUCTO = E.IDPRODUCTO LEFT JOIN TBASUCURSAL S ON S.IDSUCURSAL = E.IDSUCURSAL WHERE E.IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    // Only the execute step is awaited. Opening the connection and each
                    // reader.Read call run synchronously.
                    SqlDataReader reader = await qry.ExecuteReaderAsync();
                    while (reader.Read())
                    {
                        // true is correct here because this query selects IDSUCURSAL.
                        Existencia item = ToEntity(reader, true);
                        if (reader["PRODUCTO"] != DBNull.Value)
                            item.PRODUCTO = reader["PRODUCTO"].ToString();
                        if (reader["SUCURSAL"] != DBNull.Value)
                            item.SUCURSAL = reader["SUCURSAL"].ToString();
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
        /// Returns the stock rows of one branch for products marked VENTAECOMMERCE = 1 and linked
        /// to ecommerceId in TBAPRODUCTOECOMMERCE. When lastChanges is true, only rows whose
        /// TIMESTAMP is newer than the last sync mark stored for TBAEXISTENCIA are returned. Errors
        /// are printed and an empty or partial list is returned.
        /// </summary>
        public static List<Existencia> GetAllInSRVeCommerce(bool lastChanges, int ecommerceId, int sucursalId, string connString)
        {
            List<Existencia> result = new List<Existencia>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sentenciaSql = string.Empty;

                    if (lastChanges)
                    {
                        // The INNER JOINs drop stock rows that have no product or no ecommerce
                        // link. A product linked more than once to the same IDECOMMERCE produces
                        // one entity per link. If TBASYNCECOMMERCE has no row for TBAEXISTENCIA,
                        // the subquery yields NULL and no row passes the filter. If it has more
                        // than one row, SQL Server raises an error, which the catch below turns
                        // into an empty result.
                        sentenciaSql = "SELECT TBAEXISTENCIA.IDEXISTENCIA, " +
                                                     "TBAEXISTENCIA.IDPRODUCTO, " +
                                                     "TBAEXISTENCIA.EXISTENCIA, " +
                                                     "TBAEXISTENCIA.MINIMA, " +
                                                     "TBAEXISTENCIA.IDEAL, " +
                                                     "TBAEXISTENCIA.IDSUCURSAL, " +
                                                     "TBAEXISTENCIA.ULTIMACTUALIZACION, " +
                                                     "TBAPRODUCTOECOMMERCE.IDPUBLICACION, " +
                                                     "TBAPRODUCTOECOMMERCE.IDVARIACION, " +
                                                     "TBAPRODUCTO.CONTROLEXISTENCIAECOMMERCE " +
                                         "FROM TBAEXISTENCIA " +
                                              "INNER JOIN TBAPRODUCTO ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                              "INNER JOIN TBAPRODUCTOECOMMERCE ON TBAPRODUCTOECOMMERCE.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                         "WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND " +
                                               "IDECOMMERCE = @IDECOMMERCE AND " +
                                               "TBAEXISTENCIA.IdSucursal = @IDSUCURSAL AND " +
                                               "TBAEXISTENCIA.TIMESTAMP > (SELECT LASTSYNCTIMESTAMP FROM TBASYNCECOMMERCE WHERE TABLENAME = 'TBAEXISTENCIA')";
                    }
                    else
                    {
                        // Same projection and joins as the incremental query, without the
                        // timestamp filter, so every linked row of the branch is returned.
                        sentenciaSql = "SELECT TBAEXISTENCIA.IDEXISTENCIA, " +
                                                     "TBAEXISTENCIA.IDPRODUCTO, " +
                                                     "TBAEXISTENCIA.EXISTENCIA, " +
                                                     "TBAEXISTENCIA.MINIMA, " +
                                                     "TBAEXISTENCIA.IDEAL, " +
                                                     "TBAEXISTENCIA.IDSUCURSAL, " +
                                                     "TBAEXISTENCIA.ULTIMACTUALIZACION, " +
                                                     "TBAPRODUCTOECOMMERCE.IDPUBLICACION, " +
                                                     "TBAPRODUCTOECOMMERCE.IDVARIACION, " +
                                                     "TBAPRODUCTO.CONTROLEXISTENCIAECOMMERCE " +
                                         "FROM TBAEXISTENCIA " +
                                              "INNER JOIN TBAPRODUCTO ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                              "INNER JOIN TBAPRODUCTOECOMMERCE ON TBAPRODUCTOECOMMERCE.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                         "WHERE TBAPRODUCTO.VENTAECOMMERCE = 1 AND " +
                                               "IDECOMMERCE = @IDECOMMERCE AND " +
                                               "TBAEXISTENCIA.IdSucursal = @IDSUCURSAL";
                    }

                    SqlCommand qry = new SqlCommand(sentenciaSql, conn);

                    qry.Parameters.AddWithValue("@IDECOMMERCE", ecommerceId);
                    qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                    conn.Open();

                    SqlDataReader dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // true because IDSUCURSAL is in the projection. The ecommerce columns are
                        // not handled by ToEntity, so they are copied onto the entity here.
                        Existencia item = ToEntity(dr, true);
                        if (dr["IDPUBLICACION"] != DBNull.Value)
                            item.IDPUBLICACION = dr["IDPUBLICACION"].ToString();
                        if (dr["IDVARIACION"] != DBNull.Value)
                            item.IDVARIACION = dr["IDVARIACION"].ToString();
                        // A bit column comes back as a bool whose ToString is "True" or "False",
                        // which bool.Parse accepts.
                        if (dr["CONTROLEXISTENCIAECOMMERCE"] != DBNull.Value)
                            item.CONTROLEXISTENCIAECOMMERCE = bool.Parse(dr["CONTROLEXISTENCIAECOMMERCE"].ToString());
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
        /// Looks up one branch row by the CODIGO column of TBAEXISTENCIA and adds the product and
        /// branch names. If several rows match, the last one read wins, and null means none
        /// matched. There is no catch, so the awaiting caller receives any exception.
        /// </summary>
        public static async Task<Existencia> GetByCodigo(string codigo, int sucursalId, string connString)
        {
            Existencia result = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT E.IDEXISTENCIA, E.IDPRODUCTO, E.EXISTENCIA, E.MINIMA, E.IDEAL, E.IDSUCURSAL, E.ULTIMACTUALIZACION, P.NOMBRE PRODUCTO, S.NOMBRE SUCURSAL FROM TBAEXISTENCIA E LEFT JOIN TBAPRODUCTO P ON P.IDPRODUCTO = E.IDPRODUCTO LEFT JOIN TBASUCURSAL S ON S.IDSUCURSAL = E.IDSUCURSAL WHERE E.CODIGO = @CODIGO AND E.IDSUCURSAL = @IDSUCURSAL", conn);
                qry.Parameters.AddWithValue("@CODIGO", codigo);
                qry.Parameters.AddWithValue("@IDSUCURSAL", sucursalId);
                conn.Open();
                SqlDataReader reader = await qry.ExecuteReaderAsync();
                while (reader.Read())
                {
                    Existencia item = ToEntity(reader, true);
                    if (reader["PRODUCTO"] != DBNull.Value)
                        item.PRODUCTO = reader["PRODUCTO"].ToString();
                    if (reader["SUCURSAL"] != DBNull.Value)
                        item.SUCURSAL = reader["SUCURSAL"].ToString();
                    result = item;
                }
            }

            return result;
        }

        /// <summary>
        /// Reads every row of TBAEXISTENCIA_TEMP with no filter and maps it with the branch column
        /// included. Exceptions propagate to the awaiting caller.
        /// </summary>
        public static async Task<List<Existencia>> GetAllBySucursalFromTemporalAsync(string connString)
        {
            List<Existencia> result = new List<Existencia>();

            using (SqlConnection conn = new SqlConnection(connString))
            {
                SqlCommand qry = new SqlCommand("SELECT IDEXISTENCIA, IDPRODUCTO, EXISTENCIA, MINIMA, IDEAL, IDSUCURSAL, ULTIMACTUALIZACION FROM TBAEXISTENCIA_TEMP", conn);
                conn.Open();
                SqlDataReader reader = await qry.ExecuteReaderAsync();
                while (reader.Read())
                {
                    result.Add(ToEntity(reader, true));
                }
            }

            return result;
        }

        /// <summary>
        /// Inserts or updates one stock row, depending on whether GetExistenciaByProductoId finds
        /// an existing one. The insert path returns the new IDEXISTENCIA. The update path returns
        /// the number of rows changed. Any caught exception makes Save return 0 after printing the
        /// message.
        /// </summary>
        public static int Save(Existencia item, string connString, bool esRalveTiaHabilitado = false)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sentenciaSql = string.Empty;
                    SqlCommand SqlCmd = null;
                    // The lookup runs on its own connection before this one is opened. If
                    // item.IDPRODUCTO is null, .Value throws InvalidOperationException, which the
                    // catch below turns into a return value of 0.
                    Existencia existenciaActual = GetExistenciaByProductoId(item.IDPRODUCTO.Value, connString, esRalveTiaHabilitado, item.IDSUCURSAL);

                    if (existenciaActual == null)
                    {
                        if (esRalveTiaHabilitado)
                        {
                            // SCOPE_IDENTITY returns the identity generated by this INSERT as a
                            // numeric value. Convert.ToInt32 turns it into an int, for example
                            // 57.0 becomes 57.
                            sentenciaSql = "INSERT TBAEXISTENCIA(IDPRODUCTO, EXISTENCIA, MINIMA, IDEAL, IDSUCURSAL, ULTIMACTUALIZACION) VALUES(@IDPRODUCTO, @EXISTENCIA, @MINIMA, @IDEAL, @IDSUCURSAL, @ULTIMACTUALIZACION); SELECT SCOPE_IDENTITY()";
                            // The timestamp is written onto the caller's item before ToSql reads
                            // it, so the caller's object also carries the saved time.
                            item.ULTIMACTUALIZACION = DateTime.Now;
                        }
                        else
                        {
                            // Without the flag, IDSUCURSAL and ULTIMACTUALIZACION are not listed,
                            // and ToSql does not add their parameters, so the table's defaults
                            // apply.
                            sentenciaSql = "INSERT TBAEXISTENCIA(IDPRODUCTO, EXISTENCIA, MINIMA, IDEAL) VALUES(@IDPRODUCTO, @EXISTENCIA, @MINIMA, @IDEAL); SELECT SCOPE_IDENTITY()";
                        }

                        conn.Open();
                        SqlCmd = new SqlCommand(sentenciaSql, conn);
                        ToSql(item, ref SqlCmd, esRalveTiaHabilitado);
                        result = Convert.ToInt32(SqlCmd.ExecuteScalar());
                    }
                    else
                    {
                        if (esRalveTiaHabilitado)
                        {
                            // The check is on the stored row. Since the lookup filtered by
                            // item.IDSUCURSAL, a branch value of 0 reaches this line and throws.
                            // The exception is caught below, so the message is printed and Save
                            // returns 0.
                            if (!existenciaActual.IDSUCURSAL.HasValue || existenciaActual.IDSUCURSAL.HasValue && existenciaActual.IDSUCURSAL.Value == 0)
                                throw new NullReferenceException("La sucursal no puede ser nula cuando se activa el párametro TELTELIN Cloud");

                            sentenciaSql = "UPDATE TBAEXISTENCIA SET EXISTENCIA = @EXISTENCIA, MINIMA = @MINIMA, IDEAL = @IDEAL, ULTIMACTUALIZACION = @ULTIMACTUALIZACION WHERE IDPRODUCTO = @IDPRODUCTO AND IDSUCURSAL = @IDSUCURSAL";
                            item.ULTIMACTUALIZACION = DateTime.Now;
                        }
                        else
                        {
                            // This UPDATE matches on product only, so every row of that product is
                            // overwritten, whatever its branch.
                            sentenciaSql = "UPDATE TBAEXISTENCIA SET EXISTENCIA = @EXISTENCIA, MINIMA = @MINIMA, IDEAL = @IDEAL WHERE IDPRODUCTO = @IDPRODUCTO";
                        }

                        conn.Open();
                        SqlCmd = new SqlCommand(sentenciaSql, conn);
                        ToSql(item, ref SqlCmd, esRalveTiaHabilitado);
                        // Here the result is a row count (for example 1), while the insert path
                        // returns an identity value, so the two results are not comparable.
                        result = SqlCmd.ExecuteNonQuery();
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
        /// Changes only MINIMA and IDEAL, plus ULTIMACTUALIZACION in branch mode, and leaves
        /// EXISTENCIA untouched. It returns the number of rows changed. A null flag makes .Value
        /// throw InvalidOperationException, and nothing is caught here.
        /// </summary>
        public static int Update(Existencia item, string connString, bool? esRalveTiaHabilitado = false)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string query = string.Empty;

                if (esRalveTiaHabilitado.Value)
                {
                    query = "UPDATE TBAEXISTENCIA SET MINIMA = @MINIMA, IDEAL = @IDEAL, ULTIMACTUALIZACION = @ULTIMACTUALIZACION WHERE IDPRODUCTO = @IDPRODUCTO AND IDSUCURSAL = @IDSUCURSAL";
                }
                else
                {
                    query = "UPDATE TBAEXISTENCIA SET MINIMA = @MINIMA, IDEAL = @IDEAL WHERE IDPRODUCTO = @IDPRODUCTO";
                }

                // Set on every call, but it reaches the database only in branch mode, because
                // ToSql adds @ULTIMACTUALIZACION only when the flag is true.
                item.ULTIMACTUALIZACION = DateTime.Now;
                SqlCommand SqlCmd = new SqlCommand(query, conn);
                // ToSql also adds @EXISTENCIA, which this text does not use. An extra parameter is
                // declared but has no effect on the statement.
                ToSql(item, ref SqlCmd, esRalveTiaHabilitado.Value);
                conn.Open();
                result = SqlCmd.ExecuteNonQuery();
            }

            return result;            
        }

        /// <summary>
        /// Overwrites EXISTENCIA with the absolute value carried by item. ActualizarExistencia, by
        /// contrast, adds to or subtracts from the stored value. Returns the number of rows
        /// changed, and exceptions propagate.
        /// </summary>
        public static int UpdateExistencia(Existencia item, string connString, bool? esRalveTiaHabilitado = false)
        {
            int result = 0;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                string query = string.Empty;

                if (esRalveTiaHabilitado.Value)
                {
                    item.ULTIMACTUALIZACION = DateTime.Now;
                    query = "UPDATE TBAEXISTENCIA SET EXISTENCIA = @EXISTENCIA,ULTIMACTUALIZACION = @ULTIMACTUALIZACION WHERE IDPRODUCTO = @IDPRODUCTO AND IDSUCURSAL = @IDSUCURSAL";
                }
                else
                {
                    // Matches on product only, so each row of the product, one per branch if
                    // several exist, gets the same quantity.
                    query = "UPDATE TBAEXISTENCIA SET EXISTENCIA = @EXISTENCIA WHERE IDPRODUCTO = @IDPRODUCTO";
                }

                SqlCommand SqlCmd = new SqlCommand(query, conn);
                ToSql(item, ref SqlCmd, esRalveTiaHabilitado.Value);
                conn.Open();
                result = SqlCmd.ExecuteNonQuery();
            }

            return result;
        }

        /// <summary>
        /// Deletes the rows of the product in every branch and returns how many were removed. The
        /// result is 0 when none existed or when an exception was caught and printed.
        /// </summary>
        public static int DeleteByProducto(int productoId, string connString)
        {
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBAEXISTENCIA WHERE IDPRODUCTO = @IDPRODUCTO", conn);
                    qry.Parameters.AddWithValue("@IDPRODUCTO", productoId);
                    conn.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        /// <summary>
        /// Adds or subtracts cantidad in a single UPDATE statement and returns the stock before and
        /// after the move. Any exception is rethrown unchanged. When ralveTiaEsActivo is true,
        /// idSucursal picks the branch row; a null idSucursal is sent as a parameter with no value.
        /// </summary>
        public static ExistenciaResult ActualizarExistencia(int idProducto, decimal cantidad, bool esSuma, string connString, bool ralveTiaEsActivo=false, int? idSucursal=null)
        {
            ExistenciaResult result = new ExistenciaResult();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The connection is opened before the command is built. Both branches attach
                    // their command to this open connection.
                    conn.Open();
                    SqlCommand qry = new SqlCommand();
                    string query = string.Empty;

                    if (ralveTiaEsActivo)
                    {
                        if (esSuma)
                        {
                            // One batch does the move. The subquery reads the row's current stock,
                            // and the UPDATE writes the new value. OUTPUT captures deleted
                            // (before) and inserted (after) values into the table variable, and
                            // the final SELECT returns them. Example: stock 10, cantidad 3, esSuma
                            // true gives a before value of 10.000 and an after value of 13.000. If
                            // no row matches, the table stays empty. If the subquery finds more
                            // than one row, SQL Server raises an error.
                            query = "DECLARE @EXISTENCIA TABLE (EXISTENCIAANTERIORMOV DECIMAL(16,3), EXISTENCIADESPUESMOV DECIMAL(16,3)); " +
                                        "UPDATE TBAEXISTENCIA SET " +
                                        "EXISTENCIA = (SELECT EXISTENCIA + @CANTIDAD FROM TBAEXISTENCIA WHERE IDPRODUCTO= @IDPRODUCTO  AND IDSUCURSAL = @IDSUCURSAL) " +
                                        "OUTPUT deleted.EXISTENCIA AS EXISTENCIAANTERIORMOV, " +
                                        "inserted.EXISTENCIA AS EXISTENCIADESPUESMOV " +
                                        "INTO @EXISTENCIA " +
                                        "WHERE " +
                                        "IDPRODUCTO= @IDPRODUCTO  AND IDSUCURSAL = @IDSUCURSAL; " +
                                        "SELECT * FROM @EXISTENCIA";
                        }
                        else
                        {
                            // Same batch with subtraction. Nothing here stops the result from
                            // dropping below zero; stock 2 with cantidad 5 becomes -3.000.
                            query = "DECLARE @EXISTENCIA TABLE (EXISTENCIAANTERIORMOV DECIMAL(16,3), EXISTENCIADESPUESMOV DECIMAL(16,3)); " +
                                        "UPDATE TBAEXISTENCIA SET " +
                                        "EXISTENCIA = (SELECT EXISTENCIA - @CANTIDAD FROM TBAEXISTENCIA WHERE IDPRODUCTO= @IDPRODUCTO  AND IDSUCURSAL = @IDSUCURSAL) " +
                                        "OUTPUT deleted.EXISTENCIA AS EXISTENCIAANTERIORMOV, " +
                                        "inserted.EXISTENCIA AS EXISTENCIADESPUESMOV " +
                                        "INTO @EXISTENCIA " +
                                        "WHERE " +
                                        "IDPRODUCTO= @IDPRODUCTO  AND IDSUCURSAL = @IDSUCURSAL; " +
                                        "SELECT * FROM @EXISTENCIA";
                        }

                        qry = new SqlCommand(query, conn);
                        qry.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                    }
                    else
                    {
                        if (esSuma)
                        {
                            // Without the branch filter, a product that has more than one stock
                            // row makes the scalar subquery fail, and that error is rethrown to
                            // the caller.
                            query = "DECLARE @EXISTENCIA TABLE (EXISTENCIAANTERIORMOV DECIMAL(16,3), EXISTENCIADESPUESMOV DECIMAL(16,3));" +
                               "UPDATE TBAEXISTENCIA SET EXISTENCIA = (SELECT (EXISTENCIA + @CANTIDAD) FROM TBAEXISTENCIA WHERE IDPRODUCTO=@IDPRODUCTO) " +
                               "OUTPUT deleted.EXISTENCIA AS EXISTENCIAANTERIORMOV, inserted.EXISTENCIA AS EXISTENCIADESPUESMOV " +
                               "INTO @EXISTENCIA " +
                               "WHERE IDPRODUCTO = @IDPRODUCTO; " +
                               "SELECT * FROM @EXISTENCIA";
                        }
                        else
                        {
                            query = "DECLARE @EXISTENCIA TABLE (EXISTENCIAANTERIORMOV DECIMAL(16,3), EXISTENCIADESPUESMOV DECIMAL(16,3));" +
                                "UPDATE TBAEXISTENCIA SET EXISTENCIA = (SELECT (EXISTENCIA - @CANTIDAD) FROM TBAEXISTENCIA WHERE IDPRODUCTO=@IDPRODUCTO) " +
                                "OUTPUT deleted.EXISTENCIA AS EXISTENCIAANTERIORMOV, inserted.EXISTENCIA AS EXISTENCIADESPUESMOV " +
                                "INTO @EXISTENCIA " +
                                "WHERE IDPRODUCTO = @IDPRODUCTO; " +
                                "SELECT * FROM @EXISTENCIA";
                        }

                        qry = new SqlCommand(query, conn);
                    }                    

                    qry.Parameters.AddWithValue("@IDPRODUCTO", idProducto);
                    qry.Parameters.AddWithValue("@CANTIDAD", cantidad);

                    // The reader returns the rows of the final SELECT, and their columns match the
                    // aliases declared in the table variable.
                    SqlDataReader dr = qry.ExecuteReader();
                    // One row is expected. If more arrive, the values from the last row remain,
                    // and with no rows both values stay null.
                    while (dr.Read())
                    {
                        if (dr["EXISTENCIAANTERIORMOV"] != DBNull.Value)
                            result.ExistenciaInicial = decimal.Parse(dr["EXISTENCIAANTERIORMOV"].ToString());
                        if (dr["EXISTENCIADESPUESMOV"] != DBNull.Value)
                            result.ExistenciaFinal = decimal.Parse(dr["EXISTENCIADESPUESMOV"].ToString());
                    }

                    // Read after the loop has consumed every row of the result set.
                    result.RegistrosAfectados = dr.RecordsAffected;
                }

            }
            catch (Exception)
            {
                throw;
            }

            return result;
        }

        private static void ToSql(Existencia item, ref SqlCommand sqlCmd, bool esRalveTiaHabilitado = false)
        {
            if (item.IDPRODUCTO.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", item.IDPRODUCTO);
            else
                sqlCmd.Parameters.AddWithValue("@IDPRODUCTO", DBNull.Value);

            if (item.EXISTENCIA.HasValue)
                sqlCmd.Parameters.AddWithValue("@EXISTENCIA", item.EXISTENCIA);
            else
                sqlCmd.Parameters.AddWithValue("@EXISTENCIA", DBNull.Value);

            if (item.MINIMA.HasValue)
                sqlCmd.Parameters.AddWithValue("@MINIMA", item.MINIMA);
            else
                sqlCmd.Parameters.AddWithValue("@MINIMA", DBNull.Value);

            if (item.IDEAL.HasValue)
                sqlCmd.Parameters.AddWithValue("@IDEAL", item.IDEAL);
            else
                sqlCmd.Parameters.AddWithValue("@IDEAL", DBNull.Value);

            if (esRalveTiaHabilitado)
            {
                if (item.ULTIMACTUALIZACION.HasValue)
                    sqlCmd.Parameters.AddWithValue("@ULTIMACTUALIZACION", item.ULTIMACTUALIZACION);
                else
                    sqlCmd.Parameters.AddWithValue("@ULTIMACTUALIZACION", DBNull.Value);

                if (item.IDSUCURSAL.HasValue)
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);
                else
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            }
        }

        /// <summary>
        /// Builds an entity from the current reader row. Each value is converted to text and parsed
        /// back, using the current culture in both directions. IDEXISTENCIA is parsed without a
        /// null check, so the query must never return it as NULL. Decimal stock columns become
        /// float, for example "12.500" becomes 12.5. DateTime text from the default ToString has no
        /// fractional seconds, so the milliseconds are dropped.
        /// </summary>
        private static Existencia ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado = false)
        {
            Existencia item = new Existencia();

            item.IDEXISTENCIA = int.Parse(reader["IDEXISTENCIA"].ToString());
            if (reader["IDPRODUCTO"] != DBNull.Value)
                item.IDPRODUCTO = int.Parse(reader["IDPRODUCTO"].ToString());
            if (reader["EXISTENCIA"] != DBNull.Value)
                item.EXISTENCIA = float.Parse(reader["EXISTENCIA"].ToString());
            if (reader["MINIMA"] != DBNull.Value)
                item.MINIMA = float.Parse(reader["MINIMA"].ToString());
            if (reader["IDEAL"] != DBNull.Value)
                item.IDEAL = float.Parse(reader["IDEAL"].ToString());                                
            if (reader["ULTIMACTUALIZACION"] != DBNull.Value)
                item.ULTIMACTUALIZACION = DateTime.Parse(reader["ULTIMACTUALIZACION"].ToString());
            // Only queries that select IDSUCURSAL may pass true. Reading a column missing from the
            // projection makes the reader's indexer throw.
            if (esRalveTiaHabilitado)
            {
                if (reader["IDSUCURSAL"] != DBNull.Value)
                item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            }

            return item;
        }

        /// <summary>
        /// Result of ActualizarExistencia. ExistenciaInicial and ExistenciaFinal hold the stock
        /// before and after the move, and both stay null when no row was updated.
        /// RegistrosAfectados is the reader's RecordsAffected value.
        /// </summary>
        public class ExistenciaResult
        {
            public decimal? ExistenciaInicial { get; set; }
            public decimal? ExistenciaFinal { get; set; }
            public int RegistrosAfectados { get; set; }
        }
    }
}
