/*
 * Produces a sales-and-profit report over document types 1 and 2: three aggregate queries sum net
 * amount, cost and calculated cost, first for all sales and then for the CONDPAGO 'AC' and 'CR'
 * lines, and a fourth query loads the individual sale lines into a DataTable. Each query picks one
 * of four SQL texts, depending on RalveTiaEsActivo and on whether IdCajero is null. Results build
 * up in local variables that are packed into a ReporteVentaDetallado at the end. The profit and
 * its percentage are derived after each aggregate, using the formula chosen by glbUtilidad. For
 * the branch filter, FiltroSucursalVenta appends an IN clause of numbered placeholders and
 * AgregarParametrosSucursalVenta binds one value per placeholder; both split IdSucursal through
 * SepararSucursalesVenta, so names and values stay paired when both receive the same string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Builds the detailed sales report for document types 1 and 2 between FechaInicio and
        /// FechaFin. It runs three aggregate queries (all sales, cash only, credit only) and one
        /// detail query, each on its own connection. With RalveTiaEsActivo true, sales are
        /// also matched on IdAplicacion and can be filtered by a comma-separated IdSucursal list.
        /// With it false, neither IdAplicacion nor IdSucursal is used. A null IdCajero means all
        /// cashiers. glbUtilidad selects how profit and the profit percentage are computed.
        /// </summary>
        public static ReporteVentaDetallado GetVentasDetalladasTipoDocUtilidad(int? IdCajero, string IdAplicacion, string IdSucursal, DateTime FechaInicio, DateTime FechaFin, string CadenaConexion, int? glbCostosNetos, int? glbUtilidad, bool RalveTiaEsActivo = true)
        {
            // Receives every column of the final detail query and is handed to the result as is;
            // the three aggregate regions never touch it.
            DataTable dt = new DataTable();

            #region Total Ventas

            // Every accumulator starts at zero, so a period with no matching lines, or a SUM that
            // comes back NULL, reports zeros rather than failing.
            double total = 0.0;
            double totalCosto = 0.0;
            double totalCostoCalc = 0.0;
            // LC_UtilidaPorc is only an intermediate ratio for the glbUtilidad == 1 formula;
            // LC_UtilidadPorc is the value that reaches the result.
            double LC_Utilidad = 0.0;
            double LC_UtilidaPorc = 0.0;
            double LC_UtilidadPorc = 0.0;
            // The cash group mirrors the overall group one to one and is filled only by the second
            // query.
            double totalContado = 0.0;
            double totalCostoContado = 0.0;
            double totalCostoCalcContado = 0.0;
            double UtilidadContado = 0.0;
            double LC_UtilidaPorcContado = 0.0;
            double UtilidadPorcentajeContado = 0.0;
            // The credit group mirrors the overall group and is filled only by the third query.
            double totalCredito = 0.0;
            double totalCostoCredito = 0.0;
            double totalCostoCalcCredito = 0.0;
            double UtilidadCredito = 0.0;
            double LC_UtilidaPorcCredito = 0.0;
            double UtilidadPorcentajeCredito = 0.0;

            // Covers all four queries, so a failure in any of them leaves the caller with an
            // exception and no partially filled report.
            try
            {
                // Shared by all four regions and reassigned in each one; every branch of every
                // region assigns cmd before ExecuteReader, so a new branch must do the same.
                SqlCommand cmd;
                SqlDataReader dr;

                // Each aggregate gets its own connection, and disposing it at the end of the using
                // block ends that query before the next region opens another one.
                using (SqlConnection cnx = new SqlConnection(CadenaConexion))
                {
                    string strSql = string.Empty;

                    // Together, RalveTiaEsActivo and the presence of a cashier select one of four
                    // SQL texts; only the RalveTiaEsActivo branches accept the IdSucursal filter.
                    if (RalveTiaEsActivo == true)
                    {
                        if (IdCajero == null)
                        {
                            // The same @VC value is tested twice, with CANCELADO required to
                            // differ from it and AFECTO required to equal it. Converting
                            // FECHADEVENTA to text with style 103 and back drops its time, so
                            // BETWEEN compares whole days. If FechaInicio carries a time such as
                            // 10:00, sales from that first day compare as midnight and fall
                            // outside the range. Lines with a non-null IDESTATUSART and sales
                            // without a FOLIO are excluded.
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTAART.IDESTATUSART IS NULL";

                            // The IN clause is appended to the end of the WHERE text, so it is
                            // combined with AND; this works because this text has no ORDER BY to
                            // place it after.
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            // @VC and both document types are bound as strings, so SQL Server
                            // converts them to the column types when comparing.
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            // Binds @IDSUCURSAL0, @IDSUCURSAL1 and so on to match the names
                            // appended above; with an empty IdSucursal it adds nothing, which
                            // matches the skipped filter.
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                        else
                        {
                            // Adds two conditions to the all-cashier text: the cashier, and
                            // USUARIOIDAPP equal to IdAplicacion. The cashier branches under
                            // RalveTiaEsActivo are the only places IdAplicacion is bound.
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            // In this branch IdCajero is known to be non-null, so the parameter
                            // carries its integer value.
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                    }
                    else
                    {
                        // Without RalveTiaEsActivo, no branch filter and no USUARIOIDAPP condition
                        // is applied, so IdSucursal and IdAplicacion have no effect.
                        if (IdCajero == null)
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        }
                        else
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // The connection is opened only after the command is fully built, so a failure
                    // while building the text never leaves an open connection behind.
                    cnx.Open();

                    dr = cmd.ExecuteReader();

                    // A SUM with no GROUP BY returns exactly one row even when nothing matches,
                    // with NULL in every column; the DBNull checks below then leave the totals at
                    // zero.
                    if (dr.Read())
                    {
                        if (dr["TOTAL"] != DBNull.Value)
                        {
                            // The value is parsed from its text form; both the conversion to text
                            // and the parse use the current culture.
                            total = double.Parse(dr["TOTAL"].ToString());
                        }
                        if (dr["COSTOTOTAL"] != DBNull.Value)
                        {
                            totalCosto = double.Parse(dr["COSTOTOTAL"].ToString());
                        }
                        if (dr["COSTOCALCTOTAL"] != DBNull.Value)
                        {
                            totalCostoCalc = double.Parse(dr["COSTOCALCTOTAL"].ToString());
                        }
                    }
                }

                // Mode 1 measures markup over the calculated cost. For total 150 and
                // totalCostoCalc 100, the profit is 50, the ratio is 1.5 and the percentage is
                // 0.5. Any other glbUtilidad, including null, takes the else branch.
                if (glbUtilidad == 1)
                {
                    LC_Utilidad = total - totalCostoCalc;
                    // Dividing doubles by zero does not throw; it yields Infinity, or NaN for 0/0,
                    // and the next line replaces either result with 0 when the calculated cost is
                    // zero.
                    LC_UtilidaPorc = total / totalCostoCalc;
                    LC_UtilidadPorc = totalCostoCalc != 0 ? LC_UtilidaPorc - 1 : 0;
                }
                else
                {
                    // Any mode other than 1 measures margin on the sale against COSTO. For total
                    // 150 and totalCosto 100, the profit is 50 and the percentage is 50/150, about
                    // 0.333.
                    LC_Utilidad = total - totalCosto;
                    // A zero total gives a percentage of 0 even when the profit is negative; for
                    // example, total 0 and cost 20 give a profit of -20 and a percentage of 0.
                    LC_UtilidadPorc = total != 0 ? LC_Utilidad / total : 0;
                }

                #endregion

                #region Total Contado

                // This region repeats the same four query shapes, adding only CONDPAGO = 'AC'. Its
                // figures land in the Contado accumulators.
                using (SqlConnection cnx = new SqlConnection(CadenaConexion))
                {
                    string strSql = string.Empty;

                    if (RalveTiaEsActivo == true)
                    {
                        if (IdCajero == null)
                        {
                            // The only difference from the overall all-cashier text is the
                            // CONDPAGO = 'AC' condition; any change to the shared filters has to
                            // be repeated in every region to keep the subtotals comparable.
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.CONDPAGO = 'AC' AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                        else
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTA.CONDPAGO = 'AC' AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.CONDPAGO = 'AC' AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        }
                        else
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.CONDPAGO = 'AC' AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // A new connection is opened for this region; it does not reuse the one from
                    // the overall totals.
                    cnx.Open();

                    dr = cmd.ExecuteReader();

                    // As above, the aggregate returns one row, and NULL sums leave the cash
                    // figures at zero.
                    if (dr.Read())
                    {
                        if (dr["TOTAL"] != DBNull.Value)
                        {
                            totalContado = double.Parse(dr["TOTAL"].ToString());
                        }
                        if (dr["COSTOTOTAL"] != DBNull.Value)
                        {
                            totalCostoContado = double.Parse(dr["COSTOTOTAL"].ToString());
                        }
                        if (dr["COSTOCALCTOTAL"] != DBNull.Value)
                        {
                            totalCostoCalcContado = double.Parse(dr["COSTOCALCTOTAL"].ToString());
                        }
                    }
                }

                // Same mode-1 formula applied to the cash figures. For totalContado 80 and
                // totalCostoCalcContado 0, the profit is 80 and the percentage falls back to 0.
                if (glbUtilidad == 1)
                {
                    UtilidadContado = totalContado - totalCostoCalcContado;
                    LC_UtilidaPorcContado = totalContado / totalCostoCalcContado;
                    UtilidadPorcentajeContado = totalCostoCalcContado != 0 ? LC_UtilidaPorcContado - 1 : 0;
                }
                else
                {
                    // Same margin formula as the overall totals, applied to cash lines against
                    // COSTO.
                    UtilidadContado = totalContado - totalCostoContado;
                    UtilidadPorcentajeContado = totalContado != 0 ? UtilidadContado / totalContado : 0;
                }

                #endregion

                #region Total Crédito

                // Credit lines are those with CONDPAGO = 'CR'. Lines with any other CONDPAGO count
                // in the overall totals but in neither subtotal, so cash plus credit need not
                // equal the total.
                using (SqlConnection cnx = new SqlConnection(CadenaConexion))
                {
                    string strSql = string.Empty;

                    if (RalveTiaEsActivo == true)
                    {
                        if (IdCajero == null)
                        {
                            // The only difference from the overall all-cashier text is the
                            // CONDPAGO = 'CR' condition.
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.CONDPAGO = 'CR' AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                        else
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTA.CONDPAGO = 'CR' AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                strSql += FiltroSucursalVenta("TBAVENTA.IDSUCURSAL", IdSucursal);
                            }

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            AgregarParametrosSucursalVenta(cmd, IdSucursal);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTA.CONDPAGO = 'CR' AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        }
                        else
                        {
                            strSql = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL ,SUM(TBAVENTAART.COSTO) AS COSTOTOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALCTOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND IDCAJERO=@IDCAJERO AND TBAVENTA.CONDPAGO = 'CR' AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(strSql, cnx);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    cnx.Open();

                    dr = cmd.ExecuteReader();

                    // The single aggregate row fills the credit accumulators; NULL sums leave them
                    // at zero.
                    if (dr.Read())
                    {
                        if (dr["TOTAL"] != DBNull.Value)
                        {
                            totalCredito = double.Parse(dr["TOTAL"].ToString());
                        }
                        if (dr["COSTOTOTAL"] != DBNull.Value)
                        {
                            totalCostoCredito = double.Parse(dr["COSTOTOTAL"].ToString());
                        }
                        if (dr["COSTOCALCTOTAL"] != DBNull.Value)
                        {
                            totalCostoCalcCredito = double.Parse(dr["COSTOCALCTOTAL"].ToString());
                        }
                    }
                }

                // Same markup formula as the other regions, applied to the credit figures; a zero
                // calculated cost gives a percentage of 0.
                if (glbUtilidad == 1)
                {
                    UtilidadCredito = totalCredito - totalCostoCalcCredito;
                    LC_UtilidaPorcCredito = totalCredito / totalCostoCalcCredito;
                    UtilidadPorcentajeCredito = totalCostoCalcCredito != 0 ? LC_UtilidaPorcCredito - 1 : 0;
                }
                else
                {
                    // Margin formula on the credit figures; a zero credit total gives a percentage
                    // of 0.
                    UtilidadCredito = totalCredito - totalCostoCredito;
                    UtilidadPorcentajeCredito = totalCredito != 0 ? UtilidadCredito / totalCredito : 0;
                }

                #endregion

                #region Total general

                // The detail rows use a fourth connection, which is opened before the query text
                // is chosen.
                SqlConnection cn = new SqlConnection(CadenaConexion);

                cn.Open();

                string sql;

                if (RalveTiaEsActivo == true)
                {
                    if (IdCajero == null)
                    {
                        // Returns one row per sale line, with product data, price, discount, cost
                        // and payment condition. FECHADEVENTA comes back as dd/mm/yyyy text
                        // through style 103, so consumers of dt receive a string, not a date.
                        sql = @"SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += FiltroSucursalVenta("TBAVENTA.IdSucursal", IdSucursal);
                        }

                        // ORDER BY is appended after the optional IN clause, because the branch
                        // condition has to stay inside the WHERE part.
                        sql += " ORDER BY FOLIO";
                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosSucursalVenta(cmd, IdSucursal);
                    }
                    else
                    {
                        // The cashier detail text filters on IDCAJERO and on USUARIOIDAPP bound to
                        // IdAplicacion, in the same way as the cashier aggregates.
                        sql = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += FiltroSucursalVenta("TBAVENTA.IdSucursal", IdSucursal);
                        }

                        sql += " ORDER BY FOLIO";
                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        AgregarParametrosSucursalVenta(cmd, IdSucursal);
                    }
                }
                else
                {
                    if (IdCajero == null)
                    {
                        // Here TBAVENTA joins TBAVENTAART on IDVENTA alone, without the
                        // IdAplicacion match used by the other texts, and the ORDER BY is already
                        // part of the literal because no filter is appended.
                        sql = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = @TIPODOC OR TBAVENTA.IDTIPODOC = @TIPODOCF) AND TBAVENTAART.IDESTATUSART IS NULL ORDER BY TBAVENTA.FOLIO";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                    }
                    else
                    {
                        sql = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 ) AND TBAVENTAART.IDESTATUSART IS NULL ORDER BY TBAVENTA.FOLIO";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        cmd.Parameters.AddWithValue("@TIPODOCF", "2");
                    }
                }

                // Load reads the whole result set into dt, creating its columns from the selected
                // fields, and keeps the rows in FOLIO order.
                dt.Load(cmd.ExecuteReader());
                cn.Close();

            }
            catch (Exception ex)
            {
                // Passes the exception on to the caller, so a failure in any query ends the method
                // without a return value.
                throw ex;
            }

            // Both COSTO and COSTOCALC sums are returned in every mode, so callers can show either
            // cost even though only one of them fed the profit.
            return new ReporteVentaDetallado()
            {
                ImporteTotal = total,
                CostoTotal = totalCosto,
                CostoCalcTotal = totalCostoCalc,
                Utilidad = LC_Utilidad,
                UtilidadPorcentaje = LC_UtilidadPorc,
                ImporteTotalContado = totalContado,
                CostoTotalContado = totalCostoContado,
                CostoCalcTotalContado = totalCostoCalcContado,
                UtilidadContado = UtilidadContado,
                UtilidadPorcentajeContado = UtilidadPorcentajeContado,
                ImporteTotalCredito = totalCredito,
                CostoTotalCredito = totalCostoCredito,
                CostoCalcTotalCredito = totalCostoCalcCredito,
                UtilidadCredito = UtilidadCredito,
                UtilidadPorcentajeCredito = UtilidadPorcentajeCredito,
                dt = dt
            };

            #endregion
        }

        /// <summary>
        /// Splits a comma list and trims whitespace, then single quotes, then whitespace again. For
        /// example, "1, '2' ,' 3'" gives "1", "2", "3". Empty entries are kept, so "1,,2" gives
        /// three values, one of them empty. A null argument throws, so callers check IsNullOrEmpty
        /// first.
        /// </summary>
        private static string[] SepararSucursalesVenta(string IdSucursal)
        {
            return IdSucursal.Split(',').Select(s => s.Trim().Trim('\'').Trim()).ToArray();
        }

        private static string FiltroSucursalVenta(string columna, string IdSucursal)
        {
            // The split must be the same one AgregarParametrosSucursalVenta performs, so that n
            // placeholders receive exactly n bound values.
            string[] sucursales = SepararSucursalesVenta(IdSucursal);
            string[] nombres = new string[sucursales.Length];

            for (int i = 0; i < sucursales.Length; i++)
            {
                // The names are numbered from zero in list order; AgregarParametrosSucursalVenta
                // relies on this same numbering.
                nombres[i] = "@IDSUCURSAL" + i;
            }

            // The column name is inserted as text, so it must be a fixed identifier supplied by
            // the caller, as every call in this method does.
            return " AND " + columna + " IN (" + string.Join(",", nombres) + ")";
        }

        private static void AgregarParametrosSucursalVenta(SqlCommand cmd, string IdSucursal)
        {
            // With no list there is no filter text, so nothing is bound; this lets the callers
            // call it without checking first.
            if (string.IsNullOrEmpty(IdSucursal))
            {
                return;
            }

            string[] sucursales = SepararSucursalesVenta(IdSucursal);

            for (int i = 0; i < sucursales.Length; i++)
            {
                // Each value is bound as a string. A whitespace-only IdSucursal passes the guard
                // above and binds one empty value, @IDSUCURSAL0.
                cmd.Parameters.AddWithValue("@IDSUCURSAL" + i, sucursales[i]);
            }
        }
    }
}
