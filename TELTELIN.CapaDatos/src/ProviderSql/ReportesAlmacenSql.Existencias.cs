/*
 * Builds and runs a parameterized stock report that lists each active product's codes, name and
 * total positive stock. The report can be narrowed by optional comma-separated lists of
 * department, group, brand and branch identifiers. GetProductosExistencia picks one of eight WHERE
 * clauses based on which of department, group and brand are empty, adds the branch filter when one
 * is given, then appends a shared GROUP BY and ORDER BY. ListaParametrosExistencia turns each list
 * into numbered SQL parameters and stores them in a list the caller owns. That list is attached to
 * the command only after the SQL text is complete, so the placeholders in the text and the
 * parameters match.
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
        /// An empty or null filter string means that field is not filtered; a non-empty one may
        /// hold several identifiers separated by commas, optionally in single quotes. OrdenarPor
        /// selects the sort: 1 by name, 2 by code, 3 by total stock descending; null or any other
        /// value leaves the row order to the server. The result has the columns CODIGO, CODIGO2,
        /// NOMBRE and EXISTENCIA, with one row per product.
        /// </summary>
        public static DataTable GetProductosExistencia(string IdSucursal, string IdDepartamento, string IdMarca, string IdGrupo, int? OrdenarPor, string connString, bool RalveTiaEsActivo = true)
        {
            // Created outside the try so it can be returned after loading; if any step fails, the
            // exception leaves the method and this table is discarded.
            var dt = new DataTable();
            try
            {
                string sql;
                // The connection is opened before the query text exists; building the text does
                // not touch the database, so only the later ExecuteReader call uses it.
                SqlConnection cn = new SqlConnection(connString);
                cn.Open();

                SqlCommand cmd;
                // Collects the list parameters in the order the helper creates them; each name
                // carries a per-filter prefix and an index, so the order in which they are added
                // does not matter to SQL Server.
                var parametros = new List<SqlParameter>();

                // The outer test splits on department; inside each half, four cases cover every
                // empty/non-empty combination of brand and group, so exactly one branch assigns
                // both sql and cmd before they are used after the branches.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group given, brand empty: filter by group only. Rows whose EXISTENCIA is
                    // zero or less are dropped before summing, so the total counts only positive
                    // stock records.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ")";
                        }
                        
                        // The branch list limits which TBAEXISTENCIA rows enter the SUM, so the
                        // total is the stock across the chosen branches only; when the list is
                        // empty, every branch is summed.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        // Grouping includes IDPRODUCTO so that two products sharing a name and
                        // codes stay as separate rows. Each CASE yields NULL for every row unless
                        // @OrdenarPor equals its number, so only one key actually orders the rows;
                        // for example, with 3 the first two keys are all NULL and rows come out by
                        // summed stock, largest first.
                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        // AddWithValue receives the boxed OrdenarPor here; when it is null the
                        // parameter's Value is null, and that is replaced once all branches are
                        // done.
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Brand given, group empty: the same shape as the group-only case, with
                        // IDMARCA in place of IDGRUPO.
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE  TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        
                        // Each branch handles the branch filter separately and calls the helper
                        // with the IdSucursal prefix, so its placeholders never clash with the
                        // brand ones.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Neither brand nor group given: only the fixed stock and product
                        // conditions apply, plus the branch filter below if one is present.
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        
                        // With no other list in this path, the branch placeholders are the only
                        // entries in parametros, e.g. IdSucursal "1,2" gives @IdSucursal_0 and
                        // @IdSucursal_1.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else
                    {
                        // Reached only when both brand and group are non-empty, so both lists are
                        // expanded and a product must match one value from each.
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ") AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ") AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                }
                else
                {
                    // Department given: every WHERE clause here begins with IDDEPARTAMENTO IN
                    // (...), followed by the same four brand/group cases as in the no-department
                    // half.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The department placeholders are created before the group ones; for
                            // example, IdDepartamento "2" and IdGrupo "5,6" produce
                            // @IdDepartamento_0, @IdGrupo_0 and @IdGrupo_1.
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        // The same GROUP BY and ORDER BY tail as in every other path, so all eight
                        // variants return the same columns in the same sort scheme.
                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Department only: no group or brand condition is added.
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else
                    {
                        // Department, group and brand all given: three helper calls, each with its
                        // own prefix, so no placeholder names collide even when the lists share
                        // values or lengths.
                        if (RalveTiaEsActivo)
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ") AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }
                        else
                        {
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ListaParametrosExistencia(parametros, "IdDepartamento", IdDepartamento) + ") AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + ListaParametrosExistencia(parametros, "IdGrupo", IdGrupo) + ") AND IDMARCA IN (" + ListaParametrosExistencia(parametros, "IdMarca", IdMarca) + ")";
                        }

                        // Added last in every path, after the other lists, so its @IdSucursal_n
                        // parameters are appended to the end of the same list.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + ListaParametrosExistencia(parametros, "IdSucursal", IdSucursal) + ")";
                        }

                        sql += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sql, cn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                }

                // SqlClient does not send a parameter whose Value is null, so the query would fail
                // for lack of @OrdenarPor; DBNull.Value sends SQL NULL instead, which makes every
                // CASE in the ORDER BY yield NULL.
                cmd.Parameters["@OrdenarPor"].Value = (object)OrdenarPor ?? DBNull.Value;
                // Added only once the text is final, so every @prefix_n placeholder in the SQL has
                // a matching parameter.
                cmd.Parameters.AddRange(parametros.ToArray());

                // DataTable.Load reads the whole result set and takes its column names from the
                // SELECT list.
                dt.Load(cmd.ExecuteReader());

                cn.Close();
            }
            catch (Exception ex)
            {
                // Any failure while opening, building or executing reaches the caller, so no
                // partially filled table is returned.
                throw ex;
            }

            // An empty result still yields a table with the four selected columns and no rows.
            return dt;
        }

        /// <summary>
        /// Expands one comma-separated list into SQL placeholders: it registers a parameter for
        /// each piece in parametros and returns the comma-joined names for an IN (...) clause.
        /// valores must not be null, since Split is called on it; the shown callers pass only
        /// strings already checked as non-empty.
        /// </summary>
        private static string ListaParametrosExistencia(List<SqlParameter> parametros, string prefijo, string valores)
        {
            var nombres = new List<string>();
            // Each comma yields a piece, so "3,,4" or a trailing comma produces an empty piece,
            // which becomes an empty-string parameter.
            var partes = valores.Split(',');
            for (int i = 0; i < partes.Length; i++)
            {
                // The index keeps names unique within one list and the prefix keeps them unique
                // across lists; for example, prefijo "IdMarca" gives @IdMarca_0, @IdMarca_1.
                string nombre = "@" + prefijo + "_" + i;
                // Whitespace is trimmed first and single quotes second, so " '7' " becomes 7; the
                // value is passed as a string parameter and SQL Server compares it against the
                // column.
                parametros.Add(new SqlParameter(nombre, partes[i].Trim().Trim('\'')));
                nombres.Add(nombre);
            }
            // Example: "3, '7'" with prefix IdGrupo returns "@IdGrupo_0,@IdGrupo_1" and adds
            // parameters with values 3 and 7.
            return string.Join(",", nombres);
        }
      
    }
}
