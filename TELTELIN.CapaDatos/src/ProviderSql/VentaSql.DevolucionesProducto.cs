/*
 * Builds and runs one SQL Server query that sums the sale lines whose IDTIPODOC is 16 for each
 * product, filtered by a date window and an hour window, and returns the result as a DataTable.
 * GetDevolucionesPorProducto opens a connection and walks a nested if tree on cashier, department,
 * group and branch list to pick a base query text. It then appends a product filter, grouping and
 * sort tail, binds the fixed parameters, and lets AgregarParametrosSucursal bind the branch ids
 * before the query runs. MarcadoresSucursal and AgregarParametrosSucursal split the branch string
 * the same way. The first writes numbered markers into the text, and the second binds values under
 * those names, so the text is built before the values are bound. No state is kept between calls,
 * and each call opens and disposes its own connection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns one row per product name and code, with returned quantity, subtotal, IVA, IESPS
        /// and net total summed over matching sale lines. Dates and times are inclusive windows
        /// checked separately. Null IdCajero, IdDepartamento, IdGrupo or IdProducto, and a null or
        /// empty IdSucursal, each mean no filter on that field. IdSucursal is a comma-separated
        /// list of branch ids.
        /// </summary>
        public static DataTable GetDevolucionesPorProducto(int? IdCajero, string IdAplicacion, string IdSucursal, int? IdDepartamento, int? IdGrupo, int? IdProducto, int? OrdenarPor, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            // The table is created before the try so it is still in scope for the return at the
            // end. It starts with no columns, and Load adds them from the reader's schema, so its
            // column set follows whatever the chosen SELECT list returns.
            DataTable tblGrafico = new DataTable();
            // SqlConn starts as null so that finally can tell whether a connection object was ever
            // made. If the constructor throws, for example on a malformed connection string,
            // nothing is disposed and the exception still reaches the caller.
            SqlConnection SqlConn = null;
            try
            {
                // SqlCmd receives a fresh base text in each leaf of the filter tree and then grows
                // by one appended tail, so no text carries over from another leaf.
                string SqlCmd;
                // The connection is opened before the query text is chosen and is used by
                // whichever of the sixteen commands is built.
                SqlConn = new SqlConnection(connString);
                // If the server cannot be reached, Open throws here, before any query text is
                // built. The catch passes the error on, and finally disposes the connection
                // object.
                SqlConn.Open();
                // SqlCmm is declared without a value and is assigned in every leaf of the tree,
                // which lets the compiler accept its use after the tree. A new leaf that did not
                // assign it would not compile.
                SqlCommand SqlCmm;
                // Four filters (cashier, department, group, branches) select one of sixteen
                // hand-written query texts, and the product filter is appended to whichever is
                // chosen. A change to the SELECT list, joins or shared conditions has to be
                // repeated in every copy. Every copy must keep returning NOMBRE, CODIGO, CANTIDAD,
                // SUBTOTAL, IVA, IESPS and TOTAL.
                if (IdCajero == null)
                {
                    // In the half without a cashier filter, the department test comes next. A
                    // department id of zero is still a value and adds a filter for zero; it does
                    // not mean all departments.
                    if (IdDepartamento == null)
                    {
                        // The group test follows the department test, and each combination of the
                        // two has its own text, so the group condition appears in four of the
                        // eight leaves without a cashier.
                        if (IdGrupo == null)
                        {
                            // The branch test is the last split. A string of spaces only is not
                            // empty, so it takes the branch-list path and produces one marker that
                            // is bound to an empty string.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // HORADEVENTA is read as text. Dots and spaces are removed before
                                // convert(time), so "03:15 p. m." becomes "03:15pm". Any value
                                // that still cannot be read as a time raises a conversion error
                                // for the whole query. The hour window applies to each day on its
                                // own, and BETWEEN includes both ends. If HoraInicio is later than
                                // HoraFin, no row matches, so a window that crosses midnight
                                // returns nothing. For the date, style 103 writes dd/mm/yyyy and
                                // the outer convert reads it back with the same style. That drops
                                // the time of day, so every row compares as midnight of its day.
                                // As a result, a FechaFin that carries a time still includes its
                                // whole last day, while a FechaInicio later than midnight leaves
                                // out its own first day. CANCELADO <> '-1' also drops rows where
                                // CANCELADO is NULL, because the comparison is then unknown.
                                // Unqualified columns such as CANTIDAD, HORADEVENTA and IDTIPODOC
                                // must stay unique across the three joined tables, or SQL Server
                                // reports an ambiguous column.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                                  "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                  " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDTIPODOC = 16"; //todas las sucursales
                                // Both tails start with a space because some base texts end right
                                // after the last condition with no trailing space, such as the one
                                // above ending in IDTIPODOC = 16. Without that space the words
                                // would run together.
                                if (IdProducto == null)
                                {
                                    // Each CASE yields NULL unless @OrdenarPor picks it, so only
                                    // one sort key is active at a time. Values 1 and 2 sort by
                                    // name or code ascending; 3 and 4 sort by summed quantity or
                                    // summed net amount descending. Any other value leaves the row
                                    // order unspecified. The grouping is by name and code only, so
                                    // two products that share both are summed into one row.
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product filter is appended to the WHERE text, so it must
                                    // come before GROUP BY, and the base text must end inside the
                                    // WHERE clause. Adding IDPRODUCTO to the grouping changes no
                                    // totals, because the filter already fixes it to one value.
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // SqlClient matches parameters by name, so the order of the
                                // AddWithValue calls below does not matter. Only the set of names
                                // must cover every @name in the text.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                // AddWithValue infers the SQL type from the .NET value, so a
                                // DateTime is sent as a datetime parameter, the same type the
                                // outer convert in the WHERE text produces.
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                // @hasta is the upper end of the same BETWEEN. If FechaFin is
                                // earlier than FechaInicio, BETWEEN matches nothing and the result
                                // is an empty table, not an error.
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                // @VC is bound as a string. If AFECTO is a numeric column, SQL
                                // Server converts the string to the column's type before
                                // comparing, by data type precedence. If AFECTO is text, the
                                // comparison is a plain string match.
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                // A TimeSpan is sent as a time parameter. A TimeSpan of a day or
                                // more, or a negative one, does not fit the time type, and the
                                // command fails when it is executed.
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                // HoraFin is compared inclusively, so a HoraFin of 18:00:00 keeps
                                // a sale at exactly 18:00 but drops one at 18:00:30.
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                // OrdenarPor must not be null. AddWithValue with a C# null leaves
                                // the parameter without a value, and SQL Server then reports that
                                // @OrdenarPor was not supplied.
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    // @IDPRODUCTO is bound only when the text received the product
                                    // filter above. The two checks on IdProducto must stay in
                                    // step.
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // Only marker names are inserted into the text here. The branch
                                // ids are bound once all branches have run, by
                                // AgregarParametrosSucursal, which uses the same split.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                                 "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                 " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                // The product split is the same as in the all-branches case. The
                                // IN condition already sits in the base text, ahead of any product
                                // condition and before GROUP BY.
                                if (IdProducto == null)
                                {
                                    // This tail repeats the GROUP BY and ORDER BY text used in
                                    // every leaf without a product, so a change to sorting has to
                                    // be copied into each leaf.
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // With a product filter, the grouping includes IDPRODUCTO and
                                    // the filter fixes it to one value, so the result has at most
                                    // one row and OrdenarPor has no visible effect. @OrdenarPor
                                    // must still be bound, because the text names it.
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // The command is created on the connection opened above. The
                                // @IDSUCURSAL markers in its text get their values later, outside
                                // this leaf.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                // The sort choice is bound even when it matches no CASE. A value
                                // such as 0 simply leaves all four sort keys NULL.
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                // This check mirrors the one that chose the tail, so @IDPRODUCTO
                                // exists exactly when the text names it.
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                        else
                        {
                            // With a group but no department, the group condition is the only
                            // product classification filter in the text.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // As in every branch, TBAVENTA.AFECTO must equal the string "-1"
                                // bound to @VC. Rows with a NULL AFECTO are excluded as well.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION " +
                                                    "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' " +
                                                    " AND IDGRUPO=@IDGRUPO AND IDTIPODOC = 16 ";
                                // The product split is the same as in the other leaves; only the
                                // base text before it differs.
                                if (IdProducto == null)
                                {
                                    // Sorting by CODIGO with OrdenarPor 2 follows the column's own
                                    // comparison rules. If CODIGO is text, "10" sorts before "9".
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product condition is ANDed after IDGRUPO, so a product
                                    // outside the chosen group yields an empty table rather than
                                    // that product's totals.
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // SqlClient only cares about the names bound below. @IDGRUPO is
                                // added here because this text, unlike the texts without a group,
                                // refers to it.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                // The cast cannot throw, because this branch is reached only when
                                // IdGrupo has a value. Branches that pass IdGrupo without the cast
                                // send the same int.
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", (int)IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // This text ends right after IDTIPODOC = 16 with no trailing
                                // space, which is why both tails below begin with a space.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                                    "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' " +
                                                    " AND IDGRUPO=@IDGRUPO AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16";
                                // The split is the same as in the group-only leaf without
                                // branches, but here the product condition follows the branch
                                // list.
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // Binding matches the group-only leaf. The branch markers in this
                                // text are bound after the tree.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                // The cast does not throw here either, because this leaf also sits
                                // under the test that IdGrupo has a value.
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", (int)IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                    }

                    else
                    {
                        // With a department set, the group test again decides whether the
                        // product's group is filtered as well.
                        if (IdGrupo == null)
                        {
                            // A department without a group filters on TBAPRODUCTO.IDDEPARTAMENTO
                            // only, so products in any group of that department are included.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // The department is taken from TBAPRODUCTO, so it filters by the
                                // product's current department, not by anything stored on the
                                // sale.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO " +
                                                    " AND IDTIPODOC = 16 ";
                                // The tails follow the same pattern. The department condition is
                                // already in the base text, which ends inside the WHERE clause.
                                if (IdProducto == null)
                                {
                                    // With OrdenarPor 3, a product whose summed quantity is 12 is
                                    // listed before one with 5. Ties keep no defined order,
                                    // because the other three keys are NULL for every row.
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The base text already filters out a product that belongs to
                                    // a department other than IdDepartamento, so asking for both
                                    // returns no rows.
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                // IdDepartamento has a value in this branch, so the nullable is
                                // sent as a plain int.
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // The branch list follows the department condition. Its markers
                                // are numbered from zero, whatever ids the caller lists.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO " +
                                                    " AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    // With OrdenarPor 4, rows are ordered by summed IMPORTENETO,
                                    // largest first. SQL Server sorts NULL lowest, so a descending
                                    // sort puts a product whose net amounts are all NULL last.
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // Like every branch-list leaf, this one binds the fixed parameters
                                // here and leaves @IDSUCURSAL0 onward to
                                // AgregarParametrosSucursal.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // Group and department are both tested on the product, so a group
                                // that does not belong to the chosen department returns an empty
                                // table.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION " +
                                                    "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO " +
                                                    " AND IDTIPODOC = 16 ";
                                // When both group and department are set, the product tail adds a
                                // third product condition, and all three must hold for a row to
                                // count.
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // This leaf binds both @IDGRUPO and @IDDEPARTAMENTO, the two
                                // classification parameters its text uses.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // Filters by cashier-less sales in the chosen group and
                                // department, limited to the listed branches. The branch list is
                                // bound later, like every IN list in this method.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION " +
                                                    "WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO " +
                                                    " AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                // The product condition lands after the branch list, which is the
                                // last condition of this base text.
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                    }

                }
                else
                {
                    // In the cashier half, the same department, group and branch splits repeat,
                    // and every text adds the cashier and application conditions to its WHERE
                    // clause.
                    if (IdDepartamento == null)
                    {
                        // Under a cashier with no department, the group test decides whether
                        // IDGRUPO joins the cashier conditions.
                        if (IdGrupo == null)
                        {
                            // Without a branch list, a cashier's lines are totalled across all
                            // branches.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // The cashier filter requires both IDCAJERO and USUARIOIDAPP to
                                // match, so a cashier id is only meaningful together with its
                                // IdAplicacion. IdAplicacion is ignored in every branch without a
                                // cashier.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDTIPODOC = 16 ";
                                // The tail choice is the same as in the matching leaf without a
                                // cashier. The cashier conditions are already part of the base
                                // text.
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                // IdCajero has a value here, because it is the outer test that
                                // split the tree, so the parameter carries an int.
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // IdAplicacion must be non-null whenever IdCajero is set. A null
                                // here leaves @IDAPLICACION without a value, and the query fails.
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // Here the cashier conditions come before the branch list. Their
                                // order inside the WHERE clause does not change which rows match,
                                // since all of them are joined by AND.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' " +
                                                    " AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                        else
                        {
                            // With a cashier and a group, the group condition is added to the
                            // cashier conditions.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // The group condition is ANDed with the cashier and application
                                // conditions, so a group with no matching lines for that cashier
                                // yields an empty table.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND CANCELADO <> '-1' AND IDGRUPO=@IDGRUPO AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                // Beyond the shared parameters, this leaf binds three filter
                                // parameters: cashier, application and group.
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", (int)IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // The branch list is the last condition, so the product tail below
                                // lands after it.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND CANCELADO <> '-1' AND IDGRUPO=@IDGRUPO AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                // The product tail lands at the end of the WHERE clause, after the
                                // branch list.
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", (int)IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }

                        }
                    }
                    else
                    {
                        // Under a cashier and a department, the group test again picks between two
                        // pairs of leaves.
                        if (IdGrupo == null)
                        {
                            // Without a branch list, the cashier and department conditions cover
                            // all branches.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // In the cashier leaves with a department, the cashier and cancel
                                // columns carry the TBAVENTA prefix, while the other cashier
                                // leaves write them bare. Both forms give the same condition when
                                // the bare names are unique across the joins.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' " +
                                                    "AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // The department parameter is added to the cashier pair. If
                                // IdAplicacion were null here, the failure would surface at
                                // ExecuteReader, not at this call.
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // This text combines cashier, department and branch list, and the
                                // branch markers are inserted into it while it is built.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO " +
                                                    "AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                        else
                        {
                            // The last pair of leaves applies all four filters when the branch
                            // list is non-empty, and three of them when it is empty.
                            if (string.IsNullOrEmpty(IdSucursal))
                            {
                                // Every classification and cashier condition sits in this one
                                // WHERE clause, and if any one of them fails to match the result
                                // is an empty table.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND " +
                                                    " convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO" +
                                                    " AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // This leaf binds ten named parameters before the product check:
                                // the five shared ones, cashier, application, group, department
                                // and the sort choice.
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                            else
                            {
                                // After AgregarParametrosSucursal runs, this leaf's command holds
                                // the ten fixed names, one marker for each listed branch, and the
                                // product when one is given.
                                SqlCmd = @"SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION" +
                                                    " WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1'" +
                                                    " AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND IdSucursal IN (" + MarcadoresSucursal(IdSucursal) + ") AND IDTIPODOC = 16 ";
                                if (IdProducto == null)
                                {
                                    SqlCmd += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    SqlCmd += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC,CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                SqlCmm = new SqlCommand(SqlCmd, SqlConn);
                                SqlCmm.Parameters.AddWithValue("@desde", FechaInicio);
                                SqlCmm.Parameters.AddWithValue("@hasta", FechaFin);
                                SqlCmm.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                SqlCmm.Parameters.AddWithValue("@HoraFin", HoraFin);
                                SqlCmm.Parameters.AddWithValue("@VC", "-1");
                                SqlCmm.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                SqlCmm.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                SqlCmm.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                SqlCmm.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                SqlCmm.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                                // As in every leaf, this is the last binding inside the tree, and
                                // the branch values are still to come.
                                if (IdProducto != null)
                                {
                                    SqlCmm.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }
                            }
                        }
                    }
                }

                // This runs after every branch, because each of the sixteen paths assigns SqlCmm.
                // When IdSucursal is null or empty it adds nothing, which matches the branches
                // whose text has no IN list.
                AgregarParametrosSucursal(SqlCmm, IdSucursal);

                // Load reads the reader to the end, so the connection must stay open until it
                // returns. Because of GROUP BY, a window with no matching rows yields a table with
                // zero rows rather than one row of NULL sums.
                using (SqlDataReader lector = SqlCmm.ExecuteReader())
                {
                    // Load creates the columns from the reader's schema, named after the SELECT
                    // aliases, and adds one row per group. With OrdenarPor 1 to 4 the rows arrive
                    // in that sort order, and Load keeps it.
                    tblGrafico.Load(lector);
                }
            }
            catch (Exception ex)
            {
                // Any error from opening, building or running the query leaves the method here.
                // The finally block still disposes the connection before the caller sees the
                // error.
                throw ex;
            }
            finally
            {
                // The null test covers a failure in the SqlConnection constructor, before any
                // object was assigned.
                if (SqlConn != null)
                {
                    // Dispose also closes the connection, so the connection is released on success
                    // and on error alike. The returned table does not depend on it.
                    SqlConn.Dispose();
                }
            }
            // This is reached only when no exception was thrown. The table is detached from the
            // connection and holds its own copy of the rows.
            return tblGrafico;
        }

        /// <summary>
        /// Builds the placeholder list for the IN clause from a comma-separated id string. The
        /// caller must pass a non-empty string.
        /// </summary>
        private static string MarcadoresSucursal(string IdSucursal)
        {
            // A string made only of commas passes the caller's null-or-empty check but splits to
            // nothing. The query then holds "IN ()", which SQL Server rejects, so callers that
            // pass IdSucursal must include at least one id.
            string[] valores = IdSucursal.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Marker names are numbered by position in the split list, so the SQL text gets
            // "@IDSUCURSAL0,@IDSUCURSAL1,..." and never the branch values themselves.
            // AgregarParametrosSucursal binds the same names by splitting the same string the same
            // way. Both methods must keep the same separator and RemoveEmptyEntries, or the IN
            // list will name a parameter that has no value. Example: "3, '7',,12" splits into
            // three entries and yields "@IDSUCURSAL0,@IDSUCURSAL1,@IDSUCURSAL2".
            return string.Join(",", valores.Select((v, i) => "@IDSUCURSAL" + i));
        }

        /// <summary>
        /// Binds one parameter per id in IdSucursal, under the names MarcadoresSucursal placed in
        /// the query text.
        /// </summary>
        private static void AgregarParametrosSucursal(SqlCommand SqlCmm, string IdSucursal)
        {
            // This guard matches the branch test in the caller, so the leaves whose text has no IN
            // list never receive marker parameters. Without it, Split on a null string would
            // throw.
            if (string.IsNullOrEmpty(IdSucursal))
            {
                // Returning here leaves the command with only the parameters its leaf bound.
                return;
            }
            // The split must match the one in MarcadoresSucursal exactly, so that the count and
            // order of the values line up with the markers already in the text.
            string[] valores = IdSucursal.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // The loop index is the marker number. For example, "5,8" gives two passes that bind
            // "5" to @IDSUCURSAL0 and "8" to @IDSUCURSAL1, the same names written into the IN
            // list. Each value is sent as a string. If IdSucursal is a numeric column, SQL Server
            // converts the string, and a value that is not a number makes the query fail.
            for (int i = 0; i < valores.Length; i++)
            {
                // Trimming happens only here, after the split, so "3, '7',,12" binds "3", "7" and
                // "12" as strings under indexes 0 to 2. An entry made only of spaces survives
                // RemoveEmptyEntries, still gets a marker, and binds an empty string. Quotes
                // around an id are stripped because the value travels as a parameter and is never
                // spliced into the query.
                SqlCmm.Parameters.AddWithValue("@IDSUCURSAL" + i, valores[i].Trim().Trim('\''));
            }
        }
    }
}
