/*
 * Builds warehouse reports from SQL Server and returns each one as a DataTable: product stock
 * against ideal quantity, movement headers within a date range, and movement detail lines. Every
 * method opens its own connection from the connection string it receives. Each one splices the
 * fragments returned by ListaParametros into SQL IN lists, attaches the collected parameters to
 * the command, and loads the reader's rows into the table. RalveTiaEsActivo chooses between two
 * query shapes. When it is true, branch filters and the origin-branch join are applied. When it is
 * false, those filters are left out. The detailed report runs a header query first and then one
 * detail query for each header row.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {

        /// <summary>
        /// Returns one row per active, non-ingredient product, with CODIGO, CODIGO2, NOMBRE, summed
        /// EXISTENCIA and summed IDEAL, ordered by name. Department and group filters apply only
        /// when their argument is non-empty. The branch filter applies only when RalveTiaEsActivo
        /// is true. Any exception is rethrown to the caller.
        /// </summary>
        public static DataTable GetDiferenciaExistenciaIdeal(string IdSucursal, string IdGrupo, string IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            // Created outside the try so the method can return it after the connection is closed.
            DataTable dt = new DataTable();
            try
            {
                string SQL;
                SqlConnection oCnn = new SqlConnection(connString);
                oCnn.Open();

                List<SqlParameter> prms = new List<SqlParameter>();
                // All three fragments are built up front, whichever branch runs later, so prms
                // always holds the entries for all three lists. Only the SQL text decides which of
                // them the query references.
                string sucursales = ListaParametros(prms, "@LSUC", IdSucursal);
                string grupos = ListaParametros(prms, "@LGRU", IdGrupo);
                string departamentos = ListaParametros(prms, "@LDEP", IdDepartamento);

                SqlCommand cmd;
                // Two null-or-empty tests and the flag choose one of eight fixed queries.
                // Department, then group, then RalveTiaEsActivo. For example, an empty department,
                // group "5" and the flag true selects the query that filters by both the branch
                // list and the group list.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    if (string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The branch list appears twice: once in the join and once in WHERE.
                            // The WHERE test runs against the joined TBAEXISTENCIA column. A
                            // product with no existence row in the listed branches has NULL there,
                            // fails IN, and is dropped from the result.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // With the flag off, existence and ideal are summed across every
                            // branch, and products with no existence rows remain with NULL sums
                            // because of the LEFT JOIN.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, oCnn);
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Same shape as the branch-filtered query above, with an extra group
                            // IN list on the product table.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // Group filter only. No branch restriction, so totals span every
                            // branch.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, oCnn);
                    }
                }
                else
                {
                    if (string.IsNullOrEmpty(IdGrupo))
                    {

                        if (RalveTiaEsActivo)
                        {
                            // Department list plus the branch list. The branch list is again
                            // tested in WHERE, so only products with stock rows in those branches
                            // come back.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // Department filter only, summing over all branches.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, oCnn);
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            // All three filters combined. The query returns rows only when a
                            // product matches the department, the group and a listed branch.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // Department and group filters with sums across all branches.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,SUM(TBAEXISTENCIA.IDEAL) AS IDEAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, oCnn);
                    }
                }

                // Attached after the command is built, whichever of the eight queries was chosen,
                // so every parameter ListaParametros added is on the command.
                cmd.Parameters.AddRange(prms.ToArray());
                // DataTable.Load reads the reader to its end and takes its schema from the
                // reader's columns.
                dt.Load(cmd.ExecuteReader());
                oCnn.Close();
            }
            catch (Exception ex)
            {
                throw ex; ;
            }   

            // An empty table with no rows is returned when the query matches nothing. Failures
            // never reach this line because they are rethrown.
            return dt;
        }

        /// <summary>
        /// Returns movement headers between FechaInicio and FechaFin, excluding status "1", ordered
        /// by date and folio. Type, reason and branch lists filter only when their argument is
        /// non-empty. A cashier filter is added when IdCajero has a value.
        /// </summary>
        public static DataTable GetMovimientosAlmacen(int? IdCajero, string IdAplicacion,string IdSucursal, string IdTipoMov, string IdMotMov, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();

            try
            {
                string movs;
                SqlConnection oCnn = new SqlConnection(connString);
                oCnn.Open();

                List<SqlParameter> prms = new List<SqlParameter>();
                string tiposMov = ListaParametros(prms, "@LTIP", IdTipoMov);
                string motivosMov = ListaParametros(prms, "@LMOT", IdMotMov);
                // With the flag off, ListaParametros is not called for branches, so no branch
                // parameters are collected and the branch string stays empty.
                string sucursales = RalveTiaEsActivo ? ListaParametros(prms, "@LSUC", IdSucursal) : string.Empty;

                SqlCommand cmd;
                // Four near-identical branches: the flag times whether a cashier was given. Each
                // branch builds its own SQL and parameter set, so a change to one filter has to be
                // repeated in all four.
                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                        // FECHA is converted to text in style 103 (day/month/year) and back to
                        // datetime, which drops the time of day. A movement at 17:30 on the end
                        // day still matches when @hasta is midnight of that day. The returned
                        // FECHA column is day/month/year text, not a datetime.
                        movs = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,TBASUCURSAL.NOMBRE AS SUCURSAL,IDALMMOV,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,FOLIO,SUBTOTAL,IVA,TOTAL,CANCELADO FROM TBAALMMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN  LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";

                        // An empty or null type argument adds no clause, so all movement types are
                        // included. The same rule holds for the reason and branch lists below.
                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            movs += " AND TBAALMMOV.IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            movs += " AND TBAALMMOV.IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        // The branch filter compares against IDSUCURSALORIGEN, the same column the
                        // TBASUCURSAL join uses, so SUCURSAL shows the origin branch.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            movs += " AND TBAALMMOV.IDSUCURSALORIGEN IN(" + sucursales + ")";
                        }

                        // ORDER BY is appended last because every optional clause must come before
                        // it.
                        movs += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(movs, oCnn);
                        // The dates are passed as parameters, not spliced into the text, so the
                        // BETWEEN bounds are inclusive datetime values exactly as the caller
                        // passed them.
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        // Status is sent as the string "1" and compared with <>. Rows whose
                        // IDESTATUS equals it are excluded.
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        // The list parameters are added after the fixed ones. Only those whose
                        // names appear in the SQL text are referenced by it.
                        cmd.Parameters.AddRange(prms.ToArray());

                        dt.Load(cmd.ExecuteReader());
                    }
                    else
                    {
                        // With a cashier, the row must also match IDUSUARIO to the cashier and
                        // USUARIOIDAPP to IdAplicacion, so both arguments are needed to get
                        // results.
                        movs = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,TBASUCURSAL.NOMBRE AS SUCURSAL,IDALMMOV,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,FOLIO,SUBTOTAL,IVA,TOTAL,CANCELADO FROM TBAALMMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta) AND TBAALMMOV.IDUSUARIO=@IDCAJERO AND TBAALMMOV.USUARIOIDAPP=@IDAPLICACION";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            movs += " AND TBAALMMOV.IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            movs += " AND TBAALMMOV.IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            movs += " AND TBAALMMOV.IDSUCURSALORIGEN IN(" + sucursales + ")";
                        }

                        movs += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(movs, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        // AddWithValue receives the nullable int. This branch runs only when it
                        // has a value.
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        cmd.Parameters.AddRange(prms.ToArray());

                        dt.Load(cmd.ExecuteReader());
                    }
                }
                else 
                {
                    // Without RalveTiaEsActivo no branch filter is appended in either sub-branch,
                    // whatever IdSucursal holds.
                    if (!IdCajero.HasValue)
                    {
                        // The branch join here uses TBAALMMOV.IDSUCURSAL instead of the origin
                        // column. The column order also differs: IDALMMOV comes before SUCURSAL. A
                        // consumer reading columns by index gets different positions depending on
                        // the flag.
                        movs = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,IDALMMOV,TBASUCURSAL.NOMBRE AS SUCURSAL,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,FOLIO,SUBTOTAL,IVA,TOTAL,CANCELADO FROM TBAALMMOV LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSAL WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            movs += " AND TBAALMMOV.IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            movs += " AND TBAALMMOV.IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        movs += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(movs, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        cmd.Parameters.AddRange(prms.ToArray());

                        dt.Load(cmd.ExecuteReader());
                    }
                    else
                    {
                        // With the flag off, only IDUSUARIO is matched. USUARIOIDAPP is not part
                        // of this cashier filter.
                        movs = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,IDALMMOV,TBASUCURSAL.NOMBRE AS SUCURSAL,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,FOLIO,SUBTOTAL,IVA,TOTAL,CANCELADO FROM TBAALMMOV LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSAL WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta) AND TBAALMMOV.IDUSUARIO=@IDCAJERO";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            movs += " AND TBAALMMOV.IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            movs += " AND TBAALMMOV.IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        movs += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(movs, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        cmd.Parameters.AddRange(prms.ToArray());

                        dt.Load(cmd.ExecuteReader());
                    }
                }
                // Closed only on the success path. When an exception is thrown, this line is
                // skipped and the exception is rethrown below.
                oCnn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns detail lines (product, quantity, amount, costs, folio, date) for every movement
        /// header that passes the same filters as GetMovimientosAlmacen. It runs one header query
        /// and then one detail query per header, appending all rows into a single table.
        /// </summary>
        public static DataTable GetMovimientosAlmacenDetallados(int? IdCajero,string IdAplicacion,string IdSucursal, string IdTipoMov, string IdMotMov, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            string query = string.Empty;

            try
            {
                SqlCommand cmd;
                // The connection is not opened here. SqlDataAdapter.Fill opens a closed connection
                // itself and closes it again when it finishes.
                SqlConnection oCnn = new SqlConnection(connString);

                List<SqlParameter> prms = new List<SqlParameter>();
                string tiposMov = ListaParametros(prms, "@LTIP", IdTipoMov);
                string motivosMov = ListaParametros(prms, "@LMOT", IdMotMov);
                // As in the header report, branch parameters are gathered only when
                // RalveTiaEsActivo is true.
                string sucursales = RalveTiaEsActivo ? ListaParametros(prms, "@LSUC", IdSucursal) : string.Empty;

                if (RalveTiaEsActivo)
                {
                    if (!IdCajero.HasValue)
                    {
                        // This first pass selects only IDALMMOV and IDAPLICACION. The header
                        // ordering by date and folio sets the order in which detail rows are
                        // appended later.
                        query = "SELECT IDALMMOV,IDAPLICACION FROM TBAALMMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            query += " AND IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            query += " AND IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            query += " AND TBAALMMOV.IDSUCURSALORIGEN IN(" + sucursales + ")";
                        }

                        query += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(query, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                    }
                    else
                    {
                        // The cashier variant requires both IDUSUARIO and USUARIOIDAPP to match,
                        // as in the header report.
                        query = "SELECT IDALMMOV,IDAPLICACION FROM TBAALMMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta) AND TBAALMMOV.IDUSUARIO=@IDCAJERO AND TBAALMMOV.USUARIOIDAPP=@IDAPLICACION";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            query += " AND IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            query += " AND IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            query += " AND TBAALMMOV.IDSUCURSALORIGEN IN(" + sucursales + ")";
                        }

                        query += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(query, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    }
                }
                else 
                {
                    if (!IdCajero.HasValue)
                    {
                        // With the flag off, the header pass has no branch filter in either
                        // sub-branch.
                        query = "SELECT IDALMMOV,IDAPLICACION FROM TBAALMMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta)";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            query += " AND IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            query += " AND IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        query += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(query, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                    }
                    else
                    {
                        // The cashier is matched by IDUSUARIO only in this branch.
                        query = "SELECT IDALMMOV,IDAPLICACION FROM TBAALMMOV WHERE IDESTATUS<>@ESTATUS AND (convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta) AND TBAALMMOV.IDUSUARIO=@IDCAJERO";

                        if (!string.IsNullOrEmpty(IdTipoMov))
                        {
                            query += " AND IDTIPOMOV IN(" + tiposMov + ")";
                        }

                        if (!string.IsNullOrEmpty(IdMotMov))
                        {
                            query += " AND IDMOTIVOMOV IN(" + motivosMov + ")";
                        }

                        query += " ORDER BY TBAALMMOV.FECHA, TBAALMMOV.FOLIO";
                        cmd = new SqlCommand(query, oCnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@ESTATUS", "1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    }
                }
                // Added after the if/else so the list parameters are on whichever command was
                // built.
                cmd.Parameters.AddRange(prms.ToArray());
                
                // The adapter fills a separate table of header keys. The result table dt stays
                // empty until the detail loop runs.
                SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                DataTable movimientos = new DataTable("Citas");
                adaptador.Fill(movimientos);
                // A new connection is opened for the detail queries and is shared by every
                // iteration of the loop below.
                oCnn = new SqlConnection(connString);
                oCnn.Open();

                // With no headers, no detail query runs and dt is returned with no columns and no
                // rows.
                if (movimientos.Rows.Count == 0)
                {
                }
                else
                {
                    string qry;
                    SqlCommand movCmd;
                    // This costs one database round trip per header. For example, 200 headers mean
                    // 201 queries in total, counting the header query.
                    foreach (DataRow row in movimientos.Rows)
                    {
                        // Positional reads depend on the header SELECT listing IDALMMOV first and
                        // IDAPLICACION second. Reordering those columns breaks both detail
                        // queries.
                        object IdAlmMov = row[0];
                        object IdApp = row[1];

                        // The flag is tested on every row, but it does not change inside the loop,
                        // so every header uses the same detail query.
                        if(RalveTiaEsActivo){
                            // Details are matched to the header by both IDALMMOV and IdAplicacion,
                            // in the join and in WHERE, so equal movement ids from different
                            // applications are kept apart. The INNER JOIN on TBAUSUARIO drops
                            // lines whose header user has no user row. SUCURSAL comes from the
                            // origin branch.
                            qry = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,TBASUCURSAL.NOMBRE AS SUCURSAL,TBAUSUARIO.NOMBRE AS USUARIO,TBAALMMOV.IDALMMOV,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.COSTO AS COSTOPRO,TBAALMMOVDET.CANTIDAD,TBAALMMOV.FOLIO,TBAALMMOVDET.IMPORTE,TBAALMMOVDET.COSTO AS COSTODET,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA, TBAALMMOV.CANCELADO FROM TBAPRODUCTO INNER JOIN TBAALMMOVDET ON TBAALMMOVDET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAALMMOV ON TBAALMMOV.IDALMMOV = TBAALMMOVDET.IDALMMOV AND TBAALMMOV.IdAplicacion = TBAALMMOVDET.IdAplicacion INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV  WHERE TBAALMMOVDET.IDALMMOV = @IDMIN AND TBAALMMOV.IDAPLICACION = @IDAPLICACION AND TBAALMMOVDET.IDAPLICACION = @IDAPLICACION ORDER BY TBAALMMOV.FOLIO";

                            movCmd = new SqlCommand(qry, oCnn);
                            // The values read from the header row are passed as object, so their
                            // database types carry through to the parameters unchanged.
                            movCmd.Parameters.AddWithValue("@IDMIN", IdAlmMov);
                            movCmd.Parameters.AddWithValue("@IDAPLICACION", IdApp);
                            // Each Load appends the reader's rows to dt. The first call sets the
                            // columns, and later calls with the same columns add rows after the
                            // existing ones.
                            dt.Load(movCmd.ExecuteReader());
                        }
                        else{
                            // This variant matches details by IDALMMOV alone, has no SUCURSAL
                            // column and no ORDER BY. The columns of dt therefore differ from the
                            // flag-on shape, and the order of rows within one movement is whatever
                            // the server returns.
                            qry = "SELECT TBAMOTIVOMOV.DESCRIPCION AS MOTMOV,TBAUSUARIO.NOMBRE AS USUARIO,TBAALMMOV.IDALMMOV,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.COSTO AS COSTOPRO,TBAALMMOVDET.CANTIDAD,TBAALMMOV.FOLIO,TBAALMMOVDET.IMPORTE,TBAALMMOVDET.COSTO AS COSTODET,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,TBAALMMOV.CANCELADO FROM TBAPRODUCTO INNER JOIN TBAALMMOVDET ON TBAALMMOVDET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAALMMOV ON TBAALMMOV.IDALMMOV = TBAALMMOVDET.IDALMMOV INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO LEFT JOIN TBAMOTIVOMOV ON TBAALMMOV.IDMOTIVOMOV = TBAMOTIVOMOV.IDMOTIVOMOV WHERE TBAALMMOVDET.IDALMMOV = @IDMIN";
                            movCmd = new SqlCommand(qry, oCnn);
                            movCmd.Parameters.AddWithValue("@IDMIN", IdAlmMov);
                            dt.Load(movCmd.ExecuteReader());
                        }
                    } 
                }
                // Only the second connection is closed here. The first one was already closed by
                // the adapter after Fill.
                oCnn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            
            // Detail rows are grouped by header in the header query's date and folio order,
            // because each header's lines are appended in turn.
            return dt;
        }

    }
}
