/*
 * Builds report tables for the register closing from sales rows in TBAVENTA. One query lists cash
 * sales, one lists layaway sales, and two sum layaway line items per department or per brand. Each
 * method picks a fixed query text by whether a cashier, a branch list or the cloud mode was given.
 * It then appends only the optional filters that apply and binds a parameter for each placeholder
 * it used. Every query matches dates by day only, because FECHADEVENTA is converted to a
 * dd/mm/yyyy string and back to a datetime at midnight before it is compared.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos;


namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Lists document type 1 sales with condition 'AC' and a folio, within an inclusive day
        /// range, as the only table of a new DataSet. With a cashier id, the rows must also carry
        /// that cashier and the given USUARIOIDAPP. Without one, all cashiers and applications are
        /// included.
        /// </summary>
        public static DataSet GetCorteCajaInfo(int? cajeroId, string IdAplicacion, DateTime fechaInicioDt, DateTime fechaFinDt, string connString)
        {

            DataSet data = new DataSet();

            try
            {
                using (SqlConnection connection = new SqlConnection(connString))
                {
                    string cmd = string.Empty;

                    if (cajeroId.HasValue)
                    {
                        // FECHADEVENTA is returned as a dd/mm/yyyy string rather than a date. Rows
                        // are sorted by folio converted to an integer, so folio 9 comes before 10.
                        // A folio that cannot convert to an integer makes the whole query fail.
                        cmd = "SELECT IDVENTA, convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA, FOLIO, SUBTOTAL, TOTALIVA, TOTALIESPS, TOTAL, CANCELADO, HORADEVENTA FROM TBAVENTA " +
                              "WHERE(IDTIPODOC = @TIPODOC) AND(IDCAJERO = @IDCAJERO) AND (USUARIOIDAPP = @IDAPLICACION) AND(FOLIO IS NOT NULL) AND(convert(datetime, convert(varchar, FECHADEVENTA, 103), 103)) BETWEEN @desde AND @hasta AND(CONDPAGO = 'AC') ORDER BY CONVERT(INT, FOLIO)";

                        SqlCommand comando = new SqlCommand(cmd, connection);

                        // The limits are passed as given, without taking only the date. A start
                        // such as 10:00 on the first day is later than that day's
                        // midnight-converted sale dates, so that day drops out. An end of 18:00
                        // still keeps the last day.
                        comando.Parameters.AddWithValue("@desde", fechaInicioDt);
                        comando.Parameters.AddWithValue("@hasta", fechaFinDt);
                        // TIPODOC is sent as the string "1", and SQL Server converts it for the
                        // comparison with IDTIPODOC.
                        comando.Parameters.AddWithValue("@TIPODOC", "1");
                        comando.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        comando.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);

                        // The connection is never opened here. Fill opens the closed connection
                        // itself and closes it again after loading the rows.
                        SqlDataAdapter adaptador = new SqlDataAdapter(comando);
                        adaptador.Fill(data);
                    }
                    else
                    {
                        // Without a cashier there is no cashier or USUARIOIDAPP condition, so the
                        // list covers every cashier in the range.
                        cmd = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA " +
                              "WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103)) BETWEEN @desde AND @hasta AND (CONDPAGO = 'AC') ORDER BY CONVERT(INT, FOLIO)";

                        SqlCommand comando = new SqlCommand(cmd, connection);

                        comando.Parameters.AddWithValue("@desde", fechaInicioDt);
                        comando.Parameters.AddWithValue("@hasta", fechaFinDt);
                        comando.Parameters.AddWithValue("@TIPODOC", "1");

                        SqlDataAdapter adaptador = new SqlDataAdapter(comando);
                        adaptador.Fill(data);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return data;
        }

        /// <summary>
        /// Lists layaway sales (document type 3, condition 'AP') whose AFECTO equals the Afecto
        /// text, with each sale's balance and client name. Four query shapes come from two
        /// questions: whether the cloud mode is on, and whether a cashier was given. A nonzero
        /// ParametroSaldo sets a minimum balance in every shape. IdSucursal is applied only in
        /// cloud mode.
        /// </summary>
        public static DataTable GetApartados(int? IdCajero, string IdAplicacion, int? IdSucursal, float ParametroSaldo, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true, string Afecto = "0")
        {
            DataTable ventaList = new DataTable();

            try
            {
                string cmd = string.Empty;

                // The connection is opened before the query text is chosen, so it is already open
                // when ExecuteReader runs. It is closed after the table is loaded.
                SqlConnection conect = new SqlConnection(connString);
                conect.Open();
                SqlCommand command;

                // In cloud mode the branch filter and the folio ordering are added. The other mode
                // has neither.
                if (RalveTiaEsActivo == true)
                {
                    if (!IdCajero.HasValue == true)
                    {
                        // The LEFT JOIN keeps layaways with no matching client, and their CLIENTE
                        // column comes back null.
                        cmd = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA,SALDO, TBACLIENTE.NOMBRE AS CLIENTE " +
                       "FROM TBAVENTA " +
                       "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                       "WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (CONDPAGO = 'AP') AND (AFECTO = @AFECTO)";

                        // A ParametroSaldo of 0 means no minimum. For example, 150 keeps only
                        // layaways whose SALDO is 150 or more, so a layaway with 149.50 left to
                        // pay is excluded.
                        if (ParametroSaldo != 0)
                        {
                            cmd = cmd + " AND SALDO >= @SALDO";
                        }

                        // ORDER BY is appended last, after the optional SALDO and branch
                        // conditions. Any new condition must go before it, or the query text is
                        // invalid.
                        if (IdSucursal.HasValue == true)
                        {
                            cmd = cmd + " AND IDSUCURSAL = @IDSUCURSAL ORDER BY CONVERT(INT, FOLIO)";
                        }
                        else
                        {
                            cmd = cmd + " ORDER BY CONVERT(INT, FOLIO)";
                        }



                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "3");
                        command.Parameters.AddWithValue("@AFECTO", Afecto);

                        // Each optional parameter is added under the same test that added its
                        // placeholder to the text. If the two drift apart, the server rejects the
                        // command for an undeclared variable.
                        if (IdSucursal.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }

                        if (ParametroSaldo != 0)
                        {
                            command.Parameters.AddWithValue("@SALDO", ParametroSaldo);
                        }
                    }
                    else
                    {
                        // With a cashier, the sale must also carry the given USUARIOIDAPP. A null
                        // IdAplicacion matches no row, because USUARIOIDAPP = NULL is never true.
                        cmd = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA,SALDO, TBACLIENTE.NOMBRE AS CLIENTE " +
                     "FROM TBAVENTA " +
                     "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                     "WHERE (IDTIPODOC = @TIPODOC) AND (IDCAJERO=@IDCAJERO) AND (USUARIOIDAPP=@IDAPLICACION) AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (CONDPAGO = 'AP') AND (AFECTO = @AFECTO)";

                        if (ParametroSaldo != 0)
                        {
                            cmd = cmd + " AND SALDO >= @SALDO";
                        }

                        if (IdSucursal.HasValue == true)
                        {
                            cmd = cmd + " AND IDSUCURSAL = @IDSUCURSAL ORDER BY CONVERT(INT, FOLIO)";
                        }
                        else
                        {
                            cmd = cmd + " ORDER BY CONVERT(INT, FOLIO)";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "3");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        command.Parameters.AddWithValue("@AFECTO", Afecto);

                        if (IdSucursal.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }

                        if (ParametroSaldo != 0)
                        {
                            command.Parameters.AddWithValue("@SALDO", ParametroSaldo);
                        }
                    }
                }
                else
                {
                    // Outside cloud mode, IdSucursal is ignored and no ORDER BY is added, so the
                    // server returns the rows in no set order.
                    if (!IdCajero.HasValue == true)
                    {
                        cmd = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA,SALDO, TBACLIENTE.NOMBRE AS CLIENTE " +
                      "FROM TBAVENTA " +
                      "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                      "WHERE (IDTIPODOC = @TIPODOC) AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (CONDPAGO = 'AP') AND (AFECTO = @AFECTO)";

                        if (ParametroSaldo != 0)
                        {
                            cmd = cmd + " AND SALDO >= @SALDO";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "3");
                        command.Parameters.AddWithValue("@AFECTO", Afecto);

                        if (ParametroSaldo != 0)
                        {
                            command.Parameters.AddWithValue("@SALDO", ParametroSaldo);
                        }
                    }
                    else
                    {
                        cmd = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA,SALDO, TBACLIENTE.NOMBRE AS CLIENTE " +
                     "FROM TBAVENTA " +
                     "LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE " +
                     "WHERE (IDTIPODOC = @TIPODOC) AND (IDCAJERO=@IDCAJERO) AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (CONDPAGO = 'AP') AND (AFECTO = @AFECTO)";

                        if (ParametroSaldo != 0)
                        {
                            cmd = cmd + " AND SALDO >= @SALDO";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@TIPODOC", "3");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        command.Parameters.AddWithValue("@AFECTO", Afecto);

                        if (ParametroSaldo != 0)
                        {
                            command.Parameters.AddWithValue("@SALDO", ParametroSaldo);
                        }
                    }
                }

                // All four branches assign command, so it is always set here. The reader's rows
                // and columns define the returned table.
                ventaList.Load(command.ExecuteReader());
                conect.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ventaList;
        }
        /// <summary>
        /// Sums subtotal, net amount, VAT and IEPS of layaway line items (document type 3, not
        /// cancelled, AFECTO -1, line status null) per product department. It keeps only sales
        /// inside both a day range and a time-of-day window. IdSucursal, when not empty, limits
        /// branches, and a cashier id adds a cashier and USUARIOIDAPP condition.
        /// </summary>
        public static DataTable GetApartadosDepartamento(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            DataTable ventaList = new DataTable();

            try
            {
                string cmd = string.Empty;

                using (SqlConnection conect = new SqlConnection(connString))
                {
                    conect.Open();
                    SqlCommand command;

                    // An empty or null IdSucursal means all branches. Otherwise it is a
                    // comma-separated id list such as "1,3", which the second branch writes as IN
                    // (1,3).
                    if (string.IsNullOrEmpty(IdSucursal))
                    {
                        // HORADEVENTA is text. Dots and spaces are stripped before the conversion
                        // to time, so '03:15 p. m.' becomes '03:15pm'. The time window and the day
                        // range are tested separately. For example, 08:00 to 12:00 across three
                        // days keeps only the mornings of each day, not one continuous span. The
                        // sale and its lines must share IDAPLICACION as well as IDVENTA. Products
                        // with no department are grouped under 'Sin Departamento'.
                        cmd = "SELECT CASE WHEN TBADEPARTAMENTO.DESCRIPCION IS NULL THEN 'Sin Departamento' ELSE TBADEPARTAMENTO.DESCRIPCION END AS DEPARTAMENTO " +
                              ",SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO " +
                              "INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO " +
                              "INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                              "LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO " +
                              "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' " +
                              "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                              "BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL";
                        // The cashier condition is written before GROUP BY, so it filters the
                        // lines before they are summed. Without a cashier, all cashiers and
                        // applications count.
                        if (IdCajero.HasValue == true)
                        {
                            cmd = cmd + " AND TBAVENTA.IDCAJERO = @IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) GROUP BY " +
                                          "TBADEPARTAMENTO.DESCRIPCION ORDER BY DEPARTAMENTO";
                        }
                        else
                        {
                            cmd = cmd + " GROUP BY " +
                                          "TBADEPARTAMENTO.DESCRIPCION ORDER BY DEPARTAMENTO";
                        }



                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        command.Parameters.AddWithValue("@HoraFin", HoraFin);

                        // These two parameters go in only when the cashier condition was written
                        // into the text, which keeps the placeholders and the parameters matched.
                        if (IdCajero.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                    }
                    else
                    {
                        // This is the same query with the branch list written straight into the
                        // text, so IdSucursal must already be a well-formed list of ids for the
                        // query to parse.
                        cmd = "SELECT CASE WHEN TBADEPARTAMENTO.DESCRIPCION IS NULL THEN 'Sin Departamento' ELSE TBADEPARTAMENTO.DESCRIPCION END AS DEPARTAMENTO " +
                              ",SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO " +
                              "INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO " +
                              "INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                              "LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO " +
                              "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' " +
                              "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                              "BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTA.IdSucursal IN (" + IdSucursal + ")";
                        if (IdCajero.HasValue == true)
                        {
                            cmd = cmd + " AND TBAVENTA.IDCAJERO = @IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) GROUP BY " +
                                          "TBADEPARTAMENTO.DESCRIPCION ORDER BY DEPARTAMENTO";
                        }
                        else
                        {
                            cmd = cmd + " GROUP BY " +
                                          "TBADEPARTAMENTO.DESCRIPCION ORDER BY DEPARTAMENTO";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        command.Parameters.AddWithValue("@HoraFin", HoraFin);

                        if (IdCajero.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                    }


                    // The table has one row per department found, in alphabetical order of the
                    // department name. It is empty when no line item passes the filters.
                    ventaList.Load(command.ExecuteReader());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ventaList;
        }

        /// <summary>
        /// Makes the same totals as GetApartadosDepartamento, with the same filters and branch and
        /// cashier handling, but grouped by product brand through TBAMARCA.
        /// </summary>
        public static DataTable GetApartadosMarca(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            DataTable ventaList = new DataTable();

            try
            {
                string cmd = string.Empty;

                using (SqlConnection conect = new SqlConnection(connString))
                {
                    conect.Open();
                    SqlCommand command;

                    if (string.IsNullOrEmpty(IdSucursal))
                    {
                        // Products without a brand, or whose IDMARCA has no match, fall into the
                        // single group 'Sin Marca'. Its sums then cover all such lines together.
                        cmd = "SELECT CASE WHEN TBAMARCA.DESCRIPCION IS NULL THEN 'Sin Marca' ELSE TBAMARCA.DESCRIPCION END AS MARCA " +
                              ",SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO " +
                              "INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO " +
                              "INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                              "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA " +
                              "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' " +
                              "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                              "BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL ";
                        if (IdCajero.HasValue == true)
                        {
                            cmd = cmd + " AND TBAVENTA.IDCAJERO = @IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) GROUP BY TBAMARCA.DESCRIPCION " +
                                        "ORDER BY MARCA";
                        }
                        else
                        {
                            cmd = cmd + " GROUP BY TBAMARCA.DESCRIPCION ORDER BY MARCA";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        command.Parameters.AddWithValue("@HoraFin", HoraFin);

                        if (IdCajero.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                    }
                    else
                    {
                        // The branch list is inserted as text the same way as in the department
                        // query, and an empty list takes the other branch, which covers all
                        // branches.
                        cmd = "SELECT CASE WHEN TBAMARCA.DESCRIPCION IS NULL THEN 'Sin Marca' ELSE TBAMARCA.DESCRIPCION END AS MARCA " +
                              ",SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS FROM TBAPRODUCTO " +
                              "INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO " +
                              "INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                              "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA " +
                              "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND IDTIPODOC= '3' " +
                              "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                              "BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTA.IdSucursal IN (" + IdSucursal + ")";
                        if (IdCajero.HasValue == true)
                        {
                            cmd = cmd + " AND TBAVENTA.IDCAJERO = @IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) GROUP BY TBAMARCA.DESCRIPCION " +
                                        "ORDER BY MARCA";
                        }
                        else
                        {
                            cmd = cmd + " GROUP BY TBAMARCA.DESCRIPCION ORDER BY MARCA";
                        }

                        command = new SqlCommand(cmd, conect);

                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        command.Parameters.AddWithValue("@HoraFin", HoraFin);

                        if (IdCajero.HasValue == true)
                        {
                            command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            command.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                    }
                    // The rows are ordered by brand name, with the 'Sin Marca' label sorted among
                    // them alphabetically.
                    ventaList.Load(command.ExecuteReader());
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ventaList;
        }
    }
}
