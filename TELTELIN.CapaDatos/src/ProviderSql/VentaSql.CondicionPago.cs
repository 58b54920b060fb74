/*
 * Runs a sales report query on SQL Server and returns a DataTable of sale lines for products in
 * the given groups within a date range, sorted by document type, payment condition and sale id.
 * GetVentasCondPagoGrupo picks one of four query texts, based on the RalveTiaEsActivo flag and on
 * whether a cashier id is given. ParametrosLista turns comma-separated id lists into named
 * parameters and splices their placeholders into IN clauses. The parameter objects collect in one
 * shared list, which is added to the command only after the full query text is built.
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
        public static DataTable GetVentasCondPagoGrupo(string IdSucursal, int? IdCajero, string IdAplicacion, string IdGrupo, DateTime FechaInicio, DateTime FechaFin, string connString,bool RalveTiaEsActivo = true)
        {
            DataTable data = new DataTable();
            try
            {
                string Query;
                // Shared by every ParametrosLista call in this method so that group and branch
                // parameters get distinct numeric suffixes, e.g. @GRUPO0, @GRUPO1, @SUCURSAL2.
                List<SqlParameter> parametrosLista = new List<SqlParameter>();

                SqlConnection dbCon = new SqlConnection(connString);
                // Opened before the query is built. It is closed in the finally block around the
                // read.
                dbCon.Open();

                SqlCommand cmd;
                // Both branches under this flag also match TBAVENTAART to TBAVENTA on
                // IDAPLICACION, and they append the IdSucursal filter when one is given.
                if (RalveTiaEsActivo)
                {

                    // With no cashier id, sales from every cashier are included.
                    if (IdCajero == null)
                    {
                        Query = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION," +
                       "TBAVENTA.CONDPAGO,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                       "AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                       "WHERE CANCELADO <> @VC AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista("GRUPO", IdGrupo, parametrosLista) + ") AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                       "AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 ) AND TBAVENTAART.IDESTATUSART IS NULL";

                        // The branch IN clause has to be appended before ORDER BY, so each arm
                        // writes its own ORDER BY suffix.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query += " AND IdSucursal IN (" + ParametrosLista("SUCURSAL", IdSucursal, parametrosLista) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            Query += " ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";
                        }

                        cmd = new SqlCommand(Query, dbCon);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        // The single value "-1" serves both the CANCELADO <> @VC and the AFECTO =
                        // @VC comparisons.
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                        // Added after all ParametrosLista calls, so the array holds every
                        // placeholder that appears in the query text.
                        cmd.Parameters.AddRange(parametrosLista.ToArray());
                    }
                    else
                    {
                        // Joins TBAUSUARIO on the cashier id and requires USUARIOIDAPP to equal
                        // IdAplicacion, besides matching IDCAJERO.
                        Query = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTAART.TOTALIESPS," +
                            "TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                            "INNER JOIN TBAUSUARIO ON TBAVENTA.IDCAJERO = TBAUSUARIO.IDUSUARIO WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista("GRUPO", IdGrupo, parametrosLista) + ") " +
                            "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query += " AND IdSucursal IN (" + ParametrosLista("SUCURSAL", IdSucursal, parametrosLista) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            Query += " ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";
                        }

                        cmd = new SqlCommand(Query, dbCon);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        cmd.Parameters.AddRange(parametrosLista.ToArray());
                    }

                }
                else
                {
                    // The two queries in this branch have no IDAPLICACION join condition and no
                    // branch filter.
                    if (IdCajero == null)
                    {
                        Query = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION," +
                       "TBAVENTA.CONDPAGO,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                       "INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                       "WHERE CANCELADO <> @VC AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista("GRUPO", IdGrupo, parametrosLista) + ") AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                       "AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2) AND TBAVENTAART.IDESTATUSART IS NULL ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(Query, dbCon);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddRange(parametrosLista.ToArray());
                    }
                    else
                    {
                        // Filters directly on IDCAJERO, without the TBAUSUARIO join that the other
                        // cashier query uses.
                        Query = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTAART.TOTALIESPS," +
                            "TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC " +
                            "INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                            "WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista("GRUPO", IdGrupo, parametrosLista) + ") " +
                            "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 ) " +
                            "AND TBAVENTAART.IDESTATUSART IS NULL ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.CONDPAGO,TBAVENTA.IDVENTA";

                        cmd = new SqlCommand(Query, dbCon);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddRange(parametrosLista.ToArray());
                    }
                }

                try
                {
                    // DataTable.Load reads the whole result set, so every row is in memory before
                    // the connection is closed below.
                    data.Load(cmd.ExecuteReader());
                }
                finally
                {
                    dbCon.Close();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            return data;
        }

        private static string ParametrosLista(string prefijo, string valores, List<SqlParameter> parametros)
        {
            List<string> nombres = new List<string>();
            if (!string.IsNullOrEmpty(valores))
            {
                foreach (string valor in valores.Split(','))
                {
                    // Removes spaces first and then single quotes, so quoted lists such as "'A',
                    // 'B'" produce the bare values A and B.
                    string limpio = valor.Trim().Trim('\'');
                    if (limpio.Length == 0)
                    {
                        continue;
                    }
                    // The suffix comes from the current Count of the shared list, which keeps
                    // names unique across calls that share the same list.
                    string nombre = "@" + prefijo + parametros.Count;
                    parametros.Add(new SqlParameter(nombre, limpio));
                    nombres.Add(nombre);
                }
            }
            return string.Join(",", nombres);
        }
    }
}
