/*
 * Builds and runs a per-product sales summary on SQL Server and returns one row per product with
 * name, code and summed quantity, subtotal, IVA, IESPS and net total. GetVentaPorProducto picks
 * one of sixteen base SQL texts through four nested checks: cashier set or not, department set or
 * not, group set or not, and branch list empty or not. It then appends an optional document-type
 * IN list and either a plain GROUP BY or a single-product filter followed by GROUP BY.
 * ParametrosLista turns each comma-separated list into numbered placeholders and records the
 * name/value pairs in a list owned by the caller. Those pairs are bound only after the chosen
 * branch has created its SqlCommand, while SQL itself picks the sort order from @OrdenarPor.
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
        /// Obtiene la venta por producto
        /// </summary>
        public static DataTable GetVentaPorProducto(string IdDocumento, int? IdCajero, string IdAplicacion, string IdSucursal, int? IdDepartamento, int? IdGrupo, int? IdProducto, int? OrdenarPor, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            // The table is created outside the try so the final return has an object to hand back.
            // When the query matches nothing, DataTable.Load still gives it the result columns but
            // no rows.
            DataTable dataTable = new DataTable();
            // Opening the connection, choosing the text, binding and loading all sit in this try.
            // A failure in any step, such as a bad connection string or a HORADEVENTA text that
            // cannot convert to time, goes to the catch and on to the caller instead of producing
            // a partial table.
            try
            {
                
                // Exactly one of the sixteen branches assigns a complete SELECT ... WHERE text
                // here and then only appends to it. The appended pieces therefore appear in the
                // final SQL in the order the code adds them.
                string sqlComand = null;
                // One list is shared by every ParametrosLista call in this method. The helper
                // numbers names from this list's current Count, so a branch list and a document
                // list get distinct names even though both land here. For example, two branches
                // and one document give @SUC0, @SUC1, then @DOC2.
                List<KeyValuePair<string, string>> parametrosLista = new List<KeyValuePair<string, string>>();

                // The connection is opened before any branch runs. Every branch's SqlCommand is
                // created on this same connection.
                SqlConnection myConnection = new SqlConnection(connString);
                myConnection.Open();
                // Declared without a value; each of the sixteen branches assigns it. That is what
                // lets the shared parameter loop and ExecuteReader after the branches use it.
                SqlCommand commandExecute;

                // First of four nested decisions. Without a cashier, none of the eight queries
                // below filters on IDCAJERO or USUARIOIDAPP, so IdAplicacion is never read on this
                // side.
                if (!IdCajero.HasValue) // Todos los cajeros
                {
                    // Second decision. A department value adds
                    // TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO to the base WHERE text of the
                    // queries under it.
                    if (!IdDepartamento.HasValue) //todos los departamentos
                    {

                        // Third decision. A group value adds an IDGRUPO=@IDGRUPO condition to the
                        // base text and an @IDGRUPO binding to the command.
                        if (!IdGrupo.HasValue) //Todos los grupos
                        {

                            // Fourth decision. IsNullOrEmpty treats null and "" alike as no branch
                            // filter, so ParametrosLista is only reached with a non-empty list and
                            // its Split never sees null.
                            if (String.IsNullOrEmpty(IdSucursal)) //si no hay sucursales seleccionadas en el combo
                            {
                                // Base query with no cashier, department, group or branch filter.
                                // Each sale line (TBAVENTAART) is joined to its product and to its
                                // sale header on both IDVENTA and IDAPLICACION. Dots and spaces
                                // are stripped from HORADEVENTA before the time conversion, so
                                // '3:15 p. m.' becomes '3:15pm' and converts to 15:15.
                                // FECHADEVENTA goes through style 103 text and back, which drops
                                // its time of day. A line with a NULL CANCELADO also fails the <>
                                // '-1' test and is left out.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' ";
                                // The document filter must be appended before the GROUP BY tail.
                                // Appended after it, its AND would follow ORDER BY and the SQL
                                // would not parse.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                   // Each item of IdDocumento becomes its own placeholder, so
                                   // "1,3" yields IDTIPODOC IN (@DOC0,@DOC1) in this branch. Only
                                   // the names go into the text; the values wait in
                                   // parametrosLista until the loop after the branches.
                                   sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }


                                // With no product chosen, rows are grouped by product name and
                                // code only, so two products sharing both would be summed into one
                                // row.
                                if(!IdProducto.HasValue) //si no hay producto seleccionado en el combo
                                {
                                    // For a given @OrdenarPor only one CASE yields non-NULL keys:
                                    // 1 sorts by name ascending, 2 by code ascending, 3 by summed
                                    // quantity descending and 4 by summed net total descending.
                                    // Any other value makes every key NULL, which leaves the row
                                    // order unspecified.
                                    sqlComand +=  " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else //si hay producto seleccionado en el combo
                                {
                                    // The product equality is appended while still inside WHERE,
                                    // ahead of GROUP BY, so only that product's lines are summed.
                                    // IDPRODUCTO joins name and code in the grouping.
                                    sqlComand +=  " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }

                                //dependiendo de lo que este seleccionado en el combo se agregen parametros a la consulta
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                // @desde and @hasta are compared with BETWEEN against the sale
                                // date with its time removed. A sale on the end date matches when
                                // @hasta is that date at midnight.
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                // A @hasta carrying a time later than midnight still includes its
                                // own date, because the compared sale date is always at midnight.
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                // @VC is bound in every branch with the same value, the "-1" that
                                // TBAVENTA.AFECTO must equal.
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // The converted HORADEVENTA must fall between the two TimeSpan
                                // values, inclusive. A window that crosses midnight, such as 22:00
                                // to 02:00, has start greater than end, so BETWEEN matches no
                                // rows.
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                // HoraFin is inclusive, so a sale recorded exactly at the end time
                                // is counted.
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                // Bound in every branch because every ORDER BY tail refers to
                                // @OrdenarPor.
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                //si hay producto seleccionado en el combo se agrega el parametro a la consulta
                                if (IdProducto.HasValue)
                                {
                                    // Bound only when the product clause was appended above, so
                                    // the command's parameters match the placeholders in the text.
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }



                            }

                            else //sucursales
                            {
                                // Same base query plus an IdSucursal IN list. ParametrosLista runs
                                // while this string is being built, so the branch items take the
                                // lowest numbers. For example, "2, 5" gives @SUC0,@SUC1 and a
                                // later document list starts at @DOC2.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD, SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS, SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO = TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // The document list comes after the branch list in this branch, so
                                // its names continue the count the @SUC items left in
                                // parametrosLista.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // As with the branch list, only the joined placeholder names
                                    // are inserted here. Their values are added to the command
                                    // after the branch structure ends.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }


                                //dependiendo de lo que este seleccionado en el combo 
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // This tail is the same as in the branch without a branch
                                    // filter; the IN list only narrows which lines are summed
                                    // before grouping.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product equality follows the branch and document lists
                                    // and still sits inside WHERE, because the GROUP BY text is
                                    // part of the same appended string.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }

                                // The command is built from the finished text. The @SUC and @DOC
                                // values are not bound here but by the shared loop after all
                                // branches.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                // The date, time, @VC and @OrdenarPor bindings repeat the first
                                // branch; only the list parameters differ, and they are handled
                                // outside this branch.
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // The check matches the one that chose the tail above, so
                                // @IDPRODUCTO is bound exactly when the text uses it.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }
                            }
                        }
                        else //si esta seleccionado un grupo
                        {

                            // With a group but no department, the group condition is the only
                            // product-level filter in the two queries under this branch.
                            if (String.IsNullOrEmpty(IdSucursal)) //si no hay sucursales seleccionadas
                            {
                                // As in every query here, TBAVENTA.AFECTO=@VC applies, and @VC is
                                // always bound as the string "-1". IDGRUPO is written without a
                                // table prefix, so it resolves to whichever joined table has that
                                // column.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION = TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1'  AND IDGRUPO=@IDGRUPO ";

                                // The document list here starts numbering at @DOC0, since no
                                // branch list was generated earlier in this branch.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // ParametrosLista strips surrounding single quotes from each
                                    // item, so "'1','2'" binds the values 1 and 2 as strings to
                                    // @DOC0 and @DOC1.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }


                                // The group filter is already in the base text, so it applies to
                                // both tails chosen here.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Rows are grouped by name and code; the group condition in
                                    // WHERE only limits which products can appear.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }
                                else
                                {
                                    // A product outside the chosen group fails the IDGRUPO test,
                                    // so choosing both a group and a product from another group
                                    // returns no rows.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }


                                

                                // The command takes the text in its final form; nothing is
                                // appended to sqlComand after this point in the method.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // .Value is used here, while other branches pass the nullable
                                // itself. In this branch HasValue is true, so both forms bind the
                                // same int.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                                // The sort code is bound last here; the order of AddWithValue
                                // calls does not matter because SqlClient matches parameters by
                                // name.
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is added only when the single-product tail was
                                // appended above.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }





                            }
                            else //sucursales seleccionadas
                            {
                                // Both the group condition and the branch IN list are in this base
                                // text. The @SUC names are generated here first, so any document
                                // names in this branch continue after the last @SUC number.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1'  AND IDGRUPO=@IDGRUPO AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // With branches "1,2" and documents "4", the placeholders become
                                // @SUC0,@SUC1 and then @DOC2.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // The IN list is closed with ") " so the next appended clause
                                    // starts after a space.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // As in the other branches, choosing between the two tails is the
                                // last change made to the SQL text.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // With the group and branch filters in place, the ORDER BY
                                    // sorts only the products that survived both.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }
                                else
                                {
                                    // In the single-product tail, IDPRODUCTO is added to GROUP BY
                                    // alongside name and code.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }


                                
                                // Only the scalar parameters are bound in this block; the @SUC and
                                // @DOC lists are bound later, together with any from other calls.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // The group id is bound as its int value, matching the
                                // IDGRUPO=@IDGRUPO condition in the base text.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // This check and the tail choice above read the same IdProducto,
                                // so text and bindings agree.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }



                            }

                        }

                    }
                    else //si el depto. esta selccionado 
                    {

                        // Department chosen, no group: TBAPRODUCTO.IDDEPARTAMENTO is the only
                        // product-level filter in the two queries under this branch.
                        if (!IdGrupo.HasValue) // si no hay grupo seleccionado
                        {
                            if (String.IsNullOrEmpty(IdSucursal)) //no hay sucursales seleccionadas
                            {
                                // The CANCELADO and IDESTATUSART conditions appear in a different
                                // order than in earlier branches. Because all are joined by AND,
                                // the order has no effect on which lines are kept.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO ";
                                
                                // The document clause is added before the tail, as everywhere, so
                                // it lands in WHERE.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Without a branch list in this branch, the document
                                    // placeholders start at @DOC0.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }

                                // The department filter already limits the products, so the tail
                                // chosen here only decides grouping and whether a single product
                                // is kept.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // The trailing space at the end of this tail does not change
                                    // the SQL; it is the last text appended.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC ";
                                }
                                else
                                {
                                    // A product from another department fails the department test,
                                    // so that combination returns no rows.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }

                                
                                // The department query is bound like the others, with
                                // @IDDEPARTAMENTO added to the common date, time, @VC and sort
                                // parameters.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // IdDepartamento is passed as the nullable; in this branch it has
                                // a value, so the bound value is that int.
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound here only when the product equality is in
                                // the text.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }

                            }
                            else
                            {
                                // Department and branch filters together: a line must belong to a
                                // product in that department and match one of the listed
                                // IdSucursal values.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // Any document placeholders in this branch continue the numbering
                                // after the @SUC items generated in the base text.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // The document list narrows the same lines a second time; both
                                    // IN lists must match for a line to count.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }




                                // The tail is chosen after both lists, so GROUP BY follows every
                                // WHERE condition.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Sort codes 3 and 4 sort by sums computed after the
                                    // department and branch filters, not by totals over all
                                    // branches.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // For one product the result is that product's lines in the
                                    // given department and branches, grouped by name, code and
                                    // IDPRODUCTO.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }




                                // The command gets the full text; its list parameters are still in
                                // parametrosLista at this point.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // Matches the TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO condition
                                // in the base text.
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is added only when the single-product tail was
                                // appended.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }

                            }
                        }
                        else //si el grupo esta seleccionado
                        {

                            // Group and department together: both test TBAPRODUCTO, so a product
                            // must carry both values. If no product has both, the query returns no
                            // rows.
                            if (String.IsNullOrEmpty(IdSucursal)) //no hay sucursales seleccionadas
                            {
                                // Here the group column is qualified with TBAPRODUCTO, and both
                                // product-level filters sit in the base text ahead of any appended
                                // clause.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO ";
                                // The document list is optional; when IdDocumento is null or "",
                                // no IDTIPODOC condition is added and no @DOC parameters are
                                // created.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // In this branch the document placeholders start at @DOC0,
                                    // since no branch list precedes them.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }




                                // The group, department and optional document filters are already
                                // in WHERE when one of the two tails is appended.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Grouping stays on name and code, so the row set is the
                                    // products that match both group and department.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // A product that fails either the group or the department test
                                    // yields no row even when selected.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }


                                
                                // This branch binds the most product-level parameters on the side
                                // without a cashier: group and department in addition to the
                                // common ones.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // Both the group and the department are bound from their
                                // nullables, which have values in this branch.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                // @IDDEPARTAMENTO pairs with the TBAPRODUCTO.IDDEPARTAMENTO
                                // condition in the base text.
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // The product binding follows the same check used to pick the
                                // tail.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }

                            }
                            else
                            {
                                // This is the most narrowly filtered query without a cashier:
                                // group, department and branch list in the base text, with
                                // documents and product optional.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND CANCELADO <> '-1' AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // The document names continue after the @SUC names made while
                                // building the base string.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Each IN list becomes a comma-joined run of placeholder
                                    // names; the values themselves are never placed in the SQL
                                    // text.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }




                                // As in every branch, the tail goes last so GROUP BY and ORDER BY
                                // close the statement.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Sorting by quantity or total uses the sums that remain after
                                    // all five filters are applied.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product equality adds a final WHERE condition before
                                    // GROUP BY.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }





                                // The command gets the finished text; the list values are bound in
                                // the shared loop after the branches.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // Group and department bindings mirror the two TBAPRODUCTO
                                // conditions in the base text.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound only alongside the single-product tail.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }

                            }
                        }
                    }

                }
                else //si esta seleccionado un cajero
                {

                    // Cashier side. All eight queries under it add IDCAJERO=@IDCAJERO and
                    // USUARIOIDAPP=@IDAPLICACION, so a sale counts only if both the cashier and
                    // the IdAplicacion value match.
                    if (!IdDepartamento.HasValue) //si esta seleccionado todos los deptos
                    {

                        // The department and group checks repeat the structure of the side without
                        // a cashier, with the two cashier conditions added to each base text.
                        if (!IdGrupo.HasValue) //si esta seleccionado todos los grupos
                        {

                            // As before, an empty or null IdSucursal means no branch filter and no
                            // @SUC parameters.
                            if (String.IsNullOrEmpty(IdSucursal)) //si no hay sucursales seleccionadas
                            {
                                // Cashier-only base query. Besides the shared time, date, @VC,
                                // status and cancellation conditions, it keeps sales whose
                                // IDCAJERO equals @IDCAJERO and whose USUARIOIDAPP equals
                                // @IDAPLICACION.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' ";
                                // The document list, when present, is added before the tail so it
                                // stays in WHERE.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Document placeholders in this branch start at @DOC0.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The product check picks between grouping all products sold by
                                // the cashier and keeping only one product.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // The ORDER BY is the same CASE chain, so sort codes 1 to 4
                                    // mean the same thing as on the side without a cashier.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // With a product chosen, the result holds that product's sales
                                    // by this cashier only.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }


                                // The command uses the finished cashier text.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // The cashier id is passed as the nullable; on this side it has a
                                // value, so an int is bound.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // IdAplicacion is read only on the cashier side; it must match
                                // USUARIOIDAPP for a sale to be counted.
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound exactly when the product tail was appended.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }




                            }
                            else
                            {
                                // Cashier plus branch list. The join compares IDAPLICACION in both
                                // directions, which is the same single equality, and the @SUC
                                // names are generated here before any document names.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // A document list in this branch is numbered after the @SUC items,
                                // for example @DOC2 after @SUC0 and @SUC1.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // The IN clause ends with ") " so the tail appended next is
                                    // separated by a space.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The tail is the last text added, after the branch and document
                                // lists.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Rows are the products sold by the cashier in the listed
                                    // branches, grouped by name and code.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // A selected product adds one more WHERE condition before
                                    // GROUP BY.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }


                                // The command takes the text; the @SUC and @DOC values are bound
                                // after the branch structure.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // Cashier and IdAplicacion are bound together because the base
                                // text uses both.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // If IdAplicacion does not match USUARIOIDAPP on the cashier's
                                // sales, the query returns no rows.
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // The product parameter follows the same condition as the tail.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);

                                }

                            }
                        }
                        else
                        {
                            // Cashier and group without a department: the group condition is the
                            // only product-level filter in the two queries under this branch.
                            if (String.IsNullOrEmpty(IdSucursal)) //no hay sucursal seleccionada
                            {
                                // This base text ends right after @IDGRUPO with no trailing space.
                                // Every appended clause begins with a space, so the SQL still
                                // stays separated.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDGRUPO=@IDGRUPO";
                                // The document list is optional here as well.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // The leading space in " AND IDTIPODOC" is what separates it
                                    // from @IDGRUPO at the end of the base text.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The tail likewise begins with a space, which keeps GROUP BY
                                // apart from @IDGRUPO when no document list was added.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Only the group's products sold by the cashier appear, sorted
                                    // per @OrdenarPor.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product must also belong to the group for any row to
                                    // come back.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }





                                // The command gets the final cashier and group text.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // @IDGRUPO is bound from the nullable, which has a value in this
                                // branch.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound only when the product equality was
                                // appended.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }



                            }
                            else
                            {
                                // Cashier, group and branch list together. The @SUC names are
                                // created while this string is built, so they take the first
                                // numbers in parametrosLista.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTAART.IDESTATUSART IS NULL AND CANCELADO <> '-1' AND IDGRUPO=@IDGRUPO AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // Document names in this branch continue after the last @SUC
                                // number.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Both IN lists must match for a sale line to be counted.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The tail choice is the last step that changes the text.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Sorting by quantity or total uses sums restricted to this
                                    // cashier, group and branch set.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // One more WHERE condition narrows the result to the chosen
                                    // product.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }



                                // The command is built; the list values are added in the loop
                                // after the branches.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // The group binding pairs with the unqualified IDGRUPO condition
                                // in this base text.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // The product check here matches the tail choice.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }

                            }
                        }

                    }
                    else
                    {
                        // Cashier with a department: the group check below decides whether
                        // TBAPRODUCTO.IDGRUPO is added next to the department condition.
                        if (!IdGrupo.HasValue)
                        {
                            // No branch list means no IdSucursal condition and no @SUC parameters.
                            if (String.IsNullOrEmpty(IdSucursal)) //no hay sucursales seleccionadas
                            {
                                // Cashier and department base query. The cashier and cancellation
                                // columns are qualified with TBAVENTA here; the conditions are the
                                // same as in the other cashier queries.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTAART.IDAPLICACION=TBAVENTA.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1'AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO ";
                                // The document list goes in before the tail, as elsewhere.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Document placeholders here start at @DOC0.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }

                                // The tail is chosen after every WHERE condition is in place.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Products from the department sold by this cashier are
                                    // grouped by name and code.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // A product outside the department returns no row, even with a
                                    // cashier match.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }


                                // The command takes the cashier and department text.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // The cashier is bound for TBAVENTA.IDCAJERO=@IDCAJERO.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                // The application value is bound for USUARIOIDAPP=@IDAPLICACION.
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // The department is bound for
                                // TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO.
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // The product binding follows the tail choice.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }



                            }
                            else
                            {
                                // Cashier, department and branch list. The IN list is generated
                                // last in the base text, so its names are the first entries in
                                // parametrosLista.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAVENTAART.IDESTATUSART IS NULL AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // Any document names continue after the @SUC numbers.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // The document IN list joins the branch IN list in WHERE.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The tail is the final append.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Sort codes 3 and 4 use the sums left after the cashier,
                                    // department and branch filters.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product equality is the last WHERE condition.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }

                                // The command gets the text; its list parameters remain in
                                // parametrosLista.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // Cashier, application and department are bound together because
                                // all three appear in the base text.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound only with the single-product tail.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }




                            }
                        }
                        else
                        {

                            // Cashier, department and group: the most product-level filters on the
                            // cashier side.
                            if (String.IsNullOrEmpty(IdSucursal)) //no hay sucursales seleccionadas
                            {
                                // Both TBAPRODUCTO.IDGRUPO and TBAPRODUCTO.IDDEPARTAMENTO are in
                                // the base text, so a product must carry both values and be sold
                                // by the cashier.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO ";
                                // The document list, if any, is added before the tail.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Document placeholders here start at @DOC0, since no branch
                                    // list precedes them.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }

                                // The tail is chosen after the group, department and document
                                // filters.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // The sort applies to the products left after every filter.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // A selected product must meet every earlier condition to
                                    // produce a row.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";

                                }



                                // The command takes the finished text.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // The cashier and application bindings match the two cashier
                                // conditions in the base text.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                // The group and department are bound from nullables that both have
                                // values in this branch.
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound only alongside the product tail.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }



                            }
                            else
                            {
                                // The most filtered query overall: cashier, application, group,
                                // department and branch list in the base text, with documents and
                                // product optional.
                                sqlComand = "SELECT TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,SUM(CANTIDAD) AS CANTIDAD,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL, SUM(TBAVENTAART.TOTALIVA) AS IVA,SUM(TBAVENTAART.TOTALIESPS) AS IESPS,SUM(TBAVENTAART.IMPORTENETO) AS TOTAL FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAPRODUCTO.IDPRODUCTO=TBAVENTAART.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTAART.IDVENTA=TBAVENTA.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE convert(time, REPLACE(REPLACE(HORADEVENTA, '.', ''), ' ', '')) BETWEEN @HoraInicio AND @HoraFin AND CONVERT(DATETIME, CONVERT(VARCHAR, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.AFECTO=@VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (USUARIOIDAPP = @IDAPLICACION) AND TBAVENTA.CANCELADO <> '-1' AND TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAVENTAART.IDESTATUSART IS NULL AND TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND IdSucursal IN (" + ParametrosLista("@SUC", IdSucursal, parametrosLista) + ") ";
                                // Document names continue after the @SUC names created while
                                // building the base text.
                                if (!String.IsNullOrEmpty(IdDocumento))
                                {
                                    // Both IN lists reference placeholders whose values are bound
                                    // in the loop after the branches.
                                    sqlComand += " AND IDTIPODOC IN (" + ParametrosLista("@DOC", IdDocumento, parametrosLista) + ") ";
                                }



                                // The tail is the last append, as in every branch.
                                if (!IdProducto.HasValue) //solo aparece la opcion por defecto (seleccione un prodcuto)
                                {
                                    // Sorting applies to whatever survives all the filters.
                                    sqlComand += " GROUP BY TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }
                                else
                                {
                                    // The product equality narrows the result to one product's
                                    // lines.
                                    sqlComand += " AND TBAPRODUCTO.IDPRODUCTO = @IDPRODUCTO GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC,  CASE WHEN @OrdenarPor = 3 THEN SUM(CANTIDAD)END DESC, CASE WHEN @OrdenarPor = 4 THEN SUM(TBAVENTAART.IMPORTENETO)END DESC";
                                }





                                // The command is built from the final text.
                                commandExecute = new SqlCommand(sqlComand, myConnection);
                                commandExecute.Parameters.AddWithValue("@desde", FechaInicio);
                                commandExecute.Parameters.AddWithValue("@hasta", FechaFin);
                                commandExecute.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                                commandExecute.Parameters.AddWithValue("@HoraFin", HoraFin);
                                commandExecute.Parameters.AddWithValue("@VC", "-1");
                                // All five scalar filter values are bound here, plus the dates,
                                // times, @VC and sort code.
                                commandExecute.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                                commandExecute.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                                commandExecute.Parameters.AddWithValue("@IDGRUPO", IdGrupo);
                                commandExecute.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                                commandExecute.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);

                                // @IDPRODUCTO is bound only when the product tail was appended.
                                if (IdProducto.HasValue)
                                {
                                    commandExecute.Parameters.AddWithValue("@IDPRODUCTO", IdProducto);
                                }


                            }

                        }
                    }

                }

                //valores de las listas de sucursales y documentos
                foreach (KeyValuePair<string, string> parametro in parametrosLista)
                {
                    // Adds every @SUC and @DOC placeholder created by ParametrosLista, whichever
                    // branch ran. The values are strings, so when IdSucursal or IDTIPODOC is
                    // numeric, SQL Server converts each one, and an item that is not a number
                    // makes the query fail.
                    commandExecute.Parameters.AddWithValue(parametro.Key, parametro.Value);
                }

                // ExecuteReader runs the assembled SQL, and DataTable.Load reads every row into
                // the table. The columns are NOMBRE, CODIGO, CANTIDAD, SUBTOTAL, IVA, IESPS and
                // TOTAL, as aliased in the SELECT.
                dataTable.Load(commandExecute.ExecuteReader());
                // The connection is closed once the rows have been loaded into the table.
                myConnection.Close();



            }
            catch (Exception ex)
            {
                // Any exception from the try is passed on to the caller, so this method never
                // returns a half-built table.
                throw ex;
            }




            // A filled table is returned, or an empty one with the result columns when no line
            // matched.
            return dataTable;
        }

        /// <summary>
        /// Convierte una lista separada por comas en parametros de la consulta
        /// </summary>
        private static string ParametrosLista(string prefijo, string lista, List<KeyValuePair<string, string>> parametros)
        {
            // Collects the placeholder names in the order the items appear in the list.
            List<string> nombres = new List<string>();
            // Split(',') yields one item per comma-separated piece, so "7" gives one parameter and
            // "1,2,3" gives three.
            foreach (string valor in lista.Split(','))
            {
                // The number comes from the shared list's Count before the add. The first name on
                // an empty list is prefijo plus 0, and later calls continue the count, so names
                // never repeat within one query.
                string nombre = prefijo + parametros.Count;
                // Whitespace is trimmed first and single quotes second. " '7' " becomes 7, but "'
                // 7'" keeps its inner space and becomes " 7", because the quote trim does not
                // remove spaces.
                parametros.Add(new KeyValuePair<string, string>(nombre, valor.Trim().Trim('\'')));
                // The name goes into both the shared parameter list and the local list, so the
                // text and the bindings agree.
                nombres.Add(nombre);
            }
            // Returns the names joined by commas, for example "@SUC0,@SUC1", which the caller
            // places inside IN ( ).
            return String.Join(",", nombres);
        }
    }
}
