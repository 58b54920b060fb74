/*
 * Builds a per-product-group sales report from SQL Server by running three aggregate queries over
 * sale lines joined to products, and then a detail query whose rows load into a DataTable. Each
 * query picks one of four SQL texts from two switches: RalveTiaEsActivo, which also matches lines
 * on application and allows a branch filter, and whether a cashier is given. The first aggregate
 * spans every payment condition, while the second keeps CONDPAGO 'AC' and the third keeps 'CR'.
 * The second and third feed the cash and credit totals, counts and profit ratios of the returned
 * ReporteVentaDetallado. glbCostosNetos picks the COSTO or COSTOCALC sum, and glbUtilidad picks
 * profit measured against cost or against the sale total.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns cash and credit totals, quantities, sale counts and profit ratios for the
        /// product group in IdGrupo over the date range, together with a table of the invoiced
        /// lines. IdCajero == null means all cashiers. A null or empty IdSucursal means all
        /// branches. RalveTiaEsActivo selects the cloud query form, which joins sale lines on the
        /// application as well; IdAplicacion, the cashier's USUARIOIDAPP, applies only with a
        /// cashier.
        /// </summary>
        public static ReporteVentaDetallado GetVentasDetalladasTipoDocUtilidadGrupo(int? IdCajero, string IdAplicacion, string IdSucursal, int? IdGrupo,

           DateTime FechaInicio, DateTime FechaFin, string CadenaConexion, int? glbCostosNetos, int? glbUtilidad, bool RalveTiaEsActivo = true)
        {
            // dt receives the detail rows and is returned even when the detail query matches
            // nothing. The counters declared here start at 0 and stay 0 when their query finds no
            // lines, because each aggregate then reads DBNull and maps it to 0.
            DataTable dt = new DataTable();
            double TotalVContado = 0, UtilidadPorContado = 0, UtilidadPorCredito = 0;
            int VCantidadC = 0, NoVentasCredito = 0, NoVentasContado = 0, VCantidadCr = 0;
            double TotalVentasCr = 0, UtilidadContado = 0;

            // Every query runs inside this block and the catch rethrows, so the caller gets either
            // a fully built report or the exception, never a partly filled result.
            try
            {

                // These locals belong to the first aggregate. It has no CONDPAGO filter, so it
                // sums lines of every payment condition together.
                double TotalVContadoRespaldo = 0;
                float CantidadVContado = 0;
                double TotalCosto = 0, UtilidadContadoRespaldo = 0, UtilidadPorcContado = 0, UtilidadPorcContadoRespaldo = 0;

                // Each aggregate query gets its own connection in a using block, so that
                // connection is closed before the next query opens another.
                using (SqlConnection CON = new SqlConnection(CadenaConexion))
                {
                    string SQL = string.Empty;
                    SqlCommand cmd;

                    // With RalveTiaEsActivo the join also requires TBAVENTAART.IDAPLICACION to
                    // equal the sale's IdAplicacion. A line is therefore counted only under the
                    // sale whose IDVENTA and application both match, and only this form adds the
                    // branch filter.
                    if (RalveTiaEsActivo == true)
                    {

                        if (IdCajero == null)
                        {
                            // IdGrupo is written into the text as its number, so 7 gives IDGRUPO
                            // IN (7). The date test turns FECHADEVENTA into a dd/mm/yyyy string
                            // and back, which drops the time of day. A sale late on the end day
                            // still matches when @hasta is that day at midnight.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            // The branch clause and the AgregarParametrosSucursal call below share
                            // the same IdSucursal test. They must keep matching tests so that the
                            // IN list and the command's parameters come from the same text.
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CON);
                            // Both bounds go in as DateTime values, and BETWEEN includes both ends
                            // of the range.
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }
                        else
                        {
                            // The cashier form adds IDCAJERO and USUARIOIDAPP tests, so a sale
                            // must match both the cashier id and IdAplicacion.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CON);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            // AddWithValue with a null IdAplicacion leaves the parameter without a
                            // value, and SqlClient reports it as not supplied. In this form,
                            // IdAplicacion has to be non-null whenever IdCajero is set.
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }

                    }
                    else
                    {
                        // Without RalveTiaEsActivo, sale lines join on IDVENTA alone and
                        // IdSucursal is not applied, so the sums cover every branch whatever is
                        // passed.
                        if (IdCajero == null)
                        {
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            cmd = new SqlCommand(SQL, CON);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {

                            // In this form the cashier filter tests IDCAJERO only, and
                            // IdAplicacion plays no part.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                            cmd = new SqlCommand(SQL, CON);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // The connection opens only after the command text and parameters are settled,
                    // whichever of the four branches built them.
                    CON.Open();
                    SqlDataReader rd = cmd.ExecuteReader();

                    // A SUM query with no GROUP BY returns exactly one row even when no line
                    // matches. Its sums are then NULL, which the DBNull checks below turn into 0.
                    if (rd.Read())
                    {
                        if (rd["TOTAL"] == DBNull.Value)
                        {
                            TotalVContadoRespaldo = 0;
                        }
                        else
                        {
                            // The value is turned into text and parsed back. Both steps use the
                            // current culture, so the decimal separator written is the one read.
                            TotalVContadoRespaldo = Double.Parse(rd["TOTAL"].ToString());
                        }

                        if (rd["CANTIDAD"] == DBNull.Value)
                        {
                            CantidadVContado = 0;
                        }
                        else
                        {
                            CantidadVContado = float.Parse(rd["CANTIDAD"].ToString());
                        }

                        // A null glbCostosNetos compares unequal to 1, so null and any value other
                        // than 1 both take the COSTOCALC sum; only 1 selects COSTO.
                        if (glbCostosNetos == 1 & glbCostosNetos != null)
                        {
                            if (rd["COSTO"] == DBNull.Value)
                            {
                                TotalCosto = 0;
                            }
                            else
                            {
                                TotalCosto = Double.Parse(rd["COSTO"].ToString());
                            }
                        }
                        else
                        {
                            if (rd["COSTOCALC"] == DBNull.Value)
                            {
                                TotalCosto = 0;
                            }
                            else
                            {
                                TotalCosto = Double.Parse(rd["COSTOCALC"].ToString());
                            }
                        }

                        // glbUtilidad chooses the profit rule. A value of 1 measures profit
                        // against cost, and anything else, null included, measures it against the
                        // sale total.
                        if (glbUtilidad == 1 & glbUtilidad != null)
                        {
                            // COMO EL PRECIO DE VENTA TIENE INCLUIDO EL COSTO, SE LE RESTA Y YA NOS DEJA LA CANTIDAD EXACTA DE LA UTILIDAD
                            UtilidadContadoRespaldo = TotalVContadoRespaldo - TotalCosto;
                            UtilidadPorcContado = TotalVContadoRespaldo / TotalCosto;
                            // With a total of 150 and a cost of 100 the ratio is 1.5, and
                            // subtracting 1 gives 0.5, a markup of 50% on cost.
                            UtilidadPorcContadoRespaldo = UtilidadPorcContado - 1;
                        }
                        else
                        {
                            // COMO EL COSTO ES EL PRECIO DE VENTA MENOS LA UTILIDAD SE PUEDE RESTAR TAMBIEN
                            UtilidadContadoRespaldo = TotalVContadoRespaldo - TotalCosto;
                            UtilidadPorcContadoRespaldo = UtilidadPorcContado / TotalVContadoRespaldo;
                        }
                    }
                }

                // The second aggregate has the first one's shape, plus COUNT(DISTINCT IDVENTA) and
                // a CONDPAGO = 'AC' filter. Its results become the cash figures of the report.
                using (SqlConnection CN = new SqlConnection(CadenaConexion))
                {
                    string SQL = string.Empty;
                    SqlCommand cmd;

                    // This is the same four-way choice as the first query; only the CONDPAGO test
                    // and the added VENTAS column differ.
                    if (RalveTiaEsActivo == true)
                    {

                        if (IdCajero == null)
                        {
                            // COUNT(DISTINCT TBAVENTA.IDVENTA) counts separate sales, not the
                            // joined article lines. A sale with three lines of this group adds 1
                            // to VENTAS.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }
                        else
                        {
                            // As in the first query, the cashier variant of this form needs both
                            // IDCAJERO and USUARIOIDAPP to match, and it can still take the branch
                            // list.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }
                    }
                    else
                    {
                        // This form again ignores IdSucursal, so cash figures without
                        // RalveTiaEsActivo always span all branches.
                        if (IdCajero == null)
                        {
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";


                            cmd = new SqlCommand(SQL, CN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                            cmd = new SqlCommand(SQL, CN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    CN.Open();
                    // The reader belongs to this connection and is released when the using block
                    // disposes the connection.
                    SqlDataReader rdr = cmd.ExecuteReader();

                    // The single aggregate row is always present, so the branches below decide
                    // only between a real sum and the 0 used for NULL.
                    if (rdr.Read())
                    {
                        if (rdr["TOTAL"] == DBNull.Value)
                        {
                            TotalVContado = 0;
                        }
                        else
                        {
                            TotalVContado = Double.Parse(rdr["TOTAL"].ToString());
                        }

                        if (rdr["VENTAS"] == DBNull.Value)
                        {
                            NoVentasContado = 0;
                        }
                        else
                        {
                            // VENTAS counts sales that have at least one line of the group, so it
                            // is never larger than the number of lines summed.
                            NoVentasContado = int.Parse(rdr["VENTAS"].ToString());
                        }

                        if (rdr["CANTIDAD"] == DBNull.Value)
                        {
                            VCantidadC = 0;
                        }
                        else
                        {
                            VCantidadC = int.Parse(rdr["CANTIDAD"].ToString());
                        }

                        // TotalCosto was filled by the first query and is overwritten here, so the
                        // cash ratios below rest only on this query's cost sum.
                        if (glbCostosNetos == 1 & glbCostosNetos != null)
                        {
                            if (rdr["COSTO"] == DBNull.Value)
                            {
                                TotalCosto = 0;
                            }
                            else
                            {
                                TotalCosto = Double.Parse(rdr["COSTO"].ToString());
                            }
                        }
                        else
                        {
                            if (rdr["COSTOCALC"] == DBNull.Value)
                            {
                                TotalCosto = 0;
                            }
                            else
                            {
                                TotalCosto = Double.Parse(rdr["COSTOCALC"].ToString());
                            }
                        }

                        // Markup on cost: profit is the cash total minus cost, and the ratio
                        // compares the total with cost.
                        if (glbUtilidad == 1 & glbUtilidad != null)
                        {
                            // COMO EL PRECIO DE VENTA TIENE INCLUIDO EL COSTO, SE LE RESTA Y YA NOS DEJA LA CANTIDAD EXACTA DE LA UTILIDAD
                            UtilidadContado = TotalVContado - TotalCosto;
                            // When TotalCosto is 0 this double division yields Infinity or NaN
                            // rather than throwing, and the next line replaces the result with 0
                            // in that case.
                            UtilidadPorcContado = TotalVContado / TotalCosto;
                            // A cash total of 150 and a cost of 100 give 1.5 minus 1, so
                            // UtilidadPorContado is 0.5.
                            UtilidadPorContado = TotalCosto != 0 ? UtilidadPorcContado - 1 : 0;
                        }
                        else
                        {
                            // COMO EL COSTO ES EL PRECIO DE VENTA MENOS LA UTILIDAD SE PUEDE RESTAR TAMBIEN

                            UtilidadContado = TotalVContado - TotalCosto;
                            // Margin on price: (150 - 100) / 150 gives about 0.333. A zero cash
                            // total gives 0.
                            UtilidadPorContado = TotalVContado != 0 ? UtilidadContado / TotalVContado : 0;
                        }

                    }
                }

                // CONSULTA DE TOTAL EN ARTICULOS VENTAS A CREDITO

                double TotalCostoCredito = 0;
                // Credit cost, profit and ratio get their own locals, so the cash values computed
                // above stay intact for the returned report.
                double UtilidadCredito = 0;
                double razonCredito = 0;

                // The third aggregate is the cash query with CONDPAGO = 'CR', read into the credit
                // fields.
                using (SqlConnection CONN = new SqlConnection(CadenaConexion))
                {
                    string SQL = string.Empty;
                    SqlCommand cmd;

                    if (RalveTiaEsActivo == true)
                    {

                        if (IdCajero == null)
                        {
                            // This is the same text as the cash version except for the payment
                            // condition, so any change to one should be mirrored in the other to
                            // keep cash and credit comparable.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CONN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }
                        else
                        {
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                SQL += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }

                            cmd = new SqlCommand(SQL, CONN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarParametrosSucursal(cmd, IdSucursal);
                            }
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            // As with the cash sums, this form applies no branch filter to the
                            // credit sums.
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";


                            cmd = new SqlCommand(SQL, CONN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {
                            SQL = @"SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,COUNT(DISTINCT TBAVENTA.IDVENTA)AS VENTAS,SUM (TBAVENTAART.CANTIDAD)AS CANTIDAD,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                            cmd = new SqlCommand(SQL, CONN);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    CONN.Open();
                    SqlDataReader rd = cmd.ExecuteReader();
                    // One aggregate row comes back, and its NULL sums mean no credit lines of the
                    // group fell in the range.
                    if (rd.Read())
                    {
                        if (rd["TOTAL"] == DBNull.Value)
                        {
                            TotalVentasCr = 0;
                        }
                        else
                        {
                            TotalVentasCr = Double.Parse(rd["TOTAL"].ToString());
                        }

                        if (rd["VENTAS"] == DBNull.Value)
                        {
                            NoVentasCredito = 0;
                        }
                        else
                        {
                            // VENTAS here counts distinct credit sales, not their lines.
                            NoVentasCredito = int.Parse(rd["VENTAS"].ToString());
                        }

                        if (rd["CANTIDAD"] == DBNull.Value)
                        {
                            VCantidadCr = 0;
                        }
                        else
                        {
                            VCantidadCr = int.Parse(rd["CANTIDAD"].ToString());
                        }

                        // This test uses && where the cash blocks use &. For these operands both
                        // give the same result, and null still selects COSTOCALC.
                        if (glbCostosNetos == 1 && glbCostosNetos != null)
                        {
                            if (rd["COSTO"] == DBNull.Value)
                            {
                                TotalCostoCredito = 0;
                            }
                            else
                            {
                                TotalCostoCredito = Double.Parse(rd["COSTO"].ToString());
                            }
                        }
                        else
                        {
                            if (rd["COSTOCALC"] == DBNull.Value)
                            {
                                TotalCostoCredito = 0;
                            }
                            else
                            {
                                TotalCostoCredito = Double.Parse(rd["COSTOCALC"].ToString());
                            }
                        }

                        // The same glbUtilidad rule as for cash, applied to the credit sums.
                        if (glbUtilidad == 1 && glbUtilidad != null)
                        {
                            // COMO EL PRECIO DE VENTA TIENE INCLUIDO EL COSTO, SE LE RESTA Y YA NOS DEJA LA UTILIDAD EXACTA
                            UtilidadCredito = TotalVentasCr - TotalCostoCredito;
                            // A zero credit cost makes this Infinity or NaN, and the next line
                            // replaces that case with 0.
                            razonCredito = TotalVentasCr / TotalCostoCredito;

                            // A credit total of 200 and a cost of 150 give about 1.333, so
                            // UtilidadPorCredito is about 0.333.
                            UtilidadPorCredito = TotalCostoCredito != 0 ? razonCredito - 1 : 0;
                        }
                        else
                        {
                            // COMO EL COSTO ES EL PRECIO DE VENTA MENOS LA UTILIDAD SE PUEDE RESTAR TAMBIEN
                            UtilidadCredito = TotalVentasCr - TotalCostoCredito;
                            // Margin on price: (200 − 150) / 200 gives 0.25, and a zero credit
                            // total gives 0.
                            razonCredito = TotalVentasCr != 0 ? UtilidadCredito / TotalVentasCr : 0;

                            UtilidadPorCredito = razonCredito;
                        }

                    }

                }  //==== CERRAMOS TODAS LAS CONEXIONES DE LA CONSULTA DE TOTAL EN ARTICULOS VENTAS A CREDITO

                //========= COSULTA LAS VENTAS CON TIPO DE DOC 1 Y 2 ==========//

                SqlConnection CNT;
                // The detail connection is opened here, before its command is built, and closed
                // once dt.Load has read the rows.
                CNT = new SqlConnection(CadenaConexion);
                CNT.Open();


                string SQLCONT;
                SqlCommand cmcon;
                // The same two switches choose the detail text. It returns one row per sale line,
                // with product name, code, price, folio, payment condition, document description
                // and costs, instead of sums.
                if (RalveTiaEsActivo == true)
                {

                    if (IdCajero == null)
                    {
                        // Only sales with a FOLIO and IDTIPODOC 1 or 2 appear. TBATIPODOC supplies
                        // DESCRIPCION through an inner join, so a sale whose IDTIPODOC has no row
                        // there is left out. FECHADEVENTA comes back as a dd/mm/yyyy string.
                        SQLCONT = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            // The branch clause belongs in the WHERE part, before GROUP BY, which
                            // is why each branch appends its own full GROUP BY text.
                            SQLCONT += " AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";
                        }
                        else
                        {
                            // GROUP BY lists every selected column, so lines of one sale that
                            // agree in all of them come back as a single row.
                            SQLCONT += " GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";
                        }

                        cmcon = new SqlCommand(SQLCONT, CNT);
                        cmcon.Parameters.AddWithValue("@desde", FechaInicio);
                        cmcon.Parameters.AddWithValue("@hasta", FechaFin);
                        // @VC supplies '-1' to both the CANCELADO and the AFECTO tests.
                        cmcon.Parameters.AddWithValue("@VC", "-1");
                        cmcon.Parameters.AddWithValue("@TIPODOC", "1");
                        cmcon.Parameters.AddWithValue("@TIPODOCF", "2");
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            AgregarParametrosSucursal(cmcon, IdSucursal);
                        }
                    }
                    else
                    {
                        // The cashier variant also needs USUARIOIDAPP to match IdAplicacion, as in
                        // the aggregate queries of this form.
                        SQLCONT = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ")";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            SQLCONT += " AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";
                        }
                        else
                        {
                            SQLCONT += " GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";
                        }

                        cmcon = new SqlCommand(SQLCONT, CNT);
                        cmcon.Parameters.AddWithValue("@desde", FechaInicio);
                        cmcon.Parameters.AddWithValue("@hasta", FechaFin);
                        cmcon.Parameters.AddWithValue("@TIPODOC", "1");
                        cmcon.Parameters.AddWithValue("@TIPODOCF", "2");
                        cmcon.Parameters.AddWithValue("@VC", "-1");
                        cmcon.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmcon.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            AgregarParametrosSucursal(cmcon, IdSucursal);
                        }
                    }
                }
                else
                {
                    // Without RalveTiaEsActivo the detail query still joins on IdAplicacion,
                    // unlike the aggregates of this form, and it never applies IdSucursal.
                    if (IdCajero == null)
                    {
                        SQLCONT = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";

                        cmcon = new SqlCommand(SQLCONT, CNT);
                        cmcon.Parameters.AddWithValue("@desde", FechaInicio);
                        cmcon.Parameters.AddWithValue("@hasta", FechaFin);
                        cmcon.Parameters.AddWithValue("@VC", "-1");
                        cmcon.Parameters.AddWithValue("@TIPODOC", "1");
                        cmcon.Parameters.AddWithValue("@TIPODOCF", "2");
                    }
                    else
                    {
                        // This variant filters on IDCAJERO alone, with no USUARIOIDAPP test.
                        SQLCONT = @"SELECT TBAVENTA.IDVENTA,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC WHERE CANCELADO <> @VC AND AFECTO = @VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAPRODUCTO.IDGRUPO IN (" + IdGrupo + ") GROUP BY TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTAART.COSTO,TBAVENTA.IDTIPODOC,TBAVENTA.FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.COSTOCALC";

                        cmcon = new SqlCommand(SQLCONT, CNT);
                        cmcon.Parameters.AddWithValue("@desde", FechaInicio);
                        cmcon.Parameters.AddWithValue("@hasta", FechaFin);
                        cmcon.Parameters.AddWithValue("@VC", "-1");
                        cmcon.Parameters.AddWithValue("@TIPODOC", "1");
                        cmcon.Parameters.AddWithValue("@TIPODOCF", "2");
                        cmcon.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }



                // dt.Load creates the columns from the SELECT list, using aliases where they are
                // given, and fills the rows. The report's dt is this table.
                dt.Load(cmcon.ExecuteReader());
                CNT.Close();

            }


            catch (Exception ex)
            {

                throw ex;
            }

            // The returned report carries the cash and credit figures from the second and third
            // queries plus the detail table. Each number is 0 when its query matched no lines.
            return new ReporteVentaDetallado()
            {
                TotalContado = TotalVContado,
                CantidadArtContado = VCantidadC,
                NoVentasCon = NoVentasContado,
                UtilidadPorContado = UtilidadPorContado,
                TotalCredito = TotalVentasCr,
                CantidadArtCredito = VCantidadCr,
                NoVentasCre = NoVentasCredito,
                UtilidadPorCredito = UtilidadPorCredito,
                dt = dt,
               
            };
        }

        private static string ParametrosSucursal(string IdSucursal)
        {
            // Only the number of items matters here, since the values are never read. An empty
            // string splits into one empty item and gives "@IDSUCURSAL0", while a null IdSucursal
            // throws at Split.
            string[] valores = IdSucursal.Split(',');
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
            {
                // Names are numbered by position from 0, so code that binds the values has to use
                // the same prefix and order for them to match.
                nombres[i] = "@IDSUCURSAL" + i;
            }
            return string.Join(",", nombres);
        }
    }
}
