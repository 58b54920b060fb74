/*
 * Totals units sold per product over a date range and pairs each total with its stock, returning
 * the rows as a DataTable. GetPedidoSugerido picks one of sixteen SQL texts from four switches:
 * whether a cashier is given, whether a department list is given, whether a group list is given,
 * and RalveTiaEsActivo. It may then append a product filter, and it binds its scalar values
 * itself. ParametrosLista turns each comma-separated list into numbered placeholders and appends
 * the matching SqlParameter objects to one list that lives for a single call of GetPedidoSugerido.
 * That list joins the command only after the text is final, so placeholder numbers follow the
 * order in which the lists are expanded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Model;
using System.Data.Entity;

namespace TELTELIN.CapaDatos.ProviderSql
{
    /// <summary>
    /// Warehouse report queries run directly through SqlClient. The class keeps no fields, so calls
    /// share nothing but the connection string each one is given.
    /// </summary>
    public partial class ReportesAlmacenSql
    {

        /// <summary>
        /// Returns one row per product with sales in the date range: IDPRODUCTO, NOMBRE, CODIGO,
        /// CANTIDAD (units sold, summed) and EXISTENCIA (stock). IdSucursal, IdProducto,
        /// IdDepartamento and IdGrupo are comma-separated lists. An empty product, department or
        /// group list means no filter on it. With RalveTiaEsActivo true, stock is summed over
        /// the listed branches; otherwise sales and stock come from TBASISTEMA.IDSUCURSAL. The
        /// method opens its own connection from connString and closes it whether or not the load works.
        /// Any exception from opening, building or running the query reaches the caller.
        /// </summary>
        public static DataTable GetPedidoSugerido(int? OrdenarPor, string IdSucursal, string IdProducto,int? IdCajero, string IdAplicacion, string IdDepartamento, string IdGrupo, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {

            
            // The table exists before the try so that the return after the finally block can reach
            // it. It stays empty until the load at the end of the try, and when anything throws it
            // is never returned.
            DataTable tabla = new DataTable();
            // The connection is built outside the try, so a malformed connection string throws
            // here. That happens before any connection exists and before the finally block is in
            // effect, so nothing then needs closing.
            SqlConnection conn = new SqlConnection(connString);
            try
            {
                // Every variant shares the same sale filters. The double convert with style 103
                // turns FECHADEVENTA into text without its time and back, so the sale date
                // compares as midnight of its day. CANCELADO <> '-1' is not true when CANCELADO is
                // NULL, so those rows are dropped as well. The inner joins leave out any product
                // with no qualifying sale line in the range or no matching stock row.
                string consulta;
                // One list serves every ParametrosLista call in this request, and its Count is the
                // next free placeholder number. It must start empty for each call of the method,
                // or the names would skip numbers or collide.
                List<SqlParameter> parametros = new List<SqlParameter>();
                // Opening comes before the branch logic, so a server that cannot be reached fails
                // here. The connection then stays open while the text is assembled, which is only
                // string work.
                conn.Open();
                // cmd has no initial value. Each of the sixteen branches below assigns it, which
                // the compiler requires before the shared code after the tree reads cmd, so a new
                // branch that left it unassigned would not compile.
                SqlCommand cmd;
                // The variants are chosen by cashier, department, group and the cloud flag, and
                // each then appends the optional product filter. They differ only in the extra AND
                // conditions and in the stock source. A change to the shared filters, GROUP BY or
                // ORDER BY has to be repeated in every variant to keep the results consistent.
                if (IdCajero == null)
                {
                    
                    // IsNullOrEmpty treats null and "" as no filter, but a string of spaces is
                    // neither. So " " counts as a department list and becomes one parameter
                    // holding an empty string once ParametrosLista trims it.
                    if (String.IsNullOrEmpty(IdDepartamento))
                    {
                        // The group test sits inside the department test, so each of the four
                        // combinations of the two lists has its own pair of queries. An empty
                        // group list here leads to the queries with no department or group
                        // condition at all.
                        if (String.IsNullOrEmpty(IdGrupo))
                        {
                            // RalveTiaEsActivo defaults to true. A caller that leaves it out
                            // therefore gets the branch where stock is summed over the branches in
                            // IdSucursal, and IdSucursal must then name at least one branch.
                            if (RalveTiaEsActivo == true)
                            {
                                // In the cloud queries stock comes from a derived table that sums
                                // TBAEXISTENCIA per product over the branches in IdSucursal. It
                                // yields one row per product, so joining it does not repeat sale
                                // lines and SUM(CANTIDAD) still counts each line once. Example: 5
                                // units in branch 1 and 3 in branch 2 give EXISTENCIA 8 when
                                // IdSucursal is "1,2". IdSucursal is expanded twice, once for
                                // stock and once for TBAVENTA.IDSUCURSAL, and each expansion adds
                                // its own parameters. "1,2" becomes @lista0,@lista1 inside the
                                // derived table and @lista2,@lista3 in the outer WHERE.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ")";
                                // IdProducto gets the same empty test as the other lists. When it
                                // is empty, every product that passes the other conditions can
                                // appear; when it is given, only the listed ones can.
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    // EXISTENCIA must appear in GROUP BY because it is selected
                                    // without an aggregate. It holds one value per product here,
                                    // so it does not split groups. Each sort key has its own CASE
                                    // because one CASE returns a single type, and names, codes and
                                    // quantities differ. The CASEs that are not chosen give NULL
                                    // for every row and do not affect the order. OrdenarPor 1
                                    // sorts by name and 2 by code, both ascending, and 3 sorts by
                                    // units sold, highest first. Any other value leaves the row
                                    // order unspecified.
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // The product filter is added as another AND before GROUP BY,
                                    // so it restricts sale lines rather than finished groups. Its
                                    // placeholders are created after those of the base query, so
                                    // their numbers follow on; with IdSucursal "1", the first
                                    // product becomes @lista2.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                // The command is created only once consulta is final. Strings are
                                // immutable and += makes a new one, so text appended to consulta
                                // after this line would never reach the command.
                                cmd = new SqlCommand(consulta, conn);
                                // BETWEEN is inclusive at both ends and is applied to the
                                // time-free sale date. With FechaFin at midnight, every sale on
                                // the last day still falls in range. With FechaInicio at 10:00,
                                // all sales on the first day fall out, because they compare as
                                // that day's midnight.
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                // AddWithValue infers the SQL datetime type from a C# DateTime. A
                                // date before the year 1753, such as DateTime.MinValue, therefore
                                // fails with an overflow when the command runs instead of matching
                                // every sale.
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                // AddWithValue sends a C# null as a parameter with no value rather
                                // than as SQL NULL, so a null OrdenarPor is bound as DBNull. Every
                                // CASE then gives NULL and the row order is unspecified.
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {

                                // Without the cloud flag, stock joins TBAEXISTENCIA row by row on
                                // product and the sale's branch. Sales are limited by
                                // TBASISTEMA.IDSUCURSAL, and the IdSucursal argument is not read
                                // in these variants. SUM(CANTIDAD) counts each sale line once only
                                // while TBAEXISTENCIA has at most one row per product and branch;
                                // a second row would repeat every line of that product. EXISTENCIA
                                // is grouped on, not summed.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA)";
                                // This query expands no IdSucursal list, so a product list here
                                // starts at @lista0. For example, IdProducto "10,11" becomes
                                // @lista0,@lista1.
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    // The branch condition compares TBAVENTA.IDSUCURSAL with a
                                    // scalar subquery on TBASISTEMA, so that table must hold
                                    // exactly one row. With no row the comparison is with NULL and
                                    // the table comes back empty. With two or more rows, SQL
                                    // Server raises an error when the command runs.
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                // The queries without the cloud flag bind the same named values as
                                // the cloud ones. Only the @listaN parameters differ, and this
                                // query has none unless a product list was given.
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }

                        else
                        {
                            // Reached only when the department list is empty and the group list
                            // has at least one character. The group condition sits in the WHERE
                            // clause, so it drops sale lines before they are summed.
                            if (RalveTiaEsActivo == true)
                            {
                                // This is the same cloud query with an IDGRUPO list added. The
                                // group placeholders follow both IdSucursal sets, so IdSucursal
                                // "1,2" puts the first group item at @lista4.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ")";
                                // Repeated entries in IdSucursal do not inflate stock. "1,1"
                                // yields two parameters for each expansion, but IN matches each
                                // stock row once, so EXISTENCIA is the stock of branch 1 alone.
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    // Within one sort key, ties have no defined order. With
                                    // OrdenarPor 3, two products that both sold 12 units may come
                                    // back in either order from one run to the next.
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Worked numbering for this query: IdSucursal "1,2", IdGrupo
                                    // "5" and IdProducto "9" give @lista0,@lista1 for stock and
                                    // @lista2,@lista3 for the sale branch. The group takes @lista4
                                    // and the product @lista5.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {
                                // Without the cloud flag no branch list is expanded, so the group
                                // list takes the first numbers. IdGrupo "4,7" becomes
                                // @lista0,@lista1, and a product list given as well would start at
                                // @lista2.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }

                    }
                    else
                    {
                        // A department list is given here. As at the outer level, the group test
                        // then chooses between a department-only filter and the two filters
                        // applied together.
                        if (String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // The department filter reads TBAPRODUCTO.IDDEPARTAMENTO, so it
                                // selects by the product's department, not by anything recorded on
                                // the sale.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Worked numbering for this query: IdSucursal "3",
                                    // IdDepartamento "2,6" and IdProducto "1" give @lista0 for
                                    // stock and @lista1 for the sale branch. The departments take
                                    // @lista2,@lista3 and the product @lista4.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {
                                // In this query the department list is the first one expanded, so
                                // IdDepartamento "2" becomes @lista0.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    // The GROUP BY list repeats every selected column except the
                                    // summed quantity. A column added to SELECT without an
                                    // aggregate must be added here as well, in both endings of
                                    // every variant, or SQL Server rejects the query.
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }

                        else
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // The group list is concatenated before the department list, so
                                // C#'s left-to-right evaluation numbers the group placeholders
                                // first.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                // Both lists must match at once. A product in a listed group but
                                // outside every listed department is left out, so the two lists
                                // narrow each other rather than adding up.
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Worked numbering for this query: IdSucursal "1", IdGrupo
                                    // "5", IdDepartamento "8" and IdProducto "20" give @lista0 for
                                    // stock and @lista1 for the sale branch. The group takes
                                    // @lista2, the department @lista3 and the product @lista4.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {
                                // Here the group list is expanded before the department list, and
                                // nothing comes before them. IdGrupo "3" with IdDepartamento "8,9"
                                // gives @lista0 for the group and @lista1,@lista2 for the
                                // departments.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Continuing that example, IdProducto "1,2" is expanded last
                                    // and takes @lista3,@lista4, after both filter lists.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }

                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }
                    }

                }
                else
                {
                    // With a cashier the same tree of department, group and flag tests repeats.
                    // Every query in it also limits sales to that cashier and to USUARIOIDAPP =
                    // @IDAPLICACION.
                    if (String.IsNullOrEmpty(IdDepartamento))
                    {
                        if (String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // @IDCAJERO and @IDAPLICACION are named directly and do not use
                                // the @listaN sequence. The list placeholders are therefore
                                // numbered exactly as in the matching query without a cashier.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION)";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                // The cashier filter always goes together with USUARIOIDAPP =
                                // @IDAPLICACION. IdAplicacion is read only when IdCajero has a
                                // value. A null one is bound as DBNull, like OrdenarPor, and then
                                // no sale matches.
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // IdAplicacion is sent as one value and is not split on commas
                                // like the lists. "A,B" therefore matches only a USUARIOIDAPP
                                // equal to the whole text "A,B".
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {

                                // Two sale conditions must both hold in this query: the sale
                                // belongs to the branch in TBASISTEMA, and it belongs to the given
                                // cashier and application.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION)";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                // IdCajero is never null in this half of the tree. The boxed int
                                // is sent as is and needs none of the DBNull handling that the
                                // other nullable values get.
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }

                        else
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // Worked numbering for this query: IdSucursal "1" and IdGrupo
                                // "5,6" give @lista0 for stock, @lista1 for the sale branch and
                                // @lista2,@lista3 for the groups.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {
                                // With no branch list to expand, the group list again starts at
                                // @lista0, exactly as in the cashier-free query of the same shape.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Continuing with IdGrupo "5", a product list "9" follows the
                                    // single group placeholder and becomes @lista1.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }

                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }
                    }
                    else
                    {
                        // A cashier and a department list are given. The group test picks between
                        // the department-only queries and those that combine department and group.
                        if (String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // In this query and the three after it, the cashier column is
                                // written as TBAVENTA.IDCAJERO. That ties the filter to the same
                                // sale header whose IDSUCURSAL the branch condition reads.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    // Worked numbering for this query: IdSucursal "2",
                                    // IdDepartamento "4" and IdProducto "7,8" give @lista0 for
                                    // stock and @lista1 for the sale branch. The department takes
                                    // @lista2 and the products @lista3,@lista4.
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {

                                // The department list is the first one expanded here, so
                                // IdDepartamento "4" becomes @lista0 and any product list follows
                                // it.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }

                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                        }

                        else
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                // Worked numbering for this query: IdSucursal "1,2", IdGrupo "3"
                                // and IdDepartamento "8" give @lista0,@lista1 for stock and
                                // @lista2,@lista3 for the sale branch. The group takes @lista4 and
                                // the department @lista5, and a product list would start at
                                // @lista6.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, EXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN (SELECT IDPRODUCTO, SUM(EXISTENCIA) EXISTENCIA FROM TBAEXISTENCIA WHERE IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") GROUP BY IDPRODUCTO) AS EXISTENCIA ON EXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista(IdSucursal, parametros) + ") AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, EXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }
                            else
                            {
                                // This query combines every condition the method knows. The date
                                // range, the TBASISTEMA branch, the cashier, the application, the
                                // group list and the department list must all hold for a sale line
                                // to be counted.
                                consulta = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(TBAVENTAART.CANTIDAD) AS CANTIDAD, TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION INNER JOIN TBAEXISTENCIA ON TBAEXISTENCIA.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal = TBAVENTA.IdSucursal WHERE (IDTIPODOC = '1' OR IDTIPODOC = '2') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDCATTE IS NULL AND TBAVENTA.IDSUCURSAL = (SELECT IDSUCURSAL FROM TBASISTEMA) AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosLista(IdGrupo, parametros) + ") AND TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosLista(IdDepartamento, parametros) + ")";
                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    consulta += " GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }
                                else
                                {
                                    consulta += " AND TBAPRODUCTO.IDPRODUCTO IN (" + ParametrosLista(IdProducto, parametros) + ") GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAEXISTENCIA.EXISTENCIA ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC";
                                }


                                // The command gets the finished text, but its @listaN objects are
                                // still only in parametros at this point. They are attached once,
                                // after the whole branch tree.
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@desde", FechaInicio);
                                cmd.Parameters.AddWithValue("@hasta", FechaFin);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", (object)IdAplicacion ?? DBNull.Value);
                                // The named parameters and the @listaN ones never share a name.
                                // Adding both sets to the same command therefore causes no clash,
                                // whichever variant ran.
                                cmd.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                            }

                        }
                    }
                }

                // The parameters collected by ParametrosLista join the command only here, after
                // the query text is complete. Every ParametrosLista call must run before this
                // point, or its placeholder is sent with no value. SQL Server accepts at most 2100
                // parameters per request, which bounds the combined length of the lists;
                // IdSucursal counts twice in the cloud queries.
                cmd.Parameters.AddRange(parametros.ToArray());
                // DataTable.Load takes its column names from the SELECT list. A range with no
                // qualifying sales gives an empty table that still has those five columns.
                tabla.Load(cmd.ExecuteReader());
            }
            catch (Exception e)
            {
                // Throwing from the catch does not skip the finally block, so the connection is
                // closed before the exception leaves the method.
                throw e;
            }
            finally
            {
                // Close is allowed on a connection that never opened or is already closed. This
                // line therefore runs without error even when Open itself threw.
                conn.Close();
            }
            // A DataTable holds its rows in memory, so the table returned after the connection is
            // closed is fully usable, and the caller owns it.
            return (tabla);
        }

        /// <summary>
        /// Returns the text to splice between the parentheses of an IN clause and also appends one
        /// SqlParameter per item to parametros. Names come from the list's Count, so repeated calls
        /// with the same list continue one sequence. The placeholders only work if that same list
        /// is later added to the command.
        /// </summary>
        private static string ParametrosLista(string valores, List<SqlParameter> parametros)
        {
            // A null or empty list adds no parameter and returns an empty string. The callers
            // check department, group and product for emptiness before calling. The cloud queries
            // pass IdSucursal without that check, so there it must name at least one branch for
            // the IN list to have an item.
            if (String.IsNullOrEmpty(valores))
            {
                // Returning here leaves parametros untouched, so the numbering of any later call
                // is unaffected by an empty list.
                return "";
            }
            // nombres holds only this call's names, in the same order as the parameters appended
            // here, so the returned text lists them in item order.
            List<string> nombres = new List<string>();
            // Split keeps empty items, so "1,,2" produces three parameters and the middle one is
            // an empty string. A repeated item gets its own parameter and matches the same rows as
            // the first.
            foreach (string valor in valores.Split(','))
            {
                // Count is read before Add, so on an empty list the first name is @lista0.
                string nombre = "@lista" + parametros.Count;
                // Whitespace is trimmed first and then single quotes at either end, so " '5' " is
                // sent as 5, while quotes inside a value are kept. Values go as strings, so the
                // server compares them with the key columns by its own conversion rules.
                parametros.Add(new SqlParameter(nombre, valor.Trim().Trim('\'')));
                // Names and parameters are added in step, so the n-th name in the returned text
                // always refers to the n-th item of this list.
                nombres.Add(nombre);
            }
            // A one-item list returns a single name with no comma.
            return String.Join(",", nombres);
        }
    }
}
