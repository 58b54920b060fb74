/*
 * Runs sales report queries against SQL Server and returns the results as a DataTable or a
 * ReporteVentaDetallado. GetApartadosPorGrupo sums item amounts per product group for document
 * type '3' within a day range and an hour range, optionally limited to a comma-separated list of
 * branches. GetVentasDetalladasTipoDocumento first runs aggregate queries over TBAVENTA for
 * document types 1 and 2, then loads item detail rows for the requested document types. The three
 * private helpers turn a comma-separated list into SQL parameters: ValoresLista splits it,
 * ParametrosLista writes the placeholder names, and AgregarParametrosLista binds the values, so
 * the last two must get the same prefix and the same array.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Splits a comma-separated list and trims each piece, first of spaces and then of single
        /// quotes, so "'01', '02'" becomes ["01", "02"]. Adjacent commas keep an empty entry, and
        /// an empty input yields one empty string, never an empty array. A null input throws
        /// NullReferenceException at Split.
        /// </summary>
        private static string[] ValoresLista(string lista)
        {
            return lista.Split(',').Select(v => v.Trim().Trim('\'')).ToArray();
        }

        private static string ParametrosLista(string prefijo, string[] valores)
        {
            return string.Join(",", Enumerable.Range(0, valores.Length).Select(i => prefijo + i));
        }

        /// <summary>
        /// Binds valores[i] under prefijo + i, the same names that ParametrosLista writes into the
        /// SQL. If the prefix or the array differs between the two calls, the command references
        /// parameters that were never added. AddWithValue infers the SQL type from the .NET string.
        /// </summary>
        private static void AgregarParametrosLista(SqlCommand com, string prefijo, string[] valores)
        {
            for (int i = 0; i < valores.Length; i++)
            {
                com.Parameters.AddWithValue(prefijo + i, valores[i]);
            }
        }

        /// <summary>
        /// Returns one row per product group with summed SUBTOTAL, IMPORTENETO (as TOTAL), TOTALIVA
        /// and TOTALIESPS. The LEFT JOIN to TBAGRUPO keeps products that have no group, and the
        /// CASE expression labels them 'Sin Grupo'. An empty IdSucursal means no branch filter.
        /// </summary>
        public static DataTable GetApartadosPorGrupo(string IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            DataTable dt = new DataTable();

            try
            {
                string consulta = "";
                SqlConnection con = new SqlConnection(connString);
                con.Open();

                SqlCommand com;

                // Only the exact empty string takes the unfiltered branch. A null IdSucursal goes
                // to the else branch, where ValoresLista throws, and the catch rethrows that
                // exception.
                if (IdSucursal == "")
                {
                    // HORADEVENTA is converted to time only after its periods and spaces are
                    // removed, so a stored text such as "13:05 " compares as 13:05. FECHADEVENTA
                    // goes through varchar style 103 and back, which leaves only the day at
                    // midnight. As a result, a sale at any hour of the last day is included when
                    // @hasta is at or after that day's midnight. The filters keep type '3',
                    // CANCELADO other than '-1', AFECTO equal to '-1', and items whose
                    // IDESTATUSART is null.
                    consulta = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO ,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";
                    com = new SqlCommand(consulta, con);
                    com.Parameters.AddWithValue("@desde", FechaInicio);
                    com.Parameters.AddWithValue("@hasta", FechaFin);
                    com.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    com.Parameters.AddWithValue("@HoraFin", HoraFin);

                }
                else
                {
                    string[] sucursales = ValoresLista(IdSucursal);
                    // This has the same text as the unfiltered query, with the branch IN clause
                    // inserted before GROUP BY. GROUP BY and ORDER BY must stay after every WHERE
                    // condition.
                    consulta = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO ,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL AND IdSucursal IN (" + ParametrosLista("@SUC", sucursales) + ") GROUP BY TBAGRUPO.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";
                    com = new SqlCommand(consulta, con);
                    com.Parameters.AddWithValue("@desde", FechaInicio);
                    com.Parameters.AddWithValue("@hasta", FechaFin);
                    com.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    com.Parameters.AddWithValue("@HoraFin", HoraFin);
                    AgregarParametrosLista(com, "@SUC", sucursales);
                }



                // DataTable.Load reads the whole result set and takes its column schema from the
                // reader.
                dt.Load(com.ExecuteReader());
                con.Close();




            }
            catch (Exception ex)
            {

                // Any failure, including the connection or the SQL conversions of HORADEVENTA and
                // FECHADEVENTA, reaches the caller as an exception rather than as an empty table.
                throw ex;
            }

            return dt;

        }

        /// <summary>
        /// Builds a report from an aggregate over TBAVENTA and a detail table of sold items.
        /// RalveTiaEsActivo selects between query variants. When it is true, a cashier filter also
        /// requires USUARIOIDAPP to equal IdAplicacion, IdSucursal is applied, and the detail join
        /// also matches IDAPLICACION. When it is false, IdAplicacion and IdSucursal are not used. A
        /// null IdCajero means all cashiers, and a null or empty IdDocumento means document types 1
        /// and 2.
        /// </summary>
        public static ReporteVentaDetallado GetVentasDetalladasTipoDocumento(string IdDocumento, int? IdCajero, string IdAplicacion, int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();

            // These two are declared outside the try because the returned report is built from
            // them after the try ends.
            double TOTALFACTURADO = 0.00;
            int VENTASFACTURADO = 0;

            try
            {



                #region CONTEO DE VENTAS FACTURADAS

                double IVAFACTURADO = 0;
                double SUBFACTURADO = 0;
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSqlCount = string.Empty;
                    SqlCommand command;

                    // The parameters added below have to match the placeholders in the text chosen
                    // here. @IDCAJERO and @IDAPLICACION are added only when IdCajero is set, and
                    // @IDSUCURSAL only when IdSucursal is set.
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This counts and sums only sales of type 1 or 2 with CONDPAGO 'AC',
                            // and CANCELADO and AFECTO are compared against literal '-1' here. It
                            // has no GROUP BY, so it returns exactly one row. SUM over no matching
                            // rows yields NULL, while COUNT yields 0.
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        }
                        else
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        }
                        // The branch condition is appended after the BETWEEN clause. The leading
                        // space keeps it separate from @hasta.
                        if (IdSucursal != null)
                        {
                            strSqlCount += " AND IDSUCURSAL = @IDSUCURSAL ";
                        }
                        command = new SqlCommand(strSqlCount, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        // Both document types are passed as strings and compared with IDTIPODOC in
                        // the WHERE clause.
                        command.Parameters.AddWithValue("@TIPODOC", "1");
                        command.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero != null)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }

                        if (IdSucursal != null)
                        {
                            command.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }
                    }
                    else
                    {
                        // This variant has no application or branch condition, so only @IDCAJERO
                        // may be needed besides the dates and types.
                        if (IdCajero == null)
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        }
                        else
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        }
                        command = new SqlCommand(strSqlCount, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "1");
                        command.Parameters.AddWithValue("@TIPODOCF", "2");
                        if (IdCajero != null)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // The connection is opened only here, since building the command and its
                    // parameters does not need it. The using block closes it when the block ends.
                    conn.Open();
                    SqlDataReader reader = command.ExecuteReader();
                    // The single aggregate row is always present, so this guard only protects
                    // against an empty result.
                    if (reader.Read())
                    {
                        // Each column is checked for DBNull first, because SUM is NULL when no
                        // sale matches. For example, with no matching sales TOTAL stays 0 and
                        // VENTAS reads 0. Non-null values round-trip through ToString and
                        // double.Parse or int.Parse in the current culture.
                        if (reader["TOTAL"] == DBNull.Value)
                            TOTALFACTURADO = 0;
                        else
                            TOTALFACTURADO = double.Parse(reader["TOTAL"].ToString());

                        if (reader["VENTAS"] == DBNull.Value)
                            VENTASFACTURADO = 0;
                        else
                            VENTASFACTURADO = int.Parse(reader["VENTAS"].ToString());

                        if (reader["TOTALIVA"] == DBNull.Value)
                            IVAFACTURADO = 0;
                        else
                            IVAFACTURADO = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] == DBNull.Value)
                            SUBFACTURADO = 0;
                        else
                            SUBFACTURADO = double.Parse(reader["SUBTOTAL"].ToString());
                    }
                }

                #endregion

                // This second aggregate uses the same query texts, parameters and DBNull handling
                // as the block above, storing its results in the CONTADO variables.
                double TOTALCONTADO = 0.00;
                int VENTASCONTADO = 0;
                double IVACONTADO = 0;
                double SUBCONTADO = 0;

                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string strSqlCount = String.Empty;
                    SqlCommand command;

                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        }
                        else
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        }
                        if (IdSucursal != null)
                        {
                            strSqlCount += " AND IDSUCURSAL = @IDSUCURSAL ";
                        }

                        command = new SqlCommand(strSqlCount, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "1");
                        command.Parameters.AddWithValue("@TIPODOCF", "2");

                        if (IdCajero != null)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                        if (IdSucursal != null)
                        {
                            command.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        }
                        else
                        {
                            strSqlCount = "SELECT SUM(TOTAL) AS TOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(SUBTOTAL) AS SUBTOTAL,COUNT(IDVENTA) AS VENTAS FROM TBAVENTA WHERE (IDTIPODOC = @TIPODOC OR IDTIPODOC = @TIPODOCF ) AND CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        }

                        command = new SqlCommand(strSqlCount, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "1");
                        command.Parameters.AddWithValue("@TIPODOCF", "2");
                        if (IdCajero != null)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }
                    conn.Open();
                    SqlDataReader reader = command.ExecuteReader();
                    if (reader.Read())
                    {
                        if (reader["TOTAL"] == DBNull.Value)
                            TOTALCONTADO = 0;
                        else
                            TOTALCONTADO = double.Parse(reader["TOTAL"].ToString());


                        if (reader["VENTAS"] == DBNull.Value)
                            VENTASCONTADO = 0;
                        else
                            VENTASCONTADO = int.Parse(reader["VENTAS"].ToString());

                        if (reader["TOTALIVA"] == DBNull.Value)
                            IVACONTADO = 0;
                        else
                            IVACONTADO = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] == DBNull.Value)
                            SUBCONTADO = 0;
                        else
                            SUBCONTADO = double.Parse(reader["SUBTOTAL"].ToString());
                    }
                }



                #region CONTADO       

                // This connection is not wrapped in using. It is opened here and stays open for
                // whichever of the four detail queries runs.
                SqlConnection con = new SqlConnection(connString);
                con.Open();

                SqlCommand comando;
                // Every branch below builds its command on the connection.
                string strSql;
                // Example: IdDocumento "'1','3'" becomes ["1", "3"], which later yields "IN
                // (@DOC0,@DOC1)". When IdDocumento is null or empty, the array is empty,
                // AgregarParametrosLista adds nothing, and the literal IN (1,2) is used instead.
                string[] documentos = string.IsNullOrEmpty(IdDocumento) ? new string[0] : ValoresLista(IdDocumento);

                // The true branch joins TBAVENTA to TBAVENTAART on both IDVENTA and IDAPLICACION
                // and honors IdSucursal. The false branch joins on IDVENTA only and has no branch
                // condition.
                if (RalveTiaEsActivo)
                {
                    if (IdCajero == null)
                    {
                        // The detail rows cover every payment condition, because no CONDPAGO
                        // filter applies here, unlike the aggregates. Rows without a FOLIO and
                        // items with a non-null IDESTATUSART are excluded. FECHADEVENTA is
                        // returned as dd/mm/yyyy text, and @VC supplies '-1' for both CANCELADO
                        // and AFECTO.
                        strSql = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.IDTIPODOC," +
                           "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA, TBATIPODOC.DESCRIPCION AS TIPODOC" +
                           " FROM TBAPRODUCTO" +
                           " INNER JOIN TBAVENTAART" +
                           " ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO" +
                           " INNER JOIN TBAVENTA" +
                           " ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                           "AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                           " INNER JOIN TBATIPODOC" +
                           " ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC" +
                       " WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL ";

                        // The branch condition must be appended before the document-type clause,
                        // because that clause ends the statement with ORDER BY.
                        if (IdSucursal != null)
                        {
                            strSql += " AND IdSucursal = @IDSUCURSAL";
                        }

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            strSql = strSql + " AND TBAVENTA.IDTIPODOC IN (" + ParametrosLista("@DOC", documentos) + ") ORDER BY  TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        else
                        {
                            strSql += " AND TBAVENTA.IDTIPODOC IN (1,2) ORDER BY TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }

                        comando = new SqlCommand(strSql, con);
                        comando.Parameters.AddWithValue("@desde", FechaInicio);
                        comando.Parameters.AddWithValue("@hasta", FechaFin);
                        comando.Parameters.AddWithValue("@VC", "-1");
                        comando.Parameters.AddWithValue("@TIPODOC", "1");
                        comando.Parameters.AddWithValue("@TIPODOCF", "2");
                        if (IdSucursal != null)
                            comando.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        // This binds @DOC0..@DOCn for the IN clause built above. When documentos
                        // is empty, the literal IN (1,2) branch was taken and no parameter is
                        // added.
                        AgregarParametrosLista(comando, "@DOC", documentos);

                        // The detail rows are loaded into dt, which becomes the dt of the returned
                        // report.
                        dt.Load(comando.ExecuteReader());
                    }
                    else
                    {
                        // This is the same text as the query above with a cashier filter that also
                        // requires USUARIOIDAPP to equal IdAplicacion. Both @IDCAJERO and
                        // @IDAPLICACION are bound below.
                        strSql = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.IDTIPODOC," +
                        "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA, TBATIPODOC.DESCRIPCION AS TIPODOC" +
                        " FROM TBAPRODUCTO" +
                        " INNER JOIN TBAVENTAART" +
                        " ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO" +
                        " INNER JOIN TBAVENTA" +
                        " ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA" +
                        " AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                        " INNER JOIN TBATIPODOC" +
                        " ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC" +
                    " WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL ";
                        if (IdSucursal != null)
                        {
                            strSql += " AND IdSucursal = @IDSUCURSAL";
                        }
                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            strSql = strSql + " AND TBAVENTA.IDTIPODOC IN (" + ParametrosLista("@DOC", documentos) + ") ORDER BY  TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        else
                        {
                            strSql += " AND TBAVENTA.IDTIPODOC IN (1,2) ORDER BY TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        comando = new SqlCommand(strSql, con);
                        comando.Parameters.AddWithValue("@desde", FechaInicio);
                        comando.Parameters.AddWithValue("@hasta", FechaFin);
                        comando.Parameters.AddWithValue("@VC", "-1");
                        comando.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        comando.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        comando.Parameters.AddWithValue("@TIPODOC", "1");
                        comando.Parameters.AddWithValue("@TIPODOCF", "2");
                        if (IdSucursal != null)
                            comando.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        AgregarParametrosLista(comando, "@DOC", documentos);

                        dt.Load(comando.ExecuteReader());
                    }
                }
                else
                {
                    // Without RalveTiaEsActivo, the join ignores IDAPLICACION, and IdSucursal and
                    // IdAplicacion have no effect on the detail rows.
                    if (IdCajero == null)
                    {
                        strSql = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.IDTIPODOC," +
                        "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA, TBATIPODOC.DESCRIPCION AS TIPODOC" +
                        " FROM TBAPRODUCTO" +
                        " INNER JOIN TBAVENTAART" +
                        " ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO" +
                        " INNER JOIN TBAVENTA" +
                        " ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA" +
                        " INNER JOIN TBATIPODOC" +
                        " ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC" +
                    " WHERE CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL ";
                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            strSql = strSql + " AND TBAVENTA.IDTIPODOC IN (" + ParametrosLista("@DOC", documentos) + ") ORDER BY  TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        else
                        {
                            strSql += " AND TBAVENTA.IDTIPODOC IN (1,2) ORDER BY TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        comando = new SqlCommand(strSql, con);
                        comando.Parameters.AddWithValue("@desde", FechaInicio);
                        comando.Parameters.AddWithValue("@hasta", FechaFin);
                        comando.Parameters.AddWithValue("@VC", "-1");
                        comando.Parameters.AddWithValue("@TIPODOC", "1");
                        comando.Parameters.AddWithValue("@TIPODOCF", "2");
                        AgregarParametrosLista(comando, "@DOC", documentos);
                        dt.Load(comando.ExecuteReader());
                    }
                    else
                    {
                        // This WHERE text ends without a trailing space. The appended IN clauses
                        // start with " AND", so the concatenation still produces valid SQL.
                        strSql = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.IDTIPODOC," +
                        "convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA, TBATIPODOC.DESCRIPCION AS TIPODOC" +
                        " FROM TBAPRODUCTO" +
                        " INNER JOIN TBAVENTAART" +
                        " ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO" +
                        " INNER JOIN TBAVENTA" +
                        " ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA" +
                        " INNER JOIN TBATIPODOC" +
                        " ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC" +
                    " WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL";
                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            strSql = strSql + " AND TBAVENTA.IDTIPODOC IN (" + ParametrosLista("@DOC", documentos) + ") ORDER BY  TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }
                        else
                        {
                            strSql += " AND TBAVENTA.IDTIPODOC IN (1,2) ORDER BY TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.FOLIO";
                        }

                        comando = new SqlCommand(strSql, con);
                        comando.Parameters.AddWithValue("@desde", FechaInicio);
                        comando.Parameters.AddWithValue("@hasta", FechaFin);
                        comando.Parameters.AddWithValue("@VC", "-1");
                        comando.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        comando.Parameters.AddWithValue("@TIPODOC", "1");
                        comando.Parameters.AddWithValue("@TIPODOCF", "2");
                        // This uses the same "@DOC" prefix and array as the ParametrosLista call
                        // chosen above.
                        AgregarParametrosLista(comando, "@DOC", documentos);
                        dt.Load(comando.ExecuteReader());
                    }
                }

                // The connection is closed only when every step succeeds. An exception skips this
                // line and leaves the connection open.
                con.Close();

                #endregion
            }
            catch (Exception ex)
            {
                // Errors from either aggregate or the detail query reach the caller, so no partial
                // report is returned.
                throw ex;

            }

            // TotalContado and NoVentasContado come from the first aggregate (TOTALFACTURADO and
            // VENTASFACTURADO). dt carries the detail rows loaded above.
            return new ReporteVentaDetallado
            {
                TotalContado = TOTALFACTURADO,
                NoVentasContado = VENTASFACTURADO,
                dt = dt

            };
        }

    }
}
