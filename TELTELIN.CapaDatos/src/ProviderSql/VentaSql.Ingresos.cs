/*
 * Builds an income report for a date range by running seven SQL Server aggregate queries one after
 * another against the sales tables. Six of them run on their own short-lived connections and each
 * returns a single sum (abonos, apartados, contado, facturas, notas, crédito); each sum is read
 * into a local double and becomes 0 when it comes back NULL. The seventh query returns overall
 * sales and advance totals, and these are loaded into a DataTable. RalveTiaEsActivo switches
 * between two families of queries. When it is true, every query can be narrowed by the branch list
 * and, for a cashier, by the application user id; when it is false, the only optional filter is
 * the cashier. The six sums, a total derived from three of them and the table are returned
 * together as one ReporteVentaDetallado.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns the per-category totals plus a table of overall sales and advance payments for
        /// the date range. A null IdCajero means every cashier. IdSucursal is a comma-separated
        /// list of branch ids and is only applied when RalveTiaEsActivo is true. IdAplicacion
        /// is only used when a cashier is given in cloud mode.
        /// </summary>
        public static ReporteVentaDetallado GetGeneralIngresos(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string connString, Boolean RalveTiaEsActivo = true)
        {
            // Receives the single row of the final query, with columns TOTALVENTA and ANTICIPO. It
            // is the only result the method returns as a table rather than as a number.
            DataTable dataTable = new DataTable();
            // Each amount starts at 0 and keeps that value when its query gives no row or a NULL
            // sum, so no report total is ever NULL. total is worked out from three of these only
            // after all six sums have been read.
            double Abonos = 0, apartados = 0, contado = 0, factura = 0, notas = 0, credito = 0, total = 0;
            try
            {
                // All seven queries share these two variables, and each block assigns both afresh.
                // The cmd left by the last block is the one whose reader fills dataTable.
                string sql;
                SqlCommand cmd;

                //buscamos el total de los abonos
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;
                    // Flag-true mode: the sum can also be narrowed to the branches in IdSucursal
                    // and, when a cashier is given, to IdAplicacion. The else branch filters by
                    // cashier alone and never looks at IdSucursal or IdAplicacion.
                    if (RalveTiaEsActivo)
                    {
                        // A null IdCajero drops the cashier condition, so payments from every
                        // cashier are summed. Converting FECHA to text with style 103 (dd/mm/yyyy)
                        // and back removes its time of day, so rows are compared by calendar day.
                        // A payment at 17:30 on the end day still matches when FechaFin is that
                        // day at midnight. If FechaInicio carries a time after midnight, rows from
                        // the start day fall below @desde and are left out.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(IMPORTE) AS TOTALABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(IMPORTE) AS TOTALABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDCAJERO = @IDCAJERO AND TBAABONO.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                        // A null or empty IdSucursal adds no branch condition, so every branch is
                        // summed. Otherwise the text returned by MarcadoresSucursal becomes the
                        // contents of the IN list.
                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAABONO.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        // Gets the same IdSucursal that built the IN list, and is called whether
                        // or not that list was added to the SQL.
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        // Parameters are added only when the SQL text names them: with a null
                        // IdCajero the text has no @IDCAJERO or @USUARIOIDAPP, so neither is
                        // added. Because HasValue is true here, the nullable int is boxed as its
                        // plain int value.
                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }
                    else
                    {
                        // Same payment sum as the flag-true branch, filtered by cashier only.
                        // Neither the branch list nor the application user id takes part.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(IMPORTE) AS TOTALABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(IMPORTE) AS TOTALABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND TBAABONO.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    // Opened only after the command is fully built. The reader below runs on this
                    // connection, and the using block closes the connection when the block ends.
                    cnn.Open();

                    // An aggregate without GROUP BY always returns exactly one row, even when no
                    // record matches. Read therefore succeeds, and the empty case shows up as a
                    // NULL sum, handled below.
                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // SUM over zero matching rows gives NULL, which becomes 0 here. Otherwise
                        // the value is parsed from its string form; formatting and parsing both
                        // use the current culture, so a sum of 1250.50 round-trips to 1250.5.
                        if (dr["TOTALABONOS"] == System.DBNull.Value)
                            Abonos = 0;
                        else
                            Abonos = double.Parse(dr["TOTALABONOS"].ToString());
                    }
                }

                //buscamos el total de los Apartados
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;

                    // This block opens its connection before building the command, unlike the
                    // others. The order has no effect, because the command is only executed
                    // further down.
                    cnn.Open();

                    if (RalveTiaEsActivo)
                    {
                        // Apartados are TBAVENTA rows with IDTIPODOC '3', CONDPAGO 'AP', AFECTO
                        // '0' and a non-null FOLIO, whose CANCELADO is not '-1'. Every later sum
                        // requires AFECTO '-1', so layaway rows are never counted in those sums as
                        // well.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTALAPARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AP') AND (AFECTO = '0')";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTALAPARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AP') AND (AFECTO = '0') AND TBAVENTA.IDCAJERO = @IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        // These two parameters are added in a different order than in the abonos
                        // block. SqlClient binds parameters by name, so the order has no effect.
                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTALAPARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AP') AND (AFECTO = '0')";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTALAPARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AP') AND (AFECTO = '0') AND TBAVENTA.IDCAJERO = @IDCAJERO";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // Only a non-NULL sum assigns a value; otherwise apartados keeps the 0 it
                        // started with.
                        if (dr["TOTALAPARTADOS"] != System.DBNull.Value)
                            apartados = double.Parse(dr["TOTALAPARTADOS"].ToString());
                    }
                }

                //buscamos el total de los contado
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;
                    if (RalveTiaEsActivo)
                    {
                        // Contado sums document types '1' and '2', bound through @TIPODOC and
                        // @TIPODOCF, with CONDPAGO 'AC' and AFECTO '-1'. The crédito block uses
                        // the same filter with CONDPAGO 'CR', so the two sums split those sales by
                        // payment condition.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        // The type codes are passed as strings, matching the quoted literals that
                        // the other queries compare IDTIPODOC against.
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    // Opened only after every parameter is in place, just before the reader is
                    // executed.
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // A NULL sum, meaning no cash sale in range, leaves contado at 0.
                        if (dr["TOTAL"] == System.DBNull.Value)
                            contado = 0;
                        else
                            contado = double.Parse(dr["TOTAL"].ToString());
                    }
                }

                //buscamos el total de las facturas
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;

                    if (RalveTiaEsActivo)
                    {
                        // Facturas take only IDTIPODOC '2' with AFECTO '-1', whatever the payment
                        // condition. They therefore cover some of the same rows as contado and
                        // credito, split by document type instead.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '2' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '2' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        // Same branch handling as the earlier blocks: an empty IdSucursal means
                        // all branches.
                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '2' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '2' AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    // Opened after the command is built; the using block closes it when the block
                    // ends.
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // No matching invoice leaves factura at 0.
                        if (dr["TOTAL"] == System.DBNull.Value)
                            factura = 0;
                        else
                            factura = double.Parse(dr["TOTAL"].ToString());
                    }
                }

                //buscamos el total de las notas
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;

                    if (RalveTiaEsActivo)
                    {
                        // Notas are the IDTIPODOC '1' counterpart of the facturas sum. Together,
                        // factura and notas cover every AFECTO '-1' sale of types 1 and 2,
                        // whatever its payment condition.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        // Flag-false mode: only the cashier can narrow the sum.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // A NULL sum leaves notas at 0.
                        if (dr["TOTAL"] == System.DBNull.Value)
                            notas = 0;
                        else
                            notas = double.Parse(dr["TOTAL"].ToString());
                    }
                }

                //buscamos el total de los creditos
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    sql = string.Empty;

                    if (RalveTiaEsActivo)
                    {
                        // Crédito matches the contado filter except that CONDPAGO must be 'CR'.
                        // Sales with any other payment condition land in neither sum, although
                        // they still count in factura or notas and in TOTALVENTA.
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        // Gets the same IdSucursal that built the IN list, as in every flag-true
                        // block.
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        if (IdCajero.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!IdCajero.HasValue)
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        else
                            sql = "SELECT SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                    // Opened after the command is complete; it is closed when the using block
                    // ends.
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();

                    if (dr.Read())
                    {
                        // No credit sale in range leaves credito at 0.
                        if (dr["TOTAL"] == System.DBNull.Value)
                            credito = 0;
                        else
                            credito = double.Parse(dr["TOTAL"].ToString());
                    }
                }

                // The final query runs on a connection opened here and closed explicitly once
                // dataTable has read its result. The reader has to stay open while Load consumes
                // it.
                SqlConnection conexion = new SqlConnection(connString);
                conexion.Open();

                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                        // TOTALVENTA sums every AFECTO '-1' sale of types 1 and 2, whatever its
                        // payment condition, and ANTICIPO sums their advance payments. These two
                        // values reach the caller only through dataTable, not through the numeric
                        // totals.
                        sql = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";

                        cmd = new SqlCommand(sql, conexion);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosSucursal(cmd, IdSucursal);
                    }
                    else
                    {
                        // Flag-true mode with a cashier filters by both the cashier and the
                        // application user id, and the branch list still applies when it is given.
                        sql = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            sql += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                        cmd = new SqlCommand(sql, conexion);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        // Unlike the earlier blocks, @USUARIOIDAPP is added before @IDCAJERO.
                        // Binding is by name, so the result is the same.
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        AgregarParametrosSucursal(cmd, IdSucursal);

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }
                else
                {
                    if (!IdCajero.HasValue)
                    {
                        // Flag-false mode again ignores the branch list and the application user
                        // id.
                        sql = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, conexion);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                    }
                    else
                    {
                        // Same sales and advance sums as above, restricted to one cashier.
                        sql = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmd = new SqlCommand(sql, conexion);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero.HasValue)
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // The layaway total is left out of TotalSuma; it is reported on its own in
                // TotalApartados. factura and notas split the same sales as contado and credito,
                // by document type, so they are not added again. Example: Abonos 100, contado
                // 500 and credito 200 give a total of 800.
                total = (Abonos + contado + credito);
                // Load pulls the reader into the table, which gets one row with columns TOTALVENTA
                // and ANTICIPO. A range with no matching sales still yields that row, with NULL in
                // both columns. total is computed before this point but does not depend on it.
                dataTable.Load(cmd.ExecuteReader());
                // Closed only after Load has finished reading, because the data reader needs the
                // connection open.
                conexion.Close();
            }
            catch (Exception ex)
            {
                // A failure in any of the seven queries, or in parsing a sum, leaves the method
                // here and is thrown to the caller, so no partly filled report is returned.
                throw ex;
            }

            // The six sums map one to one onto the report's totals, TotalSuma carries the derived
            // total, and dt carries the table of overall sales and advances.
            return new ReporteVentaDetallado()
            {
                TotalAbonos = Abonos,
                TotalApartados = apartados,
                TotalContado = contado,
                TotalFacturas = factura,
                TotalNotas = notas,
                TotalCredito = credito,
                TotalSuma = total,
                dt = dataTable
            };
        }
    }
}
