/*
 * Reads and writes rows of TBATAREAUSUARIO, which ties a task to a user along with dates, status,
 * duration, an on-time flag and notes, and builds per-user completion reports over a date range.
 * Each method opens its own SqlConnection from the passed connection string, runs one
 * parameterized command, and closes the connection when its using block ends, so no state is kept
 * between calls. Rows flow from SqlDataReader into TareaUsuario objects through ToEntity, or
 * through ToEntityMonitoreo for the aggregate reports. Writes go the other way through ToSql,
 * which fills the command parameters. Most methods catch exceptions, print the message to the
 * console and return an empty list, a default item or 0, so callers see a failure only as an empty
 * or zero result.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Has only static methods and no fields, so every call is independent and needs its own
    /// connection string.
    /// </summary>
    public class TareaUsuarioSql
    {
        /// <summary>
        /// Finds the link row for one task and one user. It returns null when no row matches; if
        /// several match, the loop overwrites item and the last row read is returned. There is no
        /// try block here, so connection and SQL errors reach the caller. USUARIOIDAPP is not
        /// selected, so ToEntity leaves it unset.
        /// </summary>
        public static TareaUsuario GetByidTareaUsuario(int idtarea, int idUsuario, string connString)
        {
			TareaUsuario item = null;
            using (SqlConnection connection = new SqlConnection(connString))
            {
                string qryString = string.Empty;

                qryString = "SELECT IDTAREAUSUARIO, IDTAREA, IDUSUARIO, FECHAINICIO, FECHAFIN, IDESTATUS, DURACION, TERMINADAENTIEMPO, OBSERVACIONES FROM TBATAREAUSUARIO WHERE IDTAREA = @IDTAREA AND IDUSUARIO = @IDUSUARIO";
                
                var qry = new SqlCommand(qryString, connection);
                qry.Parameters.AddWithValue("@IDTAREA", idtarea);
                qry.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                connection.Open();
                var dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    item = ToEntity(dr);
                }
            }
            return item;
        }

        /// <summary>
        /// Returns every user row assigned to one task, including USUARIOIDAPP, in reader order, or
        /// an empty list when the task has none. Errors propagate to the caller because nothing is
        /// caught.
        /// </summary>
        public static List<TareaUsuario> GetAllByTareaId(int tareaId, string connString)
        {
            List<TareaUsuario> list = new List<TareaUsuario>();
            using (SqlConnection connection = new SqlConnection(connString))
            {
                string qryString = string.Empty;

                qryString = "SELECT IDTAREAUSUARIO, IDTAREA, IDUSUARIO, USUARIOIDAPP, FECHAINICIO, FECHAFIN, IDESTATUS, DURACION, TERMINADAENTIEMPO, OBSERVACIONES FROM TBATAREAUSUARIO WHERE IDTAREA = @IDTAREA";
                var qry = new SqlCommand(qryString, connection);
                qry.Parameters.AddWithValue("@IDTAREA", tareaId);
                connection.Open();
                var dr = qry.ExecuteReader();
                while (dr.Read())
                {
                    list.Add(ToEntity(dr));
                }
            }
            return list;
        }
        /// <summary>
        /// Despite its name, this filters on the row key IDTAREAUSUARIO, so the list holds only
        /// rows with that id. If an exception is thrown partway through reading, the rows already
        /// added are still returned.
        /// </summary>
        public static List<TareaUsuario> GetAll(int idTareaUsuario, string connString)
        {
            List<TareaUsuario> list = new List<TareaUsuario>();
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT IDTAREAUSUARIO, IDTAREA, IDUSUARIO, FECHAINICIO, FECHAFIN, IDESTATUS, DURACION, TERMINADAENTIEMPO, OBSERVACIONES FROM TBATAREAUSUARIO WHERE IDTAREAUSUARIO = @IDTAREAUSUARIO";
                    var qry = new SqlCommand(qryString, connection);
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", idTareaUsuario);
                    connection.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return list;
        }

        /// <summary>
        /// Selects only OBSERVACIONES, and ToEntity skips every column the reader lacks, so the
        /// result has just that property filled, and only when it is not NULL. When no row matches
        /// or the query fails, the blank TareaUsuario created first is returned rather than null.
        /// </summary>
        public static TareaUsuario GetObservacionesByIdTareaUusuario(int idTareaUsuario, string connString)
        {
            TareaUsuario item = new TareaUsuario();
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qryString = string.Empty;

                    qryString = "SELECT OBSERVACIONES FROM TBATAREAUSUARIO WHERE IDTAREAUSUARIO = @IDTAREAUSUARIO";
                    var qry = new SqlCommand(qryString, connection);
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", idTareaUsuario);
                    connection.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        item = ToEntity(dr);
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return item;
        }

        /// <summary>
        /// Builds one summary row per user for tasks whose FECHADEALTA falls in the range.
        /// TAREASASIGNADAS counts the user's rows, TAREASREALIZADAS counts those with IDESTATUS 7,
        /// and FINALIZADASATIEMPO counts those with TERMINADAENTIEMPO = 1; two percentage strings
        /// relate them. Example: 10 assigned, 4 with status 7 and 3 on time give PORCCUMPLIMIENTO
        /// "40%" (4/10*100) and PORCFINALIZADOATIEMPO "75%" (3/4*100). idUsuarios is a
        /// comma-separated id list, and exactly "" means all users.
        /// </summary>
        public static List<TareaUsuario> GetAllMnitoreo(string idUsuarios, string fechaIni, string fechaFin, string connString)
        {
            List<TareaUsuario> list = new List<TareaUsuario>();
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    List<SqlParameter> inParams = new List<SqlParameter>();
                    
                    // Only the exact empty string takes the unfiltered query. A null idUsuarios
                    // goes to the else branch, where BuildInList turns it into a single parameter.
                    if(idUsuarios=="")
                    {
                        // The REALIZADO and FINALIZADO subqueries each give one count per user and
                        // are LEFT JOINed, so users with no matching rows still appear; ISNULL
                        // turns their missing counts into 0 and missing percentages into "0%". A
                        // NULL divisor, when a user has no status-7 rows, also makes the on-time
                        // ratio NULL and therefore "0%". Grouping by the joined counts does not
                        // split groups, because each user has a single value of each. FECHADEALTA
                        // is cast to date and BETWEEN includes both ends, so a task created late
                        // on fechaFin's day still counts.
                        qryString = "SELECT TBATAREAUSUARIO.IDUSUARIO, TBAUSUARIO.NOMBRE, " +
                            "COUNT(*) AS TAREASASIGNADAS,ISNULL(REALIZADO.TAREASREALIZADAS,0) AS TAREASREALIZADAS, " +
                            "ISNULL(CAST(ROUND((CAST (REALIZADO.TAREASREALIZADAS AS float)/ CAST (COUNT(*) AS float))*100, 2) AS varchar),0)+'%' AS PORCCUMPLIMIENTO, " +
                            "ISNULL(FINALIZADO.FINALIZADASATIEMPO,0) AS FINALIZADASATIEMPO, " +
                            "ISNULL(CAST(ROUND((CAST (FINALIZADO.FINALIZADASATIEMPO AS float)/ CAST (REALIZADO.TAREASREALIZADAS AS float))*100, 2) AS varchar),0)+'%' AS PORCFINALIZADOATIEMPO " +
                            "FROM TBATAREAUSUARIO " +
                            "LEFT JOIN " +
                            "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                            "COUNT(*) AS TAREASREALIZADAS FROM TBATAREAUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND IDESTATUS = 7 " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO) REALIZADO ON REALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                            "LEFT JOIN " +
                            "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                            "COUNT(*) AS FINALIZADASATIEMPO " +
                            "FROM TBATAREAUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND TERMINADAENTIEMPO = 1 " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO) FINALIZADO ON FINALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA " +
                            "INNER JOIN TBAUSUARIO ON TBATAREAUSUARIO.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                            "WHERE CAST (TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO, " +
                            "TBAUSUARIO.NOMBRE, REALIZADO.TAREASREALIZADAS,  " +
                            "FINALIZADO.FINALIZADASATIEMPO";
                    }
                    else{
                        // The placeholder list, e.g. "@idUsuarioIn0, @idUsuarioIn1" for "3,5", is
                        // spliced into all three IN filters. Only parameter names enter the SQL
                        // text; the ids travel as parameter values.
                        string usuariosIn = BuildInList(idUsuarios, "@idUsuarioIn", inParams);
                        qryString = "SELECT TBATAREAUSUARIO.IDUSUARIO, TBAUSUARIO.NOMBRE, " +
                            "COUNT(*) AS TAREASASIGNADAS,ISNULL(REALIZADO.TAREASREALIZADAS,0) AS TAREASREALIZADAS, " +
                            "ISNULL(CAST(ROUND((CAST (REALIZADO.TAREASREALIZADAS AS float)/ CAST (COUNT(*) AS float))*100, 2) AS varchar),0)+'%' AS PORCCUMPLIMIENTO, " +
                            "ISNULL(FINALIZADO.FINALIZADASATIEMPO,0) AS FINALIZADASATIEMPO, " +
                            "ISNULL(CAST(ROUND((CAST (FINALIZADO.FINALIZADASATIEMPO AS float)/ CAST (REALIZADO.TAREASREALIZADAS AS float))*100, 2) AS varchar),0)+'%' AS PORCFINALIZADOATIEMPO " +
                            "FROM TBATAREAUSUARIO " +
                            "LEFT JOIN " +
                            "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                            "COUNT(*) AS TAREASREALIZADAS FROM TBATAREAUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE TBATAREAUSUARIO.IDUSUARIO IN(" + usuariosIn + ") AND CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND IDESTATUS = 7 " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO) REALIZADO ON REALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                            "LEFT JOIN " +
                            "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                            "COUNT(*) AS FINALIZADASATIEMPO " +
                            "FROM TBATAREAUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE TBATAREAUSUARIO.IDUSUARIO IN(" + usuariosIn + ") AND CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND TERMINADAENTIEMPO = 1 " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO) FINALIZADO ON FINALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                            "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA " +
                            "INNER JOIN TBAUSUARIO ON TBATAREAUSUARIO.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                            "WHERE TBAUSUARIO.IDUSUARIO IN (" + usuariosIn + ") AND CAST (TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) " +
                            "GROUP BY TBATAREAUSUARIO.IDUSUARIO, " +
                            "TBAUSUARIO.NOMBRE, REALIZADO.TAREASREALIZADAS,  " +
                            "FINALIZADO.FINALIZADASATIEMPO";
                    }
                    var qry = new SqlCommand(qryString, connection);
                    // Adds the IN-list parameters built above; the list is empty in the unfiltered
                    // branch, so nothing is added there.
                    qry.Parameters.AddRange(inParams.ToArray());
                    // The dates are sent as strings and the server converts them for the
                    // comparison with the date-cast FECHADEALTA, so their text must be in a form
                    // SQL Server can convert.
                    qry.Parameters.AddWithValue("@fechaIni", fechaIni);
                    qry.Parameters.AddWithValue("@fechaFin", fechaFin);
                    connection.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // Uses ToEntityMonitoreo because these rows carry aggregates and a user
                        // name rather than the table's own columns.
                        list.Add(ToEntityMonitoreo(dr));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return list;
        }

        /// <summary>
        /// Produces the same report as GetAllMnitoreo, but every filter also requires USUARIOIDAPP
        /// to be in the second comma-separated list. There is no unfiltered branch, so both lists
        /// always apply.
        /// </summary>
        public static List<TareaUsuario> GetAllMnitoreoIdCompuesta(string idUsuarios, string idUsuarioApp, string fechaIni, string fechaFin, string connString)
        {
            List<TareaUsuario> list = new List<TareaUsuario>();
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    List<SqlParameter> inParams = new List<SqlParameter>();
                    // Both lists share inParams, and BuildInList numbers names from the shared
                    // count, so "3,5" and "a,b" give @idUsuarioIn0, @idUsuarioIn1,
                    // @usuarioIdAppIn2 and @usuarioIdAppIn3 with no name clash. Both lists must be
                    // built before the SQL text is assembled, since their placeholders are spliced
                    // into it.
                    string usuariosIn = BuildInList(idUsuarios, "@idUsuarioIn", inParams);
                    string usuariosAppIn = BuildInList(idUsuarioApp, "@usuarioIdAppIn", inParams);
                    qryString = "SELECT TBATAREAUSUARIO.IDUSUARIO, TBAUSUARIO.NOMBRE, " +
                        "COUNT(*) AS TAREASASIGNADAS,ISNULL(REALIZADO.TAREASREALIZADAS,0) AS TAREASREALIZADAS, " +
                        "ISNULL(CAST(ROUND((CAST (REALIZADO.TAREASREALIZADAS AS float)/ CAST (COUNT(*) AS float))*100, 2) AS varchar),0)+'%' AS PORCCUMPLIMIENTO, " +
                        "ISNULL(FINALIZADO.FINALIZADASATIEMPO,0) AS FINALIZADASATIEMPO, " +
                        "ISNULL(CAST(ROUND((CAST (FINALIZADO.FINALIZADASATIEMPO AS float)/ CAST (REALIZADO.TAREASREALIZADAS AS float))*100, 2) AS varchar),0)+'%' AS PORCFINALIZADOATIEMPO " +
                        "FROM TBATAREAUSUARIO " +
                        "LEFT JOIN " +
                        "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                        "COUNT(*) AS TAREASREALIZADAS FROM TBATAREAUSUARIO " +
                        "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE TBATAREAUSUARIO.IDUSUARIO IN(" + usuariosIn + ") AND TBATAREAUSUARIO.USUARIOIDAPP IN(" + usuariosAppIn + ") AND CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND IDESTATUS = 7 " +
                        "GROUP BY TBATAREAUSUARIO.IDUSUARIO) REALIZADO ON REALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                        "LEFT JOIN " +
                        "(SELECT TBATAREAUSUARIO.IDUSUARIO, " +
                        "COUNT(*) AS FINALIZADASATIEMPO " +
                        "FROM TBATAREAUSUARIO " +
                        "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA WHERE TBATAREAUSUARIO.IDUSUARIO IN(" + usuariosIn + ") AND TBATAREAUSUARIO.USUARIOIDAPP IN(" + usuariosAppIn + ") AND CAST(TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) AND TERMINADAENTIEMPO = 1 " +
                        "GROUP BY TBATAREAUSUARIO.IDUSUARIO) FINALIZADO ON FINALIZADO.IDUSUARIO = TBATAREAUSUARIO.IDUSUARIO " +
                        "INNER JOIN TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA " +
                        "INNER JOIN TBAUSUARIO ON TBATAREAUSUARIO.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                        "WHERE TBAUSUARIO.IDUSUARIO IN (" + usuariosIn + ") AND TBATAREAUSUARIO.USUARIOIDAPP IN(" + usuariosAppIn + ") AND CAST (TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin) " +
                        "GROUP BY TBATAREAUSUARIO.IDUSUARIO, " +
                        "TBAUSUARIO.NOMBRE, REALIZADO.TAREASREALIZADAS,  " +
                        "FINALIZADO.FINALIZADASATIEMPO";
                    var qry = new SqlCommand(qryString, connection);
                    qry.Parameters.AddRange(inParams.ToArray());
                    qry.Parameters.AddWithValue("@fechaIni", fechaIni);
                    qry.Parameters.AddWithValue("@fechaFin", fechaFin);
                    connection.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        list.Add(ToEntityMonitoreo(dr));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return list;
        }

        /// <summary>
        /// Lists one user's individual task rows in the range, joined to the task table for
        /// estimated time and EVIDENCIAREQUERIDA and to the status table for DESCRIPCION. The inner
        /// joins drop rows that have no matching task or status. TIEMPOESTIMADO and DURACION are
        /// also returned as text with " Min" appended, so DURACION 45 becomes "45 Min", and a NULL
        /// duration gives a NULL DURACIONMIN that ToEntity skips.
        /// </summary>
        public static List<TareaUsuario> GetAllMnitoreoByIdUsuario(int idUsuario, string fechaIni, string fechaFin, string connString)
        {
            List<TareaUsuario> list = new List<TareaUsuario>();
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string qryString = string.Empty;
                    qryString = "select TBATAREA.IDTAREA,TBATAREAUSUARIO.IDTAREAUSUARIO, TBATAREAUSUARIO.IDUSUARIO, TBATAREAUSUARIO.FECHAINICIO, TBATAREAUSUARIO.FECHAFIN, TBATAREAUSUARIO.IDESTATUS, NOMBRE,TBAESTATUS.DESCRIPCION, CAST(TIEMPOESTIMADO AS varchar)+' Min' AS TIEMPOESTIMADOMIN, CAST(DURACION AS varchar)+' Min' AS DURACIONMIN, TERMINADAENTIEMPO, TBATAREA.EVIDENCIAREQUERIDA, DURACION from TBATAREAUSUARIO " +
                            "inner join TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA " +
                            "INNER JOIN TBAESTATUS ON TBATAREAUSUARIO.IDESTATUS = TBAESTATUS.IDESTATUS WHERE IDUSUARIO = @idUsuario AND CAST (TBATAREA.FECHADEALTA AS date) BETWEEN(@fechaIni) and(@fechaFin)";
                    var qry = new SqlCommand(qryString, connection);
                    qry.Parameters.AddWithValue("@idUsuario", idUsuario);
                    qry.Parameters.AddWithValue("@fechaIni", fechaIni);
                    qry.Parameters.AddWithValue("@fechaFin", fechaFin);
                    connection.Open();
                    var dr = qry.ExecuteReader();
                    while (dr.Read())
                    {
                        // ToEntity handles the extra joined columns because it checks each name
                        // with Helpers.HasColumn before reading it.
                        list.Add(ToEntity(dr));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return list;
        }

        /// <summary>
        /// Inserts one row and returns the new identity from SCOPE_IDENTITY(), which comes back as
        /// a numeric value, hence Convert.ToInt32. Any exception yields 0. OBSERVACIONES is not
        /// among the inserted columns, so a new row starts with whatever default the table gives
        /// it.
        /// </summary>
        public static int Insert(TareaUsuario item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("INSERT TBATAREAUSUARIO(IDTAREA, IDUSUARIO, FECHAINICIO, FECHAFIN, IDESTATUS, DURACION, TERMINADAENTIEMPO, USUARIOIDAPP ) VALUES(@IDTAREA, @IDUSUARIO, @FECHAINICIO, @FECHAFIN, @IDESTATUS, @DURACION, @TERMINADAENTIEMPO, @USUARIOIDAPP); SELECT SCOPE_IDENTITY()", connection);
                        // ToSql supplies each column parameter, sending DBNull for null properties
                        // so the column is stored as SQL NULL.
                        ToSql(item, ref qry);
                    connection.Open();
                    result = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Updates the row by IDTAREAUSUARIO and returns the affected-row count, which is 0 when
        /// nothing matches or on error. IDTAREA, IDUSUARIO and USUARIOIDAPP are not in the SET
        /// list, so this method never changes them even though ToSql supplies those parameters.
        /// </summary>
        public static int Update(TareaUsuario item, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("UPDATE TBATAREAUSUARIO SET FECHAINICIO = @FECHAINICIO, FECHAFIN = @FECHAFIN, IDESTATUS = @IDESTATUS, DURACION=@DURACION, TERMINADAENTIEMPO=@TERMINADAENTIEMPO, OBSERVACIONES=@OBSERVACIONES WHERE IDTAREAUSUARIO=@IDTAREAUSUARIO; ", connection);
                    // ToSql does not add the key parameter, so it is added here for the WHERE
                    // clause.
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", item.IDTAREAUSUARIO);
                    ToSql(item, ref qry);
                    connection.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Deletes one row by key and returns the count removed. Only SqlException is caught; other
        /// exceptions, such as an ArgumentException from a malformed connection string, reach the
        /// caller.
        /// </summary>
        public static int Delete(int id, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREAUSUARIO WHERE IDTAREAUSUARIO = @IDTAREAUSUARIO", connection);
                    qry.Parameters.AddWithValue("@IDTAREAUSUARIO", id);
                    connection.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException e)
            {
                Console.Write(e.Message);
            }
            return result;
        }

        /// <summary>
        /// Removes every user link of a task in one statement and returns how many rows went, or 0
        /// when there were none or a SqlException was caught.
        /// </summary>
        public static int DeleteByIdTarea(int idTarea, string connString)
        {
            int result = 0;
            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREAUSUARIO WHERE IDTAREA = @IDTAREA", connection);
                    qry.Parameters.AddWithValue("@IDTAREA", idTarea);
                    connection.Open();
                    result = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException e)
            {
                Console.Write(e.Message);
            }
            return result;
        }

        #region helper methods

        /// <summary>
        /// Turns a comma-separated string into numbered placeholders for an IN clause and appends a
        /// matching parameter for each to the shared list. Each piece is trimmed, stripped of
        /// surrounding single quotes and trimmed again, so " '5' " becomes "5". The name suffix is
        /// the list's current count, so calls sharing a list never repeat a name. A null or empty
        /// input still yields one parameter, and values stay strings for the server to convert.
        /// </summary>
        private static string BuildInList(string values, string prefix, List<SqlParameter> parameters)
        {
            List<string> names = new List<string>();
            string[] parts = (values ?? string.Empty).Split(',');
            for (int i = 0; i < parts.Length; i++)
            {
                string name = prefix + parameters.Count;
                names.Add(name);
                parameters.Add(new SqlParameter(name, parts[i].Trim().Trim('\'').Trim()));
            }
            return string.Join(", ", names);
        }

        /// <summary>
        /// Adds one parameter per mapped column, using DBNull.Value for null properties so the
        /// column is written as SQL NULL. Each statement references only the names it needs from
        /// this set.
        /// </summary>
        private static void ToSql(TareaUsuario item, ref SqlCommand qry)
        {
            if (item.IDTAREA != null) qry.Parameters.AddWithValue("@IDTAREA", item.IDTAREA); else qry.Parameters.AddWithValue("@IDTAREA", DBNull.Value);
            if (item.IDUSUARIO != null) qry.Parameters.AddWithValue("@IDUSUARIO", item.IDUSUARIO); else qry.Parameters.AddWithValue("@IDUSUARIO", DBNull.Value);
            if (item.FECHAINICIO != null) qry.Parameters.AddWithValue("@FECHAINICIO", item.FECHAINICIO); else qry.Parameters.AddWithValue("@FECHAINICIO", DBNull.Value);
            if (item.FECHAFIN != null) qry.Parameters.AddWithValue("@FECHAFIN", item.FECHAFIN); else qry.Parameters.AddWithValue("@FECHAFIN", DBNull.Value);
            if (item.IDESTATUS != null) qry.Parameters.AddWithValue("@IDESTATUS", item.IDESTATUS); else qry.Parameters.AddWithValue("@IDESTATUS", DBNull.Value);
            if (item.DURACION != null) qry.Parameters.AddWithValue("@DURACION", item.DURACION); else qry.Parameters.AddWithValue("@DURACION", DBNull.Value);
            if (item.TERMINADAENTIEMPO != null) qry.Parameters.AddWithValue("@TERMINADAENTIEMPO", item.TERMINADAENTIEMPO); else qry.Parameters.AddWithValue("@TERMINADAENTIEMPO", DBNull.Value);
            // Unlike the other fields, an empty OBSERVACIONES string is also stored as NULL, so ""
            // reads back as unset.
            if (!String.IsNullOrEmpty(item.OBSERVACIONES)) qry.Parameters.AddWithValue("@OBSERVACIONES", item.OBSERVACIONES); else qry.Parameters.AddWithValue("@OBSERVACIONES", DBNull.Value);
            if (item.USUARIOIDAPP != null) qry.Parameters.AddWithValue("@USUARIOIDAPP", item.USUARIOIDAPP); else qry.Parameters.AddWithValue("@USUARIOIDAPP", DBNull.Value);

        }

        /// <summary>
        /// Maps whichever known columns the current row has. A property is left at its default when
        /// the reader lacks the column or the value is DBNull, which lets one mapper serve queries
        /// with different column lists. Values are parsed from their ToString text: a bit column
        /// reads as "True" or "False" for bool.Parse, and USUARIOIDAPP as a Guid string.
        /// </summary>
        public static TareaUsuario ToEntity(SqlDataReader reader)
        {
            TareaUsuario item = new TareaUsuario();

            if (Helpers.HasColumn(reader, "IDTAREAUSUARIO") && !(reader["IDTAREAUSUARIO"] == DBNull.Value)) item.IDTAREAUSUARIO = int.Parse(reader["IDTAREAUSUARIO"].ToString());
            if (Helpers.HasColumn(reader, "IDTAREA") && !(reader["IDTAREA"] == DBNull.Value)) item.IDTAREA = int.Parse(reader["IDTAREA"].ToString());
            if (Helpers.HasColumn(reader, "IDUSUARIO") && !(reader["IDUSUARIO"] == DBNull.Value)) item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (Helpers.HasColumn(reader, "USUARIOIDAPP") && !(reader["USUARIOIDAPP"] == DBNull.Value)) item.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());
            if (Helpers.HasColumn(reader, "IDESTATUS") && !(reader["IDESTATUS"] == DBNull.Value)) item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            if (Helpers.HasColumn(reader, "FECHAINICIO") && !(reader["FECHAINICIO"] == DBNull.Value)) item.FECHAINICIO = DateTime.Parse(reader["FECHAINICIO"].ToString());
            if (Helpers.HasColumn(reader, "FECHAFIN") && !(reader["FECHAFIN"] == DBNull.Value)) item.FECHAFIN = DateTime.Parse(reader["FECHAFIN"].ToString());
            if (Helpers.HasColumn(reader, "DURACION") && !(reader["DURACION"] == DBNull.Value)) item.DURACION = int.Parse(reader["DURACION"].ToString());
            if (Helpers.HasColumn(reader, "TERMINADAENTIEMPO") && !(reader["TERMINADAENTIEMPO"] == DBNull.Value)) item.TERMINADAENTIEMPO = bool.Parse(reader["TERMINADAENTIEMPO"].ToString());
            if (Helpers.HasColumn(reader, "NOMBRE")) { if (!(reader["NOMBRE"] == DBNull.Value)) item.NOMBRE = reader["NOMBRE"].ToString(); }
            if (Helpers.HasColumn(reader, "DESCRIPCION")) { if (!(reader["DESCRIPCION"] == DBNull.Value)) item.DESCRIPCION = reader["DESCRIPCION"].ToString(); }
            if (Helpers.HasColumn(reader, "TIEMPOESTIMADOMIN")) { if (!(reader["TIEMPOESTIMADOMIN"] == DBNull.Value)) item.TIEMPOESTIMADOMIN = reader["TIEMPOESTIMADOMIN"].ToString(); }
            if (Helpers.HasColumn(reader, "DURACIONMIN")) { if (!(reader["DURACIONMIN"] == DBNull.Value)) item.DURACIONMIN = reader["DURACIONMIN"].ToString(); }
            if (Helpers.HasColumn(reader, "EVIDENCIAREQUERIDA")) { if (Helpers.HasColumn(reader, "EVIDENCIAREQUERIDA") && !(reader["EVIDENCIAREQUERIDA"] == DBNull.Value)) item.EVIDENCIAREQUERIDA = bool.Parse(reader["EVIDENCIAREQUERIDA"].ToString()); }
            if (Helpers.HasColumn(reader, "OBSERVACIONES")) { if (!(reader["OBSERVACIONES"] == DBNull.Value)) item.OBSERVACIONES = reader["OBSERVACIONES"].ToString(); }


            return item;
        }

        /// <summary>
        /// Maps report rows. IDUSUARIO and NOMBRE are read without a HasColumn check, so the reader
        /// must contain both or the indexer throws. For the other columns, DBNull.ToString() is
        /// empty, so the IsNullOrEmpty test skips null counts. The percentage columns stay as text
        /// such as "40%".
        /// </summary>
        public static TareaUsuario ToEntityMonitoreo(SqlDataReader reader)
        {
            TareaUsuario item = new TareaUsuario();

            if (!(reader["IDUSUARIO"] == DBNull.Value)) item.IDUSUARIO = int.Parse(reader["IDUSUARIO"].ToString());
            if (!(reader["NOMBRE"] == DBNull.Value)) item.NOMBRE = reader["NOMBRE"].ToString();
            if (Helpers.HasColumn(reader, "TAREASASIGNADAS")) { if (!String.IsNullOrEmpty(reader["TAREASASIGNADAS"].ToString())) item.TAREASASIGNADAS = int.Parse(reader["TAREASASIGNADAS"].ToString()); }
            if (Helpers.HasColumn(reader, "TAREASREALIZADAS")) { if (!String.IsNullOrEmpty(reader["TAREASREALIZADAS"].ToString())) item.TAREASREALIZADAS= int.Parse(reader["TAREASREALIZADAS"].ToString()); }
            if (Helpers.HasColumn(reader, "PORCCUMPLIMIENTO")) { if (!String.IsNullOrEmpty(reader["PORCCUMPLIMIENTO"].ToString())) item.PORCCUMPLIMIENTO = reader["PORCCUMPLIMIENTO"].ToString(); }
            if (Helpers.HasColumn(reader, "FINALIZADASATIEMPO")) { if (!String.IsNullOrEmpty(reader["FINALIZADASATIEMPO"].ToString())) item.FINALIZADASATIEMPO = int.Parse(reader["FINALIZADASATIEMPO"].ToString()); }
            if (Helpers.HasColumn(reader, "PORCFINALIZADOATIEMPO")) { if (!String.IsNullOrEmpty(reader["PORCFINALIZADOATIEMPO"].ToString())) item.PORCFINALIZADOATIEMPO = reader["PORCFINALIZADOATIEMPO"].ToString(); }

            return item;
        }


        #endregion
    }
}
