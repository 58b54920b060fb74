/*
 * Reads records from TBAVENTA for two reports, and both can take a comma-separated branch filter.
 * GetDevolucionesDetalladas works in three stages: it sums TOTAL over matching records of document
 * type '16', lists the matching IDVENTA/IDAPLICACION pairs in numeric FOLIO order, and runs one
 * item-level query per pair, adding all rows to a single DataTable. GetDespensaEspecie runs one
 * query for document type '18' and wraps its rows in a ReporteVentaDetallado. In both methods,
 * RalveTiaEsActivo chooses between SQL that also matches on application ids and applies the branch
 * filter, and SQL that does neither. The branch filter adds placeholder text to the SQL and binds
 * the same ids as parameters, so both steps must get the same IdSucursal string.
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
        #region GetDevolucionesDetalladas
        /// <summary>
        /// A null cajeroId means no cashier filter. Otherwise the records must belong to that
        /// cashier and, on the RalveTiaEsActivo path, USUARIOIDAPP must also equal IdAplicacion.
        /// The date range and the hour range are applied separately, so a 18:00–22:00 window over
        /// three days keeps only the evening records of each day. If HoraInicio is later than
        /// HoraFin, BETWEEN matches nothing and the result is empty.
        /// </summary>
        public static DataTable GetDevolucionesDetalladas(int? cajeroId,string IdAplicacion,string IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString, bool RalveTiaEsActivo = true)
        {
            // dt starts with no columns. The first Load in the loop below takes its columns from
            // the detail query, and each later Load appends rows. When nothing matches, the caller
            // gets a table with no columns at all, not just no rows.
            DataTable dt = new DataTable();
            try
            {
                // Total ends up holding the summed TOTAL from the first stage. It stays 0.0 when
                // that sum is NULL.
                Double Total = 0.0;
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string cmdText = string.Empty;

                    // When true, the queries also compare application ids and accept the branch
                    // filter. The else branch below leaves out both.
                    if (RalveTiaEsActivo)
                    {
                        if (!cajeroId.HasValue)
                        {
                            // Stripping dots and spaces from HORADEVENTA turns text like '5:30
                            // p.m.' into '5:30pm', which convert(time) can read. Converting
                            // FECHADEVENTA to a style 103 (dd/mm/yyyy) string and back drops its
                            // time of day, so a record late on the last day still falls within
                            // BETWEEN when @hasta is that day's midnight.
                            cmdText = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                    "CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC";
                        }
                        else
                        {
                            // With a cashier, both the cashier id and the application id in
                            // USUARIOIDAPP must match. That is why @IDAPLICACION is bound together
                            // with @IDCAJERO below.
                            cmdText = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                     "CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @IDAPLICACION " +
                                     "AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC";
                        }

                        // The IN list is appended after the base WHERE, so it is joined with AND.
                        // The placeholders added here must be bound by AgregarParametrosSucursal
                        // under the same IdSucursal test further down, or SQL Server rejects the
                        // command because the variables are not declared.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                        }

                        SqlCommand cmd = new SqlCommand(cmdText, conn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                        // The document type is bound as the string '16', and every query in this
                        // method uses the same value.
                        cmd.Parameters.AddWithValue("@IDTIPODOC", "16");

                        // @IDCAJERO and @IDAPLICACION appear in the SQL only when cajeroId has a
                        // value, so they are bound under the same test.
                        if (cajeroId.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            AgregarParametrosSucursal(cmd, IdSucursal);
                        }

                        conn.Open();
                        // Only the first row is read. An aggregate query without GROUP BY returns
                        // exactly one row, even when no records match.
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            // SUM over no rows gives NULL, so this check leaves Total at 0.0
                            // instead of parsing an empty string.
                            if (reader["TOTALVENTA"] != DBNull.Value)
                                Total = Double.Parse(reader["TOTALVENTA"].ToString());
                        }
                    }
                    else
                    {
                        // This path matches on the cashier id alone, without USUARIOIDAPP, and
                        // adds no branch filter. IdAplicacion and IdSucursal have no effect here.
                        if (!cajeroId.HasValue)
                        {
                            cmdText = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                    "CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC";
                        }
                        else
                        {
                            cmdText = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                     "CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC";
                        }

                        SqlCommand cmd = new SqlCommand(cmdText, conn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                        cmd.Parameters.AddWithValue("@IDTIPODOC", "16");

                        if (cajeroId.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        }

                        conn.Open();
                        SqlDataReader reader = cmd.ExecuteReader();
                        if (reader.Read())
                        {
                            if (reader["TOTALVENTA"] != DBNull.Value)
                                Total = Double.Parse(reader["TOTALVENTA"].ToString());
                        }
                    }

                    
                }

                // The second stage lists the matching records as IDVENTA/IDAPLICACION pairs, and
                // these drive the detail queries. Its filters match the first stage, but the '-1'
                // flag is passed as the parameter @VC instead of being written into the text.
                string cmdText1 = string.Empty;
                SqlCommand cmd1;
                // con is not opened here. SqlDataAdapter.Fill opens a closed connection itself and
                // closes it again once it has read the rows.
                SqlConnection con = new SqlConnection(connString);
                if (RalveTiaEsActivo)
                {
                    if (!cajeroId.HasValue)
                    {
                        cmdText1 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND " +
                                 "convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }
                    else
                    {
                        cmdText1 = "SELECT IDVENTA, IDAPLICACION  FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND " +
                                 "TBAVENTA.IDCAJERO=@IDCAJERO AND (TBAVENTA.USUARIOIDAPP = @IDAPLICACION) AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }

                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        cmdText1 += " AND TBAVENTA.IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") ";
                    }


                    // ORDER BY must come after the optional IN clause, because no WHERE condition
                    // can follow it. CONVERT(INT, FOLIO) sorts folios as numbers, so '10' comes
                    // after '9' rather than before it. A FOLIO that is not numeric makes SQL
                    // Server raise a conversion error.
                    cmdText1 += " ORDER BY CONVERT(INT, FOLIO)";

                    cmd1 = new SqlCommand(cmdText1, con);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd1.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd1.Parameters.AddWithValue("@HoraFin", HoraFin);
                    // The single @VC value is used both for the CANCELADO inequality and for the
                    // AFECTO equality.
                    cmd1.Parameters.AddWithValue("@VC", "-1");
                    cmd1.Parameters.AddWithValue("@IDTIPODOC", "16");

                    if (cajeroId.HasValue)
                    {
                        cmd1.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        cmd1.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    }

                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        AgregarParametrosSucursal(cmd1, IdSucursal);
                    }
                }
                else
                {
                    if (!cajeroId.HasValue)
                    {
                        cmdText1 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND " +
                                 "convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }
                    else
                    {
                        cmdText1 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND " +
                                 "TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime,convert(varchar,FECHADEVENTA,103),103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }

                    // This path has no branch clause, so ORDER BY goes straight onto the base
                    // WHERE.
                    cmdText1 += " ORDER BY CONVERT(INT, FOLIO)";

                    cmd1 = new SqlCommand(cmdText1, con);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd1.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd1.Parameters.AddWithValue("@HoraFin", HoraFin);
                    cmd1.Parameters.AddWithValue("@VC", "-1");
                    cmd1.Parameters.AddWithValue("@IDTIPODOC", "16");

                    if (cajeroId.HasValue)
                    {
                        cmd1.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                    }
                }
                
                // Fill loads every listed pair into memory before any detail query starts, so the
                // loop below works on a fixed list.
                SqlDataAdapter sqlAdapter = new SqlDataAdapter(cmd1);
                DataTable dtDevoluciones = new DataTable("Citas");
                sqlAdapter.Fill(dtDevoluciones);

                // A new connection is opened once and shared by every detail query in the loop. It
                // is closed after the loop whether or not any pairs were found.
                con = new SqlConnection(connString);
                con.Open();
                // With no listed pairs, no detail query runs and dt keeps no columns.
                if (dtDevoluciones.Rows.Count == 0)
                {
                    // No row on DataTable
                }
                else
                {
                    // Each pair yields zero or more item rows, which are added to dt in list
                    // order. The result is therefore grouped by record, in numeric folio order.
                    foreach(DataRow _dataRow in dtDevoluciones.Rows)
                    {
                        // Column 0 is IDVENTA and column 1 is IDAPLICACION in the query above.
                        object idVenta = _dataRow[0];
                        object idAplicacion = _dataRow[1];

                            if(RalveTiaEsActivo)
                            {
                                // Every join here is an inner join, so an item is dropped when its
                                // product, cashier, branch or related record has no match. The
                                // related record is found through IDVENTARELACIONADA and the
                                // second TBAVENTA alias, and its folio is returned as VENTA. Each
                                // join also compares application ids, so records from another
                                // application that share an id are not mixed in.
                                cmdText1 = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU," +
                                           "convert(varchar,convert(datetime,TBAVENTA.FECHADEVENTA,103),103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART,TBAUSUARIO.NOMBRE AS CAJERO,TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO " +
                                           "INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                           "INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO AND TBAVENTA.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal AND TBASUCURSAL.IDAPLICACION = TBAVENTA.IdAplicacion " +
                                           " INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA AND TBAVENTA.IdAplicacion = TBAVENTA2.IdAplicacion" +
                                           " WHERE TBAVENTAART.IDVENTA = @IDMIN AND TBAVENTAART.IDAPLICACION = @IDAPLICACION AND TBAVENTA.IDAPLICACION = @IDAPLICACION ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                                SqlCommand cmd = new SqlCommand(cmdText1, con);
                                // @IDMIN gets the IDVENTA value exactly as read from the list. A
                                // single @IDAPLICACION binding serves both application-id
                                // conditions in the WHERE.
                                cmd.Parameters.AddWithValue("@IDMIN", idVenta);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                                // Load reads the reader to its end before the next iteration runs
                                // a command on the same connection. On the first call it gives dt
                                // its columns, including SUCURSAL.
                                dt.Load(cmd.ExecuteReader());
                            }
                            else
                            {
                                // This variant has no SUCURSAL column and joins on ids alone. Only
                                // idVenta is bound, so rows are matched by IDVENTA without regard
                                // to application.
                                cmdText1 = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU," +
                                           "convert(varchar,convert(datetime,TBAVENTA.FECHADEVENTA,103),103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART,TBAUSUARIO.NOMBRE AS CAJERO FROM TBAPRODUCTO " +
                                           "INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                           "INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA" +
                                           " WHERE TBAVENTAART.IDVENTA = @IDMIN ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                                SqlCommand cmd = new SqlCommand(cmdText1, con);
                                cmd.Parameters.AddWithValue("@IDMIN", idVenta);
                                dt.Load(cmd.ExecuteReader());
                            }
                    }
                    
                }
                
                con.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
            return dt;
        }
        #endregion

        #region GetDespensaEspecie
        /// <summary>
        /// Returns the records of document type '18' in the date range, ordered by FECHADEVENTA,
        /// inside a ReporteVentaDetallado. Unlike GetDevolucionesDetalladas, it has no hour filter
        /// and no per-record follow-up query. IdUsuario filters on TBASALDOMOV.IDUSUARIO, not on
        /// TBAVENTA's cashier column.
        /// </summary>
        public static ReporteVentaDetallado GetDespensaEspecie(int? IdUsuario,  string IdAplicacion,string IdSucursal, DateTime fechaInicioDt, DateTime fechaFinDt, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string cmdText = string.Empty;
                    // The connection is opened before the branch, because either branch runs
                    // exactly one command on it.
                    conn.Open();

                    if (RalveTiaEsActivo)
                    {
                        if (!IdUsuario.HasValue)
                        {
                            // The LEFT JOINs keep a record even when it has no matching
                            // TBASALDOMOV row, and then CAJERO is NULL. A record that matches
                            // several movements appears once per movement. Dates are compared
                            // after the same style 103 round trip that drops the time of day.
                            cmdText = "SELECT TBAVENTA.IDVENTA, convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA, TBAVENTA.FOLIO,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA, " +
                                      "TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA, TBAUSUARIO.NOMBRE AS CAJERO, TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                      "FROM TBAVENTA " +
                                      "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA " +
                                      "AND TBAVENTA.IdAplicacion = TBASALDOMOV.IDAPLICACION " +
                                      "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBASALDOMOV.USUARIOIDAPP " +
                                      "LEFT JOIN TBASUCURSAL " +
                                      "ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal AND TBASUCURSAL.IDAPLICACION = TBAVENTA.IdAplicacion " +
                                      "WHERE IDTIPODOC = @TIPODOC AND (TBAVENTA.CONDPAGO = 'AC') AND CANCELADO <> -1 AND AFECTO = -1 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                                      "BETWEEN @desde AND @hasta";
                        }
                        else
                        {
                            // Testing TBASALDOMOV.IDUSUARIO in WHERE removes records whose LEFT
                            // JOIN found no movement. With a user given, only records linked to
                            // that user's movements in application IdAplicacion remain.
                            cmdText = "SELECT TBAVENTA.IDVENTA, convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA, TBAVENTA.FOLIO,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA, " +
                                      "TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA, TBAUSUARIO.NOMBRE AS CAJERO, TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                      "FROM TBAVENTA " +
                                      "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBASALDOMOV.IDAPLICACION " +
                                      "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBASALDOMOV.USUARIOIDAPP " +
                                      "LEFT JOIN TBASUCURSAL " +
                                      "ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal AND TBASUCURSAL.IDAPLICACION = TBAVENTA.IdAplicacion " +
                                      "WHERE IDTIPODOC = @TIPODOC AND (TBAVENTA.CONDPAGO = 'AC') AND CANCELADO <> -1 AND AFECTO = -1 AND TBASALDOMOV.IDUSUARIO=@IDUSUARIO AND " +
                                      "TBASALDOMOV.USUARIOIDAPP = @USUARIOIDAPP " +
                                      "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";
                        }

                        // As in the other method, the placeholders added here and
                        // AgregarParametrosSucursal below must stay paired under the same test.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            cmdText += " AND TBAVENTA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                        }

                        // Added last so that it follows the optional IN clause.
                        cmdText += " ORDER BY TBAVENTA.FECHADEVENTA";

                        SqlCommand cmd = new SqlCommand(cmdText, conn);
                        cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                        cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                        // '18' is bound as a string, just as the other method binds its document
                        // type.
                        cmd.Parameters.AddWithValue("@TIPODOC", "18");

                        if (IdUsuario.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            AgregarParametrosSucursal(cmd, IdSucursal);
                        }
                        
                        // dt takes its columns from this reader, so even an empty result keeps the
                        // selected columns, unlike the table from GetDevolucionesDetalladas.
                        dt.Load(cmd.ExecuteReader());
                    }
                    else
                    {
                        // Here ORDER BY is part of the literal, and the SQL applies neither a
                        // branch filter nor an application-id match. IdAplicacion and IdSucursal
                        // are ignored on this path.
                        if (!IdUsuario.HasValue)
                        {
                            cmdText = "SELECT TBAVENTA.IDVENTA, convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA, TBAVENTA.FOLIO,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA, " +
                                      "TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA, TBAUSUARIO.NOMBRE AS CAJERO, TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                      "FROM TBAVENTA " +
                                      "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA " +
                                      "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                                      "LEFT JOIN TBASUCURSAL " +
                                      "ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal " +
                                      "WHERE IDTIPODOC = @TIPODOC AND (TBAVENTA.CONDPAGO = 'AC') AND CANCELADO <> -1 AND AFECTO = -1 AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                                      "BETWEEN @desde AND @hasta ORDER BY TBAVENTA.FECHADEVENTA";
                        }
                        else
                        {
                            cmdText = "SELECT TBAVENTA.IDVENTA, convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA, TBAVENTA.FOLIO,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA, " +
                                      "TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA, TBAUSUARIO.NOMBRE AS CAJERO, TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                      "FROM TBAVENTA " +
                                      "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA " +
                                      "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                                      "LEFT JOIN TBASUCURSAL " +
                                      "ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal " +
                                      "WHERE IDTIPODOC = @TIPODOC AND (TBAVENTA.CONDPAGO = 'AC') AND CANCELADO <> -1 AND AFECTO = -1 AND TBASALDOMOV.IDUSUARIO=@IDUSUARIO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                                      "BETWEEN @desde AND @hasta ORDER BY TBAVENTA.FECHADEVENTA";
                        }
                        
                        SqlCommand cmd = new SqlCommand(cmdText, conn);
                        cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                        cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                        cmd.Parameters.AddWithValue("@TIPODOC", "18");

                        if (IdUsuario.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                        }
                        
                        dt.Load(cmd.ExecuteReader());
                    }
                    conn.Close();
                }   
            }
            catch (Exception e)
            {
                throw e;
            }
            // Only dt is set on the returned report object.
            return new ReporteVentaDetallado()
            {
                dt = dt
            };
        }
        #endregion

        #region Filtro de sucursales
        /// <summary>
        /// Splits on commas, then trims whitespace, single quotes and whitespace again, so "'3', '
        /// 7'" gives ["3", "7"]. Empty entries are kept: "3,,7" yields three items, the middle one
        /// empty. A null idSucursal throws NullReferenceException at Split.
        /// </summary>
        private static string[] SepararSucursales(string idSucursal)
        {
            return idSucursal.Split(',').Select(s => s.Trim().Trim('\'').Trim()).ToArray();
        }

        /// <summary>
        /// Placeholder names depend only on position, never on the id itself. Duplicate ids such as
        /// "3,3" still get two placeholders, and the list has one entry per item from
        /// SepararSucursales, empty items included.
        /// </summary>
        private static string FiltroSucursal(string idSucursal)
        {
            // Builds one placeholder per branch, for example "3,7" becomes "@SUC0,@SUC1", so
            // branch ids are never spliced into the SQL text. The queries here use
            // MarcadoresSucursal, whose names AgregarParametrosSucursal binds.
            return string.Join(",", SepararSucursales(idSucursal).Select((s, i) => "@SUC" + i));
        }
        #endregion
    }
}
