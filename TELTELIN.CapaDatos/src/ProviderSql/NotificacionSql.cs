/*
 * Reads and writes notification rows in TBANOTIFICACION through ADO.NET, and each call opens its
 * own SqlConnection from the connection string it is given. Save binds an entity's fields through
 * ToSql and inserts the row with status 'creado' and the server's clock, then returns the new
 * identity. ObtenerNotificacionesPorEstatus lists the notifications in one status, adds the
 * notification type reached through the kardex movement, and maps each row with ToEntity.
 * GetInfoNotificacion collects sale, user and branch details for one kardex entry into a Kardex
 * through ToEntityNotificacion.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class NotificacionSql
    {
        /// <summary>
        /// Inserts one row and returns its key. The batch ends with SELECT SCOPE_IDENTITY(), whose
        /// numeric result ExecuteScalar hands back and Convert.ToInt32 narrows; for example, a new
        /// row numbered 57 yields 57.
        /// </summary>
        public static int Save(Notificacion item, string connString)
        {
            int respuesta = 0;

            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // FECHACREADA comes from the server clock through GETDATE(), and every new row
                    // starts in status 'creado', which is a status ObtenerNotificacionesPorEstatus
                    // can be asked for.
                    SqlCommand qry = new SqlCommand("INSERT INTO TBANOTIFICACION (IDSUCURSAL, IDAPLICACION, FECHACREADA, IDKARDEX, KARDEXIDAPLICACION, ESTATUS)" +
                                                    " VALUES (@IDSUCURSAL, @IDAPLICACION, GETDATE(), @IDKARDEX, @KARDEXIDAPLICACION, 'creado'); SELECT SCOPE_IDENTITY()", con);

                    // Parameters must be bound before the command runs. ToSql sends DBNull for
                    // each empty nullable field, so those columns are stored as NULL.
                    ToSql(item, ref qry);

                    con.Open();
                    respuesta = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return respuesta;
        }

        /// <summary>
        /// Returns every notification whose ESTATUS equals codigoEstatus, such as 'creado' or the
        /// 'terminada' that NotificacionUsuarioSql.ActualizarEntregado sets. A status with no
        /// matching rows gives an empty list rather than null.
        /// </summary>
        public static List<Notificacion> ObtenerNotificacionesPorEstatus(string codigoEstatus, string connString)
        {
            List<Notificacion> respuesta = new List<Notificacion>();
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // The inner joins drop any notification whose kardex entry or movement type
                    // has no matching row. The join to TBATIPOMOV is the only source of
                    // IDTIPONOTIFICACION here.
                    SqlCommand qry = new SqlCommand("SELECT IDNOTIFICACION, TBANOTIFICACION.IDSUCURSAL, TBANOTIFICACION.IDAPLICACION, FECHACREADA, TBANOTIFICACION.IDKARDEX, KARDEXIDAPLICACION, ESTATUS, TBATIPOMOV.IDTIPONOTIFICACION " +
                                                    "FROM TBANOTIFICACION INNER JOIN TBAKARDEX ON TBANOTIFICACION.IDKARDEX = TBAKARDEX.IDKARDEX INNER JOIN TBATIPOMOV ON TBAKARDEX.IDTIPOMOV = TBATIPOMOV.IDTIPOMOV " +
                                                     "WHERE TBANOTIFICACION.ESTATUS = @Estatus", con);

                    qry.Parameters.AddWithValue("@Estatus", codigoEstatus);



                    con.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    // Each row becomes a separate Notificacion through ToEntity, in the order the
                    // server returns them, since the query has no ORDER BY.
                    while (reader.Read())
                    {
                        respuesta.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return respuesta;
        }

        public static Kardex GetInfoNotificacion(int idKardex, Guid? idAplicacion, string connString)
        {
            Kardex respuesta = new Kardex();
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("SELECT " +
                                                        "TBAVENTA.FOLIO AS FOLIOVENTA, " +
                                                        "TBAVENTA.TOTAL AS TOTALVENTA, " +
                                                        "TBAUSUARIO.NOMBRE AS USUARIO, " +
                                                        "TBASUCURSAL.NOMBRE AS SUCURSAL, " +
                                                        "TBAKARDEX.FECHA " +
                                                   "FROM TBAKARDEX " +
                                                   "INNER JOIN TBAVENTA ON TBAKARDEX.IDVENTA = TBAVENTA.IDVENTA " +
                                                   "INNER JOIN TBAUSUARIO ON TBAKARDEX.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAKARDEX.USUARIOIDAPP = TBAUSUARIO.IdAplicacion " +
                                                   "INNER JOIN TBASUCURSAL ON TBAKARDEX.IDAPLICACION = TBASUCURSAL.IDAPLICACION " +
                                                   "WHERE IDKARDEX = @IDKARDEX AND (@IDAPLICACION IS NULL OR TBAKARDEX.IDAPLICACION = @IDAPLICACION)", con);

                    qry.Parameters.AddWithValue("@IDKARDEX", idKardex);
                    // A missing Guid has to be sent as DBNull.Value. The cast to object gives both
                    // branches of the conditional the same type.
                    qry.Parameters.AddWithValue("@IDAPLICACION", idAplicacion.HasValue ? (object)idAplicacion.Value : DBNull.Value);

                    con.Open();
                    SqlDataReader reader = qry.ExecuteReader();


                    // If several rows match, each one overwrites respuesta and the last row read
                    // is returned. If no row matches, the empty Kardex created above is returned.
                    while (reader.Read())
                    {
                        respuesta = ToEntityNotificacion(reader);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only written to the console. The caller then gets the Kardex as it
                // stood, either empty or the last fully mapped row.
                Console.Write(ex.Message);
            }

            return respuesta;
        }

        /// <summary>
        /// Adds one parameter per nullable field and uses DBNull.Value when the field has no value,
        /// because SqlClient needs DBNull.Value, not null, to send SQL NULL.
        /// </summary>
        static void ToSql(Notificacion item, ref SqlCommand qry)
        {
            if (item.IDSUCURSAL.HasValue) qry.Parameters.AddWithValue("@IDSUCURSAL", item.IDSUCURSAL); else qry.Parameters.AddWithValue("@IDSUCURSAL", DBNull.Value);
            if (item.IDKARDEX.HasValue) qry.Parameters.AddWithValue("@IDKARDEX", item.IDKARDEX); else qry.Parameters.AddWithValue("@IDKARDEX", DBNull.Value);
            if (item.FECHACREADA.HasValue) qry.Parameters.AddWithValue("@FECHACREADA", item.FECHACREADA); else qry.Parameters.AddWithValue("@FECHACREADA", DBNull.Value);
            if (item.IDAPLICACION.HasValue) qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION); else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            if (item.KARDEXIDAPLICACION.HasValue) qry.Parameters.AddWithValue("@KARDEXIDAPLICACION", item.KARDEXIDAPLICACION); else qry.Parameters.AddWithValue("@KARDEXIDAPLICACION", DBNull.Value);
        }

        /// <summary>
        /// Builds a Notificacion from the reader's current row. A field is set only when
        /// Helpers.HasColumn finds the column and its value is not NULL, so the same mapper serves
        /// queries that select different columns, and absent fields keep their defaults. Values
        /// pass through their text form before parsing; for example, an IDAPLICACION value becomes
        /// its string and then a Guid.
        /// </summary>
        public static Notificacion ToEntity(SqlDataReader reader)
        {
            Notificacion item = new Notificacion();

            if (Helpers.HasColumn(reader, "IDNOTIFICACION") && reader["IDNOTIFICACION"] != DBNull.Value) item.IDNOTIFICACION = int.Parse(reader["IDNOTIFICACION"].ToString());
            if (Helpers.HasColumn(reader, "IDSUCURSAL") && reader["IDSUCURSAL"] != DBNull.Value) item.IDSUCURSAL = int.Parse(reader["IDSUCURSAL"].ToString());
            if (Helpers.HasColumn(reader, "IDKARDEX") && reader["IDKARDEX"] != DBNull.Value) item.IDKARDEX = int.Parse(reader["IDKARDEX"].ToString());
            if (Helpers.HasColumn(reader, "IDAPLICACION") && reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            if (Helpers.HasColumn(reader, "KARDEXIDAPLICACION") && reader["KARDEXIDAPLICACION"] != DBNull.Value) item.KARDEXIDAPLICACION = Guid.Parse(reader["KARDEXIDAPLICACION"].ToString());
            if (Helpers.HasColumn(reader, "ESTATUS") && reader["ESTATUS"] != DBNull.Value) item.ESTATUS = reader["ESTATUS"].ToString();
            if (Helpers.HasColumn(reader, "FECHACREADA") && reader["FECHACREADA"] != DBNull.Value) item.FECHACREADA = DateTime.Parse(reader["FECHACREADA"].ToString());
            if (Helpers.HasColumn(reader, "IDTIPONOTIFICACION") && reader["IDTIPONOTIFICACION"] != DBNull.Value) item.IDTIPONOTIFICACION = int.Parse(reader["IDTIPONOTIFICACION"].ToString());

            return item;
        }

        /// <summary>
        /// Maps the aliased columns from GetInfoNotificacion onto a Kardex. FOLIOVENTA goes to
        /// FOLIO, while TOTALVENTA, USUARIO, SUCURSAL and FECHA keep their names, and a missing or
        /// NULL column leaves its property at the default.
        /// </summary>
        public static Kardex ToEntityNotificacion(SqlDataReader reader)
        {
            Kardex item = new Kardex();

            if (Helpers.HasColumn(reader, "FOLIOVENTA") && reader["FOLIOVENTA"] != DBNull.Value) item.FOLIO = reader["FOLIOVENTA"].ToString();
            if (Helpers.HasColumn(reader, "TOTALVENTA") && reader["TOTALVENTA"] != DBNull.Value) item.TOTALVENTA = decimal.Parse(reader["TOTALVENTA"].ToString());
            if (Helpers.HasColumn(reader, "USUARIO") && reader["USUARIO"] != DBNull.Value) item.USUARIO = reader["USUARIO"].ToString();
            if (Helpers.HasColumn(reader, "SUCURSAL") && reader["SUCURSAL"] != DBNull.Value) item.SUCURSAL = reader["SUCURSAL"].ToString();
            if (Helpers.HasColumn(reader, "FECHA") && reader["FECHA"] != DBNull.Value) item.FECHA = DateTime.Parse(reader["FECHA"].ToString());

            return item;
        }

    }
}
