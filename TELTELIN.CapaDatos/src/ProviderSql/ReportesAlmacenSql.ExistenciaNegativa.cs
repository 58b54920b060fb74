/*
 * Builds and runs a report of products whose stock rows are below zero, returning one row per
 * product with its code, second code, name and the summed negative stock. One method assembles the
 * SQL text by choosing a base query from which of department, group and brand are filled. It then
 * appends an optional branch filter and a shared GROUP BY and ORDER BY tail. Filter values go into
 * the IN lists through ListaParametros, which writes into a shared parameter list that is attached
 * to the command just before execution. Sort order is chosen at run time by a single @OrdenarPor
 * parameter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        /// <summary>
        /// Empty or null filter strings drop that filter entirely rather than matching nothing, so
        /// passing only connString lists every active, non-ingredient product with negative stock
        /// in any branch. OrdenarPor picks the sort key: 1 sorts by name, 2 by code, 3 by summed
        /// stock, and any other value, including null, leaves the row order unspecified.
        /// </summary>
        public static DataTable GetProductosExistenciaNegativa(string IdSucursal,
                                                                          string IdDepartamento,
                                                                          string IdMarca,
                                                                          string IdGrupo,
                                                                          int? OrdenarPor,
                                                                          string connString, bool RalveTiaEsActivo = true)
        {
            // Filled only by the reader at the end; it is returned only when the whole query
            // succeeds, since any failure rethrows instead of returning it.
            DataTable dt = new DataTable();
            // Declared outside the try so the catch block can still reach the connection when Open
            // or the query fails.
            SqlConnection cnn = null;
            try
            {
                string Query;
                // Collects the parameters that ListaParametros produces for every IN list, across
                // whichever branch runs. It is attached to the command only after the full query
                // text exists, so filters added later, such as the branch one, land in the same
                // list.
                List<SqlParameter> parametros = new List<SqlParameter>();
                // The connection is closed after a successful read. If Open or the query
                // throws, it is disposed in the catch below.
                cnn = new SqlConnection(connString);
                cnn.Open();
                // Every one of the eight query branches below assigns this, so it is never still
                // null when parameters are added and the reader runs.
                SqlCommand myCommand = default(SqlCommand);
                 // The outer split is on department, and the inner four-way split covers every
                 // group/brand combination: group only, brand only, neither, and finally both. The
                 // department branch repeats the same four cases with an extra IDDEPARTAMENTO IN
                 // filter placed first in the WHERE clause.
                 if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group set and brand empty, so only the group IN filter is added to the base
                    // conditions.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The text returned by ListaParametros is pasted directly inside IN (
                            // ), so it must be a valid SQL list, and any parameters it names must
                            // be in parametros by execution time. The WHERE conditions apply to
                            // individual stock rows before grouping.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ")";
                        }
                        // The branch filter is optional in every case and is appended after the
                        // other conditions. When it is absent, the sum adds negative rows from all
                        // branches.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        // Grouping includes IDPRODUCTO, so two products that share a name and
                        // codes still appear as separate rows. Each sort key sits in its own CASE
                        // so that text and numeric keys never share a result type. For example,
                        // with @OrdenarPor = 3 the first two CASEs are NULL for every row, so only
                        // SUM(EXISTENCIA) decides the order.
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        // A null int? boxes to null, and SqlClient does not send a parameter whose
                        // Value is null. Mapping it to DBNull.Value keeps @OrdenarPor defined, and
                        // then every CASE compares against NULL and yields NULL.
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Brand set and group empty: this mirrors the group-only case with IDMARCA
                        // in place of IDGRUPO.
                        if (RalveTiaEsActivo)
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE  TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        // Same optional branch filter as above. Its placement after the brand list
                        // keeps it ahead of the GROUP BY tail appended next.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        // The same tail is appended in all eight branches. Any change to the
                        // columns or sort keys has to be repeated in each copy to keep the report
                        // consistent.
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Neither group nor brand set, so the base conditions plus the optional
                        // branch filter are the whole WHERE clause.
                        if (RalveTiaEsActivo)
                        {
                            // No ListaParametros call here, so parametros can stay empty when
                            // IdSucursal is also empty. Adding an empty array at the end is then
                            // harmless.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        // In this case the branch filter is the only IN list that can feed
                        // parametros.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else
                    {
                        // Reached only when both brand and group are non-empty, because the three
                        // earlier tests cover every other combination. Both IN lists are then
                        // combined with AND, so a product must match a listed group and a listed
                        // brand.
                        if (RalveTiaEsActivo)
                        {
                            // ListaParametros is called for the group first and then the brand.
                            // Each call uses its own name prefix, which keeps the two sets of
                            // parameter names apart inside the one shared list.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ") AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ") AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                }
                else
                {

                    // With a department given, the same four group/brand cases follow. Each one
                    // starts its WHERE clause with the department IN list.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The department list is built before the group list, so its
                            // parameters are added to parametros first. Names, not positions, bind
                            // them to the SQL text.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Department is the only product filter here, besides the fixed active and
                        // non-ingredient conditions.
                        if (RalveTiaEsActivo)
                        {
                            // Negative-stock filtering is still per stock row. For example, a
                            // product with rows of -3, 5 and -2 in three branches reports -5,
                            // because the positive row is excluded before SUM.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                    else
                    {
                        // Both group and brand are set together with the department, which is the
                        // most restrictive combination. Up to four IN lists, including the branch
                        // one, can feed parametros here.
                        if (RalveTiaEsActivo)
                        {
                            // The four conditions are all joined with AND, so an empty match in
                            // any one list returns no rows for that product.
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ") AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        else
                        {
                            Query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametros(IdDepartamento, "@IdDepartamento", parametros) + ") AND TBAEXISTENCIA.EXISTENCIA < '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametros(IdGrupo, "@IdGrupo", parametros) + ") AND IDMARCA IN (" + ListaParametros(IdMarca, "@IdMarca", parametros) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            Query = Query + " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametros(IdSucursal, "@IdSucursal", parametros) + ")";
                        }
                        // The final assembled statement always ends with this GROUP BY and ORDER
                        // BY. The branch IN list, if any, therefore comes before it, as SQL
                        // requires.
                        Query = Query + " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END ASC";
                        myCommand = new SqlCommand(Query, cnn);
                        myCommand.Parameters.AddWithValue("@OrdenarPor", (object)OrdenarPor ?? DBNull.Value);
                    }
                }
                // This must run after the query text is complete, so that every parameter created
                // by ListaParametros calls in the chosen branch, including the branch filter, is
                // bound. @OrdenarPor was added earlier in each branch.
                myCommand.Parameters.AddRange(parametros.ToArray());
                // DataTable.Load reads the whole result set. The resulting columns are CODIGO,
                // CODIGO2, NOMBRE and EXISTENCIA, in that order.
                dt.Load(myCommand.ExecuteReader());
                cnn.Close();
            }
            catch (Exception ex)
            {
                // The check is needed because the failure can happen in the SqlConnection
                // constructor itself, such as from a malformed connection string, before cnn is
                // assigned.
                if (cnn != null)
                {
                    cnn.Dispose();
                }
                // The exception propagates to the caller after cleanup, so callers never get a
                // partially filled table.
                throw ex;
            }
            // Reached only on success. With no matching products the table still has its four
            // columns but zero rows.
            return dt;
        }

    }
}
