/*
 * Builds and runs SQL Server sales reports over TBAVENTA joined to its line rows in TBAVENTAART,
 * and loads a single sale by id. Each report method opens its own connection from connString and
 * binds the FECHAINI/FECHAFIN range as parameters. It then passes each result row to
 * ToEntityRepVenta and collects the objects in a list; Get passes its row to ToEntity instead. The
 * two filtered monthly reports build their SQL in pieces. A branch on IdSucursal picks the base
 * text, optional CONDPAGO and IDTIPODOC IN lists are appended through ParametrosLista, and a fixed
 * GROUP BY tail closes the derived table, so the generated parameters can only be attached once
 * the text is complete.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns one row per calendar month touched by the FECHAINI–FECHAFIN range, with sale
        /// count, average ticket and summed line amounts; months without qualifying sales still
        /// appear with zeros. When IdSucursal is given, it is matched against cashier keys built as
        /// IDUSUARIO + '/' + IdAplicacion, not against a branch column, so callers pass keys in
        /// that form despite the parameter name. IdTipoVenta filters CONDPAGO and IdDocumentos
        /// filters IDTIPODOC; a null or empty value for any of the three skips that filter.
        /// </summary>
        public static List<ReporteVenta> GetReporteVentaByCajerosByMes(string FECHAINI, string FECHAFIN, string IdSucursal, string IdDocumentos, string IdTipoVenta, string connString)
        {
            List<ReporteVenta> ventas = new List<ReporteVenta>();
            // The catch rethrows any connection, conversion or SQL error, so the list is returned
            // only after every row has been read.
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sentenceSql = string.Empty;
                    // Gathers the parameters that ParametrosLista creates while the IN lists are
                    // written into sentenceSql; they are attached to cmd only after the whole text
                    // is built.
                    List<SqlParameter> parametros = new List<SqlParameter>();
                    SqlCommand cmd;
                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        // Fechas is a recursive day list: it starts at @FECHAINI and adds one day
                        // while the previous day is before @FECHAFIN, so an end 45 days after the
                        // start yields 46 rows, both ends included. The outer query left-joins
                        // those days to the per-month totals in tFull and wraps every total in
                        // ISNULL, which is what turns empty months into zeros. DATENAME(MONTH,
                        // MAX(dates)) uses MAX only because dates itself is not grouped; the month
                        // name follows the session language.
                        sentenceSql = @"with Fechas(dates) as (select cast(@FECHAINI as datetime) union all     select dates + 1 from Fechas where dates < @FECHAFIN) " +
                                        "Select YEAR(dates) as YYYY, MONTH(dates) AS MM, DATENAME(MONTH, MAX(dates)) + ' ' + CONVERT(nvarchar(4), YEAR(dates)) AS FECHADEVENTAMMES, isnull(NUMERODEVENTAS, 0) AS NUMERODEVENTAS, isnull(PROMEDIOTICKET, 0) AS PROMEDIOTICKET, isnull(SUBTOTAL, 0) SUBTOTAL, isnull(TOTAL, 0) AS TOTAL, isnull(COSTO, 0) AS COSTO, isnull(TOTALIVA, 0) AS TOTALIVA, isnull(TOTALIESPS, 0) AS TOTALIESPS from Fechas left join (" +
                                        "SELECT YEAR(TBAVENTA.FECHADEVENTA) as YYYY, MONTH(TBAVENTA.FECHADEVENTA) AS MM," +
                                        " DATENAME(MONTH, MAX(TBAVENTA.FECHADEVENTA)) + ' ' + CONVERT(nvarchar(4), YEAR(TBAVENTA.FECHADEVENTA)) AS FECHADEVENTAMMES," +  
                                        " COUNT(DISTINCT TBAVENTA.IDVENTA) AS NUMERODEVENTAS,(SUM(TBAVENTAART.IMPORTENETO) / COUNT(DISTINCT TBAVENTA.IDVENTA)) AS PROMEDIOTICKET," +
                                        " SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA, SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS" +
                                        " FROM TBAVENTA" +
                                        " INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                        " INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO AND TBAUSUARIO.IDAPLICACION = TBAVENTA.USUARIOIDAPP" +
                                        " WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @FECHAINI AND @FECHAFIN AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND CONVERT(varchar(20), TBAUSUARIO.IDUSUARIO) + '/' + CONVERT(varchar(50), TBAUSUARIO.IdAplicacion) IN(" + ParametrosLista("IdSucursal", IdSucursal, parametros) + ")";

                        // Conditions are appended before the GROUP BY tail because that tail
                        // closes the tFull derived table, so every WHERE condition has to come
                        // first.
                        if (!string.IsNullOrEmpty(IdTipoVenta))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.CONDPAGO IN(" + ParametrosLista("IdTipoVenta", IdTipoVenta, parametros) + ")";
                        }

                        // Both arms append the same GROUP BY tail and differ only in the IDTIPODOC
                        // condition placed before it. The same tail text is repeated in eight
                        // places in this file, so a change to it has to be made in each copy.
                        if (!string.IsNullOrEmpty(IdDocumentos))
                        {
                            // The tail groups the inner query by the sale's year and month, giving
                            // one tFull row per month, and joins it on the year and month of each
                            // Fechas day. It then regroups by year and month so the daily rows
                            // collapse to one per month; the tFull columns can sit in the outer
                            // GROUP BY because they are constant within a month.
                            // OPTION(MAXRECURSION 0) lifts SQL Server's default limit of 100
                            // recursion levels, without which a range longer than about 100 days
                            // would fail.
                            sentenceSql = sentenceSql + " AND TBAVENTA.IDTIPODOC IN(" + ParametrosLista("IdDocumento", IdDocumentos, parametros) + ") GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }
                        else
                        {
                            sentenceSql = sentenceSql + " GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }

                        cmd = new SqlCommand(sentenceSql, conn);
                    }
                    else
                    {
                        // Same statement without the cashier filter, so totals cover every
                        // cashier. The WHERE turns FECHADEVENTA into dd/mm/yyyy text with style
                        // 103 and back, which drops the time of day, so BETWEEN takes in the whole
                        // last day: a sale at 18:30 on the FECHAFIN day becomes midnight and still
                        // matches. NUMERODEVENTAS counts distinct IDVENTA because the join repeats
                        // a sale once per line. PROMEDIOTICKET divides the net total by that
                        // count, so 450 over 3 sales gives 150; every group holds at least one
                        // sale, so the divisor is never zero.
                        sentenceSql = @"with Fechas(dates) as (select cast(@FECHAINI as datetime) union all     select dates + 1 from Fechas where dates < @FECHAFIN) " +
                                        "Select YEAR(dates) as YYYY, MONTH(dates) AS MM, DATENAME(MONTH, MAX(dates)) + ' ' + CONVERT(nvarchar(4), YEAR(dates)) AS FECHADEVENTAMMES, isnull(NUMERODEVENTAS, 0) AS NUMERODEVENTAS, isnull(PROMEDIOTICKET, 0) AS PROMEDIOTICKET, isnull(SUBTOTAL, 0) SUBTOTAL, isnull(TOTAL, 0) AS TOTAL, isnull(COSTO, 0) AS COSTO, isnull(TOTALIVA, 0) AS TOTALIVA, isnull(TOTALIESPS, 0) AS TOTALIESPS from Fechas left join (" +
                                        "SELECT YEAR(TBAVENTA.FECHADEVENTA) as YYYY, MONTH(TBAVENTA.FECHADEVENTA) AS MM," +
                                        " DATENAME(MONTH, MAX(TBAVENTA.FECHADEVENTA)) + ' ' + CONVERT(nvarchar(4), YEAR(TBAVENTA.FECHADEVENTA)) AS FECHADEVENTAMMES," +
                                        " COUNT(DISTINCT TBAVENTA.IDVENTA) AS NUMERODEVENTAS,(SUM(TBAVENTAART.IMPORTENETO) / COUNT(DISTINCT TBAVENTA.IDVENTA)) AS PROMEDIOTICKET," +
                                        " SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA, SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS" +
                                        " FROM TBAVENTA" +
                                        " INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                        " INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO AND TBAUSUARIO.IDAPLICACION = TBAVENTA.USUARIOIDAPP" +
                                        " WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @FECHAINI AND @FECHAFIN AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL";

                        // These filters narrow only the inner totals; a month they empty still
                        // comes back from Fechas as a zero row.
                        if (!string.IsNullOrEmpty(IdTipoVenta))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.CONDPAGO IN(" + ParametrosLista("IdTipoVenta", IdTipoVenta, parametros) + ")";
                        }

                        if (!string.IsNullOrEmpty(IdDocumentos))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.IDTIPODOC IN(" + ParametrosLista("IdDocumento", IdDocumentos, parametros) + ") GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }
                        else
                        {
                            sentenceSql = sentenceSql + " GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }

                        cmd = new SqlCommand(sentenceSql, conn);
                    }

                    // Both dates are sent as strings, so SQL Server converts them to datetime at
                    // the CAST in Fechas and at the BETWEEN, using the session's date-format
                    // settings; the text has to be in a form the server reads unambiguously.
                    cmd.Parameters.AddWithValue("@FECHAINI", FECHAINI);
                    cmd.Parameters.AddWithValue("@FECHAFIN", FECHAFIN);
                    // @IdSucursal is always added, even when the filter is empty or the SQL only
                    // uses the numbered @IdSucursal_n names. In that case it goes unused; a null
                    // list is sent as DBNull, because a parameter with a null value counts as not
                    // supplied.
                    cmd.Parameters.AddWithValue("@IdSucursal", (object)IdSucursal ?? DBNull.Value);
                    // The IN-list text and these parameters both come from ParametrosLista, so
                    // they are added here, together, once the text is final.
                    cmd.Parameters.AddRange(parametros.ToArray());
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        // Every returned row, zero-filled months included, goes through
                        // ToEntityRepVenta in the order the server sends it.
                        ventas.Add(ToEntityRepVenta(dr));
                    }
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return ventas;
        }

        /// <summary>
        /// Monthly report with the same columns, zero-filled months and optional CONDPAGO and
        /// IDTIPODOC filters as the cashier report above. Here, IdSucursal is matched directly
        /// against TBAVENTA.IdSucursal.
        /// </summary>
        public static List<ReporteVenta> GetReporteTicketsBySucursalByMes(string FECHAINI, string FECHAFIN, string IdSucursal, string IdDocumento, string IdTipoVenta, string connString)
        {
            List<ReporteVenta> ventas = new List<ReporteVenta>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    string sentenceSql = string.Empty;
                    List<SqlParameter> parametros = new List<SqlParameter>();
                    SqlCommand cmd;
                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        // The join to TBASUCURSAL also keeps only sales whose IdSucursal has a
                        // matching branch row; the unfiltered branch has the same inner join, so
                        // both branches drop such sales.
                        sentenceSql = @"with Fechas(dates) as (select cast(@FECHAINI as datetime) union all     select dates + 1 from Fechas where dates < @FECHAFIN) " +
                                        "Select YEAR(dates) as YYYY, MONTH(dates) AS MM, DATENAME(MONTH, MAX(dates)) + ' ' + CONVERT(nvarchar(4), YEAR(dates)) AS FECHADEVENTAMMES, isnull(NUMERODEVENTAS, 0) AS NUMERODEVENTAS, isnull(PROMEDIOTICKET, 0) AS PROMEDIOTICKET, isnull(SUBTOTAL, 0) SUBTOTAL, isnull(TOTAL, 0) AS TOTAL, isnull(COSTO, 0) AS COSTO, isnull(TOTALIVA, 0) AS TOTALIVA, isnull(TOTALIESPS, 0) AS TOTALIESPS from Fechas left join (" +
                                        "SELECT YEAR(TBAVENTA.FECHADEVENTA) as YYYY, MONTH(TBAVENTA.FECHADEVENTA) AS MM," +
                                        " DATENAME(MONTH, MAX(TBAVENTA.FECHADEVENTA)) + ' ' + CONVERT(nvarchar(4), YEAR(TBAVENTA.FECHADEVENTA)) AS FECHADEVENTAMMES," +
                                        " COUNT(DISTINCT TBAVENTA.IDVENTA) AS NUMERODEVENTAS,(SUM(TBAVENTAART.IMPORTENETO) / COUNT(DISTINCT TBAVENTA.IDVENTA)) AS PROMEDIOTICKET," +
                                        " SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA, SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS" +
                                        " FROM TBAVENTA" +
                                        " INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                        " INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal" +
                                        " WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @FECHAINI AND @FECHAFIN AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTA.IdSucursal IN (" + ParametrosLista("IdSucursal", IdSucursal, parametros) + ")";

                        if (!string.IsNullOrEmpty(IdTipoVenta))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.CONDPAGO IN(" + ParametrosLista("IdTipoVenta", IdTipoVenta, parametros) + ")";
                        }

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.IDTIPODOC IN(" + ParametrosLista("IdDocumento", IdDocumento, parametros) + ") GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }
                        else
                        {
                            sentenceSql = sentenceSql + " GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }

                        cmd = new SqlCommand(sentenceSql, conn);
                    }
                    else
                    {
                        // Without a branch list, totals cover every branch. The CANCELADO <> '-1'
                        // test also leaves out rows whose CANCELADO is NULL, because a comparison
                        // with NULL is never true in SQL.
                        sentenceSql = @"with Fechas(dates) as (select cast(@FECHAINI as datetime) union all     select dates + 1 from Fechas where dates < @FECHAFIN) " +
                                        "Select YEAR(dates) as YYYY, MONTH(dates) AS MM, DATENAME(MONTH, MAX(dates)) + ' ' + CONVERT(nvarchar(4), YEAR(dates)) AS FECHADEVENTAMMES, isnull(NUMERODEVENTAS, 0) AS NUMERODEVENTAS, isnull(PROMEDIOTICKET, 0) AS PROMEDIOTICKET, isnull(SUBTOTAL, 0) SUBTOTAL, isnull(TOTAL, 0) AS TOTAL, isnull(COSTO, 0) AS COSTO, isnull(TOTALIVA, 0) AS TOTALIVA, isnull(TOTALIESPS, 0) AS TOTALIESPS from Fechas left join (" +
                                        "SELECT YEAR(TBAVENTA.FECHADEVENTA) as YYYY, MONTH(TBAVENTA.FECHADEVENTA) AS MM," +
                                        " DATENAME(MONTH, MAX(TBAVENTA.FECHADEVENTA)) + ' ' + CONVERT(nvarchar(4), YEAR(TBAVENTA.FECHADEVENTA)) AS FECHADEVENTAMMES," +
                                        " COUNT(DISTINCT TBAVENTA.IDVENTA) AS NUMERODEVENTAS,(SUM(TBAVENTAART.IMPORTENETO) / COUNT(DISTINCT TBAVENTA.IDVENTA)) AS PROMEDIOTICKET," +
                                        " SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA, SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS" +
                                        " FROM TBAVENTA" +
                                        " INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                        " INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal" +
                                        " WHERE convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @FECHAINI AND @FECHAFIN AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL";
                        if (!string.IsNullOrEmpty(IdTipoVenta))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.CONDPAGO IN(" + ParametrosLista("IdTipoVenta", IdTipoVenta, parametros) + ")";
                        }

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            sentenceSql = sentenceSql + " AND TBAVENTA.IDTIPODOC IN(" + ParametrosLista("IdDocumento", IdDocumento, parametros) + ") GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }
                        else
                        {
                            sentenceSql = sentenceSql + " GROUP BY " +
                                            " YEAR(TBAVENTA.FECHADEVENTA), " +
                                            " MONTH(TBAVENTA.FECHADEVENTA)) as tFull on tFull.YYYY = YEAR(Fechas.dates) AND tFull.MM = MONTH(Fechas.dates) GROUP BY " +
                                            " YEAR(dates), " +
                                            " MONTH(dates), NUMERODEVENTAS,PROMEDIOTICKET, " +
                                            " SUBTOTAL, " +
                                            " TOTAL, " +
                                            " COSTO, TOTALIVA, TOTALIESPS OPTION(MAXRECURSION 0)";
                        }

                        cmd = new SqlCommand(sentenceSql, conn);
                    }

                    cmd.Parameters.AddWithValue("@FECHAINI", FECHAINI);
                    cmd.Parameters.AddWithValue("@FECHAFIN", FECHAFIN);
                    cmd.Parameters.AddWithValue("@IdSucursal", IdSucursal);
                    // Attached after the text is complete, for the same reason as in the cashier
                    // report.
                    cmd.Parameters.AddRange(parametros.ToArray());
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        ventas.Add(ToEntityRepVenta(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ventas;
        }


        /// <summary>
        /// Returns totals for all branches, limited to IDTIPODOC 1 or 2 and grouped and ordered by
        /// the stored FECHADEVENTA value. It has no day list, so dates without sales are absent,
        /// and it selects no sale count or month columns. The same ToEntityRepVenta mapper receives
        /// these narrower rows.
        /// </summary>
        public static List<ReporteVenta> GetReporteVentaByTodasSucursales(string FECHAINI, string FECHAFIN, string connString)
        {
            List<ReporteVenta> ventas = new List<ReporteVenta>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The pieces join as WHERE(IDTIPODOC ...), which SQL Server parses without a
                    // space. The WHERE compares the day-only value, but GROUP BY and ORDER BY use
                    // FECHADEVENTA as stored, so two sales share a group only when their stored
                    // values are equal, time included.
                    SqlCommand cmd = new SqlCommand("" +
                            "SELECT TBAVENTA.FECHADEVENTA, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL," +
                            "SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, " +
                            "SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA," +
                            "SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE" +
                            "(IDTIPODOC = '1' OR IDTIPODOC = '2') AND" +
                            " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                            "BETWEEN @FECHAINI AND @FECHAFIN " +
                            "AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAVENTA.FECHADEVENTA ORDER BY TBAVENTA.FECHADEVENTA", conn);
                    cmd.Parameters.AddWithValue("@FECHAINI", FECHAINI);
                    cmd.Parameters.AddWithValue("@FECHAFIN", FECHAFIN);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        ventas.Add(ToEntityRepVenta(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ventas;
        }

        /// <summary>
        /// Works like GetReporteVentaByTodasSucursales but keeps only sales whose time is at or
        /// before HORA, giving totals up to that hour for each date in the range.
        /// </summary>
        public static List<ReporteVenta> GetReporteVentaByTodasSucursalesHora(string FECHAINI, string FECHAFIN, string HORA, string connString)
        {
            List<ReporteVenta> ventas = new List<ReporteVenta>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // HORADEVENTA is handled as text and normalised before CONVERT(time): dots are
                    // removed, then 'p m' and 'a m' become 'pm' and 'am'. For example, '03:15:00
                    // p. m.' becomes '03:15:00 p m', then '03:15:00 pm', which converts to
                    // 15:15:00. A value that still does not parse stops the whole query with a
                    // conversion error.
                    SqlCommand cmd = new SqlCommand("" +
                            "SELECT FECHADEVENTA, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL," +
                            "SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, SUM(TBAVENTAART.COSTOCALC) AS COSTO, " +
                            "SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA," +
                            "SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE" +
                            "(IDTIPODOC = '1' OR IDTIPODOC = '2') AND" +
                            " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                            "BETWEEN @FECHAINI AND @FECHAFIN " +
                            " AND  convert(time, REPLACE(REPLACE(REPLACE(HORADEVENTA,'.',''),'p m','pm'),'a m','am')) <= @HORA" +
                            " AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL group by FECHADEVENTA", conn);
                    cmd.Parameters.AddWithValue("@FECHAINI", FECHAINI);
                    cmd.Parameters.AddWithValue("@FECHAFIN", FECHAFIN);
                    // HORA is sent as a string and converted to time for the comparison, so
                    // '15:00' keeps sales made at or before three in the afternoon.
                    cmd.Parameters.AddWithValue("@HORA", HORA);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        ventas.Add(ToEntityRepVenta(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ventas;
        }

        /// <summary>
        /// Monthly totals across all branches for IDTIPODOC 1 or 2, one row per year and month that
        /// has qualifying sales, ordered by the YYYY and MM aliases. There is no day list here, so
        /// months without sales are absent, and no sale count or average ticket is selected.
        /// </summary>
        public static List<ReporteVenta> GetReporteVentaByTodasSucursalesByMes(string FECHAINI, string FECHAFIN, string connString)
        {
            List<ReporteVenta> ventas = new List<ReporteVenta>();
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // FECHADEVENTAMMES is the month name followed by the four-digit year. MAX is
                    // applied only because FECHADEVENTA itself is not grouped, and any date in the
                    // month yields the same name.
                    SqlCommand cmd = new SqlCommand("" +
                            "SELECT YEAR(TBAVENTA.FECHADEVENTA) as YYYY, " +
                            "MONTH(TBAVENTA.FECHADEVENTA) AS MM, " +
                            "DATENAME(MONTH, MAX(TBAVENTA.FECHADEVENTA)) +' '+ CONVERT(nvarchar(4), YEAR(TBAVENTA.FECHADEVENTA)) AS FECHADEVENTAMMES," +
                            " SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL," + 
                            "SUM(TBAVENTAART.IMPORTENETO) AS TOTAL, " +
                            "SUM(TBAVENTAART.COSTOCALC) AS COSTO ," +
                            "SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,"+
                            "SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE" +
                            "(IDTIPODOC = '1' OR IDTIPODOC = '2') AND" +
                            " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) " +
                            "BETWEEN @FECHAINI AND @FECHAFIN " +
                            "AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1' AND TBAVENTAART.IDESTATUSART IS NULL group by YEAR(TBAVENTA.FECHADEVENTA), MONTH(TBAVENTA.FECHADEVENTA) order by  yyyy, mm", conn);
                    cmd.Parameters.AddWithValue("@FECHAINI", FECHAINI);
                    cmd.Parameters.AddWithValue("@FECHAFIN", FECHAFIN);
                    conn.Open();
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                        ventas.Add(ToEntityRepVenta(dr));
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ventas;
        }

        /// <summary>
        /// Loads one sale by IDVENTA and returns null when there is no such row. When
        /// esRalveTiaHabilitado is set, IDAPLICACION is also selected, and ToEntity is told so it
        /// can read that column. aplicacionId is not used in the query.
        /// </summary>
        public static Venta Get(int id, string connString, bool esRalveTiaHabilitado = false, Guid? aplicacionId = null)
        {
            // Stays null when no row has the given IDVENTA; if several rows matched, each read
            // overwrites it and the last one is returned.
            Venta item = null;

            using (SqlConnection conn = new SqlConnection(connString))
            {
                var sentenceSql = string.Empty;
                SqlCommand cmd;
                // Si esRalveTiaHabilitado entonces devuelve el campo [IDAPLICACION]
                if (esRalveTiaHabilitado)
                {
                    sentenceSql = @"SELECT IDVENTA, FECHADEVENTA, HORADEVENTA, IDTIPODOC, IDESTATUS, IDCLIENTE, IDCAJERO, FOLIO, PORCDESC, IMPORTEDESC, SUBTOTAL, TOTALIVA, TOTAL, TOTALOFERTA, RECIBIDO, FECHAIMPRE, CANCELADO, FECHACANCELADO, CORTEZ, CONDPAGO, AFECTO, SERIE, ANTICIPO, SALDO, FECHACORTE, IDFOLIO, IDMONEDA, FECHAENTREGA, TOTAL1, TOTALRETENCION1, TOTALRETENCION2, TOTALRETENCION3, ETIQUETARETENCION1, ETIQUETARETENCION2, ETIQUETARETENCION3, IMPORTENOGRAVADO, IMPORTEGRAVADO, DIASCREDITO, FECHAVENCIMIENTO, NOTAALPIE1, NOTAALPIE2, NOTAALPIE3, IDVENDEDOR, EXPORTADA, FECHAAFECTO, TOTALISH, TIPODOC, IDFPAGO, TOTALRETENCION4, TOTALRETENCION5, ETIQUETARETENCION4, ETIQUETARETENCION5, ETIVENTAGUARDADA, TOTALIESPS, IDCLIENTEDESTINO, FACTADESTINATARIO, FACTURADO, TOTALRETENCION6, ETIQUETARETENCION6, TOTALRETENCIONIVA, IDVEHICULO, IDMECANICO, MANODEOBRA, KILOMETRAJE, FECHAPROXSERVICIO, IDMESA, IDMESERO, SUBTOTALANTSDESC, ENTREGADO, FECHAENTREGADO, ESTATUSORDEN, IDMEDICO, IDARTICULO, CONTRASENIA, IDFACTURO, TIPOPROCESO, TIPOCOMITE, INEIDCONTABILIDAD, METODOPAGO, IDUSOCFDI, IDTIPORELACIONCFDI, NIVELTABULADOR, IDCORTE, IDVENTARELACIONADA, IDECOMMERCE, FOLIOECOMMERCE, IDSUCURSAL, IDAPLICACION FROM TBAVENTA WHERE IDVENTA = @IDVENTA";
                    cmd = new SqlCommand(sentenceSql, conn);
                }
                else
                {
                    // This list has to stay identical to the one above except for IDSUCURSAL and
                    // IDAPLICACION, which ToEntity reads only when esRalveTiaHabilitado is set.
                    sentenceSql = @"SELECT IDVENTA, FECHADEVENTA, HORADEVENTA, IDTIPODOC, IDESTATUS, IDCLIENTE, IDCAJERO, FOLIO, PORCDESC, IMPORTEDESC, SUBTOTAL, TOTALIVA, TOTAL, TOTALOFERTA, RECIBIDO, FECHAIMPRE, CANCELADO, FECHACANCELADO, CORTEZ, CONDPAGO, AFECTO, SERIE, ANTICIPO, SALDO, FECHACORTE, IDFOLIO, IDMONEDA, FECHAENTREGA, TOTAL1, TOTALRETENCION1, TOTALRETENCION2, TOTALRETENCION3, ETIQUETARETENCION1, ETIQUETARETENCION2, ETIQUETARETENCION3, IMPORTENOGRAVADO, IMPORTEGRAVADO, DIASCREDITO, FECHAVENCIMIENTO, NOTAALPIE1, NOTAALPIE2, NOTAALPIE3, IDVENDEDOR, EXPORTADA, FECHAAFECTO, TOTALISH, TIPODOC, IDFPAGO, TOTALRETENCION4, TOTALRETENCION5, ETIQUETARETENCION4, ETIQUETARETENCION5, ETIVENTAGUARDADA, TOTALIESPS, IDCLIENTEDESTINO, FACTADESTINATARIO, FACTURADO, TOTALRETENCION6, ETIQUETARETENCION6, TOTALRETENCIONIVA, IDVEHICULO, IDMECANICO, MANODEOBRA, KILOMETRAJE, FECHAPROXSERVICIO, IDMESA, IDMESERO, SUBTOTALANTSDESC, ENTREGADO, FECHAENTREGADO, ESTATUSORDEN, IDMEDICO, IDARTICULO, CONTRASENIA, IDFACTURO, TIPOPROCESO, TIPOCOMITE, INEIDCONTABILIDAD, METODOPAGO, IDUSOCFDI, IDTIPORELACIONCFDI,NIVELTABULADOR, IDCORTE, IDVENTARELACIONADA, IDECOMMERCE, FOLIOECOMMERCE FROM TBAVENTA WHERE IDVENTA = @IDVENTA";
                    cmd = new SqlCommand(sentenceSql, conn);
                }

                cmd.Parameters.AddWithValue("@IDVENTA", id);
                conn.Open();
                SqlDataReader dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // The same flag that chose the column list is passed on, so ToEntity's reads
                    // line up with the columns actually selected.
                    item = ToEntity(dr, esRalveTiaHabilitado);
                }
            }
            return item;
        }
    }
}
