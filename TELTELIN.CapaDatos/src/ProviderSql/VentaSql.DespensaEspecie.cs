/*
 * Builds item-level sale rows for a date and time window, limited by fixed document, payment and
 * status values and optionally by one cashier and a set of branches. The key query runs through a
 * data adapter. Each distinct key it returns drives its own parameterized detail query on a
 * second, explicitly opened connection, and every result is appended to one DataTable. The boolean
 * flag chooses between query forms that do or do not also match TBASALDOMOV, TBAUSUARIO and
 * TBAVENTAART on application id, and it also decides whether branch filtering and the composite
 * duplicate key apply.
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
        /// Two-pass read: first collects the IDVENTA/IDAPLICACION keys of qualifying sales, then
        /// loads the item rows of each sale into one table. With RalveTiaEsActivo true, keys
        /// and the cashier join also match on the application id; otherwise only IDVENTA is used.
        /// </summary>
        public static DataTable GetDespensaEspecieDetalladas(int? IdUsuario, string IdAplicacion, string IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString, bool RalveTiaEsActivo = true)
        {
            // Filled only by the detail loads, so when no sale qualifies the caller gets a table
            // with no columns and no rows.
            DataTable dt_detalle_ventas = new DataTable();
            try
            {
                string queryventas = string.Empty;
                SqlCommand cmd;
                // Not opened here; SqlDataAdapter.Fill opens and closes a closed connection by
                // itself.
                SqlConnection con = new SqlConnection(connString);
                if (RalveTiaEsActivo)
                {
                    if (IdUsuario == null)
                    {
                        // Dots and spaces are stripped from HORADEVENTA before the time
                        // conversion, so a stored value like '1:30 p. m.' becomes '1:30pm'.
                        // FECHADEVENTA is round-tripped through style 103 (day/month/year) before
                        // being compared with @desde and @hasta.
                        queryventas = "SELECT TBAVENTA.IDVENTA, TBAVENTA.IDAPLICACION FROM TBAVENTA LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBASALDOMOV.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                            "AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }
                    else
                    {
                        // Filtering on TBASALDOMOV columns in the WHERE clause means a sale with
                        // no matching movement row is dropped in this form, even though the join
                        // is a LEFT JOIN.
                        queryventas = "SELECT TBAVENTA.IDVENTA, TBAVENTA.IDAPLICACION FROM TBAVENTA LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBASALDOMOV.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND TBASALDOMOV.IDUSUARIO=@IDUSUARIO " +
                            "AND TBASALDOMOV.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                            "AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }

                    // Holds the branch values in the same order as their parameter names, so the
                    // index used in a name is the index of its value here.
                    List<string> sucursalValores = new List<string>();
                    if(!string.IsNullOrEmpty(IdSucursal))
                    {
                        List<string> sucursalParams = new List<string>();
                        foreach (string sucursal in IdSucursal.Split(','))
                        {
                            // Surrounding spaces and single quotes are removed from each piece.
                            // For example, "3, '7',,9" yields 3, 7 and 9, and the empty piece is
                            // skipped.
                            string valor = sucursal.Trim().Trim('\'');
                            if (valor.Length == 0)
                                continue;
                            // Names come from the count of values kept so far, so skipped pieces
                            // leave no gaps: @IdSucursal0, @IdSucursal1, @IdSucursal2 for the
                            // example above.
                            sucursalParams.Add("@IdSucursal" + sucursalValores.Count);
                            sucursalValores.Add(valor);
                        }
                        if (sucursalParams.Count > 0)
                        {
                            // Added only when at least one non-empty value survived, so a string
                            // of only commas or quotes applies no branch filter.
                            queryventas += " AND TBAVENTA.IdSucursal IN (" + string.Join(",", sucursalParams) + ") ";
                        }
                    }

                    // Appended after the optional branch clause, which has to stay inside the
                    // WHERE part.
                    queryventas += " ORDER BY TBAVENTA.FECHADEVENTA";
                    cmd = new SqlCommand(queryventas, con);
                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                    // Fixed values bound as parameters; the same two appear in both query forms.
                    cmd.Parameters.AddWithValue("@VC", "-1");
                    cmd.Parameters.AddWithValue("@IDTIPODOC", "18");

                    for (int i = 0; i < sucursalValores.Count; i++)
                    {
                        // Binds values in the order their placeholder names were generated in the
                        // loop above.
                        cmd.Parameters.AddWithValue("@IdSucursal" + i, sucursalValores[i]);
                    }

                    // Added only in the cashier form, the only one that references these
                    // parameters.
                    if (IdUsuario != null)
                    {
                        cmd.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }

                }
                else
                {
                    // This form takes no branch filter, so IdSucursal has no effect when
                    // RalveTiaEsActivo is false.
                    if (IdUsuario == null)
                    {
                        queryventas = "SELECT TBAVENTA.IDVENTA, TBAVENTA.IDAPLICACION FROM TBAVENTA LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                            "AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }
                    else
                    {
                        // Same filters as the branch-aware form, but every join and the cashier
                        // match use IDVENTA and IDUSUARIO alone, with no application id.
                        queryventas = "SELECT TBAVENTA.IDVENTA, TBAVENTA.IDAPLICACION FROM TBAVENTA LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND TBASALDOMOV.IDUSUARIO=@IDUSUARIO " +
                            "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta " +
                            "AND CONDPAGO = 'AC' AND IDTIPODOC = @IDTIPODOC ";
                    }

                    queryventas += " ORDER BY TBAVENTA.FECHADEVENTA";
                    cmd = new SqlCommand(queryventas, con);
                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                    cmd.Parameters.AddWithValue("@VC", "-1");
                    cmd.Parameters.AddWithValue("@IDTIPODOC", "18");

                    if (IdUsuario != null)
                    {
                        // No @USUARIOIDAPP here, because this query form does not compare
                        // TBASALDOMOV.USUARIOIDAPP.
                        cmd.Parameters.AddWithValue("@IDUSUARIO", IdUsuario);
                    }
                }

                SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable("Citas");
                // Runs the key query. Each row's first column is IDVENTA and its second is
                // IDAPLICACION, which the loop below reads by position.
                adaptador.Fill(dt);

                // The opened connection is shared by every detail command in the loop that
                // follows.
                con = new SqlConnection(connString);
                con.Open();

                if (dt.Rows.Count == 0)
                {
                }
                else
                {
                    // One detail query per sale key. A LEFT JOIN to TBASALDOMOV with several rows
                    // for a sale can return that sale's key more than once in dt; repeated keys
                    // are skipped so its items are loaded only once.
                    HashSet<string> clavesVistas = new HashSet<string>();
                    foreach (DataRow row in dt.Rows)
                    {
                        // Read by column position, so the key query must keep IDVENTA first and
                        // IDAPLICACION second.
                        object idVenta = row[0];
                        object idAplicacion = row[1];
                        // For IDVENTA 15 and IDAPLICACION "A" the key is "15|A" when the flag is
                        // on. With the flag off it is just "15", so rows that share an IDVENTA
                        // count as a single sale.
                        string clave = RalveTiaEsActivo ? Convert.ToString(idVenta) + "|" + Convert.ToString(idAplicacion) : Convert.ToString(idVenta);
                        if (!clavesVistas.Add(clave))
                            continue;
                        string sqlDetalle;
                        SqlCommand cmd2;
                        if (RalveTiaEsActivo)
                        {
                            // The LEFT JOINs keep item rows that have no movement, cashier or
                            // branch, leaving CAJERO or SUCURSAL null. An item appears once for
                            // each matching TBASALDOMOV row.
                            sqlDetalle = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART,TBAUSUARIO.NOMBRE AS CAJERO,TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                "FROM TBAPRODUCTO " +
                                "INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                                "INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IdAplicacion = TBASALDOMOV.IDAPLICACION " +
                                "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO AND TBAUSUARIO.IdAplicacion = TBASALDOMOV.USUARIOIDAPP " +
                                "LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal " +
                                "WHERE TBAVENTAART.IDVENTA = @IDMIN AND TBAVENTAART.IDAPLICACION = @IDAPLICACION AND TBAVENTA.IDAPLICACION = @IDAPLICACION";

                            cmd2 = new SqlCommand(sqlDetalle, con);
                            cmd2.Parameters.AddWithValue("@IDMIN", idVenta);
                            cmd2.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                            // The first Load takes its columns from the reader's schema, and later
                            // Loads append rows to the same table. No primary key is set, so rows
                            // are not merged.
                            dt_detalle_ventas.Load(cmd2.ExecuteReader());
                        }
                        else
                        {
                            // Same column list as the application-aware form, so rows from either
                            // branch share one schema.
                            sqlDetalle = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART,TBAUSUARIO.NOMBRE AS CAJERO,TBASUCURSAL.NOMBRE AS SUCURSAL " +
                                "FROM TBAPRODUCTO " +
                                "INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                                "INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "LEFT JOIN TBASALDOMOV ON TBASALDOMOV.IDVENTA = TBAVENTA.IDVENTA " +
                                "LEFT JOIN TBAUSUARIO ON TBASALDOMOV.IDUSUARIO = TBAUSUARIO.IDUSUARIO " +
                                "LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal " +
                                "WHERE TBAVENTAART.IDVENTA = @IDMIN";

                            cmd2 = new SqlCommand(sqlDetalle, con);
                            cmd2.Parameters.AddWithValue("@IDMIN", idVenta);
                            // Loads every item whose IDVENTA equals this key, regardless of
                            // application id.
                            dt_detalle_ventas.Load(cmd2.ExecuteReader());
                        }
                               
                    }

                }
                // Closes only the detail connection; the first connection was already handled by
                // Fill.
                con.Close();
            }
            catch (Exception ex)
            {
                // Any failure in either query reaches the caller as an exception, not as a partial
                // table.
                throw ex;
            }

            return dt_detalle_ventas;
        }
    }
}
