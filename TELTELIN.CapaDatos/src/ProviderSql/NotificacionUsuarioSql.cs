/*
 * Stores and queries per-user notification messages in TBANOTIFICACIONUSUARIO, each linked to a
 * parent TBANOTIFICACION row by IDNOTIFICACION. Save inserts a message as undelivered and unread,
 * and GetSinEntregar picks up the rows still undelivered. ActualizarEntregado marks one message
 * delivered and closes the parent notification once none of its rows is pending. GetHistorico
 * pages through a user's active messages, ObtenerNotificacionesMayores returns those delivered
 * after a given one, and Delete deactivates a row by setting ACTIVO to 0. Each call opens its own
 * connection, binds values as parameters and maps rows through ToEntity.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class NotificacionUsuarioSql
    {
        /// <summary>
        /// Inserts one message row with ENTREGADA and LEIDA written as 0 whatever the entity holds.
        /// The row then shows up in GetSinEntregar until ActualizarEntregado runs for it. ACTIVO is
        /// not in the column list, so whether new rows pass the ACTIVO = 1 filter of the history
        /// queries depends on that column's default.
        /// </summary>
        public static int Save(NotificacionUsuario item, string connString)
        {
            int respuesta = 0;

            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT INTO TBANOTIFICACIONUSUARIO (IDNOTIFICACION, IDUSUARIO, IDAPLICACION, ENTREGADA, LEIDA, USUARIOIDAPP," +
                                                    "NOTIFICACIONIDAPP,TITULO, MENSAJE, ADDITIONALDATA, PLAYERID, IDUSUARIODISPOSITIVO, IDTIPONOTIFICACION) " +
                                                    "VALUES (@IDNOTIFICACION, @IDUSUARIO, @IDAPLICACION, 0, 0, @USUARIOIDAPP, @NOTIFICACIONIDAPP,  @TITULO, @MENSAJE, @ADDITIONALDATA, @PLAYERID, @IDUSUARIODISPOSITIVO, @IDTIPONOTIFICACION)", con);

                    // ToSql binds every column value. Null or empty strings and missing nullable
                    // values become DBNull.Value, so an empty TITULO or MENSAJE is stored as NULL
                    // rather than as an empty string.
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
        /// Soft delete: the row stays in the table with ACTIVO = 0, which hides it from
        /// GetHistorico and ObtenerNotificacionesMayores, since both filter on ACTIVO = 1. The
        /// IdNotificacion argument is compared with IDTBANOTIFICACIONUSUARIO, the message row key,
        /// and the row must also carry IdAplicacion.
        /// </summary>
        public static int Delete(int IdNotificacion, Guid IdAplicacion, string connString)
        {
            int respuesta = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBANOTIFICACIONUSUARIO SET ACTIVO = 0 WHERE IDTBANOTIFICACIONUSUARIO = @IDTBANOTIFICACIONUSUARIO AND IDAPLICACION = @IDAPLICACION", con);
                    qry.Parameters.AddWithValue("@IDTBANOTIFICACIONUSUARIO", IdNotificacion);
                    qry.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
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
        /// Returns every row with ENTREGADA = 0, across all users and applications, with no ACTIVO
        /// filter, so deactivated rows that are still undelivered are included.
        /// </summary>
        public static List<NotificacionUsuario> GetSinEntregar(string connString)
        {
            List<NotificacionUsuario> retorno = new List<NotificacionUsuario>();
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // LEIDA, FECHAENTREGA and FECHALEIDA are not selected, so ToEntity leaves them
                    // unset and the type's icon columns are absent as well.
                    SqlCommand qry = new SqlCommand("SELECT IDTBANOTIFICACIONUSUARIO, IDNOTIFICACION, IDUSUARIO, IDAPLICACION, USUARIOIDAPP," +
                                                    "NOTIFICACIONIDAPP,TITULO, MENSAJE, ADDITIONALDATA, PLAYERID, IDUSUARIODISPOSITIVO, IDTIPONOTIFICACION FROM TBANOTIFICACIONUSUARIO WHERE ENTREGADA = 0", con);
                    con.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        retorno.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Pages through one user's active messages, newest delivery first, joined with their
        /// notification type to add LARGEICON and BIGPICTURE. The skip and take arguments map to
        /// OFFSET and FETCH NEXT; for example, skip 20 with take 10 returns rows 21 through 30 of
        /// the ordering.
        /// </summary>
        public static List<NotificacionUsuario> GetHistorico(string connString, int take, int skip, string busqueda, int IdUsuario, Guid UsuarioIdApp, int? IdTipoNotificacion = default(int?), DateTime? FechaInicio = default(DateTime?), DateTime? FechaFin = default(DateTime?), Guid? IdAplicacion = default(Guid?))
        {
            List<NotificacionUsuario> retorno = new List<NotificacionUsuario>();
            string whereBusqueda = "";
            // A null search is treated as empty, so the Length checks below cannot throw.
            busqueda = busqueda ?? "";
            // Searches of one or two characters are ignored. For example, 'ab' returns the
            // unfiltered page, while 'abc' keeps only rows whose TITULO or MENSAJE contains 'abc'.
            if (busqueda.Length > 2)
            {
                // The fragment refers to @Busqueda instead of embedding the text, so the search
                // term stays a bound value, and the wildcards are joined on in SQL.
                whereBusqueda = " AND (TITULO LIKE '%' + @Busqueda + '%' OR MENSAJE LIKE '%' + @Busqueda + '%') ";
            }
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // The INNER JOIN drops messages whose IDTIPONOTIFICACION has no
                    // TBATIPONOTIFICACION row. In SQL Server NULLs sort lowest, so under DESC any
                    // rows with a NULL FECHAENTREGA come after delivered ones. OFFSET and FETCH
                    // are only valid because of the ORDER BY before them.
                    SqlCommand qry = new SqlCommand("SELECT IDTBANOTIFICACIONUSUARIO, IDNOTIFICACION, IDUSUARIO, IDAPLICACION, LEIDA," +
                    "FECHAENTREGA, FECHALEIDA, USUARIOIDAPP, NOTIFICACIONIDAPP, TITULO, MENSAJE, TBANOTIFICACIONUSUARIO.ADDITIONALDATA," +
                    "PLAYERID, IDUSUARIODISPOSITIVO, ENTREGADA, TBANOTIFICACIONUSUARIO.IDTIPONOTIFICACION, TBATIPONOTIFICACION.LARGEICON," +
                    "TBATIPONOTIFICACION.BIGPICTURE FROM TBANOTIFICACIONUSUARIO INNER JOIN TBATIPONOTIFICACION ON TBANOTIFICACIONUSUARIO.IDTIPONOTIFICACION = TBATIPONOTIFICACION.IDTIPONOTIFICACION" +
                    " WHERE ACTIVO = 1 AND TBANOTIFICACIONUSUARIO.IDUSUARIO = @IDUSUARIO AND TBANOTIFICACIONUSUARIO.USUARIOIDAPP = @USUARIOIDAPP " + whereBusqueda + " ORDER BY FECHAENTREGA DESC" +
                    " OFFSET @Skip ROWS FETCH NEXT @Take ROWS ONLY", con);
                    qry.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", UsuarioIdApp);
                    qry.Parameters.AddWithValue("@Skip", skip);
                    qry.Parameters.AddWithValue("@Take", take);
                    // This uses the same length test as the fragment, so the parameter is added
                    // exactly when the SQL names it.
                    if (busqueda.Length > 2) qry.Parameters.AddWithValue("@Busqueda", busqueda);
                    con.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        retorno.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Returns a user's active messages delivered strictly after the reference message
        /// IdNotificacionUsuario, oldest first. This lets a client fetch what arrived after the
        /// last message it holds.
        /// </summary>
        public static List<NotificacionUsuario> ObtenerNotificacionesMayores(string connString, int IdNotificacionUsuario, Guid IdAplicacion, int IdUsuario, Guid UsuarioIdApp)
        {
            List<NotificacionUsuario> retorno = new List<NotificacionUsuario>();
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // If the reference row is absent or its FECHAENTREGA is NULL, the subquery
                    // yields NULL, the comparison is never true and the list is empty. The
                    // reference row is checked against IdAplicacion, but the outer rows are
                    // filtered only by user and USUARIOIDAPP.
                    SqlCommand qry = new SqlCommand("SELECT IDTBANOTIFICACIONUSUARIO, IDNOTIFICACION, IDUSUARIO, IDAPLICACION, LEIDA," +
                    "FECHAENTREGA, FECHALEIDA, USUARIOIDAPP, NOTIFICACIONIDAPP, TITULO, MENSAJE, TBANOTIFICACIONUSUARIO.ADDITIONALDATA," +
                    "PLAYERID, IDUSUARIODISPOSITIVO, ENTREGADA, TBANOTIFICACIONUSUARIO.IDTIPONOTIFICACION, TBATIPONOTIFICACION.LARGEICON," +
                    "TBATIPONOTIFICACION.BIGPICTURE FROM TBANOTIFICACIONUSUARIO INNER JOIN TBATIPONOTIFICACION ON TBANOTIFICACIONUSUARIO.IDTIPONOTIFICACION" +
                    " = TBATIPONOTIFICACION.IDTIPONOTIFICACION WHERE ACTIVO = 1 AND FECHAENTREGA > " +
                    "(SELECT FECHAENTREGA FROM TBANOTIFICACIONUSUARIO WHERE IDTBANOTIFICACIONUSUARIO = @IDNOTIFICACIONUSUARIO AND IDAPLICACION = @IDAPLICACION)" +
                    " AND TBANOTIFICACIONUSUARIO.IDUSUARIO = @IDUSUARIO AND TBANOTIFICACIONUSUARIO.USUARIOIDAPP = @USUARIOIDAPP" +
                    " ORDER BY FECHAENTREGA ASC", con);

                    // Parameters are matched by name, so the order in which they are added does
                    // not matter.
                    qry.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", UsuarioIdApp);
                    qry.Parameters.AddWithValue("@IDNOTIFICACIONUSUARIO", IdNotificacionUsuario);
                    qry.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);

                    con.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        retorno.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return retorno;
        }

        /// <summary>
        /// Marks one message delivered with the server time. In the same batch it sets the parent
        /// notification to 'terminada' when no row for that notification still has ENTREGADA = 0.
        /// The result is ExecuteNonQuery's affected-row count, which adds up both updates: for
        /// example 2 when the message and its parent both change, and 1 when other rows are still
        /// pending.
        /// </summary>
        public static int ActualizarEntregado(int IDTBANOTIFICACIONUSUARIO, int IDNOTIFICACION, Guid IDAPLICACION, string connString)
        {
            int retorno = 0;
            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    // The message is matched on IDAPLICACION against @IDAPLICACION. The
                    // parent notification becomes 'terminada' only when none of its own rows
                    // still has ENTREGADA = 0.
                    SqlCommand qry = new SqlCommand("UPDATE TBANOTIFICACIONUSUARIO SET ENTREGADA = 1, FECHAENTREGA = GETDATE() WHERE IDTBANOTIFICACIONUSUARIO = @IDTBANOTIFICACIONUSUARIO AND IDAPLICACION = @IDAPLICACION " +
                    "IF(SELECT COUNT(IDTBANOTIFICACIONUSUARIO) FROM TBANOTIFICACIONUSUARIO WHERE ENTREGADA = 0 AND IDNOTIFICACION = @IDNOTIFICACION) = 0 BEGIN UPDATE TBANOTIFICACION SET ESTATUS = 'terminada' WHERE IDNOTIFICACION = @IDNOTIFICACION AND IDAPLICACION = @IDAPLICACION END", con);
                    qry.Parameters.AddWithValue("@IDTBANOTIFICACIONUSUARIO", IDTBANOTIFICACIONUSUARIO);
                    qry.Parameters.AddWithValue("@IDAPLICACION", IDAPLICACION);
                    qry.Parameters.AddWithValue("@IDNOTIFICACION", IDNOTIFICACION);

                    con.Open();
                    // The SELECT COUNT inside the IF changes no rows, so it adds nothing to this
                    // count.
                    retorno = qry.ExecuteNonQuery();
                }
            }
            catch (Exception)
            {
            }

            // Any failure leaves retorno at 0, so a 0 result covers both an error and an id pair
            // that matched no row.
            return retorno;
        }

        /// <summary>
        /// Adds a parameter for each entity field and turns null or empty strings and missing
        /// nullable values into DBNull.Value, because SqlClient needs DBNull.Value, not null, to
        /// send SQL NULL.
        /// </summary>
        static void ToSql(NotificacionUsuario item, ref SqlCommand qry)
        {
            if (item.IDNOTIFICACION.HasValue) qry.Parameters.AddWithValue("@IDNOTIFICACION", item.IDNOTIFICACION); else qry.Parameters.AddWithValue("@IDNOTIFICACION", DBNull.Value);
            if (item.IDUSUARIO.HasValue) qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO); else qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            if (item.LEIDA.HasValue) qry.Parameters.AddWithValue("@LEIDA", item.LEIDA); else qry.Parameters.AddWithValue("@LEIDA", DBNull.Value);
            if (item.IDAPLICACION.HasValue) qry.Parameters.AddWithValue("@IDAPLICACION", item.IDAPLICACION); else qry.Parameters.AddWithValue("@IDAPLICACION", DBNull.Value);
            if (item.USUARIOIDAPP.HasValue) qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP); else qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);
            if (item.NOTIFICACIONIDAPP.HasValue) qry.Parameters.AddWithValue("@NOTIFICACIONIDAPP", item.NOTIFICACIONIDAPP); else qry.Parameters.AddWithValue("@NOTIFICACIONIDAPP", DBNull.Value);
            if (item.FECHAENTREGA.HasValue) qry.Parameters.AddWithValue("@FECHAENTREGA", item.FECHAENTREGA); else qry.Parameters.AddWithValue("@FECHAENTREGA", DBNull.Value);
            if (item.FECHALEIDA.HasValue) qry.Parameters.AddWithValue("@FECHALEIDA", item.FECHALEIDA); else qry.Parameters.AddWithValue("@FECHALEIDA", DBNull.Value);
            if (!String.IsNullOrEmpty(item.TITULO)) qry.Parameters.AddWithValue("@TITULO", item.TITULO); else qry.Parameters.AddWithValue("@TITULO", DBNull.Value);
            if (!String.IsNullOrEmpty(item.MENSAJE)) qry.Parameters.AddWithValue("@MENSAJE", item.MENSAJE); else qry.Parameters.AddWithValue("@MENSAJE", DBNull.Value);
            if (!String.IsNullOrEmpty(item.ADDITIONALDATA)) qry.Parameters.AddWithValue("@ADDITIONALDATA", item.ADDITIONALDATA); else qry.Parameters.AddWithValue("@ADDITIONALDATA", DBNull.Value);
            if (!String.IsNullOrEmpty(item.PLAYERID)) qry.Parameters.AddWithValue("@PLAYERID", item.PLAYERID); else qry.Parameters.AddWithValue("@PLAYERID", DBNull.Value);
            if (item.IDUSUARIODISPOSITIVO.HasValue) qry.Parameters.AddWithValue("@IDUSUARIODISPOSITIVO", item.IDUSUARIODISPOSITIVO); else qry.Parameters.AddWithValue("@IDUSUARIODISPOSITIVO", DBNull.Value);
            if (item.IDTIPONOTIFICACION.HasValue) qry.Parameters.AddWithValue("@IDTIPONOTIFICACION", item.IDTIPONOTIFICACION); else qry.Parameters.AddWithValue("@IDTIPONOTIFICACION", DBNull.Value);
        }

        /// <summary>
        /// Maps the reader's current row onto a NotificacionUsuario. A column missing from the
        /// SELECT, or holding NULL, leaves its property unset, so one mapper covers both the
        /// shorter column list of GetSinEntregar and the joined history queries.
        /// </summary>
        public static NotificacionUsuario ToEntity(SqlDataReader reader)
        {
            NotificacionUsuario item = new NotificacionUsuario();

            if (Helpers.HasColumn(reader, "IDTBANOTIFICACIONUSUARIO") && reader["IDTBANOTIFICACIONUSUARIO"] != DBNull.Value) item.IDTBANOTIFICACIONUSUARIO = int.Parse(reader["IDTBANOTIFICACIONUSUARIO"].ToString());
            if (Helpers.HasColumn(reader, "IDNOTIFICACION") && reader["IDNOTIFICACION"] != DBNull.Value) item.IDNOTIFICACION = int.Parse(reader["IDNOTIFICACION"].ToString());
            if (Helpers.HasColumn(reader, "IDUSUARIO") && reader["IDUSUARIO"] != DBNull.Value) item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            // When LEIDA is read as a bool, its text is True or False, which bool.Parse accepts.
            if (Helpers.HasColumn(reader, "LEIDA") && reader["LEIDA"] != DBNull.Value) item.LEIDA = bool.Parse(reader["LEIDA"].ToString());
            if (Helpers.HasColumn(reader, "IDAPLICACION") && reader["IDAPLICACION"] != DBNull.Value) item.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());
            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && reader["USUARIOIDAPP"] != DBNull.Value) item.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());
            if (Helpers.HasColumn(reader, "NOTIFICACIONIDAPP") && reader["NOTIFICACIONIDAPP"] != DBNull.Value) item.NOTIFICACIONIDAPP = Guid.Parse(reader["NOTIFICACIONIDAPP"].ToString());
            if (Helpers.HasColumn(reader, "FECHAENTREGA") && reader["FECHAENTREGA"] != DBNull.Value) item.FECHAENTREGA = DateTime.Parse(reader["FECHAENTREGA"].ToString());
            if (Helpers.HasColumn(reader, "FECHALEIDA") && reader["FECHALEIDA"] != DBNull.Value) item.FECHALEIDA = DateTime.Parse(reader["FECHALEIDA"].ToString());
            if (Helpers.HasColumn(reader, "IDUSUARIODISPOSITIVO") && reader["IDUSUARIODISPOSITIVO"] != DBNull.Value) item.IDUSUARIODISPOSITIVO = int.Parse(reader["IDUSUARIODISPOSITIVO"].ToString());
            if (Helpers.HasColumn(reader, "TITULO") && reader["TITULO"] != DBNull.Value) item.TITULO = reader["TITULO"].ToString();
            if (Helpers.HasColumn(reader, "MENSAJE") && reader["MENSAJE"] != DBNull.Value) item.MENSAJE = reader["MENSAJE"].ToString();
            if (Helpers.HasColumn(reader, "ADDITIONALDATA") && reader["ADDITIONALDATA"] != DBNull.Value) item.ADDITIONALDATA = reader["ADDITIONALDATA"].ToString();
            if (Helpers.HasColumn(reader, "PLAYERID") && reader["PLAYERID"] != DBNull.Value) item.PLAYERID = reader["PLAYERID"].ToString();
            if (Helpers.HasColumn(reader, "IDTIPONOTIFICACION") && reader["IDTIPONOTIFICACION"] != DBNull.Value) item.IDTIPONOTIFICACION = int.Parse(reader["IDTIPONOTIFICACION"].ToString());
            // LARGEICON and BIGPICTURE exist only in the queries joined with TBATIPONOTIFICACION.
            // Elsewhere HasColumn is false and these properties stay at their defaults.
            if (Helpers.HasColumn(reader, "LARGEICON") && reader["LARGEICON"] != DBNull.Value) item.LARGEICON = reader["LARGEICON"].ToString();
            if (Helpers.HasColumn(reader, "BIGPICTURE") && reader["BIGPICTURE"] != DBNull.Value) item.BIGPICTURE = reader["BIGPICTURE"].ToString();

            return item;
        }
    }
}
