/*
 * Builds and runs SQL Server queries over the TBAVENTA sale rows and returns the results as
 * DataTables. One query lists rows with a folio, status id '3' or '4', and a sale day inside a
 * range, including the METODOPAGO column. The other lists rows with status id '3' and METODOPAGO =
 * 1 whose summed TBAPAGOCFDI payments are still below their TOTAL. Both public methods use
 * ParametrosLista to turn comma-separated id strings into numbered SqlParameters, collected in one
 * list per call. Each method picks one of four SQL texts from RalveTiaEsActivo and whether the
 * cashier or client id has a value, binds the parameters, loads the rows, and closes the
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Turns a comma-separated id string into SqlParameters added to parametros and returns
        /// their names joined by commas, ready to sit inside an IN (...) clause. Each name is the
        /// prefix plus the list's count at the moment of adding. Several calls can share one list
        /// without name clashes: TIPODOC then SUCURSAL ids get one running number sequence.
        /// </summary>
        private static string ParametrosLista(List<SqlParameter> parametros, string prefijo, string valores)
        {
            List<string> nombres = new List<string>();
            if (!string.IsNullOrEmpty(valores))
            {
                // The values are never pasted into the SQL text; each one becomes its own
                // parameter, so the string only supplies values and not syntax.
                foreach (string valor in valores.Split(','))
                {
                    // Strips whitespace, then surrounding single quotes, then whitespace again.
                    // Callers can pass either "1,2" or "'1', '2'"; for example " '7' " becomes 7.
                    // Each value is bound as a string parameter.
                    string limpio = valor.Trim().Trim('\'').Trim();
                    // Empty pieces are skipped, so "1,,2" or a trailing comma adds only two
                    // parameters.
                    if (limpio.Length == 0)
                        continue;
                    // Worked example: with an empty list, prefix "@TIPODOC" and "'1','2'", this
                    // yields @TIPODOC0 and @TIPODOC1. A following call with "@SUCURSAL" and "5"
                    // then yields @SUCURSAL2.
                    string nombre = prefijo + parametros.Count;
                    parametros.Add(new SqlParameter(nombre, limpio));
                    nombres.Add(nombre);
                }
            }
            // If no usable value was found (null, empty, or only commas and quotes), returns the
            // text NULL. The clause becomes IN (NULL), which matches no row in SQL, so the query
            // returns an empty result rather than failing on empty parentheses.
            return nombres.Count > 0 ? string.Join(",", nombres) : "NULL";
        }

        /// <summary>
        /// Returns sale rows with a folio and status id '3' or '4' whose sale day lies between
        /// FechaInicio and FechaFin inclusive, filtered by the document type ids in
        /// IdTipoDocumento. IdCajero, when it has a value, limits rows to that cashier.
        /// IdAplicacion only takes part when RalveTiaEsActivo is true and a cashier is given.
        /// IdSucursal only takes part when RalveTiaEsActivo is true. Rows are ordered by sale date,
        /// payment condition, document type description and sale id.
        /// </summary>
        public static DataTable GetFacturasEmitidasMetodoPago(
            string IdSucursal,
            int? IdCajero,
            string IdAplicacion,
            string IdTipoDocumento,
            DateTime FechaInicio,
            DateTime FechaFin,
            string connString,
            bool RalveTiaEsActivo = true)
        {
            DataTable dataTable = new DataTable();

            try
            {
                string cmdText;
                // Collects the IN-list parameters while the SQL text is being built. They can only
                // be attached to the command at the end, after every ParametrosLista call has run.
                List<SqlParameter> parametros = new List<SqlParameter>();
                // The connection is opened before the branches and closed only after the rows are
                // loaded. Every branch must assign sqlCommand on this same connection.
                SqlConnection sqlConnection = new SqlConnection(connString);
                sqlConnection.Open();
                SqlCommand sqlCommand;

                // Four SQL texts follow, chosen by RalveTiaEsActivo and whether IdCajero has a
                // value. They select the same columns and share the status, folio and date
                // filters; they differ only in the cashier, application and branch filters.
                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                        // The selected FECHADEVENTA is returned as dd/mm/yyyy text (style 103).
                        // TBAESTATUS.DESCRIPCION is aliased to ESTATUS so it does not clash with
                        // TBATIPODOC.DESCRIPCION. The date filter converts the stored value to
                        // dd/mm/yyyy text and back, which drops the time of day. A sale at 18:30
                        // on the end day therefore becomes that day's midnight and still passes
                        // BETWEEN @desde AND @hasta when @hasta is that midnight.
                        cmdText = "SELECT IDVENTA," +
                                  "convert(varchar, " +
                                  "convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                                  "FOLIO," +
                                  "SUBTOTAL," +
                                  "TOTALIVA," +
                                  "TOTALIESPS," +
                                  "TOTAL," +
                                  "TBAVENTA.CONDPAGO," +
                                  "TBATIPODOC.DESCRIPCION," +
                                  "TBACLIENTE.NOMBRE," +
                                  "SERIE," +
                                  "CANCELADO," +
                                  "TBAVENTA.IDTIPODOC, " +
                                  "TBAESTATUS.DESCRIPCION AS ESTATUS," +
                                  "TBAVENTA.METODOPAGO " +
                                  "FROM TBAVENTA " +
                                  "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                                  "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                  "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                                  "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4')  " +
                                  "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                                  "BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        // The branch filter must come before ORDER BY, so each path appends the
                        // whole tail including the ordering. The ORDER BY names the table column
                        // TBAVENTA.FECHADEVENTA, so sorting is by the stored date and not by the
                        // dd/mm/yyyy text.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText = cmdText + " AND IDSUCURSAL IN (" + ParametrosLista(parametros, "@SUCURSAL", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        sqlCommand.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Same query as the no-cashier case, plus equality filters on IDCAJERO and
                        // USUARIOIDAPP, bound below from IdCajero and IdAplicacion.
                        cmdText = "SELECT IDVENTA," +
                                  "convert(varchar, " +
                                  "convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                                  "FOLIO," +
                                  "SUBTOTAL," +
                                  "TOTALIVA," +
                                  "TOTALIESPS," +
                                  "TOTAL," +
                                  "TBAVENTA.CONDPAGO," +
                                  "TBATIPODOC.DESCRIPCION," +
                                  "TBACLIENTE.NOMBRE," +
                                  "SERIE," +
                                  "CANCELADO," +
                                  "TBAVENTA.IDTIPODOC, " +
                                  "TBAESTATUS.DESCRIPCION AS ESTATUS," +
                                  "TBAVENTA.METODOPAGO " +
                                  "FROM TBAVENTA " +
                                  "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                                  "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                  "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                                  "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP " +
                                  "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                                  "BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText = cmdText + " AND IDSUCURSAL IN (" + ParametrosLista(parametros, "@SUCURSAL", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        sqlCommand.Parameters.AddWithValue("@VC", "-1");
                        // IdCajero has a value in this branch, so the parameter carries the
                        // cashier id.
                        sqlCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        sqlCommand.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    // With RalveTiaEsActivo false, the text ends with ORDER BY directly and
                    // IdSucursal is not applied.
                    if (!IdCajero.HasValue)
                    {
                        cmdText = "SELECT IDVENTA," +
                                  "convert(varchar, " +
                                  "convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                                  "FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION," +
                            "TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS,TBAVENTA.METODOPAGO " +
                            "FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4')  " +
                            "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        sqlCommand.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Same as the previous text, plus a filter on IDCAJERO only; IdAplicacion
                        // does not take part here.
                        cmdText = "SELECT IDVENTA," +
                                  "convert(varchar, " +
                                  "convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                                  "FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION," +
                            "TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS,TBAVENTA.METODOPAGO " +
                            "FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND IDCAJERO=@IDCAJERO " +
                            "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        sqlCommand.Parameters.AddWithValue("@VC", "-1");
                        sqlCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Attaches the @TIPODOC and @SUCURSAL parameters produced while building the text.
                // Their names match the placeholders that ParametrosLista returned into cmdText.
                sqlCommand.Parameters.AddRange(parametros.ToArray());
                // DataTable.Load reads all rows from the reader and builds the columns from the
                // result set. The table keeps its data after the connection is closed on the next
                // line.
                dataTable.Load(sqlCommand.ExecuteReader());
                sqlConnection.Close();

                return dataTable;

            }
            catch (Exception ex)
            {
                // Any failure while opening, building or executing is passed to the caller; no
                // partial or empty table is returned on error.
                throw ex;

            }


        }

        /// <summary>
        /// Returns sale rows with a folio, status id '3' and METODOPAGO = 1 in the date range whose
        /// payments recorded in TBAPAGOCFDI add up to less than TOTAL. Each row carries the sum as
        /// TOTALPAGADO. IdCliente, when it has a value, limits rows to that client. IdSucursal only
        /// takes part when RalveTiaEsActivo is true. Rows are ordered by sale id.
        /// </summary>
        public static DataTable GetFacturasEmitidasPendientesPago(
            string IdSucursal,
            int? IdCliente,
            string IdTipoDocumento,
            DateTime FechaInicio,
            DateTime FechaFin,
            string connString,
            bool RalveTiaEsActivo = true)
        {
            DataTable dataTable = new DataTable();

            try
            {
                string cmdText;
                List<SqlParameter> parametros = new List<SqlParameter>();
                SqlConnection sqlConnection = new SqlConnection(connString);
                sqlConnection.Open();
                SqlCommand sqlCommand;
                // When RalveTiaEsActivo is true, payments are also matched on IdAplicacion; in the
                // other branch they are matched on the sale id alone.
                if (RalveTiaEsActivo)
                {
                    if (!IdCliente.HasValue)
                    {
                        // Because TBAPAGOCFDI is LEFT JOINed, a sale with no payments still
                        // appears. ISNULL turns its NULL sum into 0. ESTATUS capitalises the
                        // status text: the first character is upper-cased and the next 49 are
                        // lower-cased, so "ABC DEF" becomes "Abc def". The trailing space before
                        // the branch filter or GROUP BY keeps the appended text from running into
                        // BETWEEN @hasta.
                        cmdText = "SELECT TBAVENTA.IDVENTA," +
                                  "TBAVENTA.FOLIO,TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS," +
                                  "TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) AS TOTALPAGADO," +
                                  "TBAVENTA.SALDO," +
                                  "convert(varchar, " +
                                  "convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                                  "TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "FROM TBAVENTA LEFT JOIN TBAPAGOCFDI ON TBAVENTA.IDVENTA = TBAPAGOCFDI.IDVENTAORIGINAL AND TBAVENTA.IdAplicacion = TBAPAGOCFDI.IDAPLICACION " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI AND TBAVENTAPAGO.IdAplicacion = TBAPAGOCFDI.IDAPLICACION " +
                            "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND TBAVENTA.IDESTATUS='3' AND TBAVENTA.FOLIO IS NOT NULL AND METODOPAGO = 1 " +
                            "AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) " +
                            "BETWEEN @desde AND @hasta ";
                        // The branch filter is part of WHERE, so it must be appended before GROUP
                        // BY.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText = cmdText + " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(parametros, "@SUCURSAL", IdSucursal) + ")";
                        }
                        // GROUP BY lists every non-aggregated selected column so SUM can be taken
                        // per sale. HAVING keeps only sales whose paid sum is below TOTAL. For
                        // example, TOTAL 1000 with payments 400 and 300 gives 700 and is kept;
                        // payments summing to 1000 drop the row.
                        cmdText += " GROUP BY TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBAVENTA.TOTAL,TBAESTATUS.DESCRIPCION,TBACLIENTE.NOMBRE," +
                            "TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.SUBTOTAL, TBAVENTA.SALDO,TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "HAVING ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) < TBAVENTA.TOTAL ORDER BY TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // Same as the previous text, plus the TBAVENTA.IDCLIENTE = @IDCLIENTE
                        // filter inside WHERE, before the grouping.
                        cmdText = "SELECT TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS," +
                            "TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) AS TOTALPAGADO,TBAVENTA.SALDO,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA," +
                            "TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO FROM TBAVENTA " +
                            "LEFT JOIN TBAPAGOCFDI ON TBAVENTA.IDVENTA = TBAPAGOCFDI.IDVENTAORIGINAL AND TBAVENTA.IdAplicacion = TBAPAGOCFDI.IDAPLICACION " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI AND TBAVENTAPAGO.IdAplicacion = TBAPAGOCFDI.IDAPLICACION " +
                            "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND TBAVENTA.IDESTATUS = '3' AND TBAVENTA.FOLIO IS NOT NULL AND METODOPAGO = 1  " +
                            "AND TBAVENTA.IDCLIENTE = @IDCLIENTE AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText = cmdText + " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(parametros, "@SUCURSAL", IdSucursal) + ")";
                        }
                        cmdText += " GROUP BY TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBAVENTA.TOTAL,TBAESTATUS.DESCRIPCION,TBACLIENTE.NOMBRE," +
                            "TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.SUBTOTAL, TBAVENTA.SALDO,TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "HAVING ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) < TBAVENTA.TOTAL ORDER BY TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        // IdCliente has a value in this branch, so the parameter carries the
                        // client id.
                        sqlCommand.Parameters.AddWithValue("@IDCLIENTE", IdCliente);
                    }
                }
                else
                {

                    // In this branch no IdSucursal filter is appended, and the TBAPAGOCFDI join
                    // does not compare IdAplicacion.
                    if (!IdCliente.HasValue)
                    {
                        cmdText = "SELECT TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) AS TOTALPAGADO,TBAVENTA.SALDO," +
                            "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO FROM TBAVENTA " +
                            "LEFT JOIN TBAPAGOCFDI ON TBAVENTA.IDVENTA = TBAPAGOCFDI.IDVENTAORIGINAL " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") " +
                            "AND TBAVENTA.IDESTATUS='3' AND TBAVENTA.FOLIO IS NOT NULL AND METODOPAGO = 1 " +
                            "AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) " +
                            "BETWEEN @desde AND @hasta ";
                        // Same grouping and HAVING rule as in the other branch: only sales whose
                        // summed payments are below TOTAL remain.
                        cmdText += " GROUP BY TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBAVENTA.TOTAL,TBAESTATUS.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.SUBTOTAL, " +
                            "TBAVENTA.SALDO,TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "HAVING ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) < TBAVENTA.TOTAL ORDER BY TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // Same as the previous text, plus the client filter, still without the
                        // application match or branch filter.
                        cmdText = "SELECT TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS," +
                            "TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) AS TOTALPAGADO,TBAVENTA.SALDO," +
                            "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "FROM TBAVENTA LEFT JOIN TBAPAGOCFDI ON TBAVENTA.IDVENTA = TBAPAGOCFDI.IDVENTAORIGINAL " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS " +
                            "INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI " +
                            "WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista(parametros, "@TIPODOC", IdTipoDocumento) + ") AND TBAVENTA.IDESTATUS = '3' AND TBAVENTA.FOLIO IS NOT NULL " +
                            "AND METODOPAGO = 1  AND TBAVENTA.IDCLIENTE = @IDCLIENTE " +
                            "AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        cmdText += " GROUP BY TBAVENTA.IDVENTA,TBAVENTA.FOLIO,TBAVENTA.TOTAL,TBAESTATUS.DESCRIPCION,TBACLIENTE.NOMBRE,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.SUBTOTAL, " +
                            "TBAVENTA.SALDO,TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO " +
                            "HAVING ISNULL (SUM(TBAPAGOCFDI.IMPPAGADO), 0) < TBAVENTA.TOTAL ORDER BY TBAVENTA.IDVENTA";
                        sqlCommand = new SqlCommand(cmdText, sqlConnection);
                        sqlCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        sqlCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        sqlCommand.Parameters.AddWithValue("@IDCLIENTE", IdCliente);
                    }
                }

                // Must run after all the ParametrosLista calls above, so that each @TIPODOC and
                // @SUCURSAL placeholder in cmdText has its parameter bound.
                sqlCommand.Parameters.AddRange(parametros.ToArray());
                dataTable.Load(sqlCommand.ExecuteReader());

                sqlConnection.Close();

                return dataTable;
            }
            catch (Exception ex)
            {
                // Errors go to the caller, so an empty table always means the query ran and
                // matched no rows.
                throw ex;
            }
        }
    }
}
