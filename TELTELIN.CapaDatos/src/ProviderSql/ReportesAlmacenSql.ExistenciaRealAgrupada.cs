/*
 * Builds and runs a stock report against SQL Server, returning one row per product with its group
 * label, both codes, its name and its summed stock. The public method first turns each
 * comma-separated id list into numbered SQL parameters through ParametrosIn, gathering all of them
 * in one shared list. It then picks one of sixteen fixed query texts by which lists are empty and
 * by RalveTiaEsActivo, and splices the returned placeholder names into that text's IN clauses.
 * Finally it attaches every gathered parameter and loads the reader into a DataTable. ParametrosIn
 * must run before a text is chosen, because the texts embed the names it returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Data.SqlClient;
using System.Data;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        /// <summary>
        /// Returns the current stock summed per active, non-ingredient product, with its group
        /// label. IdSucursal, IdMarca, IdGrupo and IdDepartamento are optional comma-separated id
        /// lists, and an empty list means no filter on that field. IdSucursal is used only when
        /// RalveTiaEsActivo is true, which is the default.
        /// </summary>
        public static DataTable GetProductosExistenciaRealAgrupados(string IdSucursal, string IdMarca, string IdGrupo, string IdDepartamento,string connString, bool RalveTiaEsActivo = true)
        {
            // Created outside the try block so the same instance can be returned after the load.
            DataTable dt = new DataTable();

            try
            {

                string strQuery;

                // One list is shared by all four ParametrosIn calls. Each call uses its own
                // prefix, so the names cannot collide: IdSucursal "3,5" and IdGrupo "7" yield
                // @suc0, @suc1 and @gru0 in that order.
                List<SqlParameter> parametros = new List<SqlParameter>();
                // inMarca, inGrupo and inDepartamento are spliced only into queries whose branch
                // tested that list as non-empty. inSucursal is spliced into every query chosen
                // with RalveTiaEsActivo true.
                string inSucursal = ParametrosIn("@suc", IdSucursal, parametros);
                string inMarca = ParametrosIn("@mar", IdMarca, parametros);
                string inGrupo = ParametrosIn("@gru", IdGrupo, parametros);
                string inDepartamento = ParametrosIn("@dep", IdDepartamento, parametros);

                // The connection is opened before the branching, which only chooses the SQL text
                // and builds the command on this connection.
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                SqlCommand cmd;

                // The outer split is on department. Both halves repeat the same four brand/group
                // cases, and the second half adds TBAPRODUCTO.IDDEPARTAMENTO IN (...) at the start
                // of each WHERE clause.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group list given, brand list empty: only the group filter is applied.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {

                        // True adds the TBAEXISTENCIA.IdSucursal filter. Because that column comes
                        // from the LEFT JOINed table, a product with no stock row in the listed
                        // sucursales drops out. The false text keeps products with no
                        // TBAEXISTENCIA rows at all, and SQL returns NULL as their EXISTENCIA sum.
                        if (RalveTiaEsActivo)
                        {
                            // The CASE labels a missing group or one described as 'No
                            // Especificado' as 'Sin Grupo'. Grouping by description, codes and
                            // name collapses a product's stock rows into one line. For example,
                            // existence 4 in sucursal 1 and 6 in sucursal 2 gives EXISTENCIA 10
                            // when both ids are listed.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                            "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "WHERE TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") " +
                            "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // With no sucursal condition, the sum covers every stock row of the
                            // product, whatever its sucursal.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                         "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                         "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                         "WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") " +
                         "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }

                        // The command is bound to the connection opened above. Parameters are
                        // attached only after the branching.
                        cmd = new SqlCommand(strQuery, conn);



                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Brand list given, group list empty: only TBAPRODUCTO.IDMARCA is
                        // filtered.
                        if(RalveTiaEsActivo)
                        {
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                                "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                                "WHERE TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                                "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // Same query without the sucursal condition, so stock is summed over
                            // all sucursales.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                                "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                                "WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                                "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(strQuery, conn);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Only this case also requires a non-empty IdSucursal. With
                        // RalveTiaEsActivo true but no sucursal ids, it falls through to the
                        // unfiltered text below.
                        if(RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                        {
                           strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                              "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                              "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                              "WHERE TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                              "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // Only the active and non-ingredient tests remain, so every such
                            // product in the catalogue is listed.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                              "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                              "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                              "WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                              "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                          
                        cmd = new SqlCommand(strQuery, conn);
                    }
                    else
                    {
                        // Reached when both brand and group lists are non-empty. The two IN
                        // clauses are ANDed, so a product must match one listed group and one
                        // listed brand.
                        if (RalveTiaEsActivo)
                        {
                            // Sucursal, group and brand conditions are combined in one WHERE
                            // clause.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                            "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "WHERE TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                            "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            // Group and brand conditions only, summing stock over all sucursales.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                           "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                           "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                           "WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                           "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }

                        cmd = new SqlCommand(strQuery, conn);
                    }

                }
                else
                {
                    // Department list given, group list given, brand list empty.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Department, sucursal and group conditions together.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                       "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                       "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                       "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") " +
                       "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // Department and group conditions without sucursal.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                          "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                          "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                          "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") " +
                          "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        

                        cmd = new SqlCommand(strQuery, conn);

                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Department list given, brand list given, group list empty.
                        if (RalveTiaEsActivo)
                        {
                            // Department, sucursal and brand conditions together.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                           "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                           "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                           "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                           "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // Department and brand conditions without sucursal.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                           "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                           "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                           "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                           "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        
                        cmd = new SqlCommand(strQuery, conn);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        // Department is the only list filter here. Unlike the matching case
                        // without department, RalveTiaEsActivo alone decides whether inSucursal is
                        // spliced in.
                        if (RalveTiaEsActivo)
                        {
                            // Department and sucursal conditions only.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                            "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                            "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // Department condition only, summing over all sucursales.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                            "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                            "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                       

                        cmd = new SqlCommand(strQuery, conn);
                    }
                    else
                    {
                        // Department, brand and group lists all given.
                        if (RalveTiaEsActivo)
                        {
                            // Every list condition applies at once, each list matched with IN.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                            "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAEXISTENCIA.IdSucursal IN (" + inSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                            "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";

                        }
                        else
                        {
                            // Department, group and brand conditions without sucursal.
                            strQuery = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA " +
                         "FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                         "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                         "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + inDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + inGrupo + ") AND TBAPRODUCTO.IDMARCA IN (" + inMarca + ") " +
                         "GROUP BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                       
                        cmd = new SqlCommand(strQuery, conn);
                    }
                }

                // Every gathered parameter is attached, including ones whose placeholders the
                // chosen text does not contain. For example, @suc0 is attached even when
                // RalveTiaEsActivo is false.
                cmd.Parameters.AddRange(parametros.ToArray());

                // DataTable.Load reads the whole result, giving the columns GRUPO, CODIGO,
                // CODIGO2, NOMBRE and EXISTENCIA, ordered by NOMBRE.
                dt.Load(cmd.ExecuteReader());
                // Reached only after the load finishes without an exception.
                conn.Close();

            }
            catch (Exception ex)
            {
                // Any failure from opening, running or loading reaches the caller, and no partly
                // filled table is returned.
                throw ex;
            }

            // Holds the loaded rows, or no rows when nothing matched.
            return dt;

        }

        /// <summary>
        /// Turns a comma-separated value list into SqlParameters appended to the caller's list. It
        /// returns their names joined by commas, ready to place inside an IN (...) clause.
        /// </summary>
        private static string ParametrosIn(string prefijo, string valores, List<SqlParameter> parametros)
        {
            // Collects the generated names in the same order their parameters are added.
            List<string> nombres = new List<string>();

            // A null or empty list adds no parameters and returns an empty string.
            if (!string.IsNullOrEmpty(valores))
            {
                // Empty pieces are kept: "1,,2" yields three parameters, the middle one with an
                // empty string value, and "1," yields a second parameter valued "".
                string[] partes = valores.Split(',');
                // Index i sets both the name suffix and the position in the returned list.
                for (int i = 0; i < partes.Length; i++)
                {
                    // The name is the prefix plus the index, so "@dep" with three pieces gives
                    // @dep0, @dep1 and @dep2. Calling twice with the same prefix into one list
                    // would repeat names.
                    string nombre = prefijo + i;
                    // Recorded here so the returned text matches the parameters added on the next
                    // line.
                    nombres.Add(nombre);
                    // Whitespace is trimmed first, then single quotes, so " '12' " becomes "12".
                    // "' 12'" keeps its inner space as " 12". The value is passed as a string.
                    parametros.Add(new SqlParameter(nombre, partes[i].Trim().Trim('\'')));
                }
            }

            // Returns, for example, "@suc0,@suc1" for "3,5", or an empty string when no parameters
            // were made.
            return string.Join(",", nombres);
        }
    }
}
