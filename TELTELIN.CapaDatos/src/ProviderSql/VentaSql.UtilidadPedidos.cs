/*
 * Builds a sales report grouped by product group and brand, with cost, net amount and calculated
 * cost totals, run against a SQL Server connection string. The public method picks one of four
 * fixed queries from two switches: the boolean flag and whether a cashier id is given. Only under
 * the flag can the result also be narrowed to a comma-separated list of branches, which the
 * private helper turns into numbered SQL parameters. The connection is opened and closed inside
 * the call, and rows come back as a DataTable.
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
        /// Returns one row per group and brand pair with columns GRUPO, MARCA, COSTO, TOTAL and
        /// COSTOCALC, ordered by group. Products with no group or brand still count because of the
        /// LEFT JOINs; their rows carry null in that column and are summed together. Both date
        /// bounds are inclusive.
        /// </summary>
        public static DataTable GetVentasGrupoMarcaConUtilidadImporteNetoPedidos(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string CadenaConexion, bool RalveTiaEsActivo = true)
        {
            var response = new DataTable();
            // Kept outside the try so the finally block can close it even when opening or running
            // the query throws.
            SqlConnection objConexion = null;
            try
            {
                string sqlQuery;
                // Filled only by CrearParametrosSucursal, so it stays empty unless a branch list
                // is given under the flag.
                var parametrosSucursal = new List<SqlParameter>();
                objConexion = new SqlConnection(CadenaConexion);
                objConexion.Open();

                SqlCommand objComando;
                // When the flag is set, sale lines must also match the sale's application id in
                // the join. The branch filter is only applied in this branch; with the flag off,
                // IdSucursal and IdAplicacion are ignored.
                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                                                // Converting FECHADEVENTA to text with style 103 and
                                                // back drops the time of day. A sale made in the
                                                // afternoon therefore compares as midnight of its
                                                // day, so any FechaFin at midnight of a day still
                                                // includes that whole day.
                                                sqlQuery = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.IMPORTENETO)AS TOTAL,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE IDTIPODOC= '4' AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.IDESTATUS = '2' AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sqlQuery += " AND TBAVENTA.IDSUCURSAL IN (" + CrearParametrosSucursal(IdSucursal, parametrosSucursal) + ")";
                        }

                        // GROUP BY and ORDER BY must be appended after the optional branch
                        // condition, because the WHERE clause has to be complete first.
                        sqlQuery += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";
                        //Prepara la sentencia SQL
                        objComando = new SqlCommand(sqlQuery, objConexion);
                        objComando.Parameters.AddWithValue("@desde", FechaInicio);
                        objComando.Parameters.AddWithValue("@hasta", FechaFin);
                        // Adds the @IDSUCURSAL parameters whose names were just written into the
                        // IN list; the text and these parameters must come from the same helper
                        // call.
                        objComando.Parameters.AddRange(parametrosSucursal.ToArray());
                    }
                    else
                    {
                                                // Same query as above, plus a filter on cashier and
                                                // on USUARIOIDAPP, which is bound to IdAplicacion.
                                                sqlQuery = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO, SUM(TBAVENTAART.IMPORTENETO)AS TOTAL, SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA WHERE IDTIPODOC = '4' AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.IDESTATUS = '2' AND TBAVENTA.IDCAJERO = @IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sqlQuery += " AND TBAVENTA.IDSUCURSAL IN (" + CrearParametrosSucursal(IdSucursal, parametrosSucursal) + ")";
                        }

                        sqlQuery += " GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";
                        //Prepara la sentencia SQL
                        objComando = new SqlCommand(sqlQuery, objConexion);
                        objComando.Parameters.AddWithValue("@desde", FechaInicio);
                        objComando.Parameters.AddWithValue("@hasta", FechaFin);
                        objComando.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        objComando.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        objComando.Parameters.AddRange(parametrosSucursal.ToArray());
                    }
                }
                else
                {
                    // Without the flag the query text is fixed and already ends with its GROUP BY,
                    // so no branch parameters are built.
                    if (!IdCajero.HasValue)
                    {
                                                sqlQuery = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO,SUM(TBAVENTAART.IMPORTENETO)AS TOTAL,SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO=TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA=TBAMARCA.IDMARCA WHERE IDTIPODOC= '4' AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.IDESTATUS = '2' AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";

                        //Prepara la sentencia SQL
                        objComando = new SqlCommand(sqlQuery, objConexion);
                        objComando.Parameters.AddWithValue("@desde", FechaInicio);
                        objComando.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                                                sqlQuery = "SELECT TBAGRUPO.DESCRIPCION AS GRUPO,TBAMARCA.DESCRIPCION AS MARCA,SUM(TBAVENTAART.COSTO)AS COSTO, SUM(TBAVENTAART.IMPORTENETO)AS TOTAL, SUM(TBAVENTAART.COSTOCALC)AS COSTOCALC FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA WHERE IDTIPODOC = '4' AND  convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.IDESTATUS = '2' AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTAART.IDESTATUSART IS NULL GROUP BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION ORDER BY TBAGRUPO.DESCRIPCION";
                        //Prepara la sentencia SQL
                        objComando = new SqlCommand(sqlQuery, objConexion);
                        objComando.Parameters.AddWithValue("@desde", FechaInicio);
                        objComando.Parameters.AddWithValue("@hasta", FechaFin);
                        objComando.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Load reads every row from the reader into the table before the finally block
                // closes the connection.
                response.Load(objComando.ExecuteReader());
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (objConexion != null)
                {
                    objConexion.Close();
                }
            }

            return response;
        }

        /// <summary>
        /// Splits the list on commas, and for each entry removes spaces and single quotes around
        /// it. Entries that end up empty are skipped. The return value is the parameter names
        /// joined by commas, for use inside an IN clause.
        /// </summary>
        private static string CrearParametrosSucursal(string IdSucursal, List<SqlParameter> parametros)
        {
            var nombres = new List<string>();
            foreach (var valor in IdSucursal.Split(','))
            {
                var id = valor.Trim().Trim('\'').Trim();
                if (id.Length == 0)
                {
                    continue;
                }

                // The suffix is the list's current count, so names stay unique even if the same
                // list was used before. For example, "'01', '02'" gives @IDSUCURSAL0 bound to 01
                // and @IDSUCURSAL1 bound to 02.
                var nombre = "@IDSUCURSAL" + parametros.Count;
                parametros.Add(new SqlParameter(nombre, id));
                nombres.Add(nombre);
            }

            // If every entry was empty, such as for "','", it returns NULL. The filter then
            // becomes IN (NULL), which matches no rows, so the report comes back empty instead of
            // unfiltered.
            return nombres.Count > 0 ? string.Join(",", nombres) : "NULL";
        }
    }
}
