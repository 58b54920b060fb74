/*
 * Builds report tables of sales from TBAVENTA, TBAVENTAART and TBAPRODUCTO with parameterized SQL,
 * opening its own connections for each call. GetApartadosDetallados first sums the matching
 * layaway sales, then lists their ids, then runs one item query per listed sale and collects all
 * rows in a single table. The two group-and-brand methods each run one aggregate query whose
 * branch filter is expanded by ListaParametrosSucursal, which fills a parameter list that the
 * caller then binds to its command. With RalveTiaEsActivo, the listing and grouping queries join
 * sale headers to items on both IDVENTA and IDAPLICACION, and a cashier filter also checks
 * USUARIOIDAPP.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns one row per item of every layaway sale (IDTIPODOC 3, CONDPAGO 'AP') that is not
        /// cancelled and matches Afecto, within the date range and the time-of-day range. A null
        /// IdCajero means all cashiers, and a null IdSucursal means all branches. With
        /// RalveTiaEsActivo, the sale rows are matched on both IDVENTA and IDAPLICACION,
        /// because ids repeat across applications.
        /// </summary>
        public static DataTable GetApartadosDetallados(int? IdCajero, string IdAplicacion, int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString, bool RalveTiaEsActivo = true, string Afecto = "0")
        {
            // dtApartados takes its columns from the first detail reader loaded into it. If no
            // sale matches, it is returned with no rows and no columns.
            DataTable dtApartados = new DataTable();
            try
            {

                // Este calculo de ventatotal lo hago aqui para obtener el TOTAL , pues si manda error el trae la totalizacion de es dia
                double dblVenTotal = 0;


                // Sums TOTAL and ANTICIPO over layaway sales matched by the same date, time,
                // cancel and Afecto filters as the listing below, and only TOTALVENTA is read
                // back. Converting FECHADEVENTA to text in style 103 and back drops its time of
                // day, so a FechaFin at midnight still includes every sale made on that last day.
                string cmdStrCalculo =
                    string.Empty;

                // The using block closes this connection once the total has been read, even when
                // the query throws.
                using (SqlConnection myConnectionCalculo = new SqlConnection(connString))
                {
                    SqlCommand myCommandCalculo;

                    if (RalveTiaEsActivo == true)
                    {
                        // HORADEVENTA is compared as text turned into a time. Stripping periods
                        // and spaces lets convert(time) read a value such as '08:15 p.m.' as
                        // '08:15pm', which is 20:15, before it is compared with HoraInicio and
                        // HoraFin.
                        if (IdCajero == null)
                            cmdStrCalculo = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP'";
                        else
                            cmdStrCalculo = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO  AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP'";

                        // The clause and the @IDSUCURSAL parameter are added under the same null
                        // test, so the query never names a parameter that was not supplied.
                        if (IdSucursal != null)
                            cmdStrCalculo = cmdStrCalculo + " AND IDSUCURSAL = @IDSUCURSAL ";

                        myCommandCalculo = new SqlCommand(cmdStrCalculo, myConnectionCalculo);
                        myCommandCalculo.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommandCalculo.Parameters.AddWithValue("@hasta", FechaFin);
                        myCommandCalculo.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        myCommandCalculo.Parameters.AddWithValue("@HoraFin", HoraFin);
                        // '-1' in CANCELADO marks a cancelled sale, and those sales are left out.
                        myCommandCalculo.Parameters.AddWithValue("@VC", "-1");
                        myCommandCalculo.Parameters.AddWithValue("@AFECTO", Afecto);

                        // IdAplicacion is bound as @IDAPLICACION and compared with the
                        // USUARIOIDAPP column, so a cashier filter also requires that column to
                        // match.
                        if (IdCajero != null)
                        {
                            myCommandCalculo.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            myCommandCalculo.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }

                        if (IdSucursal != null) myCommandCalculo.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                    }
                    else
                    {
                        // In this branch the total does not test IdSucursal, but the cashier query
                        // still compares USUARIOIDAPP.
                        if (IdCajero == null)
                            cmdStrCalculo = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDTIPODOC = '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP'";
                        else
                            cmdStrCalculo = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO  AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP'";


                        myCommandCalculo = new SqlCommand(cmdStrCalculo, myConnectionCalculo);
                        myCommandCalculo.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommandCalculo.Parameters.AddWithValue("@hasta", FechaFin);
                        myCommandCalculo.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        myCommandCalculo.Parameters.AddWithValue("@HoraFin", HoraFin);
                        myCommandCalculo.Parameters.AddWithValue("@VC", "-1");
                        myCommandCalculo.Parameters.AddWithValue("@AFECTO", Afecto);
                        if (IdCajero != null)
                        {
                            myCommandCalculo.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            myCommandCalculo.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                    }

                    myConnectionCalculo.Open();
                    SqlDataReader myReaderCalculo = myCommandCalculo.ExecuteReader();
                    // An aggregate query without GROUP BY returns exactly one row, so Read
                    // succeeds even when no sale matches.
                    if (myReaderCalculo.Read())
                    {

                        // When no sale matches, SUM yields NULL rather than zero, and this test
                        // maps that case to 0.
                        if (myReaderCalculo["TOTALVENTA"] == DBNull.Value)
                        {
                            dblVenTotal = 0;
                        }
                        else
                        {
                            dblVenTotal = double.Parse(myReaderCalculo["TOTALVENTA"].ToString());
                        }
                    }
                }








                // The listing query returns IDVENTA and IDAPLICACION in that order. The loop below
                // reads them by position 0 and 1, so the SELECT order must not change.
                string cmdStr = string.Empty;
                SqlConnection myConnection = new SqlConnection(connString);
                SqlCommand myCommand;


                if (RalveTiaEsActivo == true)
                {
                    if (IdCajero == null)
                        cmdStr = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDTIPODOC = 3 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP'";
                    else
                        cmdStr = "SELECT IDVENTA, IDAPLICACION  FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND IDTIPODOC= 3 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'Ap'";

                    // The branch clause and the ORDER BY are appended together. The @IDSUCURSAL
                    // parameter at the end of this branch is added under the same test.
                    if (IdSucursal != null)
                        cmdStr = cmdStr + " AND IdSucursal = @IDSUCURSAL ORDER BY IDVENTA ";
                    

                    myCommand = new SqlCommand(cmdStr, myConnection);
                    myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                    myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    myCommand.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    myCommand.Parameters.AddWithValue("@HoraFin", HoraFin);
                    myCommand.Parameters.AddWithValue("@VC", "-1");
                    myCommand.Parameters.AddWithValue("@AFECTO", Afecto);

                    if (IdCajero != null)
                    {
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        myCommand.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    }

                    if (IdSucursal != null) myCommand.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);

                }
                else
                {
                    // Without RalveTiaEsActivo the listing filters the cashier by IDCAJERO alone,
                    // with no USUARIOIDAPP or IdSucursal condition, and it orders by IDVENTA in
                    // both cases.
                    if (IdCajero == null)
                        cmdStr = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDTIPODOC = 3 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP' ORDER BY IDVENTA";
                    else
                        cmdStr = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @AFECTO AND IDCAJERO=@IDCAJERO AND IDTIPODOC= 3 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AP' ORDER BY IDVENTA";

                    myCommand = new SqlCommand(cmdStr, myConnection);
                    myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                    myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    myCommand.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    myCommand.Parameters.AddWithValue("@HoraFin", HoraFin);
                    myCommand.Parameters.AddWithValue("@VC", "-1");
                    myCommand.Parameters.AddWithValue("@AFECTO", Afecto);
                    if (IdCajero != null)
                    {
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }




                // Fill opens and closes the connection itself when it is closed. The connection
                // made above is replaced below by a new one that stays open for the detail loop.
                SqlDataAdapter adapter = new SqlDataAdapter(myCommand);

                // Fill builds the IDVENTA and IDAPLICACION columns from the query. An empty result
                // leaves tabla without rows, and the detail loop is skipped.
                DataTable tabla = new DataTable("Citas");
                adapter.Fill(tabla);

                myConnection = new SqlConnection(connString);
                // This one open connection is shared by every per-sale command in the loop and is
                // closed after the last sale has been loaded.
                myConnection.Open();
                string cmdStr2;

                if (tabla.Rows.Count > 0)
                {


                    // Runs one detail query for each listed sale. Rows reach dtApartados grouped
                    // by sale in the order of tabla, and within a sale they are ordered by FOLIO.
                    foreach (DataRow dr2 in tabla.Rows)
                    {

                        // Both ids stay object values, so each parameter takes the type of the
                        // column it was read from.
                        object idventa = dr2[0];
                        object pIdAplicacion = dr2[1];

                        if (RalveTiaEsActivo == true)
                        {

                            // Joins each item in TBAVENTAART to its product in TBAPRODUCTO and to
                            // its sale header in TBAVENTA, matched on IDVENTA and IDAPLICACION.
                            // FECHADEVENTA comes back without its time of day, and SALDO, FOLIO
                            // and HORADEVENTA come from the header, so they repeat on every item
                            // row of a sale.
                            cmdStr2 =
                                "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART, TBAVENTA.SALDO FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE TBAVENTAART.IDVENTA = @IDMIN AND TBAVENTAART.IDAPLICACION = @IDAPLICACION AND TBAVENTA.IDAPLICACION = @IDAPLICACION ORDER BY TBAVENTA.FOLIO";

                            SqlCommand myCommand0 = new SqlCommand(cmdStr2, myConnection);
                            myCommand0.Parameters.AddWithValue("@IDMIN", idventa);
                            myCommand0.Parameters.AddWithValue("@IDAPLICACION", pIdAplicacion);
                            // The first Load defines the columns of dtApartados, and each later
                            // Load adds that sale's rows to the same table.
                            dtApartados.Load(myCommand0.ExecuteReader());


                        }
                        else
                        {
                            // Here items are selected by IDVENTA alone, so the rows of every
                            // application's sale with that id come back together.
                            cmdStr2 =
                                "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART, TBAVENTA.SALDO FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE TBAVENTAART.IDVENTA = @IDMIN ORDER BY TBAVENTA.FOLIO";

                            SqlCommand myCommand0 = new SqlCommand(cmdStr2, myConnection);
                            myCommand0.Parameters.AddWithValue("@IDMIN", idventa);
                            dtApartados.Load(myCommand0.ExecuteReader());
                        }

                    }


                }

                myConnection.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dtApartados;
        }

        /// <summary>
        /// Sums the items of sales with IDTIPODOC 1 or 2 that are not cancelled and have AFECTO
        /// '-1' within the date range, one row per product group and brand description. It returns
        /// GRUPO, MARCA, COSTO, TOTAL (the sum of IMPORTENETO) and COSTOCALC. IdSucursal is a
        /// comma-separated list of branch ids, and a null IdCajero means all cashiers. The LEFT
        /// JOINs keep products with no group or brand, which form a row with a NULL GRUPO or MARCA
        /// that SQL Server sorts first.
        /// </summary>
        public static DataTable GetVentasGrupoMarcaConUtilidadImporteNeto(string IdSucursal, int? IdCajero, string IdAplicacion,
            DateTime FechaInicio, DateTime FechaFin, string CadenaConexion, bool RalveTiaEsActivo = true)
        {
            DataTable table = new DataTable();
            try
            {
                // The connection is opened before the query is built and stays open until Load has
                // read the whole result.
                SqlConnection myConnection = new SqlConnection(CadenaConexion);
                myConnection.Open();
                string cmdStr;
                SqlCommand myCommand;
                // sucursales collects the parameters named in the branch IN list. It stays empty
                // when IdSucursal is null or empty, and AddRange then adds nothing.
                List<SqlParameter> sucursales = new List<SqlParameter>();
                if (RalveTiaEsActivo == true)
                {
                    if (IdCajero == null)
                    {
                        cmdStr =
                                "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1'";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            // The IN list must be appended before the GROUP BY so that it falls
                            // inside the WHERE clause. For example, IdSucursal "3, 5" becomes IN
                            // (@IDSUCLISTA0,@IDSUCLISTA1) with the values "3" and "5".
                            cmdStr += " AND TBAVENTA.IDSUCURSAL IN (" + ListaParametrosSucursal(IdSucursal, sucursales) + ")";
                        }
                        cmdStr += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        // AddRange comes after the call that filled sucursales, so every name in
                        // the IN list has a bound value.
                        myCommand.Parameters.AddRange(sucursales.ToArray());
                    }
                    else
                    {
                        // SE INCLUYE LA COMPROBACION POR EL USUARIO LOG, YA QUE NO PUEDE HABER IDENTIFICADORES IGUALES PARA DISTINTOS VENDEDORES.
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdStr += " AND TBAVENTA.IDSUCURSAL IN (" + ListaParametrosSucursal(IdSucursal, sucursales) + ")";
                        }
                        cmdStr += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        // IdCajero is non-null in this branch and is bound as its int value.
                        // IdAplicacion is compared with USUARIOIDAPP.
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        myCommand.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        myCommand.Parameters.AddRange(sucursales.ToArray());
                    }

                }
                else
                {
                    // Without RalveTiaEsActivo, items are joined to their sale on IDVENTA alone,
                    // and neither IdSucursal nor IdAplicacion is applied. The GROUP BY is already
                    // part of the fixed text.
                    if (IdCajero == null)
                    {
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO ='-1' GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO) AS COSTO,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.COSTOCALC) AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                }

               
                // ExecuteReader runs on the connection opened above, and Load reads it completely
                // before the connection is closed.
                table.Load(myCommand.ExecuteReader());
                myConnection.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return table;
        }
        /// <summary>
        /// Uses the same sale filters and group-and-brand grouping as
        /// GetVentasGrupoMarcaConUtilidadImporteNeto, but counts only items whose IDESTATUSART is
        /// NULL. It returns the sums of COSTO, SUBTOTAL, IMPORTENETO and COSTOCALC, ordered by the
        /// GRUPO alias. The IdSucursal list and a null IdCajero are handled as in that method.
        /// </summary>
        public static System.Data.DataTable GetVentasGrupoMarcaConUtilidadAntesIVA(string IdSucursal, int? IdCajero, string IdAplicacion,
           DateTime FechaInicio, DateTime FechaFin, string CadenaConexion, bool RalveTiaEsActivo = true)
        {
            DataTable table = new DataTable();
            try
            {
                SqlConnection myConnection = new SqlConnection(CadenaConexion);
                myConnection.Open();
                string cmdStr;
                SqlCommand myCommand;
                List<SqlParameter> sucursales = new List<SqlParameter>();
                if (RalveTiaEsActivo == true)
                {
                    if (IdCajero == null)
                    {
                        // IDESTATUSART IS NULL keeps only items with no status set, so any item
                        // that has a status is left out of every sum.
                        cmdStr =
                                "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION  LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            // Both paths end with exactly one GROUP BY placed after all WHERE
                            // conditions. The IN list is joined to it here, and the else path
                            // appends the GROUP BY alone.
                            cmdStr += " AND IDSUCURSAL IN (" + ListaParametrosSucursal(IdSucursal, sucursales) + ") GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY GRUPO";
                        }
                        else
                        {
                            cmdStr += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY GRUPO";
                        }

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        // sucursales is empty when no branch list was given, so this adds no
                        // parameters in that case.
                        myCommand.Parameters.AddRange(sucursales.ToArray());
                    }
                    else
                    {
                        // SE INCLUYE LA COMPROBACION IDCAJERO, PORQUE EXISTEN IDENTIFICADORES DE VENDEDORES IGUALES, PARA DISTINTAS SUCURSALES
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdStr += " AND IDSUCURSAL IN (" + ListaParametrosSucursal(IdSucursal, sucursales) + ") GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY GRUPO";
                        }
                        else
                        {
                            cmdStr += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY GRUPO";
                        }

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        // @USUARIOIDAPP limits the cashier's sales to those whose USUARIOIDAPP
                        // equals IdAplicacion.
                        myCommand.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        myCommand.Parameters.AddRange(sucursales.ToArray());
                    }

                }
                else
                {
                    // Without RalveTiaEsActivo, the join uses IDVENTA alone, and IdSucursal and
                    // IdAplicacion are not applied.
                    if (IdCajero == null)
                    {
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION  ORDER BY GRUPO";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        cmdStr =
                            "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION  ORDER BY GRUPO";

                        myCommand = new SqlCommand(cmdStr, myConnection);
                        myCommand.Parameters.AddWithValue("@desde", FechaInicio);
                        myCommand.Parameters.AddWithValue("@hasta", FechaFin);
                        myCommand.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                }
                // Load reads the whole grouped result on the open connection before it is closed.
                table.Load(myCommand.ExecuteReader());
                myConnection.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return table;
        }

        private static string ListaParametrosSucursal(string IdSucursal, List<SqlParameter> parametros)
        {
            List<string> nombres = new List<string>();
            // Split keeps empty items, so "1,,2" yields three parameters, and the middle one holds
            // an empty string.
            foreach (string valor in IdSucursal.Split(','))
            {
                // Count is read before Add, which gives 0, 1, 2 and so on, so the names are unique
                // within one call.
                string nombre = "@IDSUCLISTA" + nombres.Count;
                nombres.Add(nombre);
                // Whitespace is trimmed before single quotes, so " '7' " becomes "7". Each value
                // is passed as a string.
                parametros.Add(new SqlParameter(nombre, valor.Trim().Trim('\'')));
            }
            // The names are joined with commas in the same order as the parameters added, for
            // example "@IDSUCLISTA0,@IDSUCLISTA1".
            return string.Join(",", nombres);
        }

    }
}
