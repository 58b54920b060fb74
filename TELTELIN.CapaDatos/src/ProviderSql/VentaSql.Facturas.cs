/*
 * Builds and runs SQL Server report queries over credit payments and issued sales documents, and
 * returns each result as a DataTable. Each public method picks one query text from two switches:
 * the RalveTiaEsActivo flag and whether IdCajero is null. It then binds the date range and the
 * optional cashier and application ids, and expands comma-separated lists into numbered
 * parameters. The three private helpers share that list expansion: SepararLista splits the text,
 * ParametrosLista writes the placeholder names into the SQL, and AgregarParametrosLista binds the
 * matching values, so the last two must always see the same prefix and list. Every date filter
 * compares on the day alone, because it converts the stored value to dd/mm/yyyy text and back.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
         /// <summary>
        /// Obtiene la lista de abonos a creditos desde el servidor 
        /// </summary>
        public static DataTable GetAbonosDocCredito(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            // The table is returned as loaded from the detail query, so it comes back with no rows
            // when nothing matches the filters.
            DataTable dt = new DataTable();

            try
            {
                // Accumulators filled from the aggregate query; each keeps 0 when its aggregate
                // comes back NULL.
                double _TotalAbonos = 0;
                int _Abonos = 0;

                // The totals query runs on its own connection inside a using block, so that
                // connection is closed before the detail query opens a second one further down.
                using (SqlConnection con = new SqlConnection(connString))
                {
                    #region TOTALES
                    string RowsQuery = string.Empty;

                    SqlCommand cmdTotales;

                    // Four query shapes. With RalveTiaEsActivo set, a cashier filter also requires
                    // USUARIOIDAPP to match IdAplicacion, and a branch filter may be appended.
                    // With it cleared, only IDCAJERO can narrow the rows and IdSucursal plays no
                    // part.
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // IDESTATUS '2' with IDTIPODOC other than '3' selects the payments
                            // counted. The double convert with style 103 turns FECHA into
                            // dd/mm/yyyy text and back, dropping the time. A payment at 18:30 on
                            // the last day therefore compares as midnight and still passes BETWEEN
                            // when @hasta is that day at midnight.
                            RowsQuery = "SELECT SUM(IMPORTE) AS TOTALABONOS,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // Inserts placeholders such as @SUC0,@SUC1 for a branch list of
                                // two entries; their values are bound later by
                                // AgregarParametrosLista with the same prefix and list.
                                RowsQuery += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ")";
                            }

                            cmdTotales = new SqlCommand(RowsQuery, con);
                            // AddWithValue infers the SQL type from the DateTime argument, so
                            // @desde and @hasta reach the server as date-time values rather than
                            // text.
                            cmdTotales.Parameters.AddWithValue("@desde", FechaInicio);
                            cmdTotales.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {
                            RowsQuery = "SELECT SUM(IMPORTE) AS TOTALABONOS,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                RowsQuery += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ")";
                            }

                            cmdTotales = new SqlCommand(RowsQuery, con);
                            cmdTotales.Parameters.AddWithValue("@desde", FechaInicio);
                            cmdTotales.Parameters.AddWithValue("@hasta", FechaFin);
                            // Both the cashier and the application must match here; @USUARIOIDAPP
                            // is bound only in the flag-set branches, which are the only texts
                            // that reference it.
                            cmdTotales.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmdTotales.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        // With the flag cleared no branch placeholders are written, even when
                        // IdSucursal holds a value.
                        if (IdCajero == null)
                        {
                            RowsQuery = "SELECT SUM(IMPORTE) AS TOTALABONOS,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                            cmdTotales = new SqlCommand(RowsQuery, con);
                            cmdTotales.Parameters.AddWithValue("@desde", FechaInicio);
                            cmdTotales.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {
                            RowsQuery = "SELECT SUM(IMPORTE) AS TOTALABONOS,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                            cmdTotales = new SqlCommand(RowsQuery, con);
                            cmdTotales.Parameters.AddWithValue("@desde", FechaInicio);
                            cmdTotales.Parameters.AddWithValue("@hasta", FechaFin);
                            cmdTotales.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // Binds branch values under exactly the condition that wrote their
                    // placeholders into RowsQuery. If the two conditions drifted apart, a
                    // placeholder would be left without a value, or values would be bound with no
                    // placeholder in the text.
                    if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                    {
                        AgregarParametrosLista(cmdTotales, "SUC", IdSucursal);
                    }

                    con.Open();
                    // An aggregate query without GROUP BY returns one row even when nothing
                    // matches, with SUM as NULL and COUNT as 0; that is why each column is checked
                    // for DBNull before parsing.
                    SqlDataReader rdr = cmdTotales.ExecuteReader();

                    if (rdr.Read())
                    {
                        if (rdr["TOTALABONOS"] != DBNull.Value)
                        {
                            // The sum is read through its string form into a double, whatever
                            // numeric SQL type IMPORTE has.
                            _TotalAbonos = double.Parse(rdr["TOTALABONOS"].ToString());
                        }

                        if (rdr["ABONOS"] != DBNull.Value)
                        {
                            _Abonos = int.Parse(rdr["ABONOS"].ToString());
                        }
                    }

                    #endregion TOTALES
                }

                // The detail query opens a fresh connection on the same connection string, after
                // the totals connection has already been disposed.
                SqlConnection sqlConnAbonos = new SqlConnection(connString);
                sqlConnAbonos.Open();

                string cmdTxtAbonos;

                SqlCommand cmdAbonos;

                // Same four-way split as the totals. The flag decides whether USUARIOIDAPP and the
                // branch filter take part, and IdCajero decides whether the cashier filter does.
                if (RalveTiaEsActivo)
                {
                    if (IdCajero == null)
                    {
                        // Each row pairs a payment with its sale. TBAVENTA is an inner join, so a
                        // payment whose IDVENTA has no sale row is dropped, while the document
                        // type and client are left joins and may come back NULL. FECHAVENTA is the
                        // sale date cut to midnight; the payment FECHA keeps its time.
                        cmdTxtAbonos = "SELECT FOLIOABONO,TBAABONO.FECHA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHAVENTA,FOLIODOC,TBACLIENTE.NOMBRE,TBAVENTA.TOTAL,TBAABONO.IMPORTE,TBAVENTA.SALDO,TBATIPODOC.DESCRIPCION FROM TBAABONO LEFT JOIN TBATIPODOC ON TBAABONO.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAABONO.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                        "INNER JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE TBAABONO.IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND convert(datetime, convert(varchar, TBAABONO.FECHA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            // ORDER BY has to come last, so it is appended after the optional
                            // branch filter in both arms. Rows group by document type description
                            // and then by payment id.
                            cmdTxtAbonos += " AND TBAABONO.IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";
                        }
                        else
                        {
                            cmdTxtAbonos += " ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";
                        }

                        cmdAbonos = new SqlCommand(cmdTxtAbonos, sqlConnAbonos);
                        cmdAbonos.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdAbonos.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdAbonos.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        cmdTxtAbonos = "SELECT FOLIOABONO,TBAABONO.FECHA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHAVENTA,FOLIODOC,TBACLIENTE.NOMBRE,TBAVENTA.TOTAL,TBAABONO.IMPORTE,TBAVENTA.SALDO,TBATIPODOC.DESCRIPCION FROM TBAABONO LEFT JOIN TBATIPODOC ON TBAABONO.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAABONO.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                        "INNER JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE TBAABONO.IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND TBAABONO.IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAABONO.FECHA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdTxtAbonos += " AND TBAABONO.IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";
                        }
                        else
                        {
                            cmdTxtAbonos += " ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";
                        }

                        cmdAbonos = new SqlCommand(cmdTxtAbonos, sqlConnAbonos);
                        cmdAbonos.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdAbonos.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdAbonos.Parameters.AddWithValue("@VC", "-1");
                        cmdAbonos.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmdAbonos.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    // With the flag cleared no clause can follow the date filter, so the ORDER BY
                    // is part of the literal itself.
                    if (IdCajero == null)
                    {
                        cmdTxtAbonos = "SELECT FOLIOABONO,TBAABONO.FECHA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHAVENTA,FOLIODOC,TBACLIENTE.NOMBRE,TBAVENTA.TOTAL,TBAABONO.IMPORTE,TBAVENTA.SALDO,TBATIPODOC.DESCRIPCION FROM TBAABONO LEFT JOIN TBATIPODOC ON TBAABONO.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAABONO.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                        "INNER JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE TBAABONO.IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND convert(datetime, convert(varchar, TBAABONO.FECHA, 103), 103) BETWEEN @desde AND @hasta ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";

                        cmdAbonos = new SqlCommand(cmdTxtAbonos, sqlConnAbonos);
                        cmdAbonos.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdAbonos.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdAbonos.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        cmdTxtAbonos = "SELECT FOLIOABONO,TBAABONO.FECHA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHAVENTA,FOLIODOC,TBACLIENTE.NOMBRE,TBAVENTA.TOTAL,TBAABONO.IMPORTE,TBAVENTA.SALDO,TBATIPODOC.DESCRIPCION FROM TBAABONO LEFT JOIN TBATIPODOC ON TBAABONO.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAABONO.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                                        "INNER JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE TBAABONO.IDESTATUS = '2' AND TBAABONO.IDTIPODOC <> '3' AND TBAABONO.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, TBAABONO.FECHA, 103), 103) BETWEEN @desde AND @hasta ORDER BY TBATIPODOC.DESCRIPCION,TBAABONO.IDABONO";

                        cmdAbonos = new SqlCommand(cmdTxtAbonos, sqlConnAbonos);
                        cmdAbonos.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdAbonos.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdAbonos.Parameters.AddWithValue("@VC", "-1");
                        cmdAbonos.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Same condition as the placeholder insertion above, keeping the @SUCn names and
                // values paired for the detail command.
                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                {
                    AgregarParametrosLista(cmdAbonos, "SUC", IdSucursal);
                }

                // Load reads the whole result into dt, with one column per selected field named as
                // in the SELECT, for example FOLIOABONO, FECHAVENTA, IMPORTE and DESCRIPCION.
                dt.Load(cmdAbonos.ExecuteReader());
                sqlConnAbonos.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Obtiene la lista de documentos emitidos (TBL:VENTA), ordenados por tipo para reporte del servidor
        /// </summary>
        public static DataTable GetFacturasEmitidas(string IdSucursal, int? IdCajero, string IdAplicacion, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();

            try
            {
                // One connection serves the whole call; it is opened before the text is built and
                // closed once the table has been loaded.
                SqlConnection sqlConn = new SqlConnection(connString);
                sqlConn.Open();
                string cmdText;
                SqlCommand cmd;

                // Picks the query text from RalveTiaEsActivo and IdCajero. Every variant filters
                // IDTIPODOC through the expanded IdTipoDocumento list and keeps only sales that
                // have a FOLIO.
                if (RalveTiaEsActivo)
                {
                    if (IdCajero == null)
                    {
                        // FECHADEVENTA is returned as dd/mm/yyyy text through convert style 103,
                        // so that DataTable column holds strings. TBATIPODOC is an inner join and
                        // drops sales with an unknown type, while the client and status are left
                        // joins, so NOMBRE and ESTATUS may be NULL.
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            // The ORDER BY names TBAVENTA.FECHADEVENTA, the stored column rather
                            // than the text alias. Rows therefore sort by real date and time, then
                            // by CONDPAGO, type description and IDVENTA.
                            cmdText += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // In this arm both IDCAJERO and USUARIOIDAPP must match, and the branch
                        // list may still be appended below.
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            "AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    if (IdCajero == null)
                    {
                        // With the flag cleared the branch list is never consulted, and the ORDER
                        // BY is part of the literal.
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            "AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Every query text holds the TIPODOC placeholders, so their values are bound in
                // every case. A list like '01','02' is bound as @TIPODOC0 = 01 and @TIPODOC1 = 02,
                // with the quotes stripped.
                AgregarParametrosLista(cmd, "TIPODOC", IdTipoDocumento);
                // Branch values are bound only where the text received @SUCn placeholders. The
                // distinct prefixes keep them from clashing with the @TIPODOCn names on the same
                // command.
                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                {
                    AgregarParametrosLista(cmd, "SUC", IdSucursal);
                }

                // Load copies every row into dt before the connection is closed, so the returned
                // table does not depend on the connection.
                dt.Load(cmd.ExecuteReader());
                sqlConn.Close();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Obtiene la lista de documentos emitidos (TBL:VENTA) con la clave de forma de pago, ordenados por tipo para reporte del servidor
        /// </summary>
        public static DataTable GetFacturasEmitidasFormaPago(string IdSucursal, int? IdCajero, string IdAplicacion, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();

            try
            {
                SqlConnection sqlConn = new SqlConnection(connString);
                sqlConn.Open();
                string cmdText;
                SqlCommand cmd;

                // Same selection rules as GetFacturasEmitidas; the only differences are the
                // CLAVESAT column and the extra join that supplies it.
                if (RalveTiaEsActivo)
                {
                    if (IdCajero == null)
                    {
                        // The inner join on TBAFPAGO drops any sale whose IDFPAGO has no matching
                        // row. For the same filters, this report can therefore list fewer
                        // documents than GetFacturasEmitidas.
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS, CLAVESAT FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS, CLAVESAT FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            "AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText += " AND IDSUCURSAL IN (" + ParametrosLista("SUC", IdSucursal) + ") ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                            cmdText += " ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    if (IdCajero == null)
                    {
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS, CLAVESAT FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ")  AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Cashier filter without USUARIOIDAPP; the ORDER BY is part of the literal
                        // because no branch clause can follow.
                        cmdText = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE,SERIE,CANCELADO,TBAVENTA.IDTIPODOC, TBAESTATUS.DESCRIPCION AS ESTATUS, CLAVESAT FROM TBAVENTA INNER JOIN TBATIPODOC " +
                            "ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                            "LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("TIPODOC", IdTipoDocumento) + ") AND (TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') " +
                            "AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL " +
                            "ORDER BY TBAVENTA.FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(cmdText, sqlConn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // TIPODOC values are bound in every case, SUC values only when the flag is set and
                // a branch list was given, matching where the placeholders were written.
                AgregarParametrosLista(cmd, "TIPODOC", IdTipoDocumento);
                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                {
                    AgregarParametrosLista(cmd, "SUC", IdSucursal);
                }

                dt.Load(cmd.ExecuteReader());
                sqlConn.Close();
                return dt;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Turns a comma-separated list into its entries. Each entry is trimmed and, if wrapped in
        /// single quotes, unwrapped with doubled quotes collapsed. For example " '01', 'O''B' ,3"
        /// gives 01, O'B and 3. An empty item between two commas stays an empty string.
        /// </summary>
        private static string[] SepararLista(string lista)
        {
            // Null or empty input yields no entries, so both ParametrosLista and
            // AgregarParametrosLista produce nothing for it.
            if (string.IsNullOrEmpty(lista))
                return new string[0];

            string[] valores = lista.Split(',');
            for (int i = 0; i < valores.Length; i++)
            {
                string valor = valores[i].Trim();
                // A lone quote is shorter than two characters and stays unchanged, as does a value
                // quoted on one side only.
                if (valor.Length >= 2 && valor[0] == '\'' && valor[valor.Length - 1] == '\'')
                    valor = valor.Substring(1, valor.Length - 2).Replace("''", "'");
                valores[i] = valor;
            }
            return valores;
        }

        private static string ParametrosLista(string prefijo, string lista)
        {
            string[] valores = SepararLista(lista);
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
                nombres[i] = "@" + prefijo + i;
            return string.Join(",", nombres);
        }

        /// <summary>
        /// Binds each entry as a string parameter under the numbering that ParametrosLista used for
        /// the same prefix and list. The values reach the server only as parameters; the SQL text
        /// holds only their names.
        /// </summary>
        private static void AgregarParametrosLista(SqlCommand cmd, string prefijo, string lista)
        {
            string[] valores = SepararLista(lista);
            for (int i = 0; i < valores.Length; i++)
                cmd.Parameters.AddWithValue("@" + prefijo + i, valores[i]);
        }
    }
}
