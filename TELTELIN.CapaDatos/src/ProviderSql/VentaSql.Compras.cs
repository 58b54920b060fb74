/*
 * Builds purchase and sales reports from SQL Server tables by composing SELECT text, binding date
 * bounds and comma-separated ID lists as parameters, and loading the rows into a DataTable. The
 * detailed purchase report methods run three queries in sequence, each on its own connection:
 * header sums, a distinct purchase count, and the detail rows. They package the results into a
 * ReporteVentaDetallado. Every optional ID list goes through ListaParametros, which writes
 * numbered placeholders into the SQL, and AgregarListaParametros, which binds values under the
 * same names. Both split their input with DividirLista, so they must be called with the same
 * prefix and string. Exceptions are rethrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TELTELIN.CapaDatos.Entities;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns purchase totals and line-level detail for purchases dated between FechaInicio
        /// and FechaFin, optionally narrowed to supplier and branch ID lists given as
        /// comma-separated text. Totals come from the purchase headers alone. The count and rows
        /// come from details joined to their header, so they only reflect purchases with at least
        /// one detail line.
        /// </summary>
        public static ReporteVentaDetallado GetComprasTipoDocumentoDetallado(string IdSucursal, string IdProveedor, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();

            // These stay at zero when a query matches nothing, because each is only overwritten
            // from a non-null column.
            double TotalVenta = 0;
            double TotalIva = 0;
            double TotalSubTotal = 0;
            double Totalieps = 0;
            int TotalCompras = 0;

            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string SQL1 = string.Empty;
                    // A null or empty supplier list drops the IDPROVEEDOR filter entirely, so all
                    // suppliers are included rather than none.
                    if (string.IsNullOrEmpty(IdProveedor))
                    {
                        // Converting FECHA to text with style 103 (dd/mm/yyyy) and back drops its
                        // time of day. A purchase at 15:30 on the end date therefore still falls
                        // inside BETWEEN when @hasta is that date at midnight; both bounds are
                        // inclusive.
                        SQL1 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(IVA) AS TOTALIVA,SUM(TOTALIEPS) AS TOTALIEPS,SUM(SUBTOTAL) AS TOTALSUBTOTAL,SUM(ANTICIPO) AS ANTICIPO FROM TBACOMPRA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }
                    else
                    {
                        // The IN list holds only placeholders such as @prov0,@prov1; the values
                        // themselves are bound by AgregarListaParametros below.
                        SQL1 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(IVA) AS TOTALIVA,SUM(TOTALIEPS) AS TOTALIEPS,SUM(SUBTOTAL) AS TOTALSUBTOTAL,SUM(ANTICIPO) AS ANTICIPO FROM TBACOMPRA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ") AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }

                    // The branch filter is joined with AND after the date condition, so it narrows
                    // the same WHERE clause in both supplier cases.
                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        SQL1 += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")";
                    }

                    SqlCommand cmd1 = new SqlCommand(SQL1, cnn);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    // These calls run even when a list is null or empty. DividirLista then yields
                    // no items, so no parameters are added, matching the SQL that has no
                    // placeholders for that list.
                    AgregarListaParametros(cmd1, "@prov", IdProveedor);
                    AgregarListaParametros(cmd1, "@suc", IdSucursal);

                    cnn.Open();
                    SqlDataReader dr2 = cmd1.ExecuteReader();
                    // SUM over zero matching rows still returns one row with NULL columns, hence
                    // the DBNull checks that leave each total at 0.
                    if (dr2.Read())
                    {
                        if (dr2["TOTALVENTA"] == DBNull.Value)
                        {
                            TotalVenta = 0;
                        }
                        else
                        {
                            TotalVenta = double.Parse(dr2["TOTALVENTA"].ToString());
                        }

                        if (dr2["TOTALIVA"] == DBNull.Value)
                        {
                            TotalIva = 0;
                        }
                        else
                        {
                            TotalIva = double.Parse(dr2["TOTALIVA"].ToString());
                        }

                        if (dr2["TOTALSUBTOTAL"] == DBNull.Value)
                        {
                            TotalSubTotal = 0;
                        }
                        else
                        {
                            TotalSubTotal = double.Parse(dr2["TOTALSUBTOTAL"].ToString());
                        }

                        if (dr2["TOTALIEPS"] == DBNull.Value)
                        {
                            Totalieps = 0;
                        }
                        else
                        {
                            Totalieps = double.Parse(dr2["TOTALIEPS"].ToString());
                        }
                    }
                }

                // Counts purchases, not lines: COUNT(DISTINCT IDCOMPRA) turns a purchase with
                // three detail lines into 1. This query filters on IDESTATUS = 2 and AFECTO but
                // not on CANCELADO, so its filter differs from the totals query above.
                TotalCompras = 0;
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string SQL1 = string.Empty;
                    if (string.IsNullOrEmpty(IdProveedor))
                    {
                        // The join matches both IDCOMPRA and IDAPLICACION, so a detail row is tied
                        // only to the header from the same application.
                        SQL1 = "SELECT COUNT(DISTINCT TBACOMPRADET.IDCOMPRA) AS TOTALCOMPRAS FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRA.IDAPLICACION = TBACOMPRADET.IDAPLICACION WHERE AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBACOMPRA.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }
                    else
                    {
                        SQL1 = "SELECT COUNT(DISTINCT TBACOMPRADET.IDCOMPRA) AS TOTALCOMPRAS FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRADET.IDAPLICACION = TBACOMPRA.IDAPLICACION WHERE AFECTO = -1 AND IDESTATUS = 2 AND IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ")  AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }

                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        SQL1 += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")";
                    }

                    SqlCommand cmd1 = new SqlCommand(SQL1, cnn);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    AgregarListaParametros(cmd1, "@prov", IdProveedor);
                    AgregarListaParametros(cmd1, "@suc", IdSucursal);
                    cnn.Open();
                    SqlDataReader dr2 = cmd1.ExecuteReader();
                    if (dr2.Read())
                    {
                        if (dr2["TOTALCOMPRAS"] == DBNull.Value)
                        {
                            TotalCompras = 0;
                        }
                        else
                        {
                            // COUNT never yields NULL, so in practice this branch runs and parses
                            // the count text into an int.
                            TotalCompras = int.Parse(dr2["TOTALCOMPRAS"].ToString());
                        }
                    }
                }

                // The detail query uses its own connection, opened before the SQL is built and
                // closed after the DataTable has loaded all rows.
                SqlConnection cnn1;
                cnn1 = new SqlConnection(connString);
                cnn1.Open();

                string SQL;
                // Returns one row per detail line with product, supplier and branch names.
                // IMPORTENETO is computed as COSTOUNINETO times CANTIDAD, e.g. 12.5 × 4 = 50. The
                // LEFT JOINs keep lines whose purchase has no matching supplier or branch, leaving
                // those names NULL. The INNER JOIN on TBAPRODUCTO drops lines whose product is not
                // found. FECHA comes back as dd/mm/yyyy text.
                SQL = "SELECT TBACOMPRADET.IDCOMPRA, TBAPRODUCTO.CODIGO, TBAPRODUCTO.NOMBRE, TBACOMPRADET.CANTIDAD, TBACOMPRADET.COSTOUNINETO,TBACOMPRADET.COSTOCALC, TBACOMPRADET.IMPORTE, (TBACOMPRADET.COSTOUNINETO * TBACOMPRADET.CANTIDAD) AS IMPORTENETO, (TBACOMPRADET.SUBTOTAL) AS SUBTOTAL, TOTALIVA, TBACOMPRADET.TOTALIEPS, convert(varchar, convert(datetime, TBACOMPRA.FECHA, 103), 103) AS FECHA, FOLIO, NODOC, TBAPROVEEDOR.NOMBRE AS PROVEEDOR, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRA.IDAPLICACION = TBACOMPRADET.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBACOMPRADET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO LEFT JOIN TBAPROVEEDOR ON TBACOMPRA.IDPROVEEDOR = TBAPROVEEDOR.IDPROVEEDOR LEFT JOIN TBASUCURSAL ON TBACOMPRA.IDSUCURSAL = TBASUCURSAL.IDSUCURSAL WHERE AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBACOMPRA.FECHA, 103), 103) BETWEEN @desde AND @hasta";

                if (!string.IsNullOrEmpty(IdProveedor))
                {
                    SQL += " AND TBACOMPRA.IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ")";
                }

                // ORDER BY must be the last clause, so it is appended in both branches after the
                // branch filter; any new filter has to be added before this block.
                if (!string.IsNullOrEmpty(IdSucursal))
                {
                    SQL += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")  ORDER BY TBACOMPRA.FECHA";
                }
                else
                {
                    SQL += " ORDER BY TBACOMPRA.FECHA";
                }

                SqlCommand cmd;
                cmd = new SqlCommand(SQL, cnn1);
                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                AgregarListaParametros(cmd, "@prov", IdProveedor);
                AgregarListaParametros(cmd, "@suc", IdSucursal);

                // DataTable.Load reads the reader to the end, taking its column names from the
                // query's aliases.
                dt.Load(cmd.ExecuteReader());
                cnn1.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // TotalVenta here holds SUM(TOTAL) of purchases, carried under the report type's own
            // property names.
            return new ReporteVentaDetallado
            {
                TotalVenta = TotalVenta,
                TotalIva = TotalIva,
                TotalSubtotal = TotalSubTotal,
                Totalieps = Totalieps,
                TotalCompras = TotalCompras,
                dt = dt
            };
        }
        /// <summary>
        /// Runs the same three queries and builds the same result as
        /// GetComprasTipoDocumentoDetallado, except for the detail SELECT. That SELECT omits
        /// COSTOCALC and the computed IMPORTENETO and reads TOTALIVA explicitly from TBACOMPRADET.
        /// </summary>
        public static ReporteVentaDetallado GetComprasTipoDocumentoDetallado12062021(string IdSucursal, string IdProveedor, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();

            double TotalVenta = 0;
            double TotalIva = 0;
            double TotalSubTotal = 0;
            double Totalieps = 0;
            int TotalCompras = 0;

            try
            {
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string SQL1 = string.Empty;
                    if (string.IsNullOrEmpty(IdProveedor))
                    {
                        SQL1 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(IVA) AS TOTALIVA,SUM(TOTALIEPS) AS TOTALIEPS,SUM(SUBTOTAL) AS TOTALSUBTOTAL,SUM(ANTICIPO) AS ANTICIPO FROM TBACOMPRA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }
                    else
                    {
                        SQL1 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(IVA) AS TOTALIVA,SUM(TOTALIEPS) AS TOTALIEPS,SUM(SUBTOTAL) AS TOTALSUBTOTAL,SUM(ANTICIPO) AS ANTICIPO FROM TBACOMPRA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ") AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }

                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        SQL1 += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")";
                    }

                    SqlCommand cmd1 = new SqlCommand(SQL1, cnn);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    AgregarListaParametros(cmd1, "@prov", IdProveedor);
                    AgregarListaParametros(cmd1, "@suc", IdSucursal);

                    cnn.Open();
                    SqlDataReader dr2 = cmd1.ExecuteReader();
                    if (dr2.Read())
                    {
                        if (dr2["TOTALVENTA"] == DBNull.Value)
                        {
                            TotalVenta = 0;
                        }
                        else
                        {
                            TotalVenta = double.Parse(dr2["TOTALVENTA"].ToString());
                        }

                        if (dr2["TOTALIVA"] == DBNull.Value)
                        {
                            TotalIva = 0;
                        }
                        else
                        {
                            TotalIva = double.Parse(dr2["TOTALIVA"].ToString());
                        }

                        if (dr2["TOTALSUBTOTAL"] == DBNull.Value)
                        {
                            TotalSubTotal = 0;
                        }
                        else
                        {
                            TotalSubTotal = double.Parse(dr2["TOTALSUBTOTAL"].ToString());
                        }

                        if (dr2["TOTALIEPS"] == DBNull.Value)
                        {
                            Totalieps = 0;
                        }
                        else
                        {
                            Totalieps = double.Parse(dr2["TOTALIEPS"].ToString());
                        }
                    }
                }

                TotalCompras = 0;
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string SQL1 = string.Empty;
                    if (string.IsNullOrEmpty(IdProveedor))
                    {
                        SQL1 = "SELECT COUNT(DISTINCT TBACOMPRADET.IDCOMPRA) AS TOTALCOMPRAS FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRA.IDAPLICACION = TBACOMPRADET.IDAPLICACION WHERE AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBACOMPRA.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }
                    else
                    {
                        SQL1 = "SELECT COUNT(DISTINCT TBACOMPRADET.IDCOMPRA) AS TOTALCOMPRAS FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRADET.IDAPLICACION = TBACOMPRA.IDAPLICACION WHERE AFECTO = -1 AND IDESTATUS = 2 AND IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ")  AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    }

                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        SQL1 += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")";
                    }

                    SqlCommand cmd1 = new SqlCommand(SQL1, cnn);
                    cmd1.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd1.Parameters.AddWithValue("@hasta", FechaFin);
                    AgregarListaParametros(cmd1, "@prov", IdProveedor);
                    AgregarListaParametros(cmd1, "@suc", IdSucursal);
                    cnn.Open();
                    SqlDataReader dr2 = cmd1.ExecuteReader();
                    if (dr2.Read())
                    {
                        if (dr2["TOTALCOMPRAS"] == DBNull.Value)
                        {
                            TotalCompras = 0;
                        }
                        else
                        {
                            TotalCompras = int.Parse(dr2["TOTALCOMPRAS"].ToString());
                        }
                    }
                }

                SqlConnection cnn1;
                cnn1 = new SqlConnection(connString);
                cnn1.Open();

                string SQL;
                // This column list differs from the other detailed method, so a caller reading
                // IMPORTENETO or COSTOCALC from dt will not find them in this table.
                SQL = "SELECT TBACOMPRADET.IDCOMPRA, TBAPRODUCTO.CODIGO, TBAPRODUCTO.NOMBRE, TBACOMPRADET.CANTIDAD, TBACOMPRADET.COSTOUNINETO, TBACOMPRADET.IMPORTE, (TBACOMPRADET.SUBTOTAL) AS SUBTOTAL, TBACOMPRADET.TOTALIVA, TBACOMPRADET.TOTALIEPS, convert(varchar, convert(datetime, TBACOMPRA.FECHA, 103), 103) AS FECHA, FOLIO, NODOC, TBAPROVEEDOR.NOMBRE AS PROVEEDOR, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBACOMPRADET INNER JOIN TBACOMPRA ON TBACOMPRADET.IDCOMPRA = TBACOMPRA.IDCOMPRA AND TBACOMPRA.IDAPLICACION = TBACOMPRADET.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBACOMPRADET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO LEFT JOIN TBAPROVEEDOR ON TBACOMPRA.IDPROVEEDOR = TBAPROVEEDOR.IDPROVEEDOR LEFT JOIN TBASUCURSAL ON TBACOMPRA.IDSUCURSAL = TBASUCURSAL.IDSUCURSAL WHERE AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBACOMPRA.FECHA, 103), 103) BETWEEN @desde AND @hasta";

                if (!string.IsNullOrEmpty(IdProveedor))
                {
                    SQL += " AND TBACOMPRA.IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ")";
                }

                if (!string.IsNullOrEmpty(IdSucursal))
                {
                    SQL += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ")  ORDER BY TBACOMPRA.FECHA";
                }
                else
                {
                    SQL += " ORDER BY TBACOMPRA.FECHA";
                }

                SqlCommand cmd;
                cmd = new SqlCommand(SQL, cnn1);
                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                AgregarListaParametros(cmd, "@prov", IdProveedor);
                AgregarListaParametros(cmd, "@suc", IdSucursal);

                dt.Load(cmd.ExecuteReader());
                cnn1.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return new ReporteVentaDetallado
            {
                TotalVenta = TotalVenta,
                TotalIva = TotalIva,
                TotalSubtotal = TotalSubTotal,
                Totalieps = Totalieps,
                TotalCompras = TotalCompras,
                dt = dt
            };
        }

        /// <summary>
        /// Lists purchase headers in the date range that are not cancelled, not of status 1 and
        /// have AFECTO = -1, together with their document type, supplier and branch names. Only the
        /// DataTable carries data: the four totals are never assigned and come back as 0, and no
        /// count query runs.
        /// </summary>
        public static ReporteVentaDetallado GetComprasTipoDocumento(string IdSucursal, string IdProveedor, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();

            double TotalVenta = 0;
            double TotalIva = 0;
            double TotalSubTotal = 0;
            double Totalieps = 0;

            try
            {
                SqlConnection cnn;
                cnn = new SqlConnection(connString);
                cnn.Open();

                string SQL = string.Empty;
                if (string.IsNullOrEmpty(IdProveedor))
                {
                    // The LEFT JOINs keep purchases whose document type, supplier or branch is
                    // missing, with NULL names. TBATIPODOC.DESCRIPCION is selected twice, once
                    // under its own name and once as TIPODOC.
                    SQL = "SELECT IDCOMPRA,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,NODOC,SUBTOTAL,IVA,TOTALIEPS,TOTAL,TBACOMPRA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAPROVEEDOR.NOMBRE,CANCELADO,TBACOMPRA.IDTIPODOC,TBATIPODOC.DESCRIPCION AS TIPODOC, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBACOMPRA LEFT JOIN TBATIPODOC ON TBACOMPRA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBAPROVEEDOR ON TBACOMPRA.IDPROVEEDOR = TBAPROVEEDOR.IDPROVEEDOR LEFT JOIN TBASUCURSAL ON TBACOMPRA.IDSUCURSAL = TBASUCURSAL.IDSUCURSAL WHERE convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND IDESTATUS <> '1' AND CANCELADO <> '-1' AND AFECTO = '-1'";
                }
                else
                {
                    SQL = "SELECT IDCOMPRA,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,NODOC,SUBTOTAL,IVA,TOTALIEPS,TOTAL,TBACOMPRA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAPROVEEDOR.NOMBRE,CANCELADO,TBACOMPRA.IDTIPODOC,TBATIPODOC.DESCRIPCION AS TIPODOC, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBACOMPRA LEFT JOIN TBATIPODOC ON TBACOMPRA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBAPROVEEDOR ON TBACOMPRA.IDPROVEEDOR = TBAPROVEEDOR.IDPROVEEDOR LEFT JOIN TBASUCURSAL ON TBACOMPRA.IDSUCURSAL = TBASUCURSAL.IDSUCURSAL WHERE TBACOMPRA.IDPROVEEDOR IN (" + ListaParametros("@prov", IdProveedor) + ") AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND IDESTATUS <> '1' AND CANCELADO <> '-1' AND AFECTO = '-1' ";
                }

                // The ORDER BY on payment condition, document type and purchase ID is attached
                // only together with a branch filter. Without one the query has no ORDER BY, and
                // rows arrive in whatever order the server returns.
                if (!string.IsNullOrEmpty(IdSucursal))
                {
                    SQL += " AND TBACOMPRA.IDSUCURSAL IN (" + ListaParametros("@suc", IdSucursal) + ") ORDER BY TBACOMPRA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACOMPRA.IDCOMPRA";
                }

                SqlCommand cmd;
                cmd = new SqlCommand(SQL, cnn);
                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                cmd.Parameters.AddWithValue("@VC", "-1");
                AgregarListaParametros(cmd, "@prov", IdProveedor);
                AgregarListaParametros(cmd, "@suc", IdSucursal);

                dt.Load(cmd.ExecuteReader());
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // TotalCompras is not set here, so it keeps the type's default.
            return new ReporteVentaDetallado
            {
                TotalVenta = TotalVenta,
                TotalIva = TotalIva,
                TotalSubtotal = TotalSubTotal,
                Totalieps = Totalieps,
                dt = dt
            };
        }

        /// <summary>
        /// Returns sales lines of products in group IdGrupo that are dated within the range, have a
        /// folio, are not cancelled, have AFECTO = -1 and a NULL line status. Results can also be
        /// filtered by document types and by cashier. Each row is a TBAVENTAART line, so a sale
        /// with two matching articles appears twice. Each row shows line SUBTOTAL, TOTALIVA and
        /// IMPORTENETO, with the header's TOTALIESPS repeated on every line.
        /// </summary>
        public static DataTable GetVentasPorDocumentoPorGrupo(string IdDocumento, int? IdCajero, string IdAplicacion, int? IdGrupo, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();

            try
            {
                SqlConnection cnn;
                cnn = new SqlConnection(connString);
                cnn.Open();

                string SQL;
                SqlCommand cmd;

                // An IdGrupo of 0 runs no query and returns the empty table. A null IdGrupo does
                // not equal 0 and goes on to the else branch.
                if (IdGrupo == 0)
                {
                }
                else
                {
                    // Without a cashier the IdAplicacion argument is ignored; with one, both
                    // IDCAJERO and USUARIOIDAPP must match.
                    if (!IdCajero.HasValue)
                    {
                        // @VC carries the string "-1" for both the CANCELADO and AFECTO
                        // comparisons.
                        SQL = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> @VC AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            // ORDER BY is appended after the document filter so it stays the last
                            // clause.
                            SQL += " AND TBAVENTA.IDTIPODOC IN (" + ListaParametros("@doc", IdDocumento) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            SQL += " ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }

                        cmd = new SqlCommand(SQL, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                        AgregarListaParametros(cmd, "@doc", IdDocumento);

                        dt.Load(cmd.ExecuteReader());
                    }
                    else
                    {
                        // This is the same query as above plus the cashier and application
                        // filters; @IDCAJERO and @IDAPLICACION are bound only in this branch.
                        SQL = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,HORADEVENTA,FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTAART.IMPORTENETO,TBATIPODOC.DESCRIPCION,TBAVENTA.IDTIPODOC FROM TBAVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION INNER JOIN TBAPRODUCTO ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP=@IDAPLICACION) AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL AND TBAVENTAART.IDESTATUSART IS NULL";

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            SQL += " AND TBAVENTA.IDTIPODOC IN (" + ListaParametros("@doc", IdDocumento) + ") ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }
                        else
                        {
                            SQL += " ORDER BY TBATIPODOC.DESCRIPCION,TBAVENTA.IDVENTA";
                        }

                        cmd = new SqlCommand(SQL, cnn);
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd.Parameters.AddWithValue("@VC", "-1");
                        cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                        AgregarListaParametros(cmd, "@doc", IdDocumento);

                        dt.Load(cmd.ExecuteReader());
                    }
                }

                // A single Close serves both cashier branches and the IdGrupo of 0 case, where the
                // connection was opened but no query ran.
                cnn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Splits a comma-separated ID string into trimmed items and strips surrounding single
        /// quotes, so "'3', '7',,' 9 '" gives 3, 7 and 9. Null or empty input gives an empty list,
        /// and empty pieces are dropped.
        /// </summary>
        private static List<string> DividirLista(string valores)
        {
            List<string> lista = new List<string>();
            if (string.IsNullOrEmpty(valores))
            {
                return lista;
            }

            foreach (string valor in valores.Split(','))
            {
                // Trimming spaces first lets the quote trim reach quotes behind leading blanks.
                // The final trim clears spaces that were inside the quotes, so ' 9 ' becomes 9.
                string limpio = valor.Trim().Trim('\'').Trim();
                if (limpio.Length > 0)
                {
                    lista.Add(limpio);
                }
            }

            return lista;
        }

        private static string ListaParametros(string prefijo, string valores)
        {
            List<string> lista = DividirLista(valores);
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < lista.Count; i++)
            {
                if (i > 0)
                {
                    sb.Append(",");
                }
                // The index suffix keeps names unique within one prefix, so two lists in the same
                // command need different prefixes such as @prov and @suc.
                sb.Append(prefijo + i);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Binds each item under the prefix plus its index, matching ListaParametros. A null or
        /// empty string adds nothing, so callers can call this unconditionally. Each prefix must be
        /// used only once per command, or the parameter names would repeat.
        /// </summary>
        private static void AgregarListaParametros(SqlCommand cmd, string prefijo, string valores)
        {
            List<string> lista = DividirLista(valores);
            for (int i = 0; i < lista.Count; i++)
            {
                // Values are bound as strings, whatever the type of the column they are compared
                // with.
                cmd.Parameters.AddWithValue(prefijo + i, lista[i]);
            }
        }
    }
}
