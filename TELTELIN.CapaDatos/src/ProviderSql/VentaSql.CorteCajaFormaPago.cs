/*
 * Builds and runs cash-closing report queries against SQL Server and returns each result set as a
 * DataTable. The first two public methods list the payment rows of sales paid on condition 'AC' or
 * on condition 'CR'. The third sums line-item amounts per product group and department. Each
 * public method picks one of four SQL texts from its flag argument and from whether a cashier id
 * was given. Only the flag-true texts join or filter on the application id and accept the optional
 * branch list, which ParametrosFiltroSucursal turns into numbered parameters collected in a list
 * that the caller adds to the command just before executing it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        private static string ParametrosFiltroSucursal(string idSucursal, List<SqlParameter> parametrosSucursal)
        {
            List<string> nombres = new List<string>();
            // A list without commas yields a single parameter. Consecutive commas, as in "3,,7",
            // yield an empty-string parameter for the empty entry. The argument must not be null;
            // every caller checks IsNullOrEmpty first.
            foreach (string valor in idSucursal.Split(','))
            {
                // The index comes from the local list, so names restart at 0 on each call. Calling
                // this twice for one command would therefore produce duplicate parameter names.
                string nombre = "@idSucursalFiltro" + nombres.Count;
                nombres.Add(nombre);
                // Spaces are trimmed first and then single quotes, so both 7 and ' 7 ' become 7.
                // The value travels as a string parameter and is never spliced into the SQL text.
                parametrosSucursal.Add(new SqlParameter(nombre, valor.Trim().Trim('\'')));
            }
            return string.Join(",", nombres);
        }

        /// <summary>
        /// Returns one row per payment record of each matching sale, so a sale paid with two
        /// payment forms appears twice, ordered by IDVENTA. Only sales with IDTIPODOC 1 and
        /// CONDPAGO 'AC' whose date falls within FechaInicio..FechaFin are included. IdSucursal and
        /// IdAplicacion are used only when RalveTiaEsActivo is true.
        /// </summary>
        public static DataTable GetCorteCajaFormaPago(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable tabla = new DataTable();

            try
            {
                SqlConnection Conexion = new SqlConnection(connString);

                Conexion.Open();
                string sql = string.Empty;
                SqlCommand MiSqlComm;
                // Stays empty unless the branch filter is built, so the AddRange after the
                // branches can run on every path.
                List<SqlParameter> parametrosSucursal = new List<SqlParameter>();
                // When true, payments must also match the sale on the application id, and the
                // optional branch filter is applied.
                if (RalveTiaEsActivo)
                {
                    // With no cashier given, the query covers sales from all cashiers.
                    if (!IdCajero.HasValue)
                    {
                        // The double convert through style 103 text strips the time from
                        // FECHADEVENTA. A sale at 15:30 is therefore compared as midnight of its
                        // day. If FechaInicio carries a time such as 09:00, sales made on that
                        // first day fall before it and are left out. If FechaFin carries a time
                        // such as 18:00, sales on its day stay in.
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA AND TBAVENTAPAGO.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'AC'";
                        // An empty or null IdSucursal means no branch restriction at all.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAVENTA.IdSucursal IN (" + ParametrosFiltroSucursal(IdSucursal, parametrosSucursal) + ")";
                        }
                        // ORDER BY is appended only after the optional IN clause, because a WHERE
                        // condition cannot follow ORDER BY.
                        sql += " ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        // The single @VC value serves both tests: rows with CANCELADO equal to -1
                        // are excluded, and AFECTO must equal -1.
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Besides the cashier, this text requires USUARIOIDAPP to equal
                        // IdAplicacion. IdAplicacion must be non-null here, because an ADO.NET
                        // parameter whose Value is null is treated as not supplied and the command
                        // fails.
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA AND TBAVENTAPAGO.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND TBAVENTA.IDCAJERO = @IDCAJERO  AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'AC'";
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAVENTA.IdSucursal IN (" + ParametrosFiltroSucursal(IdSucursal, parametrosSucursal) + ")";
                        }
                        sql += " ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                        // IdCajero always has a value on this path, so the parameter carries a
                        // plain int.
                        MiSqlComm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        MiSqlComm.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else {
                    // The join here ignores the application id, and no branch filter is built, so
                    // IdSucursal and IdAplicacion have no effect.
                    if (!IdCajero.HasValue)
                    {
                        // ORDER BY is written inline because nothing is appended to this text.
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'AC' ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Filters by cashier only; unlike the flag-true cashier text, there is no
                        // USUARIOIDAPP condition.
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'AC' ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                        MiSqlComm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }
                // In the flag-false branches the list is empty and nothing is added. Otherwise its
                // names match the IN clause built above.
                MiSqlComm.Parameters.AddRange(parametrosSucursal.ToArray());
                // Load reads every row from the reader into the table. The column names come from
                // the SELECT aliases, such as FPAGO, TIPOCAMBIO and FECHA.
                tabla.Load(MiSqlComm.ExecuteReader());

                Conexion.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return tabla;
        }

        /// <summary>
        /// Same branching, parameters and date handling as GetCorteCajaFormaPago. The only
        /// difference is that it selects sales with CONDPAGO 'CR' instead of 'AC'.
        /// </summary>
        public static DataTable GetCorteCajaFormaPagoCredito(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo=true)
        {
            DataTable tabla = new DataTable();

            try
            {
                SqlConnection Conexion = new SqlConnection(connString);

                Conexion.Open();
                string sql = string.Empty;
                SqlCommand MiSqlComm;
                List<SqlParameter> parametrosSucursal = new List<SqlParameter>();
                // The flag-true path joins on the application id and honours the branch list, as
                // in the cash version.
                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA AND TBAVENTAPAGO.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'CR'";
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAVENTA.IdSucursal IN (" + ParametrosFiltroSucursal(IdSucursal, parametrosSucursal) + ")";
                        }
                        sql += " ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                    }else
                    {
                        // Requires both the cashier and USUARIOIDAPP, so IdAplicacion must be
                        // non-null on this path.
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA AND TBAVENTAPAGO.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND TBAVENTA.IDCAJERO = @IDCAJERO  AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'CR'";
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAVENTA.IdSucursal IN (" + ParametrosFiltroSucursal(IdSucursal, parametrosSucursal) + ")";
                        }
                        sql += " ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                        MiSqlComm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        MiSqlComm.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }else
                {
                    // The flag-false path ignores IdSucursal and IdAplicacion; the ORDER BY is
                    // already inside each text.
                    if (!IdCajero.HasValue)
                    {
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'CR' ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        sql = "SELECT TBAVENTA.IDVENTA, TBAVENTA.FOLIO, TBAFPAGO.DESCRIPCION AS FPAGO,TBAVENTAPAGO.CAMBIO,TBAVENTAPAGO.IMPORTE,TBAVENTA.FOLIO,TBAVENTAPAGO.TIPODECAMBIO AS TIPOCAMBIO,TBAVENTAPAGO.IMPORTEMONEDA,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHA,TBAVENTA.HORADEVENTA,TBAVENTA.TOTAL FROM TBAVENTA INNER JOIN TBAVENTAPAGO ON TBAVENTA.IDVENTA = TBAVENTAPAGO.IDVENTA INNER JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.CANCELADO <> @VC AND TBAVENTA.AFECTO = @VC AND TBAVENTA.IDTIPODOC = 1 AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CONDPAGO = 'CR' ORDER BY TBAVENTA.IDVENTA";
                        MiSqlComm = new SqlCommand(sql, Conexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", FechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", FechaFin);
                        MiSqlComm.Parameters.AddWithValue("@VC", "-1");
                        MiSqlComm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }
                // Adds the branch parameters, if any, just before execution so that they match the
                // names placed in the SQL.
                MiSqlComm.Parameters.AddRange(parametrosSucursal.ToArray());
                tabla.Load(MiSqlComm.ExecuteReader());

                Conexion.Close();

            }
            catch (Exception ex)
            {
                throw ex;
            }

            return tabla;
        }

        /// <summary>
        /// Sums cost, subtotal, net amount and calculated cost per product group and department. It
        /// covers document types 1 and 2, excludes cancelled sales, and excludes line items whose
        /// IDESTATUSART is set. Here the cloud flag is the RalveTiaesactivo argument, and
        /// usuarioIdApp only applies together with a cashier.
        /// </summary>
        public static DataTable getVentasDepartamentoGrupoUtilidad(DateTime fechaInicio, DateTime fechaFin, string cadenaConexion, int? idCajero, bool RalveTiaesactivo, string idSucursal, string  usuarioIdApp)
        {
            DataTable tabla = new DataTable();
            // The connection is created outside the try block so that the finally block can close
            // it whether the query succeeds or throws.
            SqlConnection MiConexion = new SqlConnection(cadenaConexion);
            try
            {
                string sql;
                MiConexion.Open();
                SqlCommand MiSqlComm;
                // Filled only by ParametrosFiltroSucursal in the flag-true branches that receive a
                // branch list.
                List<SqlParameter> parametrosSucursal = new List<SqlParameter>();
                if (RalveTiaesactivo)
                {
                    if (!idCajero.HasValue)
                    {
                        // One output row per group and department pair. For example, two line
                        // items of the same pair with COSTO 10 and 15 yield a single row with
                        // COSTO 25. The LEFT JOINs keep products that have no group or department,
                        // and these are summed under a NULL GRUPO or DEPARTAMENTO.
                        sql = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION  LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL";
                        if (!string.IsNullOrEmpty(idSucursal))
                        {
                            // The branch condition must come before GROUP BY, so the grouping and
                            // ordering are appended together in each sub-branch. The idSucursal
                            // column is unqualified here.
                            sql += @" AND idSucursal IN (" + ParametrosFiltroSucursal(idSucursal, parametrosSucursal) + ") GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }  else
                        {
                            sql += " GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }
                        MiSqlComm = new SqlCommand(sql, MiConexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", fechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", fechaFin);
                    }
                    else
                    {
                        // The usuarioIdApp condition appears only in this flag-true cashier text.
                        sql = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.idCajero=@idCajero AND usuarioIdApp = @usuarioIdApp AND TBAVENTAART.IDESTATUSART IS NULL";
                        if (!string.IsNullOrEmpty(idSucursal))
                        {
                            sql += @" AND idSucursal IN (" + ParametrosFiltroSucursal(idSucursal, parametrosSucursal) + ") GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }
                        else
                        {
                            sql += " GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }
                        MiSqlComm = new SqlCommand(sql, MiConexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", fechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", fechaFin);
                        // idCajero has a value on this path. usuarioIdApp must be non-null, or the
                        // command fails for a missing parameter.
                        MiSqlComm.Parameters.AddWithValue("@idCajero", idCajero);
                        MiSqlComm.Parameters.AddWithValue("@usuarioIdApp", usuarioIdApp);
                    }
                }
                else
                {
                    if (!idCajero.HasValue)
                    {
                        // The flag-false texts join line items to sales on IDVENTA alone and never
                        // apply idSucursal or usuarioIdApp.
                        sql = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        MiSqlComm = new SqlCommand(sql, MiConexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", fechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", fechaFin);
                    }
                    else
                    {
                        // Filters by cashier only; grouping and ordering are inline because
                        // nothing is appended to this text.
                        sql = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND  convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.idCajero=@idCajero AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION  ORDER BY GRUPO";
                        MiSqlComm = new SqlCommand(sql, MiConexion);
                        MiSqlComm.Parameters.AddWithValue("@desde", fechaInicio);
                        MiSqlComm.Parameters.AddWithValue("@hasta", fechaFin);
                        MiSqlComm.Parameters.AddWithValue("@idCajero", idCajero);
                    }
                }
                // The list is empty except on the flag-true paths that received a branch list.
                MiSqlComm.Parameters.AddRange(parametrosSucursal.ToArray());
                // Each DataTable row holds GRUPO, DEPARTAMENTO and the four sums, ordered by
                // GRUPO.
                tabla.Load(MiSqlComm.ExecuteReader());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so this method closes its connection on every
                // path.
                MiConexion.Close();
            }

            return tabla;
        }
    }
}
