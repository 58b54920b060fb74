/*
 * Reads and writes task rows in SQL Server through ADO.NET, with each public static method opening
 * its own connection from the passed connection string and closing it when its using block ends.
 * The read methods pick or assemble a SELECT text from the caller's filters (assignment type,
 * recurrence, weekday, dates, position or user), bind the values as parameters, and turn every
 * returned row into a Tarea through ToEntity. ToEntity fills the always-selected columns and only
 * those optional columns a query includes. Insert and Update bind the entity's fields through
 * ToSql, which maps nulls and empty strings to DBNull. Most methods catch exceptions, write the
 * message to the console and return what they have so far, while Get and tbaTareasIniciadas let
 * errors reach the caller and Delete catches only SqlException.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Holds only static methods and no fields, so calls share no state other than the database
    /// itself; ToEntity is the one public mapping helper.
    /// </summary>
    public class TareaSql
    {
        /// <summary>
        /// Metodo para traer las tareas aplicando los filtros de asignacion y recurrencia
        /// </summary>
        /// <param name="parametrosFiltrado"></param>
        /// <returns></returns>
        public static List<Tarea> GetAll(TareaParametrosFiltrado parametrosFiltrado, string connString)
        {
            // Asignacion chooses the filter kind: 0 applies no assignment filter, 1 with ids
            // filters on position ids, and 2 with ids filters on user ids plus application ids.
            // Any other positive value only has a query when no ids are given.
            var tipoAsignacion = parametrosFiltrado.Asignacion;
            // Recurrencia is bound as @IDTAREAPERIODO and compared with TBATAREA.IDTAREAPERIODO
            // when positive; 0 disables the period filter, and 3 also adds the per-weekday
            // conditions built below.
            var recurrencia = parametrosFiltrado.Recurrencia;
            // Collects the generated @IDASIGNADOn and @IDUSUARIOAPPn parameters; ToInParametros
            // appends to it, and the command receives all of them whichever branch is chosen.
            var parametrosIn = new List<SqlParameter>();
            // The ?? turns a null or empty id list into "", which is how the branches below tell
            // "no ids" apart. A list where no entry parses as an int comes back as "NULL", so the
            // filtered branch is still taken and IN(NULL) matches no rows.
            string idAsignados = ToInParametros(parametrosFiltrado.IdAsignados, "@IDASIGNADO", parametrosIn, false) ?? "";
            // Application ids are parsed as Guids and are spliced into the text only by the
            // assignment type 2 queries.
            string idUsuariosApp = ToInParametros(parametrosFiltrado.IdUsuariosApp, "@IDUSUARIOAPP", parametrosIn, true);
            List<Tarea> tareas = new List<Tarea>();

            // Any exception inside is swallowed below and the list collected so far is returned.
            // This includes a combination of filters that matches no branch: qrys stays empty, and
            // executing an empty command text throws.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qrys = string.Empty;
                    // Stays empty unless Recurrencia is 3, and is spliced only into the branches
                    // that filter on the period.
                    var recurrencias = "";
                    if (recurrencia == 3)
                    {
                        int cont = 1;
                        // The counter advances for every item, checked or not, so the nth item
                        // always maps to column DIAn; for example, Valor values false, true, true
                        // give " AND DIA2 = 1 AND DIA3 = 1".
                        foreach (var item in parametrosFiltrado.ListaRecurrencia)
                        {
                            // Inside this if the ternary always yields 1, so unchecked days add no
                            // condition at all rather than requiring DIAn = 0.
                            if (item.Valor == true) { recurrencias += " AND DIA" + cont + " = " + (item.Valor == true ? 1 : 0); }
                            cont++;
                        }
                    }

                    // No filters: every task with its period description, newest first. There is
                    // no join to TBATAREADET here, so each task is one row without a GROUP BY, and
                    // tasks with no detail lines are included.
                    if (tipoAsignacion == 0 && recurrencia == 0)
                    {
                        // ASIGNADO joins two lists. Each FOR XML PATH('') subquery concatenates
                        // its names as ", name", STUFF(...,1,2,'') drops the first two characters,
                        // and ISNULL gives '' when there are none. Positions "Caja" and "Piso"
                        // become "Caja, Piso", and any user names follow directly with no
                        // separator between the two lists.
                        qrys = @"SELECT IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + 
ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO
FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO=TBATAREAPERIODO.IDTAREAPERIODO
order by FECHADEALTA desc";

                    }
                    else if (tipoAsignacion > 0 && recurrencia == 0)
                    {
                        // Assignment type set but no ids: only IDTIPOASIGNACION filters. The inner
                        // join to TBATAREADET yields one row per detail line and drops tasks
                        // without detail lines; the GROUP BY folds the remaining rows back to one
                        // per task.
                        if (tipoAsignacion > 0 && idAsignados == "")
                        {
                            // Every non-aggregated column in the SELECT must also appear in the
                            // GROUP BY, so a column added to one list has to be added to the other
                            // in each grouped query.
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + 
ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO  INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO  
FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO=TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA 
WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION 
GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA
order by FECHADEALTA desc";
                        }
                        else if (tipoAsignacion == 1 && idAsignados != "")
                        {
                            // idAsignados holds only generated parameter names such as
                            // "@IDASIGNADO0, @IDASIGNADO1", so the ids themselves reach the server
                            // as parameters. The same list also narrows the position part of
                            // ASIGNADO to the selected positions, while the user names stay
                            // unfiltered.
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA AND TBATAREADET.IDPUESTO IN(" + idAsignados + ") FOR XML PATH('')), 1, 2, ''),'') +'' + " +
"ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO " +
" FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO = TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION" +
" AND TBATAREADET.IDPUESTO IN(" + idAsignados + ") GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
"order by FECHADEALTA desc";
                        }
                        else if (tipoAsignacion == 2 && idAsignados != "")
                        {
                            // Type 2 filters detail rows on both lists at once. The ids are not
                            // paired, so any listed user together with any listed application on
                            // one detail row counts. The user part of ASIGNADO is narrowed to the
                            // same lists, while the position names stay unfiltered.
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + " +
"ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA AND TBATAREADET.IDUSUARIO IN(" + idAsignados + ") AND TBATAREADET.USUARIOIDAPP IN(" + idUsuariosApp + ") FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO " +
" FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO = TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION" +
" AND TBATAREADET.IDUSUARIO IN(" + idAsignados + ") AND TBATAREADET.USUARIOIDAPP IN(" + idUsuariosApp + ") GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
"order by FECHADEALTA desc";
                        }
                    }
                    else if (tipoAsignacion == 0 && recurrencia > 0)
                    {
                        // Period filter without assignment: IDTAREAPERIODO must equal Recurrencia,
                        // and recurrencias (non-empty only for 3) appends the checked weekday
                        // flags before the GROUP BY. The detail join again limits results to tasks
                        // that have detail lines.
                        qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + 
ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO " +
"FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO=TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA WHERE TBATAREA.IDTAREAPERIODO=@IDTAREAPERIODO " + recurrencias +
" GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
"order by FECHADEALTA desc";
                    }
                    else if (tipoAsignacion > 0 && recurrencia > 0)
                    {
                        // These three queries repeat the assignment cases above, with the period
                        // and weekday conditions appended to the WHERE before the GROUP BY.
                        if (tipoAsignacion > 0 && recurrencia > 0 && idAsignados == "")
                        {
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + 
ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO 
FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO=TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA 
WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION AND TBATAREA.IDTAREAPERIODO=@IDTAREAPERIODO " + recurrencias + " GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
                                    "order by FECHADEALTA desc";
                        }
                        else if (tipoAsignacion == 1 && recurrencia > 0 &&  idAsignados != "")
                        {
                            // Same as the type 1 query without recurrence, plus IDTAREAPERIODO =
                            // @IDTAREAPERIODO and the weekday flags.
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA AND TBATAREADET.IDPUESTO IN(" + idAsignados + ") FOR XML PATH('')), 1, 2, ''),'') +'' + " +
    "ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBATAREADET.USUARIOIDAPP WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO " +
    " FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO = TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION AND TBATAREADET.IDPUESTO IN(" + idAsignados + ")" +
    " AND TBATAREA.IDTAREAPERIODO=@IDTAREAPERIODO " + recurrencias + " GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
    "order by FECHADEALTA desc";
                        }
                        else if (tipoAsignacion == 2 && recurrencia > 0 &&  idAsignados != "")
                        {
                            // Same as the type 2 query without recurrence, plus the period and
                            // weekday conditions; the application id list is spliced twice, once
                            // in the ASIGNADO subquery and once in the WHERE.
                            qrys = @"SELECT TBATAREA.IDTAREA, FECHADEALTA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION AS PERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, 
ISNULL(STUFF((SELECT ', ' + TBAPUESTO.DESCRIPCION FROM TBAPUESTO INNER JOIN TBATAREADET ON TBAPUESTO.IDPUESTO = TBATAREADET.IDPUESTO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA FOR XML PATH('')), 1, 2, ''),'') +'' + " +
"ISNULL(STUFF((SELECT ', ' + TBAUSUARIO.NOMBRE FROM TBAUSUARIO INNER JOIN TBATAREADET ON TBAUSUARIO.IDUSUARIO = TBATAREADET.IDUSUARIO WHERE TBATAREADET.IDTAREA = TBATAREA.IDTAREA AND TBATAREADET.IDUSUARIO IN(" + idAsignados + ") AND TBATAREADET.USUARIOIDAPP IN(" + idUsuariosApp + ") FOR XML PATH('')), 1, 2, ''),'') AS ASIGNADO " +
" FROM TBATAREA INNER JOIN TBATAREAPERIODO ON TBATAREA.IDTAREAPERIODO = TBATAREAPERIODO.IDTAREAPERIODO INNER JOIN TBATAREADET ON TBATAREA.IDTAREA = TBATAREADET.IDTAREA WHERE TBATAREA.IDTIPOASIGNACION = @IDTIPOASIGNACION AND TBATAREADET.IDUSUARIO IN(" + idAsignados + ") AND TBATAREADET.USUARIOIDAPP IN(" + idUsuariosApp + ")" +
" AND TBATAREA.IDTAREAPERIODO=@IDTAREAPERIODO " + recurrencias + " GROUP BY TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, TBATAREA.IDTAREAPERIODO, TBATAREAPERIODO.DESCRIPCION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA " +
"order by FECHADEALTA desc";
                        }
                    }
                    // Both fixed parameters are added whatever text was chosen, even for the
                    // unfiltered query that references neither; the generated IN parameters are
                    // added after them.
                    SqlCommand qry = new SqlCommand(qrys, conn);
                    qry.Parameters.AddWithValue("@IDTIPOASIGNACION", tipoAsignacion);
                    qry.Parameters.AddWithValue("@IDTAREAPERIODO", recurrencia);
                    qry.Parameters.AddRange(parametrosIn.ToArray());
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    // Rows are mapped one at a time, so an error partway through reading leaves
                    // the tasks already mapped in the returned list.
                    while (reader.Read())
                    {
                        tareas.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are reported only on the console; the caller receives the list as it
                // stood, usually empty.
                Console.Write(e.Message);
            }
            return tareas;
        }
        /*Convierte una lista separada por comas en parametros para IN*/
        private static string ToInParametros(string valores, string prefijo, List<SqlParameter> parametros, bool esGuid)
        {
            // Returns the input unchanged when it is null or empty, which lets GetAll's ?? turn it
            // into "" for its no-ids test.
            if (string.IsNullOrEmpty(valores)) return valores;
            var nombres = new List<string>();
            // Example with prefix @IDASIGNADO and "3, '7', x": the entries clean up to 3, 7 and x.
            // x fails int.TryParse and is skipped, giving parameters @IDASIGNADO0 = 3 and
            // @IDASIGNADO1 = 7 and the returned text "@IDASIGNADO0, @IDASIGNADO1".
            foreach (var valor in valores.Split(','))
            {
                // Strips spaces, then single quotes, then spaces again, so entries written as a
                // quoted SQL list such as " '7' " still parse.
                string limpio = valor.Trim().Trim('\'').Trim();
                object dato;
                if (esGuid)
                {
                    Guid guid;
                    // An entry that is not a valid Guid is dropped silently instead of failing the
                    // whole list.
                    if (!Guid.TryParse(limpio, out guid)) continue;
                    dato = guid;
                }
                else
                {
                    int numero;
                    // Same silent skip for entries that are not 32-bit integers, including values
                    // too large for int.
                    if (!int.TryParse(limpio, out numero)) continue;
                    dato = numero;
                }
                // Names use the count of accepted values, so skipped entries leave no gaps, and
                // numbering restarts at 0 for each call; the two prefixes used by GetAll keep the
                // names distinct within one command.
                string nombre = prefijo + nombres.Count;
                nombres.Add(nombre);
                parametros.Add(new SqlParameter(nombre, dato));
            }
            // When nothing parsed, "NULL" keeps the IN( ) list syntactically valid, and because a
            // comparison with NULL is never true, that filter matches no rows.
            return nombres.Count > 0 ? string.Join(", ", nombres) : "NULL";
        }
        /// <summary>
        /// Metodo para traer las tareas de empleados de hoy
        /// </summary>
        /// <param name="dia"></param>
        /// <param name="idUsuario"></param>
        /// <param name="fechaInicio"></param>
        /// <param name="fechaFin"></param>
        /// <param name="fechaActual"></param>
        /// <returns></returns>
        public static List<Tarea> GetAllByUsuarioToday(int dia, int idUsuario, string fechaInicio, string fechaFin, string fechaActual, string connString, Guid usuarioIdApp)
        {
            List<Tarea> tareas = new List<Tarea>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qrys = string.Empty;
                    string diaSemana = "";
                    string rango = "";
                    // dia 1 to 6 selects DIA1 to DIA6 and 0 selects DIA7. Any other value leaves
                    // diaSemana empty, the resulting "and  )" does not parse, and the catch
                    // returns an empty list.
                    switch (dia)
                    {
                        case 1:
                            diaSemana = " DIA1 = 1 ";
                            break;
                        case 2:
                            diaSemana = " DIA2 = 1 ";
                            break;
                        case 3:
                            diaSemana = " DIA3 = 1 ";
                            break;
                        case 4:
                            diaSemana = " DIA4 = 1 ";
                            break;
                        case 5:
                            diaSemana = " DIA5 = 1 ";
                            break;
                        case 6:
                            diaSemana = " DIA6 = 1 ";
                            break;
                        case 0:
                            diaSemana = " DIA7 = 1 ";
                            break;                        
                    }
                    // A "-" argument means that bound is not given. With both dates, the user-task
                    // row's start date must lie in the inclusive range fechaInicio to fechaFin,
                    // compared as dates so times of day are ignored.
                    if (!fechaInicio.Equals("-") && !fechaFin.Equals("-"))
                    {
                        rango = " CAST(TBATAREAUSUARIO.FECHAINICIO AS date) >= CAST(@FECHAINICIO AS date) and CAST(TBATAREAUSUARIO.FECHAINICIO AS date) <= CAST(@FECHAFIN AS date)";
                    }
                    // Start date only: open-ended from fechaInicio onward.
                    if (!fechaInicio.Equals("-") && fechaFin.Equals("-"))
                    {
                        rango = " CAST(TBATAREAUSUARIO.FECHAINICIO AS date) >= CAST(@FECHAINICIO AS date) ";
                    }
                    // No dates: @FECHA, bound from fechaActual, is compared with the row's start
                    // date. The remaining combination, fechaFin without fechaInicio, matches none
                    // of the three ifs, so rango stays empty and the query fails to parse and
                    // returns an empty list as above.
                    if (fechaInicio.Equals("-") && fechaFin.Equals("-"))
                    {
                        rango = " CAST(@FECHA AS date) between CAST(TBATAREAUSUARIO.FECHAINICIO AS date) and CAST(TBATAREAUSUARIO.FECHAINICIO AS date) OR CAST(@FECHA AS date) between CAST(TBATAREAUSUARIO.FECHAINICIO AS date) and CAST(TBATAREAUSUARIO.FECHAINICIO AS date) ";
                    }
                    // TIEMPO renders the estimate as text, so 30 becomes "30 min". The inner join
                    // to TBAESTATUS keeps only user-task rows whose status exists there. In the
                    // ORDER BY, the CASE is NULL for tasks with a priority and '' for tasks
                    // without one. SQL Server sorts NULL first in ascending order, so prioritized
                    // tasks come first, ordered by priority description, and tasks without a
                    // priority come last.
                    qrys = "select IDTAREAUSUARIO, TBATAREA.IDTAREA, TBATAREAUSUARIO.IDUSUARIO, isnull(TBATAREAUSUARIO.OBSERVACIONES,'') AS OBSERVACIONES, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS, TBAESTATUS.COLOR AS ESTATUSCOLOR,  TBATAREA.IDPRIORIDAD,TBAPRIORIDAD.DESCRIPCION AS PRIORIDADDESCRIPCION, TBAPRIORIDAD.COLOR  " +
                               " from TBATAREAUSUARIO INNER join TBATAREA ON TBATAREAUSUARIO.IDTAREA = TBATAREA.IDTAREA INNER join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS = TBAESTATUS.IDESTATUS "+
                       " LEFT JOIN TBAPRIORIDAD ON TBATAREA.IDPRIORIDAD = TBAPRIORIDAD.IDPRIORIDAD "+
"WHERE TBATAREAUSUARIO.IDUSUARIO = @IDUSUARIO AND TBATAREAUSUARIO.USUARIOIDAPP = @USUARIOIDAPP AND ((" + rango + " and " + diaSemana + ") OR(" + rango + ")) ORDER BY CASE WHEN TBAPRIORIDAD.DESCRIPCION  is null THEN '' END ,TBAPRIORIDAD.DESCRIPCION ASC ";
                    SqlCommand qry = new SqlCommand(qrys, conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    qry.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                    // All three date strings are bound even when they are "-"; SQL converts them
                    // to date only where the chosen rango casts them, so an unused "-" is never
                    // converted.
                    qry.Parameters.AddWithValue("@FECHAINICIO", fechaInicio);
                    qry.Parameters.AddWithValue("@FECHAFIN", fechaFin);
                    qry.Parameters.AddWithValue("@FECHA", fechaActual);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        tareas.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return tareas;
        }
        public static int tbaTareasIniciadas(int tareaID, string connString)
        {
            // Returns 1 when at least one user-task row of the task has status 12, 10 or 7, and 0
            // otherwise.
            int resultado = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qrys = string.Empty;
                    qrys = "SELECT * FROM TBATAREAUSUARIO WHERE (IDESTATUS = 12 OR IDESTATUS = 10 OR IDESTATUS = 7) AND IDTAREA = @IDTAREA";
                    SqlCommand qry = new SqlCommand(qrys, conn);
                    qry.Parameters.AddWithValue("@IDTAREA", tareaID);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    // Extra rows only set the flag again; the first row read already decides the
                    // result.
                    while (reader.Read())
                    {
                        resultado = 1;
                    }
                }
            }
            catch (Exception)
            {
                // Unlike most methods here, errors are rethrown with their original stack trace,
                // so callers must handle database failures themselves.
                throw;
            }
            return resultado;
        }
        /// <summary>
        /// This returns the tasks assigned to a position (IDPUESTO) that fall on the given date and
        /// weekday. The status comes from the user-task rows started on that date; a task with
        /// none shows PENDIENTE.
        /// </summary>
        public static List<Tarea> GetAllByPuestoToday(int dia, int idPuesto, string FECHA, string connString)
        {
            List<Tarea> tareas = new List<Tarea>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qrys = string.Empty;
                    // The seven texts differ only in the weekday column tested: dia 1 to 6 tests
                    // DIA1 to DIA6 and 0 tests DIA7. Any other dia leaves the text empty,
                    // executing it throws, and the catch returns an empty list. A task qualifies
                    // when @FECHA lies within its start and end dates and either that weekday flag
                    // is set or IDTAREAPERIODO is 1.
                    if(dia == 1)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA1 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 2)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                    "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA2 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                    "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 3)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA,  TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                 "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA3 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                 "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 4)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA,  TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                  "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA4 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                  "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 5)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA,  TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                  "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA5 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                  "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 6)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA,  TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                  "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA6 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                  "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    else if (dia == 0)
                    { qrys = "select TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, TIEMPOESTIMADO, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar)+' min' AS TIEMPO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TBATAREAUSUARIO.IDESTATUS , isnull(TBAESTATUS.DESCRIPCION,'PENDIENTE') as ESTATUS from TBATAREA inner join TBATAREADET on TBATAREA.IDTAREA = TBATAREADET.IDTAREA left join TBATAREAUSUARIO ON TBATAREA.IDTAREA = TBATAREAUSUARIO.IDTAREA AND CAST(TBATAREAUSUARIO.FECHAINICIO AS date) = CAST(@FECHA AS date) left join TBAESTATUS on TBATAREAUSUARIO.IDESTATUS =  TBAESTATUS.IDESTATUS " +
                                  "WHERE((@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) and DIA7 = 1) OR (@FECHA between(CAST (TBATAREA.FECHAINICIO AS date)) and(CAST(TBATAREA.FECHAFIN AS date)) AND IDTAREAPERIODO=1))" +
                                  "AND(TBATAREADET.IDPUESTO = @IDPUESTO) group by TBATAREA.IDTAREA, NOMBRE, TBATAREA.DESCRIPCION, TBATAREA.FECHAINICIO, TBATAREA.FECHAFIN, CAST(TBATAREA.TIEMPOESTIMADO AS nvarchar) + ' min', IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, TIEMPOESTIMADO, TBATAREAUSUARIO.IDESTATUS, TBAESTATUS.DESCRIPCION"; }
                    // The left join keeps tasks without a user-task row on @FECHA. Because
                    // IDESTATUS and the status description are in the GROUP BY, a task with
                    // several such rows in different statuses comes back once per distinct status.
                    SqlCommand qry = new SqlCommand(qrys, conn);
                    qry.Parameters.AddWithValue("@IDPUESTO", idPuesto);
                    qry.Parameters.AddWithValue("@dia", dia);
                    // FECHA is bound as a string; the between checks compare it with date values
                    // without an explicit cast and rely on SQL Server converting it implicitly.
                    qry.Parameters.AddWithValue("@FECHA", FECHA);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        // Rows without a user-task match carry NULL in IDESTATUS, which ToEntity
                        // skips, leaving the property at its default.
                        tareas.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return tareas;
        }        
        public static List<Tarea> GetAllByUsuario(int idUsuario, string connString)
        {
            List<Tarea> tareas = new List<Tarea>();

            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string qrys = string.Empty;
                    // Filters on TBATAREA's own IDUSUARIO column and reads only the base columns,
                    // so ToEntity leaves the optional fields such as FECHADEALTA, ASIGNADO and
                    // ESTATUS unset.
                    qrys = "SELECT IDTAREA, NOMBRE, DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, IDTAREAPERIODO, IDTIPOASIGNACION, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA FROM TBATAREA WHERE IDUSUARIO = @IDUSUARIO";
                    SqlCommand qry = new SqlCommand(qrys, conn);
                    qry.Parameters.AddWithValue("@IDUSUARIO", idUsuario);
                    conn.Open();
                    SqlDataReader reader = qry.ExecuteReader();
                    while (reader.Read())
                    {
                        tareas.Add(ToEntity(reader));
                    }
                }
            }
            catch (Exception e)
            {
                // As in the other readers, the failure is only printed and the caller gets an
                // empty or partial list.
                Console.Write(e.Message);
            }
            return tareas;
        }
        public static Tarea Get(int id,string connString)
        {
            // Stays null when no row matches, so callers must check for null before using the
            // result.
            Tarea tarea = null;
            // There is no try/catch here: connection and query errors propagate to the caller.
            using (SqlConnection conn = new SqlConnection(connString))
            {
                string qrys = string.Empty;
                qrys = "SELECT IDTAREA, NOMBRE, DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION FROM TBATAREA WHERE IDTAREA = @IDTAREA";
                SqlCommand qry = new SqlCommand(qrys, conn);
                qry.Parameters.AddWithValue("@IDTAREA", id);
                conn.Open();
                SqlDataReader reader = qry.ExecuteReader();
                // If several rows came back, the last one read would be the one returned.
                while (reader.Read())
                {
                    tarea = ToEntity(reader);
                }
            }
            return tarea;
        }
        /// <summary>
        /// Metodo para Insertar
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Insert(Tarea item, string connString)
        {
            int id = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // SELECT SCOPE_IDENTITY() in the same batch returns the identity value
                    // generated by this INSERT in this scope. ExecuteScalar reads that first
                    // column of the first row, and Convert.ToInt32 turns the numeric value into an
                    // int.
                    SqlCommand qry = new SqlCommand("INSERT TBATAREA(NOMBRE, DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO, IDTAREAPERIODO, DIA1, DIA2, DIA3, DIA4, DIA5, DIA6, DIA7, EVIDENCIAREQUERIDA, IDTIPOASIGNACION, FECHADEALTA, IDPRIORIDAD) " +
                   "VALUES(@NOMBRE, @DESCRIPCION, @FECHAINICIO, @FECHAFIN, @TIEMPOESTIMADO, @IDTAREAPERIODO, @DIA1, @DIA2, @DIA3, @DIA4, @DIA5, @DIA6, @DIA7, @EVIDENCIAREQUERIDA, @IDTIPOASIGNACION, @FECHADEALTA, @IDPRIORIDAD); SELECT SCOPE_IDENTITY()", conn);
                    // ToSql must run before execution because it supplies every @name in the text,
                    // including @FECHADEALTA and @IDPRIORIDAD.
                    ToSql(item, ref qry);
                    conn.Open();
                    id = Convert.ToInt32(qry.ExecuteScalar());
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            // 0 signals failure, since the catch leaves id at its initial value.
            return id;
        }
        /// <summary>
        /// Metodo para Actualizar
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public static int Update(Tarea item, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // FECHADEALTA and IDPRIORIDAD are not in the SET list, so an update keeps
                    // their stored values even though ToSql binds them.
                    SqlCommand qry = new SqlCommand("UPDATE TBATAREA SET NOMBRE = @NOMBRE, DESCRIPCION = @DESCRIPCION, FECHAINICIO = @FECHAINICIO, FECHAFIN = @FECHAFIN, TIEMPOESTIMADO = @TIEMPOESTIMADO, IDTAREAPERIODO = @IDTAREAPERIODO, DIA1 = @DIA1, DIA2 = @DIA2, DIA3 = @DIA3, DIA4 = @DIA4, DIA5 = @DIA5, DIA6 = @DIA6, DIA7 = @DIA7, EVIDENCIAREQUERIDA = @EVIDENCIAREQUERIDA, IDTIPOASIGNACION=@IDTIPOASIGNACION WHERE IDTAREA=@IDTAREA; ", conn);
                    // The key is bound here because ToSql does not add @IDTAREA.
                    qry.Parameters.AddWithValue("@IDTAREA", item.IDTAREA);
                    ToSql(item, ref qry);
                    conn.Open();
                    // Returns the number of rows matched by IDTAREA; 0 covers both an unknown id
                    // and a failed update.
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (Exception e)
            {
                Console.Write(e.Message);
            }
            return res;
        }
        /// <summary>
        /// Metodo para Borrar
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static int Delete(int id, string connString)
        {
            int res = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Only SqlException is caught below, so any other exception reaches the
                    // caller. A delete the database rejects returns 0, the same as an id that does
                    // not exist.
                    SqlCommand qry = new SqlCommand("DELETE FROM TBATAREA WHERE IDTAREA = @IDTAREA", conn);
                    qry.Parameters.AddWithValue("@IDTAREA", id);
                    conn.Open();
                    res = qry.ExecuteNonQuery();
                }
            }
            catch (SqlException e)
            {
                Console.Write(e.Message);
            }
            return res;
        }
        /*Convierte Entidad a SQL*/
        private static void ToSql(Tarea item, ref SqlCommand qry)
        {
            // Empty strings as well as null are stored as NULL for NOMBRE and DESCRIPCION. Null
            // properties are sent as DBNull.Value because SqlClient treats a parameter whose value
            // is a C# null as not supplied.
            if (!string.IsNullOrEmpty(item.NOMBRE)) qry.Parameters.AddWithValue("@NOMBRE", item.NOMBRE); else qry.Parameters.AddWithValue("@NOMBRE", DBNull.Value);
            if (!string.IsNullOrEmpty(item.DESCRIPCION)) qry.Parameters.AddWithValue("@DESCRIPCION", item.DESCRIPCION); else qry.Parameters.AddWithValue("@DESCRIPCION", DBNull.Value);
            if (item.FECHAINICIO != null) qry.Parameters.AddWithValue("@FECHAINICIO", item.FECHAINICIO); else qry.Parameters.AddWithValue("@FECHAINICIO", DBNull.Value);
            if (item.FECHAFIN != null) qry.Parameters.AddWithValue("@FECHAFIN", item.FECHAFIN); else qry.Parameters.AddWithValue("@FECHAFIN", DBNull.Value);
            if (item.TIEMPOESTIMADO != null) qry.Parameters.AddWithValue("@TIEMPOESTIMADO", item.TIEMPOESTIMADO); else qry.Parameters.AddWithValue("@TIEMPOESTIMADO", DBNull.Value);
            if (item.IDTAREAPERIODO != null) qry.Parameters.AddWithValue("@IDTAREAPERIODO", item.IDTAREAPERIODO); else qry.Parameters.AddWithValue("@IDTAREAPERIODO", DBNull.Value);
            if (item.DIA1 != null) qry.Parameters.AddWithValue("@DIA1", item.DIA1); else qry.Parameters.AddWithValue("@DIA1", DBNull.Value);
            if (item.DIA2 != null) qry.Parameters.AddWithValue("@DIA2", item.DIA2); else qry.Parameters.AddWithValue("@DIA2", DBNull.Value);
            if (item.DIA3 != null) qry.Parameters.AddWithValue("@DIA3", item.DIA3); else qry.Parameters.AddWithValue("@DIA3", DBNull.Value);
            if (item.DIA4 != null) qry.Parameters.AddWithValue("@DIA4", item.DIA4); else qry.Parameters.AddWithValue("@DIA4", DBNull.Value);
            if (item.DIA5 != null) qry.Parameters.AddWithValue("@DIA5", item.DIA5); else qry.Parameters.AddWithValue("@DIA5", DBNull.Value);
            if (item.DIA6 != null) qry.Parameters.AddWithValue("@DIA6", item.DIA6); else qry.Parameters.AddWithValue("@DIA6", DBNull.Value);
            if (item.DIA7 != null) qry.Parameters.AddWithValue("@DIA7", item.DIA7); else qry.Parameters.AddWithValue("@DIA7", DBNull.Value);
            if (item.EVIDENCIAREQUERIDA != null) qry.Parameters.AddWithValue("@EVIDENCIAREQUERIDA", item.EVIDENCIAREQUERIDA); else qry.Parameters.AddWithValue("@EVIDENCIAREQUERIDA", DBNull.Value);
            if (item.IDTIPOASIGNACION != null) qry.Parameters.AddWithValue("@IDTIPOASIGNACION", item.IDTIPOASIGNACION); else qry.Parameters.AddWithValue("@IDTIPOASIGNACION", DBNull.Value);
            // FECHADEALTA is taken from the entity as given; nothing here sets it to the current
            // time.
            if (item.FECHADEALTA != null) qry.Parameters.AddWithValue("@FECHADEALTA", item.FECHADEALTA); else qry.Parameters.AddWithValue("@FECHADEALTA", DBNull.Value);
            if (item.IDTAREAUSUARIO != null) qry.Parameters.AddWithValue("@IDTAREAUSUARIO", item.IDTAREAUSUARIO); else qry.Parameters.AddWithValue("@IDTAREAUSUARIO", DBNull.Value);
            if (item.IDPRIORIDAD != null) qry.Parameters.AddWithValue("@IDPRIORIDAD", item.IDPRIORIDAD); else qry.Parameters.AddWithValue("@IDPRIORIDAD", DBNull.Value);
        }  
        /*Convierte Consulta a Entidad*/
        public static Tarea ToEntity(SqlDataReader reader)
        {
            Tarea item = new Tarea();
            // Base columns are read without a presence check, so every query passed here must
            // select IDTAREA, NOMBRE, DESCRIPCION, FECHAINICIO, FECHAFIN, TIEMPOESTIMADO,
            // IDTAREAPERIODO, DIA1 to DIA7, EVIDENCIAREQUERIDA and IDTIPOASIGNACION. If one is
            // missing, the reader's indexer throws IndexOutOfRangeException.
            if (reader["IDTAREA"] != DBNull.Value) item.IDTAREA = int.Parse(reader["IDTAREA"].ToString());
            // A database NULL converts to "" through ToString, so both NULL and empty text leave
            // the property unset.
            if (!string.IsNullOrEmpty(reader["NOMBRE"].ToString())) item.NOMBRE = reader["NOMBRE"].ToString();
            if (!string.IsNullOrEmpty(reader["DESCRIPCION"].ToString())) item.DESCRIPCION = reader["DESCRIPCION"].ToString();
            // Values go through ToString and then Parse, so dates round-trip through the current
            // culture's text format, and the parse must accept what ToString produced.
            if (reader["FECHAINICIO"] != DBNull.Value) item.FECHAINICIO = DateTime.Parse(reader["FECHAINICIO"].ToString());
            if (reader["FECHAFIN"] != DBNull.Value) item.FECHAFIN = DateTime.Parse(reader["FECHAFIN"].ToString());
            if (reader["TIEMPOESTIMADO"] != DBNull.Value) item.TIEMPOESTIMADO = int.Parse(reader["TIEMPOESTIMADO"].ToString());
            if (reader["IDTAREAPERIODO"] != DBNull.Value) item.IDTAREAPERIODO = int.Parse(reader["IDTAREAPERIODO"].ToString());            
            // A bit column prints as True or False, which bool.Parse accepts; NULL flags leave the
            // property at its default.
            if (reader["DIA1"] != DBNull.Value) item.DIA1 = bool.Parse(reader["DIA1"].ToString());
            if (reader["DIA2"] != DBNull.Value) item.DIA2 = bool.Parse(reader["DIA2"].ToString());
            if (reader["DIA3"] != DBNull.Value) item.DIA3 = bool.Parse(reader["DIA3"].ToString());
            if (reader["DIA4"] != DBNull.Value) item.DIA4 = bool.Parse(reader["DIA4"].ToString());
            if (reader["DIA5"] != DBNull.Value) item.DIA5 = bool.Parse(reader["DIA5"].ToString());
            if (reader["DIA6"] != DBNull.Value) item.DIA6 = bool.Parse(reader["DIA6"].ToString());
            if (reader["DIA7"] != DBNull.Value) item.DIA7 = bool.Parse(reader["DIA7"].ToString());
            if (reader["EVIDENCIAREQUERIDA"] != DBNull.Value) item.EVIDENCIAREQUERIDA = bool.Parse(reader["EVIDENCIAREQUERIDA"].ToString());
            if (reader["IDTIPOASIGNACION"] != DBNull.Value) item.IDTIPOASIGNACION = int.Parse(reader["IDTIPOASIGNACION"].ToString());  
            // Optional columns follow, each read only when Helpers.HasColumn reports it, so the
            // same mapper serves both the narrow single-table queries and the wider joined ones.
            if (Helpers.HasColumn(reader, "ASIGNADO"))
            {
                if (reader["ASIGNADO"] != DBNull.Value) item.ASIGNADO = (reader["ASIGNADO"].ToString());
            }
            if (Helpers.HasColumn(reader, "PERIODO"))
            {
                if (reader["PERIODO"] != DBNull.Value) item.PERIODO = (reader["PERIODO"].ToString());
            }
            if (Helpers.HasColumn(reader, "FECHADEALTA"))
            {
                if (reader["FECHADEALTA"] != DBNull.Value) item.FECHADEALTA = DateTime.Parse(reader["FECHADEALTA"].ToString());
            }
            if (Helpers.HasColumn(reader, "TIEMPO"))
            {
                if (!string.IsNullOrEmpty(reader["TIEMPO"].ToString())) item.TIEMPO = reader["TIEMPO"].ToString();
            }
            if (Helpers.HasColumn(reader, "IDESTATUS"))
            {
                // IDESTATUS can be NULL from the left join in GetAllByPuestoToday; the
                // empty-string check skips it instead of letting int.Parse fail.
                if (!string.IsNullOrEmpty(reader["IDESTATUS"].ToString())) item.IDESTATUS = int.Parse(reader["IDESTATUS"].ToString());
            }
            if (Helpers.HasColumn(reader, "ESTATUS"))
            {
                if (!string.IsNullOrEmpty(reader["ESTATUS"].ToString())) item.ESTATUS = reader["ESTATUS"].ToString();
            }
            if (Helpers.HasColumn(reader, "ESTATUSCOLOR"))
            {
                if (!string.IsNullOrEmpty(reader["ESTATUSCOLOR"].ToString())) item.ESTATUSCOLOR = reader["ESTATUSCOLOR"].ToString();
            }
            if (Helpers.HasColumn(reader, "IDTAREAUSUARIO"))
            {
                if (!string.IsNullOrEmpty(reader["IDTAREAUSUARIO"].ToString())) item.IDTAREAUSUARIO = int.Parse(reader["IDTAREAUSUARIO"].ToString());
            }
            if (Helpers.HasColumn(reader, "IDPRIORIDAD"))
            {
                if (reader["IDPRIORIDAD"] != DBNull.Value) item.IDPRIORIDAD = int.Parse(reader["IDPRIORIDAD"].ToString());
            }
            if (Helpers.HasColumn(reader, "PRIORIDADDESCRIPCION"))
            {
                if (!string.IsNullOrEmpty(reader["PRIORIDADDESCRIPCION"].ToString())) item.PRIORIDADDESCRIPCION = reader["PRIORIDADDESCRIPCION"].ToString();
            }
            // COLOR is the priority colour selected by GetAllByUsuarioToday, kept separate from
            // the status colour in ESTATUSCOLOR.
            if (Helpers.HasColumn(reader, "COLOR"))
            {
                if (!string.IsNullOrEmpty(reader["COLOR"].ToString())) item.COLOR = reader["COLOR"].ToString();
            }
            if (Helpers.HasColumn(reader, "OBSERVACIONES"))
            {
                // OBSERVACIONES arrives as '' through isnull when the user-task row has none, so
                // the check leaves the property unset in that case.
                if (!string.IsNullOrEmpty(reader["OBSERVACIONES"].ToString())) item.OBSERVACIONES = reader["OBSERVACIONES"].ToString();
            }
            return item;
        }        
    }
}
