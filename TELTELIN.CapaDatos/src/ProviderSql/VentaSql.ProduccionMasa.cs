/*
 * Reads sales totals and TBAPRODUCCIONMASA report rows from SQL Server, and returns them as a
 * DataTable, a decimal or a Venta. Each public method opens its own connections from the
 * connection string it is given. Each one chooses among hand-written SELECT texts using two
 * switches: a mode flag (RalveTiaesactivo and its variants), which adds application and branch
 * matching, and whether a cashier id was supplied. In the mode-flag paths, a branch list arrives
 * as one string. MarcadoresSucursal turns it into an IN list and AgregarParametrosSucursal adds
 * the matching parameters, so both must receive the same string. GetProduccionMasa runs two
 * queries in order: the first turns a folio into a TBACORTE id, which then narrows the second.
 * Failures are caught and rethrown to the caller.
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
        /// Returns one row per group and department pair. Each row sums COSTO, SUBTOTAL,
        /// IMPORTENETO and COSTOCALC over sale lines with IDTIPODOC '1' or '2' in the date range,
        /// CANCELADO other than '-1' and AFECTO equal to '-1'. The mode flag picks texts that also
        /// match TBAVENTA to its lines by application and accept a branch list. A cashier id limits
        /// the rows to that cashier, and in the mode-flag path also to usuarioIdApp. Products with
        /// no group or department still count, because of the LEFT JOINs, under a NULL GRUPO or
        /// DEPARTAMENTO.
        /// </summary>
        public static DataTable getVentasDepartamentoGrupoUtilidadNeto(DateTime fechaInicio, DateTime fechaFin, string cadenaConexion, int? idCajero, bool RalveTiaesactivo, string idSucursal, string usuarioIdApp)
        {
            // Created before the try so it can be returned; it is filled only by the Load call
            // once the chosen command has run.
            DataTable dtDatos = new DataTable();
            try
            {
                string sql = @"";

                // Opened once and shared by whichever of the four commands is built below; it is
                // closed after Load.
                SqlConnection cnn = new SqlConnection(cadenaConexion);
                cnn.Open();

                // Each of the four branches assigns it, and C# requires that before the
                // ExecuteReader call at the end.
                SqlCommand cmd;

                // Outside the mode-flag path, idSucursal and usuarioIdApp are never read.
                if (RalveTiaesactivo)
                {
                    if (!idCajero.HasValue)
                    {
                        // The date test sends FECHADEVENTA through style 103 text (day/month/year)
                        // and back, which drops its time of day. A sale in the afternoon of the
                        // last day therefore compares as that day's midnight and falls inside
                        // BETWEEN when @hasta is that midnight.
                        sql = @"SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,
                                   SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,
                                   SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN  TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO 
                                   INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION
                                    LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN  TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO
                                    WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND
                                    convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta
                                    AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1'";
                        // The branch filter has to come before GROUP BY, so GROUP BY and ORDER BY
                        // are appended in both arms rather than written into the base text.
                        if(!string.IsNullOrEmpty(idSucursal))
                        {
                            // A branch list with three ids gives three placeholders inside the
                            // parentheses, and IDSUCURSAL must equal one of them.
                            sql = sql + " AND IDSUCURSAL IN (" + MarcadoresSucursal(idSucursal) + ")" + " GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }
                        else
                        {
                            // With no branch list there is no branch filter, so sales of every
                            // branch are grouped together.
                            sql = sql + " GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }



                        // Parameters are added only once the SQL text is final; their names must
                        // match every placeholder in it, including those written by
                        // MarcadoresSucursal.
                        cmd = new SqlCommand(sql, cnn);
                        // The sale date has no time after rounding, so a time part on @desde
                        // shifts the whole first day. For example, @desde at 08:00 excludes every
                        // sale of that day, because they all compare as midnight.
                        cmd.Parameters.AddWithValue("@desde", fechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", fechaFin);
                        // Adds one @IDSUCURSALn value per listed branch. These names match the
                        // ones MarcadoresSucursal wrote into the IN list, because both split the
                        // same string the same way. It adds nothing when idSucursal is null or
                        // empty.
                        AgregarParametrosSucursal(cmd, idSucursal);
                    }
                    else
                    {
                        // Same query with a cashier match on TBAVENTA.IDCAJERO and USUARIOIDAPP,
                        // so only that cashier's sales under that application user id count.
                        sql = @"SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,
                                   SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,
                                   SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN  TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO 
                                   INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION
                                    LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN  TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO
                                    WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND
                                    convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta 
                                    AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP";
                        if (!string.IsNullOrEmpty(idSucursal))
                        {
                            sql = sql + " AND IDSUCURSAL IN (" + MarcadoresSucursal(idSucursal) + ")" + " GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }
                        else
                        {
                            sql = sql + " GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION ORDER BY GRUPO";
                        }



                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", fechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", fechaFin);
                        // idCajero has a value on this path, so an int is sent rather than a null.
                        cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", usuarioIdApp);
                        AgregarParametrosSucursal(cmd, idSucursal);
                    }
                }
                else
                {
                    // Outside the mode-flag path, the joins skip the IdAplicacion match and there
                    // is no branch filter. GROUP BY and ORDER BY are written straight into the
                    // text because nothing is appended.
                    if (!idCajero.HasValue)
                    {
                        sql = @"SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,
                                   SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,
                                   SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN  TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO 
                                   INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO
                                   LEFT JOIN  TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND
                                    convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta 
                                    AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO ='-1' GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION  ORDER BY GRUPO";


                        // Only the two date parameters are needed, since this text names no other
                        // placeholders.
                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", fechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", fechaFin);
                    }
                    else
                    {
                        // Adds the cashier match only; this path has no application user filter.
                        sql = @"SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBADEPARTAMENTO.DESCRIPCION AS DEPARTAMENTO,SUM(TBAVENTAART.COSTO)AS COSTO,
                                   SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.IMPORTENETO) AS IMPORTENETO,
                                   SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN  TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO 
                                   INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO
                                   LEFT JOIN  TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE (IDTIPODOC= '1' OR IDTIPODOC= '2') AND
                                    convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta 
                                    AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO='-1' AND TBAVENTA.IDCAJERO=@IDCAJERO GROUP BY  TBAGRUPO.DESCRIPCION,TBADEPARTAMENTO.DESCRIPCION  ORDER BY GRUPO";

                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", fechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", fechaFin);
                        cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                    }
                }
                
                // Load reads the reader to its end and takes the columns GRUPO, DEPARTAMENTO,
                // COSTO, SUBTOTAL, IMPORTENETO and COSTOCALC. When no line matches, the table has
                // those columns and zero rows.
                dtDatos.Load(cmd.ExecuteReader());

                // Reached only when every step above succeeded.
                cnn.Close();
            }
            catch (Exception ex)
            {
                // A failure while opening, building or executing ends up here and goes back to the
                // caller, so no partial table is ever returned.
                throw ex;
            }

            return dtDatos;
        }

        /// <summary>
        /// Returns TBAPRODUCCIONMASA rows joined to their TBACORTE row, its user and the branch
        /// name, for TBACORTE rows whose FECHAINICIO falls in the date range. When Folio is given,
        /// a first query looks up the TBACORTE row with that folio. If one is found, the second
        /// query is pinned to that row and, in the mode-flag path, to its branch; otherwise the
        /// second query filters by cashier and branch list. IdAplicacion is compared with the
        /// USUARIOIDAPP columns.
        /// </summary>
        public static DataTable GetProduccionMasa(string IdSucursal, int? IdCajero, string IdAplicacion, int? Folio, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtDatos = new DataTable();
            try
            {
                // These three hold what the folio lookup reads. IdCorte left unset is what sends
                // the second query down the range path.
                string IdCorte = string.Empty;
                string IdAplicacionEnt = string.Empty;
                string IdSucursalEnt = string.Empty;
                string sql = string.Empty;

                // A null Folio skips the lookup entirely, so the range path below runs.
                if(Folio != null)
                {
                    // This connection serves only the lookup. The using block closes it, and its
                    // reader with it, before the report connection is opened.
                    using (SqlConnection cnnOper = new SqlConnection(connString))
                    {
                        SqlCommand cmdOper;

                        if (RalveTiaEsActivo)
                        {
                            if (!IdCajero.HasValue)
                            {
                                // The INNER JOIN to TBAVENTA means a TBACORTE row is found only if
                                // it has sales, and the same row can come back once per sale; only
                                // the first row is read below.
                                sql = @"SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE
                                            INNER JOIN TBAVENTA ON TBAVENTA.IDCORTE = TBACORTE.IDCORTE AND TBACORTE.IDAPLICACION = TBAVENTA.IdAplicacion 
                                            WHERE TBACORTE.FOLIO = @FOLIO";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    // Here the branch filter uses the same comma-separated IN
                                    // list as the range queries below.
                                    sql = sql + " AND TBACORTE.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                                }
                                cmdOper = new SqlCommand(sql, cnnOper);
                                cmdOper.Parameters.AddWithValue("@FOLIO", Folio);
                                AgregarParametrosSucursal(cmdOper, IdSucursal);
                            }
                            else
                            {
                                // With a cashier, at least one sale of that TBACORTE row must
                                // belong to IDCAJERO and have TBAVENTA.USUARIOIDAPP equal to
                                // IdAplicacion.
                                sql = @"SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE
                                            INNER JOIN TBAVENTA ON TBAVENTA.IDCORTE = TBACORTE.IDCORTE AND TBACORTE.IDAPLICACION = TBAVENTA.IdAplicacion 
                                            WHERE TBACORTE.FOLIO = @FOLIO AND IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP";
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sql = sql + " AND TBACORTE.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                                }
                                cmdOper = new SqlCommand(sql, cnnOper);
                                cmdOper.Parameters.AddWithValue("@FOLIO", Folio);
                                cmdOper.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // IdAplicacion is bound under @USUARIOIDAPP, so it is compared
                                // with the sale's application user id, not with IDAPLICACION.
                                cmdOper.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                AgregarParametrosSucursal(cmdOper, IdSucursal);
                            }
                        }
                        else
                        {
                            if (!IdCajero.HasValue)
                            {
                                // Outside the mode-flag path the lookup ignores the branch list
                                // and the application, and it selects no IDAPLICACION column.
                                sql = @"SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE
                                            INNER JOIN TBAVENTA ON TBAVENTA.IDCORTE = TBACORTE.IDCORTE
                                            WHERE TBACORTE.FOLIO = @FOLIO";
                                cmdOper = new SqlCommand(sql, cnnOper);
                                cmdOper.Parameters.AddWithValue("@FOLIO", Folio);
                            }
                            else
                            {
                                sql = @"SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE
                                            INNER JOIN TBAVENTA ON TBAVENTA.IDCORTE = TBACORTE.IDCORTE
                                            WHERE TBACORTE.FOLIO = @FOLIO AND IDCAJERO = @IDCAJERO";
                                cmdOper = new SqlCommand(sql, cnnOper);
                                cmdOper.Parameters.AddWithValue("@FOLIO", Folio);
                                // IdCajero has a value here, so the boxed int is sent.
                                cmdOper.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            }
                        }
                        // Opened only after the command is built, and inside the using block that
                        // disposes it.
                        cnnOper.Open();
                        // There is no ORDER BY. When several rows match, the first one the server
                        // returns supplies the values.
                        SqlDataReader reader = cmdOper.ExecuteReader();
                        // The reading branch must follow the same flag as the query branch,
                        // because only the mode-flag queries return IDAPLICACION.
                        if (RalveTiaEsActivo)
                        {
                            if (reader.Read())
                            {
                                // A NULL column leaves its variable unchanged. For IDCORTE that
                                // means the range query runs instead.
                                if (reader["IDCORTE"] != DBNull.Value)
                                {
                                    IdCorte = reader["IDCORTE"].ToString();
                                }

                                if (reader["IDAPLICACION"] != DBNull.Value)
                                {
                                    IdAplicacionEnt = reader["IDAPLICACION"].ToString();
                                }

                                if (reader["IDSUCURSAL"] != DBNull.Value)
                                {
                                    // IdSucursalEnt becomes the single branch the second query is
                                    // pinned to, in place of the caller's IdSucursal list.
                                    IdSucursalEnt = reader["IDSUCURSAL"].ToString();
                                }
                            }
                        }
                        else
                        {
                            // The queries on this path return no IDAPLICACION column, so asking
                            // the reader for it would throw; only IDCORTE is read.
                            if (reader.Read())
                            {
                                if (reader["IDCORTE"] != DBNull.Value)
                                {
                                    IdCorte = reader["IDCORTE"].ToString();
                                }
                            }
                        }
                    }
                }
                

                // Second connection, used for the report query itself; it is opened before the
                // branch is chosen and closed after Load.
                SqlConnection cnn = new SqlConnection(connString);
                cnn.Open();

                SqlCommand cmd;

                // A non-empty IdCorte means the folio lookup found a TBACORTE row, and the report
                // is then limited to that row's production.
                if(IdCorte != "")
                {
                    if (RalveTiaEsActivo)
                    {
                        // The date range still applies on top of the TBACORTE id. A folio whose
                        // FECHAINICIO lies outside @desde..@hasta therefore yields no rows, with
                        // FECHAINICIO rounded to its day the same way as the sale dates above.
                        sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBACORTE.USUARIOIDAPP
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta
                                                        AND TBAPRODUCCIONMASA.IDSUCURSAL = @IDSUCURSAL 
                                                        AND TBAPRODUCCIONMASA.IDCORTE = @IDCORTE";
                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        // Uses the branch read from the lookup row, not the IdSucursal argument.
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursalEnt);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacionEnt);
                        // IdCorte is passed as the string form the reader produced.
                        cmd.Parameters.AddWithValue("@IDCORTE", IdCorte);
                    }
                    else
                    {
                        // Same query without the application match on TBAUSUARIO and without the
                        // branch pin; only the TBACORTE id and the dates filter.
                        sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta
                                                        AND TBAPRODUCCIONMASA.IDCORTE = @IDCORTE";
                        cmd = new SqlCommand(sql, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@IDCORTE", IdCorte);
                    }
                }
                else
                {
                    // The range path runs when no folio was given or the lookup found nothing. A
                    // folio that matches no TBACORTE row therefore gives the plain date-range
                    // report rather than an empty one.
                    if (RalveTiaEsActivo)
                    {
                        if (!IdCajero.HasValue)
                        {
                            // TBAUSUARIO is INNER JOINed on both user id and application, so a
                            // TBACORTE row whose user has no matching TBAUSUARIO row drops out of
                            // the report.
                            sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBACORTE.USUARIOIDAPP
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // The IN list filters on the production row's branch;
                                // AgregarParametrosSucursal below must receive the same IdSucursal
                                // so that every placeholder gets a value.
                                sql = sql + " AND TBAPRODUCCIONMASA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }
                            cmd = new SqlCommand(sql, cnn);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            AgregarParametrosSucursal(cmd, IdSucursal);
                        }
                        else
                        {
                            // The cashier is matched against TBACORTE.IDUSUARIO, the user on the
                            // TBACORTE row, and TBACORTE.USUARIOIDAPP must equal IdAplicacion.
                            // Sales are not consulted here.
                            sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBACORTE.USUARIOIDAPP
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta AND TBACORTE.IDUSUARIO = @IDCAJERO AND TBACORTE.USUARIOIDAPP = @USUARIOIDAPP";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql = sql + " AND TBAPRODUCCIONMASA.IDSUCURSAL IN (" + MarcadoresSucursal(IdSucursal) + ")";
                            }
                            cmd = new SqlCommand(sql, cnn);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            AgregarParametrosSucursal(cmd, IdSucursal);
                        }
                    }
                    else
                    {
                        // This path has no branch list and no application match; only the dates
                        // and, when given, the cashier filter.
                        if (!IdCajero.HasValue)
                        {
                            sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta";
                            cmd = new SqlCommand(sql, cnn);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        }
                        else
                        {
                            // The cashier again matches TBACORTE.IDUSUARIO, as in the mode-flag
                            // text above.
                            sql = @"SELECT IDPRODUCCIONMASA,TBACORTE.FECHAINICIO,TBACORTE.FECHAFIN,BATIDAS,SACOS,KGSDESPERDICIOS,
                                                MASARESIDUAL,KGPRODUCIDOS,RENDIMIENTO,TBASUCURSAL.NOMBRE AS SUCURSAL,TBACORTE.FOLIO,KGVENDIDOS
                                                 FROM TBAPRODUCCIONMASA INNER JOIN TBACORTE ON TBACORTE.IDCORTE = TBAPRODUCCIONMASA.IDCORTE AND TBACORTE.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACORTE.IDUSUARIO
                                                        INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAPRODUCCIONMASA.IDSUCURSAL
                                                        WHERE  convert(datetime, convert(varchar, FECHAINICIO, 103), 103) 
                                                        BETWEEN @desde AND @hasta AND TBACORTE.IDUSUARIO = @IDCAJERO";
                            cmd = new SqlCommand(sql, cnn);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }
                }

                // All six query texts select the same twelve columns, so callers get one table
                // shape whichever branch ran. No match gives zero rows.
                dtDatos.Load(cmd.ExecuteReader());
                cnn.Close();
            }
            catch (Exception ex)
            {
                // Failures from either connection reach the caller from here.
                throw ex;
            }

            return dtDatos;
        }


        /// <summary>
        /// Returns the total CANTIDAD of sale lines for products with PRODUCTOPARAVENTACONMASA = 1
        /// sold by one cashier, where CORTEZ differs from z, IDESTATUS is 2, CANCELADO is 0 and
        /// IDESTATUSART is NULL. With the mode flag set, the sale's USUARIOIDAPP must also equal
        /// usuarioIdAplicacion. The result is 0 when nothing matches.
        /// </summary>
        public static decimal GetVentasProductosConMasa(int idCajero, short z, string connString, bool ralveTiaEsActivo, Guid? usuarioIdAplicacion)
        {
            decimal numProductos = 0;
            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sql = string.Empty;
                    // The text ends with a space after IS NULL so that the optional AND clause can
                    // be appended directly.
                    sql = @"SELECT 
                            SUM(CANTIDAD) AS CANTIDAD 
                            FROM TBAPRODUCTO 
                                INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO 
                                INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA 
                            WHERE 
                                TBAPRODUCTO.PRODUCTOPARAVENTACONMASA = 1 
                                AND CORTEZ <> @Z 
                                AND IDESTATUS = 2 
                                AND CANCELADO = 0
                                AND IDCAJERO=@IDCAJERO
                                AND IDESTATUSART IS NULL ";
                    // Appended only in the mode-flag path; the parameter below is added under the
                    // same condition, so text and parameters always agree.
                    if (ralveTiaEsActivo) sql = sql + "AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPLICACION";
                    SqlCommand cmd = new SqlCommand(sql, cnn);
                    cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                    cmd.Parameters.AddWithValue("@Z", z);
                    if (ralveTiaEsActivo)
                    {
                        cmd.Parameters.AddWithValue("@USUARIOIDAPLICACION", usuarioIdAplicacion);
                    }
                    cnn.Open();
                    // SUM without GROUP BY returns exactly one row, so the loop body runs once.
                    // That row holds NULL when no line matches, which leaves numProductos at 0.
                    SqlDataReader reader = cmd.ExecuteReader();

                    while (reader.Read())
                    {
                        // The value is turned into a string and parsed back with decimal.Parse; a
                        // sum of 12.5 gives 12.5m.
                        if (reader["CANTIDAD"] != DBNull.Value) numProductos = decimal.Parse(reader["CANTIDAD"].ToString());
                    }
                }
                
            }
            catch (Exception ex)
            {
                // Errors from opening or reading reach the caller from here; the using block has
                // already closed the connection.
                throw ex;
            }
            return numProductos;
        }

        /// <summary>
        /// Returns the TBAVENTA row for a document type and folio, together with the customer's
        /// CREDITOSALDO and APARTADOSALDO. With the mode flag set, the row must also match
        /// idAplicacion and idSucursal. When nothing matches, the Venta constructed at the start is
        /// returned, not null.
        /// </summary>
        public static Venta GetByFolioDev(int idTipoDoc, string folio, string connString, bool esRalveTiaHabilitado = false, int? idSucursal = 0, Guid? idAplicacion = null)
        {
            Venta item = new Venta();
            try
            {
                using (SqlConnection SqlConn = new SqlConnection(connString))
                {
                    string sql = string.Empty;

                    if (esRalveTiaHabilitado)
                    {
                        // The LEFT JOIN keeps a sale even when no TBACLIENTE row matches; the two
                        // balance columns are then NULL.
                        sql = "SELECT IDVENTA, FECHADEVENTA, HORADEVENTA, IDTIPODOC, IDESTATUS, TBAVENTA.IDCLIENTE, IDCAJERO, FOLIO, PORCDESC, IMPORTEDESC, SUBTOTAL, TOTALIVA, TOTAL, TOTALOFERTA, RECIBIDO, FECHAIMPRE, CANCELADO, FECHACANCELADO, CORTEZ, CONDPAGO, AFECTO, SERIE, ANTICIPO, SALDO, FECHACORTE, IDFOLIO, IDMONEDA, FECHAENTREGA, TOTAL1, TOTALRETENCION1, TOTALRETENCION2, TOTALRETENCION3, ETIQUETARETENCION1, ETIQUETARETENCION2, ETIQUETARETENCION3, IMPORTENOGRAVADO, IMPORTEGRAVADO, TBAVENTA.DIASCREDITO, FECHAVENCIMIENTO, NOTAALPIE1, NOTAALPIE2, NOTAALPIE3, IDVENDEDOR, EXPORTADA, FECHAAFECTO, TOTALISH, TIPODOC, IDFPAGO, TOTALRETENCION4, TOTALRETENCION5, ETIQUETARETENCION4, ETIQUETARETENCION5, ETIVENTAGUARDADA, TOTALIESPS, IDCLIENTEDESTINO, FACTADESTINATARIO, FACTURADO, TOTALRETENCION6, ETIQUETARETENCION6, TOTALRETENCIONIVA, IDVEHICULO, IDMECANICO, MANODEOBRA, KILOMETRAJE, FECHAPROXSERVICIO, IDMESA, IDMESERO, SUBTOTALANTSDESC, ENTREGADO, FECHAENTREGADO, ESTATUSORDEN, IDMEDICO, IDARTICULO, CONTRASENIA, IDFACTURO, TIPOPROCESO, TIPOCOMITE, INEIDCONTABILIDAD, METODOPAGO, TBAVENTA.IDUSOCFDI, IDTIPORELACIONCFDI, NIVELTABULADOR, IDCORTE, IDVENTARELACIONADA, IDECOMMERCE, FOLIOECOMMERCE, IDSUCURSAL, IDAPLICACION,TBACLIENTE.CREDITOSALDO AS CREDITOSALDO,TBACLIENTE.APARTADOSALDO AS APARTADOSALDO FROM TBAVENTA LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE WHERE TBAVENTA.IDTIPODOC = @IDTIPODOC AND FOLIO = @FOLIO AND IDAPLICACION = @IDAPLICACION AND IDSUCURSAL = @IDSUCURSAL";
                    }
                    else
                    {
                        sql = "SELECT IDVENTA, FECHADEVENTA, HORADEVENTA, IDTIPODOC, IDESTATUS, TBAVENTA.IDCLIENTE, IDCAJERO, FOLIO, PORCDESC, IMPORTEDESC, SUBTOTAL, TOTALIVA, TOTAL, TOTALOFERTA, RECIBIDO, FECHAIMPRE, CANCELADO, FECHACANCELADO, CORTEZ, CONDPAGO, AFECTO, SERIE, ANTICIPO, SALDO, FECHACORTE, IDFOLIO, IDMONEDA, FECHAENTREGA, TOTAL1, TOTALRETENCION1, TOTALRETENCION2, TOTALRETENCION3, ETIQUETARETENCION1, ETIQUETARETENCION2, ETIQUETARETENCION3, IMPORTENOGRAVADO, IMPORTEGRAVADO, TBAVENTA.DIASCREDITO, FECHAVENCIMIENTO, NOTAALPIE1, NOTAALPIE2, NOTAALPIE3, IDVENDEDOR, EXPORTADA, FECHAAFECTO, TOTALISH, TIPODOC, IDFPAGO, TOTALRETENCION4, TOTALRETENCION5, ETIQUETARETENCION4, ETIQUETARETENCION5, ETIVENTAGUARDADA, TOTALIESPS, IDCLIENTEDESTINO, FACTADESTINATARIO, FACTURADO, TOTALRETENCION6, ETIQUETARETENCION6, TOTALRETENCIONIVA, IDVEHICULO, IDMECANICO, MANODEOBRA, KILOMETRAJE, FECHAPROXSERVICIO, IDMESA, IDMESERO, SUBTOTALANTSDESC, ENTREGADO, FECHAENTREGADO, ESTATUSORDEN, IDMEDICO, IDARTICULO, CONTRASENIA, IDFACTURO, TIPOPROCESO, TIPOCOMITE, INEIDCONTABILIDAD, METODOPAGO, TBAVENTA.IDUSOCFDI, IDTIPORELACIONCFDI, NIVELTABULADOR, IDCORTE, IDVENTARELACIONADA, IDECOMMERCE, FOLIOECOMMERCE, IDSUCURSAL, IDAPLICACION,TBACLIENTE.CREDITOSALDO AS CREDITOSALDO,TBACLIENTE.APARTADOSALDO AS APARTADOSALDO FROM TBAVENTA LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE WHERE TBAVENTA.IDTIPODOC = @IDTIPODOC AND FOLIO = @FOLIO";
                    }

                    SqlCommand cmd = new SqlCommand(sql, SqlConn);
                    cmd.Parameters.AddWithValue("@IDTIPODOC", idTipoDoc);
                    cmd.Parameters.AddWithValue("@FOLIO", folio);
                    // The branch and application parameters are added only when the text contains
                    // their placeholders.
                    if (esRalveTiaHabilitado)
                    {
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }

                    SqlConn.Open();

                    SqlDataReader sqlDR = cmd.ExecuteReader();

                    // Each row read replaces item, so when several sales share the type and folio,
                    // the last one returned wins.
                    while (sqlDR.Read())
                    {
                        // ToEntity receives the same flag that chose the query text.
                        item = ToEntity(sqlDR, esRalveTiaHabilitado);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures go back to the caller; no partially filled Venta is returned.
                throw ex;
            }
            return item;
        }

        private static string NombresParametrosSucursal(string listaSucursales)
        {
            return string.Join(",", SepararSucursales(listaSucursales).Select((s, i) => "@IDSUC" + i));
        }
    }
}
