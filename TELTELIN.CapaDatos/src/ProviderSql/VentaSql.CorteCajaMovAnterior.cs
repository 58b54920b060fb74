/*
 * Builds the figures for a cash-register closing report from a series of separate SQL Server
 * queries and packs them into one ReporteVentaDetallado. When a folio is given, a first query
 * turns it into a TBACORTE row. That row's IDCORTE, branch and application then scope every later
 * query. If no closing is found, or no folio was passed, the same queries fall back to the date
 * range and the optional cashier and branch filters. Each aggregate reads a single row and leaves
 * its total at 0 when the sum is NULL, and a final listing query fills the DataTable. The
 * comma-separated branch list becomes numbered placeholders once, and AgregarParametrosSucursal
 * binds the matching values to each command that uses them.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Builds the cash-register closing report. With IdCorte it reports one closing, found by
        /// its folio. Without it, it reports sales and movements whose dates fall between
        /// fechaInicioDt and fechaFinDt. cajeroId narrows the report to one cashier, and IdSucursal
        /// narrows it to a comma-separated list of branches. RalveTiaEsActivo switches to
        /// queries that also scope by application id. Each total stays 0 when its query finds
        /// nothing.
        /// </summary>
        public static ReporteVentaDetallado GetCorteCajaMov05052021(int? cajeroId, string IdAplicacion, string IdSucursal, int? IdCorte, DateTime fechaInicioDt, DateTime fechaFinDt, string connString, bool RalveTiaEsActivo = true)
        {
            // Receives the detailed sale rows only at the very end of the try block, after all
            // totals are known, and is handed back through the report's dt property.
            DataTable dt = new DataTable();

            string reportTitle = string.Empty;

            // The title depends only on whether IdCorte was passed, not on whether the folio
            // lookup below finds a closing. A folio with no match therefore still gets the closing
            // title, even though the figures then come from the date-range queries.
            if (IdCorte != null)
            {
                reportTitle = "Corte de Caja Z con Movimientos";

            }
            else
            {
                reportTitle = "Reporte de Corte de Caja con Movimientos";
            }

            // A null or empty IdSucursal yields no ids, so sucursalParams stays empty and every
            // branch filter below is skipped by its own IsNullOrEmpty check. Entries are split on
            // commas only; surrounding spaces are removed later when the values are bound.
            // Example: "3, 7" splits into "3" and " 7".
            string[] sucursalIds = string.IsNullOrEmpty(IdSucursal) ? new string[0] : IdSucursal.Split(',');
            string sucursalParams = string.Empty;
            // Builds one placeholder per id in array order, so position i here always matches the
            // @IDSUC parameter with suffix i that AgregarParametrosSucursal binds. Example: two
            // ids give "@IDSUC0,@IDSUC1", which is later placed inside an IN list. Only
            // placeholder names enter the SQL text; the ids themselves travel as parameters.
            for (int i = 0; i < sucursalIds.Length; i++)
            {
                sucursalParams += (i > 0 ? "," : "") + "@IDSUC" + i;
            }

            // Set only when the folio lookup returns a row whose IDCORTE is not null. Every later
            // block branches on it. A non-empty value scopes the query to that closing, and an
            // empty value switches to the date range with the optional cashier and branch filters.
            string IdCajaCorte = string.Empty;
            // Branch and application of the closing that was found. They are bound as @IDSUCURSAL
            // and @IDAPLICACION in the closing-mode queries when RalveTiaEsActivo is true. In the
            // other mode the lookup does not read them, so they stay empty and are never used.
            string IdAplicacionCorte = string.Empty;
            string IdSucursalCorte = string.Empty;
            // Every total and count starts at zero and is overwritten only when its query returns
            // a non-null value, so a query that matches nothing leaves 0 in the report instead of
            // failing.
            double totalVenta = 0.0;
            int noVentas = 0;
            double totalVentaContado = 0.0;
            int noVentasContado = 0;
            double totalVentaCredito = 0.0;
            // Besides being reported, this count decides whether the credit advance query runs at
            // all; it must be filled before that block.
            int NumeroCreditos = 0;
            double AnticiposCredito = 0.0;
            int NumeroAnticiposCredito = 0;
            double Apartados = 0.0;
            // This count decides whether the advance query for IDTIPODOC '3' sales runs, so it
            // must be filled by the block just before it.
            int NumeroApartados = 0;
            double Depositos = 0.0;
            int NumeroDepositos = 0;
            double Retiros = 0.0;
            int NumeroRetiros = 0;
            double DSV = 0.0;
            int NumeroDSV = 0;
            double Abonos = 0.0;
            int NumeroAbonos = 0;
            double TarjetaCredito = 0.0;
            double Efectivo = 0.0;
            // Efectivo, CajaTotal and ventaT are never read from the database. They are derived
            // from the other totals after every query has run, so their inputs must all be filled
            // first.
            double CajaTotal = 0.0;
            double ventaT = 0.0;
            double AnticiposApartados = 0.0;
            int NumeroAnticiposApartados = 0;

            // Column totals over sale rows taken from a separate aggregate query near the end,
            // which uses conditions written like those of the listing that fills dt.
            double SubtotalVentaC = 0.0;
            double TotalIvaVentaC = 0.0;
            double TotalIespsVentaC = 0.0;
            double TotalVentaC = 0.0;

            // Any connection, SQL or parsing failure reaches the catch below and is rethrown, so
            // the caller never gets a partially filled report.
            try
            {

                // The folio lookup runs only when a folio was passed. It sets the closing id and,
                // in one mode, the branch and application that the later blocks depend on.
                if (IdCorte != null)
                {
                    // The using block disposes the connection, and with it the open reader, once
                    // the closing values have been copied into the local strings.
                    using (var connection = new SqlConnection(connString))
                    {
                        var _sql = string.Empty;
                        SqlCommand _cmd;

                        // With RalveTiaEsActivo the lookup also selects IDAPLICACION and can be
                        // narrowed by the branch list. Without it, only IDCORTE is selected and
                        // neither the branch list nor the application takes part.
                        if (RalveTiaEsActivo)
                        {
                            // Without a cashier, any closing carrying this folio in the allowed
                            // branches matches.
                            if (cajeroId == null)
                            {
                                _sql = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    // Only the placeholder list is spliced in; the branch values
                                    // are added as parameters right after the command is built.
                                    _sql += " AND TBACORTE.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                // Called even when IdSucursal is empty. It then adds nothing,
                                // which matches the IN clause left out above.
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                            }
                            else
                            {
                                // With a cashier, the closing must also belong to that user id and
                                // carry IdAplicacion in USUARIOIDAPP.
                                _sql = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO AND IDUSUARIO = @IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACORTE.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            // In this mode neither the branch list nor IdAplicacion narrows the
                            // folio lookup, whether or not a cashier is given.
                            if (cajeroId == null)
                            {
                                _sql = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                            }
                            else
                            {
                                _sql = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO AND IDUSUARIO = @IDCAJERO";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }

                        // Opened only after the command is fully built. The reader stays open
                        // until the using block disposes the connection.
                        connection.Open();
                        SqlDataReader myReader = _cmd.ExecuteReader();

                        if (RalveTiaEsActivo)
                        {
                            // Only the first returned row is read. Any further closings that share
                            // the folio are ignored.
                            if (myReader.Read())
                            {

                                // A null column leaves the string empty, and an empty IdCajaCorte
                                // sends every later query down the date-range path.
                                if (myReader["IDCORTE"] != DBNull.Value)
                                {
                                    IdCajaCorte = myReader["IDCORTE"].ToString();
                                }

                                if (myReader["IDAPLICACION"] != DBNull.Value)
                                {
                                    IdAplicacionCorte = myReader["IDAPLICACION"].ToString();
                                }

                                if (myReader["IDSUCURSAL"] != DBNull.Value)
                                {
                                    IdSucursalCorte = myReader["IDSUCURSAL"].ToString();
                                }

                            }
                        }
                        else
                        {
                            // Only IDCORTE is read here because this form of the query does not
                            // select IDAPLICACION or use the branch.
                            if (myReader.Read())
                            {

                                if (myReader["IDCORTE"] != DBNull.Value)
                                {
                                    IdCajaCorte = myReader["IDCORTE"].ToString();
                                }
                            }
                        }
                    }
                }


                // Sums and counts TBAVENTA rows with CONDPAGO 'AC' that are not cancelled, have
                // AFECTO '-1' and IDTIPODOC '1'. The sum becomes totalVenta, which later feeds
                // both Efectivo and ventaT.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;

                    connection.Open();
                    SqlCommand _cmd;

                    // The closing id is appended to the SQL text instead of being bound. It is the
                    // IDCORTE value copied from TBACORTE by the lookup above.
                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing mode with RalveTiaEsActivo keeps only sales of the found
                            // closing that also carry its branch and application.
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;

                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            // Without RalveTiaEsActivo the closing id alone picks the sales, in
                            // any branch or application.
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND IDCORTE =" + IdCajaCorte;

                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        // Date-range mode. It is reached when no folio was passed or when the
                        // folio lookup found no usable IDCORTE.
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                // SQL Server style 103 renders FECHADEVENTA as dd/mm/yyyy text and
                                // reads it back, which drops the time of day, so every sale
                                // compares as midnight of its day. Example: a sale at 18:30 on the
                                // end day counts as that day's midnight and matches when @hasta is
                                // that day at 00:00 or later. A sale on the start day matches only
                                // if @desde is exactly midnight of that day or earlier.
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                // The IN list is appended only when IdSucursal has entries; its
                                // placeholders are bound right after the command is created.
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);

                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // Adds IDCAJERO and USUARIOIDAPP, so only that cashier's sales
                                // under IdAplicacion are summed.
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            // Without RalveTiaEsActivo the date-range queries apply no branch or
                            // application filter, even when IdSucursal was passed.
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);

                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }

                    }

                    // An aggregate without GROUP BY returns exactly one row. SUM yields NULL when
                    // no rows match while COUNT yields 0, which is why each column is checked for
                    // DBNull before parsing.
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    if (myReader.Read())
                    {
                        // The value goes through ToString and then Parse. Both steps use the
                        // current culture, so they agree on the decimal separator.
                        if (myReader["TOTALVENTA"] != DBNull.Value)
                        {
                            totalVenta = double.Parse(myReader["TOTALVENTA"].ToString());
                        }

                        if (myReader["VENTAS"] != DBNull.Value)
                        {
                            noVentas = int.Parse(myReader["VENTAS"].ToString());
                        }
                    }
                    // Closed explicitly here. The later blocks rely on disposal at the end of
                    // their using block instead.
                    connection.Close();

                }

                // Uses WHERE clauses written like those of the first block for CONDPAGO 'AC', and
                // stores the results in totalVentaContado and noVentasContado.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }

                    }

                    connection.Open();
                    // As in every aggregate block, the connection is opened only after the branch
                    // chain has chosen and built the command.
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    if (myReader.Read())
                    {

                        if (myReader["TOTALVENTACONTADO"] != DBNull.Value)
                        {
                            totalVentaContado = double.Parse(myReader["TOTALVENTACONTADO"].ToString());
                        }

                        if (myReader["VENTASCONTADO"] != DBNull.Value)
                        {
                            noVentasContado = int.Parse(myReader["VENTASCONTADO"].ToString());
                        }
                    }
                    
                }

                // Sums and counts non-cancelled TBAVENTA rows with CONDPAGO 'CR', AFECTO '-1' and
                // IDTIPODOC '1'. totalVentaCredito feeds ventaT, and NumeroCreditos gates the
                // advance query that follows.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form for CONDPAGO 'CR'. It has the same scope as the earlier
                            // sale blocks, with only the payment condition changed.
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // Cashier form for CONDPAGO 'CR'. The branch list still applies
                                // when it is given.
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }

                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    // The count is parsed as an int because COUNT returns an integer column.
                    if (myReader.Read())
                    {

                        if (myReader["TOTALVENTACREDITO"] != DBNull.Value)
                        {
                            totalVentaCredito = double.Parse(myReader["TOTALVENTACREDITO"].ToString());
                        }

                        if (myReader["VENTASCREDITO"] != DBNull.Value)
                        {
                            NumeroCreditos = int.Parse(myReader["VENTASCREDITO"].ToString());
                        }
                    }
                }

                // Skipped when no credit sales matched, which leaves AnticiposCredito and
                // NumeroAnticiposCredito at 0 without another database call.
                if (NumeroCreditos > 0)
                {
                    using (var connection = new SqlConnection(connString))
                    {
                        var _sql = string.Empty;
                        SqlCommand _cmd;

                        if (IdCajaCorte != "")
                        {
                            if (RalveTiaEsActivo)
                            {
                                // Joins each credit sale to its TBAVENTAPAGO rows with IDFPAGO '1'
                                // and sums ANTICIPO, which is taken from the sale. The join yields
                                // one row per matching payment row. A sale with two such payment
                                // rows therefore adds its ANTICIPO twice and counts twice in
                                // NUMANTICIPOS.
                                _sql =
                                    "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                    IdCajaCorte;
                                _cmd = new SqlCommand(_sql, connection);
                                // The payment form code is bound as the string "1" and compared
                                // with TBAVENTAPAGO.IDFPAGO.
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                                _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND IDCORTE =" +
                                    IdCajaCorte;
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }

                        }
                        else
                        {
                            // Date-range form of the credit advance query. It uses the same
                            // cashier, application and branch filters as the credit totals above.
                            if (RalveTiaEsActivo)
                            {
                                if (cajeroId == null)
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    if (!string.IsNullOrEmpty(IdSucursal))
                                    {
                                        _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                    }

                                    _cmd = new SqlCommand(_sql, connection);
                                    AgregarParametrosSucursal(_cmd, sucursalIds);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                                else
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    if (!string.IsNullOrEmpty(IdSucursal))
                                    {
                                        _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                    }

                                    _cmd = new SqlCommand(_sql, connection);
                                    AgregarParametrosSucursal(_cmd, sucursalIds);
                                    // With .Date both bounds are midnight, so, given the day-only
                                    // comparison, every sale from the start day through the end
                                    // day matches whatever times were passed in.
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                                    _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                    _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                            }
                            else
                            {
                                if (cajeroId == null)
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = '1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    _cmd = new SqlCommand(_sql, connection);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                                else
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND AFECTO = '-1'  AND IDTIPODOC = '1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    _cmd = new SqlCommand(_sql, connection);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                            }
                        }


                        connection.Open();

                        SqlDataReader myReader = _cmd.ExecuteReader();

                        if (myReader.Read())
                        {
                            // ANTICIPO here is the sum over the joined rows, not the per-sale
                            // value.
                            if (myReader["ANTICIPO"] != DBNull.Value)
                            {
                                AnticiposCredito = double.Parse(myReader["ANTICIPO"].ToString());
                            }

                            if (myReader["NUMANTICIPOS"] != DBNull.Value)
                            {
                                NumeroAnticiposCredito = int.Parse(myReader["NUMANTICIPOS"].ToString());
                            }
                        }
                    }
                }

                // Sums and counts non-cancelled TBAVENTA rows with IDTIPODOC '3' and CONDPAGO
                // 'AP'. Unlike the sale queries, these have no AFECTO condition, and the total
                // feeds ventaT.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form. The branch, application and closing id come from the
                            // TBACORTE row found at the start.
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }

                    }
                    else
                    {
                        // Date-range form. It uses the same cashier and branch handling as the
                        // sale queries.
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    // A NULL sum or a zero count leaves Apartados at 0 and keeps the advance block
                    // below from running.
                    if (myReader.Read())
                    {

                        if (myReader["TOTALAPARTADOS"] != DBNull.Value)
                        {
                            Apartados = double.Parse(myReader["TOTALAPARTADOS"].ToString());
                        }

                        if (myReader["APARTADOS"] != DBNull.Value)
                        {
                            NumeroApartados = int.Parse(myReader["APARTADOS"].ToString());
                        }
                    }

                }

                // Runs only when at least one IDTIPODOC '3' row matched. Otherwise both advance
                // figures stay at 0.
                if (NumeroApartados > 0)
                {
                    using (var connection = new SqlConnection(connString))
                    {
                        var _sql = string.Empty;
                        SqlCommand _cmd;

                        if (IdCajaCorte != "")
                        {
                            if (RalveTiaEsActivo)
                            {
                                // Like the credit advance query, this joins to TBAVENTAPAGO rows
                                // with IDFPAGO '1'. ANTICIPO is therefore added once per matching
                                // payment row, and NUMANTICIPOAPARTADOS counts joined rows, not
                                // distinct sales.
                                _sql =
                                    "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                    IdCajaCorte;
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                                _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDCORTE =" +
                                    IdCajaCorte;
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }

                        }
                        else
                        {
                            // Date-range form. The cashier and branch filters match the apartado
                            // totals query above.
                            if (RalveTiaEsActivo)
                            {
                                if (cajeroId == null)
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    if (!string.IsNullOrEmpty(IdSucursal))
                                    {
                                        _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                    }

                                    _cmd = new SqlCommand(_sql, connection);
                                    AgregarParametrosSucursal(_cmd, sucursalIds);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                                else
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    if (!string.IsNullOrEmpty(IdSucursal))
                                    {
                                        _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                    }

                                    _cmd = new SqlCommand(_sql, connection);
                                    AgregarParametrosSucursal(_cmd, sucursalIds);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                    _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                            }
                            else
                            {
                                if (cajeroId == null)
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    _cmd = new SqlCommand(_sql, connection);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                                else
                                {
                                    _sql =
                                        "SELECT SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS NUMANTICIPOAPARTADOS FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                                    _cmd = new SqlCommand(_sql, connection);
                                    _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                    _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                    _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                    _cmd.Parameters.AddWithValue("@FPAGO", "1");
                                }
                            }
                        }

                        connection.Open();
                        SqlDataReader myReader = _cmd.ExecuteReader();


                        if (myReader.Read())
                        {
                            // Both advance columns are read from the single aggregate row, and
                            // NULL leaves them at 0.
                            if (myReader["ANTICIPO"] != DBNull.Value)
                            {
                                AnticiposApartados = double.Parse(myReader["ANTICIPO"].ToString());
                            }

                            if (myReader["NUMANTICIPOAPARTADOS"] != DBNull.Value)
                            {
                                NumeroAnticiposApartados = int.Parse(myReader["NUMANTICIPOAPARTADOS"].ToString());
                            }
                        }

                    }
                }

                // Sums and counts TBACAJAMOV rows of TIPO 'D'. Depositos is later added to
                // CajaTotal. Cash-movement rows are dated by FECHA, not FECHADEVENTA.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form. It matches the movement's IDSUCURSAL and IDAPLICACION
                            // against the values of the closing.
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                // FECHA goes through the same style-103 round trip, so movements
                                // compare by calendar day only.
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                // These bounds are cut to midnight with .Date, so movements from
                                // the whole start and end days match.
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    // One aggregate row comes back even when no movements match; the DBNull checks
                    // keep the defaults.
                    if (myReader.Read())
                    {

                        if (myReader["IMPORTE"] != DBNull.Value)
                        {
                            Depositos = double.Parse(myReader["IMPORTE"].ToString());
                        }

                        if (myReader["DEPOSITOS"] != DBNull.Value)
                        {
                            NumeroDepositos = int.Parse(myReader["DEPOSITOS"].ToString());
                        }
                    }
                }

                // Sums and counts TBACAJAMOV rows of TIPO 'R'. Retiros is subtracted when
                // CajaTotal is derived.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form scoped by the branch, application and closing id of the
                            // closing that was found.
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                // Date-range form without a cashier. The branch list still applies
                                // when it is given.
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    if (myReader.Read())
                    {

                        if (myReader["IMPORTE"] != DBNull.Value)
                        {
                            // This sum is the one subtracted from Efectivo to get CajaTotal.
                            Retiros = double.Parse(myReader["IMPORTE"].ToString());
                        }

                        if (myReader["RETIROS"] != DBNull.Value)
                        {
                            NumeroRetiros = int.Parse(myReader["RETIROS"].ToString());
                        }
                    }
                }

                // Sums and counts TBACAJAMOV rows of TIPO 'DSV'. The result is reported as is and
                // takes no part in Efectivo, CajaTotal or ventaT.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form, with the same scoping as the other movement queries.
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBACAJAMOV.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                // Here the bounds are cut to midnight with .Date, so the whole
                                // start and end days match.
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    if (myReader.Read())
                    {

                        if (myReader["IMPORTE"] != DBNull.Value)
                        {
                            // DSV stays 0 when the sum is NULL.
                            DSV = double.Parse(myReader["IMPORTE"].ToString());
                        }

                        if (myReader["NODSV"] != DBNull.Value)
                        {
                            NumeroDSV = int.Parse(myReader["NODSV"].ToString());
                        }
                    }
                }

                // Sums and counts TBAABONO rows with IDESTATUS '2' and IDFPAGO '1', dated by
                // FECHA. Abonos is reported on its own and feeds none of the derived figures.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing form. Rows must carry the closing's branch, application and
                            // id, as well as the status and payment code.
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND IDFPAGO = @FPAGO AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND IDFPAGO = @FPAGO AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@FPAGO", "1");
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND IDFPAGO = @FPAGO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAABONO.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE IDESTATUS = '2' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND IDFPAGO = @FPAGO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAABONO.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                // The status column is written with its table name here; the
                                // condition is the same as in the other forms.
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE TBAABONO.IDESTATUS = '2' AND IDFPAGO = @FPAGO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDABONO)AS ABONOS FROM TBAABONO WHERE TBAABONO.IDESTATUS = '2' AND IDCAJERO=@IDCAJERO AND IDFPAGO = @FPAGO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@FPAGO", "1");
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    if (myReader.Read())
                    {

                        if (myReader["IMPORTE"] != DBNull.Value)
                        {
                            // Abonos and NumeroAbonos stay 0 when no row matches.
                            Abonos = double.Parse(myReader["IMPORTE"].ToString());
                        }

                        if (myReader["ABONOS"] != DBNull.Value)
                        {
                            NumeroAbonos = int.Parse(myReader["ABONOS"].ToString());
                        }
                    }
                }

                // This block binds its literal filter values as parameters instead of writing them
                // into the SQL. @VC serves both the CANCELADO test and the AFECTO test.
                using (var connection = new SqlConnection(connString))
                {
                    var _sql = string.Empty;
                    SqlCommand _cmd;

                    if (IdCajaCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // This sums payments with IDFPAGO '2' on valid sales. Both the
                            // date-range and the closing forms restrict to CONDPAGO 'AC'.
                            // Only the TOTAL column is read, and it becomes
                            // TarjetaCredito, which is subtracted from cash sales below.
                            _sql =
                                "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND CONDPAGO = 'AC' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            // The payment code bound here is "2", unlike the "1" used by the
                            // advance and abono queries.
                            _cmd.Parameters.AddWithValue("@FPAGO", "2");
                            _cmd.Parameters.AddWithValue("@VC", "-1");
                            _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            _cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                            _cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                        }
                        else
                        {
                            _sql =
                                "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND CONDPAGO = 'AC' AND IDCORTE =" +
                                IdCajaCorte;
                            _cmd = new SqlCommand(_sql, connection);
                            _cmd.Parameters.AddWithValue("@FPAGO", "2");
                            _cmd.Parameters.AddWithValue("@VC", "-1");
                            _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        }


                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (cajeroId == null)
                            {
                                // The date condition comes before CONDPAGO here. AND makes the
                                // order of the conditions irrelevant to the result.
                                _sql =
                                "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@FPAGO", "2");
                                _cmd.Parameters.AddWithValue("@VC", "-1");
                                _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    _sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                                }

                                _cmd = new SqlCommand(_sql, connection);
                                AgregarParametrosSucursal(_cmd, sucursalIds);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                // SqlClient matches named parameters by name, so the order of
                                // these calls has no effect on the query.
                                _cmd.Parameters.AddWithValue("@VC", "-1");
                                _cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                _cmd.Parameters.AddWithValue("@FPAGO", "2");
                                _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            }
                        }
                        else
                        {
                            if (cajeroId == null)
                            {
                                _sql =
                                    "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@FPAGO", "2");
                                _cmd.Parameters.AddWithValue("@VC", "-1");
                                _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            }
                            else
                            {
                                _sql =
                                    "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDTIPODOC = @TIPODOC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                                _cmd = new SqlCommand(_sql, connection);
                                _cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                _cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                _cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                _cmd.Parameters.AddWithValue("@VC", "-1");
                                _cmd.Parameters.AddWithValue("@FPAGO", "2");
                                _cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            }
                        }
                    }

                    connection.Open();
                    SqlDataReader myReader = _cmd.ExecuteReader();

                    // Only one row is read, and only its TOTAL column is used.
                    if (myReader.Read())
                    {

                        if (myReader["TOTAL"] != DBNull.Value)
                        {
                            // This value is subtracted from totalVenta to give Efectivo.
                            TarjetaCredito = double.Parse(myReader["TOTAL"].ToString());
                        }

                    }
                }




                // This connection is opened now, but its command executes only at the end, after
                // the totals reader on sqlCon2 has been closed.
                SqlConnection sqlCon = new SqlConnection(connString);

                sqlCon.Open();
                // Every branch below assigns both, so the listing command always exists when it is
                // executed.
                string sql;
                SqlCommand cmd;


                // The listing selects one row per non-cancelled IDTIPODOC '1' sale that has
                // CONDPAGO 'AC' and a folio. It has no AFECTO condition. FECHADEVENTA is returned
                // as dd/mm/yyyy text through style 103.
                if (IdCajaCorte != "")
                {
                    if (RalveTiaEsActivo)
                    {

                        // Closing form. It is limited to the closing's branch and application.
                        sql =
                            "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                            IdCajaCorte;
                        cmd = new SqlCommand(sql, sqlCon);
                        cmd.Parameters.AddWithValue("@FPAGO", "1");
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);

                    }
                    else
                    {
                        // Closing form without RalveTiaEsActivo. The closing id alone selects the
                        // rows.
                        sql =
                            "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDCORTE =" +
                            IdCajaCorte;
                        cmd = new SqlCommand(sql, sqlCon);
                        cmd.Parameters.AddWithValue("@FPAGO", "1");
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                    }
                }
                else
                {
                    if (RalveTiaEsActivo)
                    {
                        if (cajeroId == null)
                        {
                            // Date-range form without a cashier. The branch list is applied when
                            // it is given.
                            sql =
                                "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                            }

                            cmd = new SqlCommand(sql, sqlCon);
                            AgregarParametrosSucursal(cmd, sucursalIds);
                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@FPAGO", "1");
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        }
                        else
                        {
                            sql =
                                "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (IDCAJERO=@IDCAJERO) AND (USUARIOIDAPP=@USUARIOIDAPP) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                            }

                            cmd = new SqlCommand(sql, sqlCon);
                            AgregarParametrosSucursal(cmd, sucursalIds);
                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            // In this branch @TIPODOC is bound to the int value of
                            // TipoDocEnum.Nota, so it travels as an int rather than as the string
                            // "1".
                            cmd.Parameters.AddWithValue("@TIPODOC", (int)TipoDocEnum.Nota);
                            cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        // Without RalveTiaEsActivo the listing applies no branch filter, whether
                        // or not a cashier is given.
                        if (cajeroId == null)
                        {
                            sql =
                                "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";
                            cmd = new SqlCommand(sql, sqlCon);
                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@FPAGO", "1");
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        }
                        else
                        {
                            sql =
                                "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> '-1' AND (IDCAJERO=@IDCAJERO) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";
                            cmd = new SqlCommand(sql, sqlCon);
                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            // The document type again comes from TipoDocEnum.Nota as an int in
                            // this cashier branch.
                            cmd.Parameters.AddWithValue("@TIPODOC", (int)TipoDocEnum.Nota);
                            cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                        }
                    }
                }


                // A second connection is used for the totals reader, which is closed once its
                // row is read. Reusing sqlCon for the listing would need two active readers on
                // one connection.
                SqlConnection sqlCon2 = new SqlConnection(connString);

                // Opened before the totals command is built. The reader executed on it is closed
                // before the listing runs on sqlCon.
                sqlCon2.Open();

                string sql2;
                SqlCommand cmd2;
                // Sums SUBTOTAL, TOTALIVA, TOTALIESPS and TOTAL over TBAVENTA rows with the
                // document type, a folio, CONDPAGO 'AC', not cancelled, plus the closing or date
                // scope.
                if (IdCajaCorte != "")
                {

                    if (RalveTiaEsActivo)
                    {
                        // Closing form. It uses the same branch, application and closing id as
                        // every other closing-mode query.
                        sql2 =
                            "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDSUCURSAL = @IDSUCURSAL AND CANCELADO <> -1 AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" +
                            IdCajaCorte;
                        cmd2 = new SqlCommand(sql2, sqlCon2);
                        cmd2.Parameters.AddWithValue("@FPAGO", "1");
                        cmd2.Parameters.AddWithValue("@VC", "-1");
                        cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd2.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalCorte);
                        cmd2.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionCorte);
                    }
                    else
                    {
                        sql2 =
                            "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND CANCELADO <> -1 AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDCORTE =" +
                            IdCajaCorte;
                        cmd2 = new SqlCommand(sql2, sqlCon2);
                        cmd2.Parameters.AddWithValue("@FPAGO", "1");
                        cmd2.Parameters.AddWithValue("@VC", "-1");
                        cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                    }
                }
                else
                {
                    if (RalveTiaEsActivo)
                    {
                        if (cajeroId == null)
                        {
                            // Date-range form without a cashier. The branch list is appended when
                            // it is given.
                            sql2 =
                                "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql2 += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                            }

                            cmd2 = new SqlCommand(sql2, sqlCon2);
                            AgregarParametrosSucursal(cmd2, sucursalIds);
                            cmd2.Parameters.AddWithValue("@FPAGO", "2");
                            cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd2.Parameters.AddWithValue("@VC", "-1");
                            cmd2.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd2.Parameters.AddWithValue("@hasta", fechaFinDt);
                        }
                        else
                        {
                            sql2 =
                                "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND (IDCAJERO=@IDCAJERO) AND (USUARIOIDAPP = @USUARIOIDAPP) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql2 += " AND TBAVENTA.IDSUCURSAL IN (" + sucursalParams + ")";
                            }

                            cmd2 = new SqlCommand(sql2, sqlCon2);
                            AgregarParametrosSucursal(cmd2, sucursalIds);
                            cmd2.Parameters.AddWithValue("@FPAGO", "2");
                            cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd2.Parameters.AddWithValue("@VC", "-1");
                            cmd2.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd2.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd2.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            cmd2.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        // Without RalveTiaEsActivo and without a cashier, the totals cover every
                        // branch and application in the date range.
                        if (cajeroId == null)
                        {
                            sql2 =
                                "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";
                            cmd2 = new SqlCommand(sql2, sqlCon2);
                            cmd2.Parameters.AddWithValue("@FPAGO", "2");
                            cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd2.Parameters.AddWithValue("@VC", "-1");
                            cmd2.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd2.Parameters.AddWithValue("@hasta", fechaFinDt);
                        }
                        else
                        {
                            sql2 =
                                "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC) AND (IDCAJERO=@IDCAJERO) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // In non-cloud cashier mode the branch filter uses the @IDSUC
                                // placeholders. They are bound a few lines below, under the
                                // same IdSucursal condition, so the SQL and the parameters are
                                // added or left out together.
                                sql2 += " AND IDSUCURSAL IN (" + sucursalParams + ")";
                            }

                            cmd2 = new SqlCommand(sql2, sqlCon2);
                            cmd2.Parameters.AddWithValue("@FPAGO", "2");
                            cmd2.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd2.Parameters.AddWithValue("@VC", "-1");
                            cmd2.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd2.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd2.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd2, sucursalIds);
                            }
                        }
                    }
                }


                // cmd2 is assigned by every branch above. Its reader runs on sqlCon2 while sqlCon
                // has no reader open yet.
                SqlDataReader dr = cmd2.ExecuteReader();

                // The four sums come from a single row, and any that is NULL keeps its 0 default.
                if (dr.Read())
                {
                    if (dr["SUBTOTAL"] != DBNull.Value)
                    {
                        SubtotalVentaC = double.Parse(dr["SUBTOTAL"].ToString());
                    }

                    if (dr["TOTALIVA"] != DBNull.Value)
                    {
                        TotalIvaVentaC = double.Parse(dr["TOTALIVA"].ToString());
                    }

                    if (dr["TOTALIESPS"] != DBNull.Value)
                    {
                        TotalIespsVentaC = double.Parse(dr["TOTALIESPS"].ToString());
                    }

                    if (dr["TOTAL"] != DBNull.Value)
                    {
                        TotalVentaC = double.Parse(dr["TOTAL"].ToString());
                    }
                }
                // The reader and sqlCon2 are closed before the listing executes on sqlCon.
                dr.Close();
                sqlCon2.Close();

                // Example: totalVenta 1000 and TarjetaCredito 250 give Efectivo 750.
                Efectivo = totalVenta - TarjetaCredito;
                // Continuing the example, with Retiros 100 and Depositos 50, CajaTotal is (750 -
                // 100) + 50 = 700. Advances, abonos and DSV do not enter this figure.
                CajaTotal = (Efectivo - Retiros) + Depositos;
                // ventaT adds the credit sales, the CONDPAGO 'AC' sales and the apartados.
                // Example: 300 + 1000 + 200 = 1500.
                ventaT = totalVentaCredito + totalVenta + Apartados;

                // Executes the listing last and loads every returned row into dt. Its columns are
                // those of the SELECT, with FECHADEVENTA as text.
                dt.Load(cmd.ExecuteReader());
                // Closes the listing connection once the rows are in memory.
                sqlCon.Close();
            }
            catch (Exception exception)
            {
                throw exception;
            }

            // Every field comes from a local filled above. NombreReporte is the title chosen at
            // the start, and dt holds the listing.
            return new ReporteVentaDetallado
            {
                TotalVenta = totalVenta,
                NumeroTotalVenta = noVentas,
                TotalVentaContado = totalVentaContado,
                NoVentasContado = noVentasContado,
                TotalVentaCredito = totalVentaCredito,
                NumeroVentasCredito = NumeroCreditos,
                AnticiposCredito = AnticiposCredito,
                NumeroAnticiposCredito = NumeroAnticiposCredito,
                Apartados = Apartados,
                NumeroApartados = NumeroApartados,
                Depositos = Depositos,
                NumeroDepositos = NumeroDepositos,
                Retiros = Retiros,
                NumeroRetiros = NumeroRetiros,
                DSV = DSV,
                NumeroDSV = NumeroDSV,
                Abonos = Abonos,
                NumeroAbonos = NumeroAbonos,
                TarjetaCredito = TarjetaCredito,
                Efectivo = Efectivo,
                TotalCaja = CajaTotal,
                NombreReporte = reportTitle,
                Ventat = ventaT,
                AnticiposApartados = AnticiposApartados,
                NumeroAnticiposApartados = NumeroAnticiposApartados,
                SubtotalVentaC = SubtotalVentaC,
                TotalIvaVentaC = TotalIvaVentaC,
                TotalIespsVentaC = TotalIespsVentaC,
                TotalVentaC = TotalVentaC,
                dt = dt
            };
        }

        private static void AgregarParametrosSucursal(SqlCommand cmd, string[] sucursalIds)
        {
            // The loop runs over the same array that produced sucursalParams, so the number of
            // parameters always equals the number of placeholders.
            for (int i = 0; i < sucursalIds.Length; i++)
            {
                // Trim removes the spaces left by the comma split. Example: "3, 7" binds "3" to
                // @IDSUC0 and "7" to @IDSUC1.
                cmd.Parameters.AddWithValue("@IDSUC" + i, sucursalIds[i].Trim());
            }
        }
    }
}
