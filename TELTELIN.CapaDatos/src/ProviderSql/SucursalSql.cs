/*
 * Reads and writes TBASUCURSAL rows as Sucursal objects, in synchronous and async forms, with each
 * method opening and disposing its own SqlConnection. The esRalveTiaHabilitado flag is passed
 * through every method down to ToSql and ToEntity. It decides whether EsServidor, IDAPLICACION,
 * ESSUCURSALPROVISIONADA and COTIZACIONES are mapped into the entity and written back. SaveAsync
 * chooses between INSERT and UPDATE by whether IDSUCURSAL is 0. Errors are written to the console
 * and turned into null, an empty list or 0, except in Get, which lets them propagate.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class SucursalSql
    {
        #region OPERACIONES SOBRE BASE DE DATOS
        // Métodos GET Async
        public static async Task<Sucursal> GetAsync(int id, string connString, bool esRalveTiaHabilitado = false)
        {
            // Returns null when no row has this id or when any exception is caught. The connection
            // is opened synchronously and rows are read with synchronous Read calls; only
            // ExecuteReaderAsync is awaited.
            Sucursal result = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The cloud query selects IDAPLICACION, ESSUCURSALPROVISIONADA and
                    // COTIZACIONES, so a branch read here carries every cloud column.
                    String qry = String.Empty;

                    if (esRalveTiaHabilitado == true)
                    {
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA, COTIZACIONES FROM TBASUCURSAL " +
                                     "WHERE IDSUCURSAL = @IDSUCURSAL";
                    }
                    else
                    {
                        // Without the flag this query still selects EsServidor, but ToEntity
                        // ignores it, so the returned object carries only the base fields.
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor FROM TBASUCURSAL " +
                             "WHERE IDSUCURSAL = @IDSUCURSAL";
                    }
                    
                    SqlCommand sqlCmd = new SqlCommand(qry, conn);
                    sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", id);

                    conn.Open();

                    using (SqlDataReader reader = await sqlCmd.ExecuteReaderAsync())
                    {
                        // The loop keeps the last row read; when nothing matches, result stays
                        // null.
                        while (reader.Read())
                        {
                            result = ToEntity(reader, esRalveTiaHabilitado);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }
            return result;
        }

        // Método GET CLÁSICO (síncrono)
        public static Sucursal Get(int id, string connString, bool esRalveTiaHabilitado = false)
        {
            // Same lookup as GetAsync but with no catch, so connection and query errors reach the
            // caller instead of becoming null. A missing id still gives null, and if several rows
            // matched, the last one read wins.
            Sucursal result = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                String qry = String.Empty;

                // The cloud query here also selects COTIZACIONES, so it returns the same fields as
                // GetAsync does.
                if(esRalveTiaHabilitado==true)
                {
                    qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA, COTIZACIONES FROM TBASUCURSAL " +
                                 "WHERE IDSUCURSAL = @IDSUCURSAL";
                }
                else
                {
                    qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor FROM TBASUCURSAL " +
                         "WHERE IDSUCURSAL = @IDSUCURSAL";
                }

                SqlCommand sqlCmd = new SqlCommand(qry, conn);
                sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", id);

                conn.Open();

                using (SqlDataReader dr = sqlCmd.ExecuteReader())
                {
                    while(dr.Read())
                    {
                        result = ToEntity(dr, esRalveTiaHabilitado);
                    }
                }
            }

            return result;
        }

        // Método GETALL Async
        public static async Task<List<Sucursal>> GetAllAsync(string connString, bool esRalveTiaHabilitado = false)
        {
            // Returns all branches ordered by NOMBRE, or whatever was read before an exception,
            // which may be an empty list.
            List<Sucursal> result = new List<Sucursal>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    String qry = String.Empty;

                    if (esRalveTiaHabilitado == true)
                    {
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA, COTIZACIONES FROM TBASUCURSAL ORDER BY NOMBRE";
                    }
                    else
                    {
                        // The base list query does not select EsServidor. ToEntity reads that
                        // column only when the flag is on, and in that case the query above
                        // includes it.
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS FROM TBASUCURSAL ORDER BY NOMBRE";
                    }

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);

                    // Here the connection opens asynchronously, unlike GetAsync and SaveAsync,
                    // which call Open.
                    await conn.OpenAsync();

                    using (SqlDataReader reader = await sqlCmd.ExecuteReaderAsync())
                    {
                        while (reader.Read())
                        {
                            result.Add(ToEntity(reader, esRalveTiaHabilitado));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        // Método GETALL CLÁSICO (síncrono)
        public static List<Sucursal> GetAll(string connString, bool esRalveTiaHabilitado = false)
        {
            // Same columns as GetAllAsync but with no ORDER BY, so rows come in whatever order the
            // server returns. The two list methods can therefore order the same data differently;
            // failures are swallowed the same way.
            List<Sucursal> result = new List<Sucursal>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    String qry = String.Empty;

                    if (esRalveTiaHabilitado == true)
                    {
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA, COTIZACIONES FROM TBASUCURSAL";
                    }
                    else
                    {
                        qry = "SELECT IDSUCURSAL, NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS FROM TBASUCURSAL";
                    }

                    SqlCommand sqlCmd = new SqlCommand(qry, conn);

                    conn.Open();

                    using (SqlDataReader dr = sqlCmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            result.Add(ToEntity(dr, esRalveTiaHabilitado));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }

        // Método SAVE Async
        public static async Task<int> SaveAsync(Sucursal item, string connString, bool esRalveTiaHabilitado = false)
        {
            // Returns the new IDSUCURSAL from SCOPE_IDENTITY for an insert, the affected row count
            // for an update, and 0 when an exception is caught. item.IDSUCURSAL is not set to the
            // new id, so callers must take the return value. An item with a nonzero id that
            // matches no row gets 0 from the update, and nothing is inserted.
            int result = 0;

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // INSERT
                    if (item.IDSUCURSAL == 0)
                    {
                        String qry = string.Empty;

                        if (esRalveTiaHabilitado == true)
                        {
                            // GENERAMOS EL Guid DEL CODIGO DE ALMACENAMIENTO PARA EL SERVIDORCLOUD
                            item.IDAPLICACION = Guid.NewGuid();

                            // The Guid is placed on the caller's item before the insert runs, so
                            // it stays there even when the insert later fails. Without the flag,
                            // the base INSERT below leaves EsServidor, IDAPLICACION,
                            // ESSUCURSALPROVISIONADA and COTIZACIONES to whatever the table
                            // supplies for omitted columns.
                            qry = "INSERT TBASUCURSAL(NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA, COTIZACIONES) VALUES(@NOMBRE, @DOMICILIO, @TELEFONO, @OBSERVACIONES, @SERVIDOR, @CONTRASENIA, @CONEXION, @IDLISTAPRECIOS, @EsServidor, @IDAPLICACION, @ESSUCURSALPROVISIONADA, @COTIZACIONES); " +
                                  "SELECT SCOPE_IDENTITY()";
                        }
                        else
                        {
                            qry = "INSERT TBASUCURSAL(NOMBRE, DOMICILIO, TELEFONO, OBSERVACIONES, SERVIDOR, CONTRASENIA, CONEXION, IDLISTAPRECIOS) VALUES(@NOMBRE, @DOMICILIO, @TELEFONO, @OBSERVACIONES, @SERVIDOR, @CONTRASENIA, @CONEXION, @IDLISTAPRECIOS); " +
                                  "SELECT SCOPE_IDENTITY()";
                        }

                        SqlCommand sqlCmd = new SqlCommand(qry, conn);

                        // ToSql must receive the same flag as the query text. With it on, ToSql
                        // binds the four extra parameters that the longer statement names; with it
                        // off, it binds only the eight base parameters.
                        ToSql(item, ref sqlCmd, esRalveTiaHabilitado);

                        conn.Open();

                        // SCOPE_IDENTITY comes back as a numeric value, which Convert.ToInt32
                        // narrows to the int id.
                        result = Convert.ToInt32(await sqlCmd.ExecuteScalarAsync());
                    }
                    // UPDATE
                    else
                    {
                        String qry = string.Empty;

                        if (esRalveTiaHabilitado == true)
                        {
                            // With the flag on, the update overwrites IDAPLICACION from the item,
                            // so an item whose IDAPLICACION is null clears the stored value; no
                            // new Guid is generated on update.
                            qry = "UPDATE TBASUCURSAL SET NOMBRE = @NOMBRE, DOMICILIO = @DOMICILIO, TELEFONO = @TELEFONO, OBSERVACIONES = @OBSERVACIONES, SERVIDOR = @SERVIDOR, CONTRASENIA = @CONTRASENIA, CONEXION = @CONEXION, IDLISTAPRECIOS = @IDLISTAPRECIOS, EsServidor = @EsServidor, IDAPLICACION = @IDAPLICACION, ESSUCURSALPROVISIONADA = @ESSUCURSALPROVISIONADA, COTIZACIONES = @COTIZACIONES WHERE IDSUCURSAL = @IDSUCURSAL";
                        }
                        else
                        {
                            // Without the flag, EsServidor, IDAPLICACION, ESSUCURSALPROVISIONADA
                            // and COTIZACIONES are left untouched by the update.
                            qry = "UPDATE TBASUCURSAL SET NOMBRE = @NOMBRE, DOMICILIO = @DOMICILIO, TELEFONO = @TELEFONO, OBSERVACIONES = @OBSERVACIONES, SERVIDOR = @SERVIDOR, CONTRASENIA = @CONTRASENIA, CONEXION = @CONEXION, IDLISTAPRECIOS = @IDLISTAPRECIOS WHERE IDSUCURSAL = @IDSUCURSAL";
                        }

                        SqlCommand sqlCmd = new SqlCommand(qry, conn);
                        // The key is bound here because ToSql binds only the column values, never
                        // @IDSUCURSAL.
                        sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL);

                        ToSql(item, ref sqlCmd, esRalveTiaHabilitado);

                        conn.Open();

                        // Gives the rows changed, which is 0 when no row has this IDSUCURSAL.
                        result = await sqlCmd.ExecuteNonQueryAsync();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.Write(ex.Message);
            }

            return result;
        }
        #endregion

        #region FUNCIONES AUXILIARES
        /// <summary>
        /// Every string field that is null or empty is stored as NULL, so an empty NOMBRE is never
        /// saved as an empty string, and nullable fields without a value also become NULL. The
        /// parameter set must match the statement: the four extra parameters are added only when
        /// the flag is on, and the base statements name none of them.
        /// </summary>
        private static void ToSql(Sucursal item, ref SqlCommand qry, bool esRalveTiaHabilitado = false)
        {
            if (!String.IsNullOrEmpty(item.NOMBRE))
                qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE);
            else
                qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);

            if (!String.IsNullOrEmpty(item.DOMICILIO))
                qry.Parameters.AddWithValue("@DOMICILIO", item.DOMICILIO);
            else
                qry.Parameters.AddWithValue("@DOMICILIO", DBNull.Value);

            if (!String.IsNullOrEmpty(item.TELEFONO))
                qry.Parameters.AddWithValue("@TELEFONO", item.TELEFONO);
            else
                qry.Parameters.AddWithValue("@TELEFONO", DBNull.Value);

            if (!String.IsNullOrEmpty(item.OBSERVACIONES))
                qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES);
            else
                qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);

            if (!String.IsNullOrEmpty(item.SERVIDOR))
                qry.Parameters.AddWithValue("@SERVIDOR", item.SERVIDOR);
            else
                qry.Parameters.AddWithValue("@SERVIDOR", DBNull.Value);

            if (!String.IsNullOrEmpty(item.CONTRASENIA))
                qry.Parameters.AddWithValue("@CONTRASENIA", item.CONTRASENIA);
            else
                qry.Parameters.AddWithValue("@CONTRASENIA", DBNull.Value);

            if (!String.IsNullOrEmpty(item.CONEXION))
                qry.Parameters.AddWithValue("@CONEXION", item.CONEXION);
            else
                qry.Parameters.AddWithValue("@CONEXION", DBNull.Value);

            if (item.IDLISTAPRECIOS.HasValue)
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", item.IDLISTAPRECIOS);
            else
                qry.Parameters.AddWithValue("@IDLISTAPRECIOS", DBNull.Value);

            if (esRalveTiaHabilitado==true)
            {
                if (item.EsServidor.HasValue)
                    qry.Parameters.AddWithValue("@EsServidor", item.EsServidor);
                else
                    qry.Parameters.AddWithValue("@EsServidor", DBNull.Value);

                if (item.IDAPLICACION.HasValue)
                    qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION);
                else
                    qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);

                if (item.ESSUCURSALPROVISIONADA.HasValue)
                    qry.Parameters.AddWithValue("@ESSUCURSALPROVISIONADA", item.ESSUCURSALPROVISIONADA);
                else
                    qry.Parameters.AddWithValue("@ESSUCURSALPROVISIONADA", DBNull.Value);

                if (item.COTIZACIONES.HasValue)
                    qry.Parameters.AddWithValue("@COTIZACIONES", item.COTIZACIONES);
                else
                    qry.Parameters.AddWithValue("@COTIZACIONES", DBNull.Value);
            }
        }

        /// <summary>
        /// Maps the current reader row. String columns are copied as they are, so an empty string
        /// read back stays empty, while NULLs leave the field unassigned. IDSUCURSAL is parsed
        /// without a NULL check, so the row must carry a non-NULL id, or int.Parse throws on the
        /// empty text.
        /// </summary>
        private static Sucursal ToEntity(SqlDataReader reader, bool esRalveTiaHabilitado = false)
        {
            Sucursal result = new Sucursal();

            result.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());

            if (reader["NOMBRE"] != DBNull.Value)
                result.NOMBRE = reader["NOMBRE"].ToString();

            if (reader["DOMICILIO"] != DBNull.Value)
                result.DOMICILIO = reader["DOMICILIO"].ToString();

            if (reader["TELEFONO"] != DBNull.Value)
                result.TELEFONO = reader["TELEFONO"].ToString();

            if (reader["OBSERVACIONES"] != DBNull.Value)
                result.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

            if (reader["SERVIDOR"] != DBNull.Value)
                result.SERVIDOR = reader["SERVIDOR"].ToString();

            if (reader["CONTRASENIA"] != DBNull.Value)
                result.CONTRASENIA = reader["CONTRASENIA"].ToString();

            if (reader["CONEXION"] != DBNull.Value)
                result.CONEXION = reader["CONEXION"].ToString();

            if (reader["IDLISTAPRECIOS"] != DBNull.Value)
                result.IDLISTAPRECIOS = int.Parse(reader["IDLISTAPRECIOS"].ToString());

            // HasColumn guards each cloud field in case a cloud SELECT list omits one of
            // them.
            if (esRalveTiaHabilitado == true)
            { 
                // bool.Parse needs the column's text to be True or False, which is what a bool
                // value from the reader formats to; IDAPLICACION is likewise parsed from its text
                // form with Guid.Parse.
                if (Helpers.HasColumn(reader, "EsServidor"))
                {
                    if(reader["EsServidor"] != DBNull.Value)
                        result.EsServidor = bool.Parse(reader["EsServidor"].ToString());
                }

                if (Helpers.HasColumn(reader, "IDAPLICACION"))
                {
                    if(reader["IDAPLICACION"] != DBNull.Value)
                        result.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
                }

                if (Helpers.HasColumn(reader, "ESSUCURSALPROVISIONADA"))
                {
                    if (reader["ESSUCURSALPROVISIONADA"] != DBNull.Value)
                        result.ESSUCURSALPROVISIONADA = bool.Parse(reader["ESSUCURSALPROVISIONADA"].ToString());
                }

                if (Helpers.HasColumn(reader, "COTIZACIONES"))
                {
                    if (reader["COTIZACIONES"] != DBNull.Value)
                        result.COTIZACIONES = bool.Parse(reader["COTIZACIONES"].ToString());
                }
            }

            return result;
        }
        #endregion
    }
}
