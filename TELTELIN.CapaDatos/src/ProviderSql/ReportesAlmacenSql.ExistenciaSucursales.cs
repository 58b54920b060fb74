/*
 * Builds inventory report queries for SQL Server and returns each result as a DataTable. Each
 * query method first passes its comma-separated ID lists through ListaParametros, which collects
 * one named SqlParameter per ID and returns the matching placeholder text. That text is spliced
 * into IN (...) clauses of a SELECT picked by which lists are empty, and the collected parameters
 * are attached to the command just before it runs. The RalveTiaEsActivo flag decides whether the
 * branch list filters the rows. Each query method opens its own connection from connString, loads
 * the reader into a new table and closes the connection after a successful load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;


namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {        
        private static string ListaParametros(string lista, string prefijo, List<SqlParameter> parametros)
        {
            // A null or empty list is returned unchanged and adds no parameters. The callers'
            // later IsNullOrEmpty tests therefore still see the list as absent and leave that
            // filter out.
            if (String.IsNullOrEmpty(lista))
                return lista;
            // Empty entries are kept. "3,,5" yields three values, the middle one an empty string,
            // and each still gets its own parameter.
            string[] valores = lista.Split(',');
            string[] nombres = new string[valores.Length];
            for (int i = 0; i < valores.Length; i++)
            {
                // Names are the prefix plus the zero-based position. Each call in this class uses
                // a different prefix, so names from different lists cannot collide in one command.
                // Duplicate IDs simply get separate names.
                nombres[i] = prefijo + i;
                // Surrounding spaces are trimmed first, then single quotes, so " '7' " and "7"
                // give the same value. Every value is passed as a string.
                parametros.Add(new SqlParameter(nombres[i], valores[i].Trim().Trim('\'')));
            }
            // The caller puts this placeholder text inside IN (...), so the list reaches the SQL
            // only as parameter names.
            return String.Join(",", nombres);
        }

        /// <summary>
        /// Lists per-branch stock for active, non-ingredient products, one row per product and
        /// existence row, with the branch name, ordered by product name. Each ID argument is an
        /// optional comma-separated list. Eight query texts cover department present or absent
        /// times the four brand/group combinations, and the flag chooses between two variants of
        /// each.
        /// </summary>
        public static DataTable GetExistenciaSucursales(string IdSucursal, string IdProducto, string IdDepartamento, string IdMarca, string IdGrupo, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtDatos = new DataTable();
            List<SqlParameter> parametros = new List<SqlParameter>();
            // Keeps the caller's raw department list before the next lines overwrite
            // IdDepartamento with placeholder text. It is used only for the @IDDEPARTAMENTO value
            // in the department-only branch.
            string IdDepartamentoValor = IdDepartamento;
            // After these calls each Id* variable holds placeholder text, or stays null/empty when
            // its list was not given. All parameters gathered here are attached together later,
            // whichever query is chosen.
            IdSucursal = ListaParametros(IdSucursal, "@IDSUCURSAL", parametros);
            IdProducto = ListaParametros(IdProducto, "@IDPRODUCTO", parametros);
            IdDepartamento = ListaParametros(IdDepartamento, "@IDDEPTO", parametros);
            IdMarca = ListaParametros(IdMarca, "@IDMARCA", parametros);
            IdGrupo = ListaParametros(IdGrupo, "@IDGRUPO", parametros);
            try
            {                
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();

                string Statement;
                SqlCommand cmd;

                // The first level of the if tree decides whether a department filter is present.
                // Below it, the same four cases repeat: group only, brand only, neither, and both.
                if (String.IsNullOrEmpty(IdDepartamento))
                {
                    // Group only: the brand list is empty and the group list is not.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        // When the flag is true the query also filters by branch. IdSucursal must
                        // then be non-empty, since its placeholder text goes inside IN (...).
                        if (RalveTiaEsActivo)
                        {
                            // The WHERE tests TBAEXISTENCIA.IDSUCURSAL, so a product with no
                            // existence row in the chosen branches is left out even though the
                            // join is a LEFT JOIN.
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                        }
                        else
                        {
                            // Without the branch filter, rows from every branch are returned. A
                            // product with no existence row appears once, with null existence and
                            // branch name.
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ")";
                        }
                        

                        // The product filter is added only when a product list was given. It is
                        // placed before ORDER BY because the ordering must end the statement.
                        // Every branch below repeats this step.
                        if (String.IsNullOrEmpty(IdProducto))
                        {
                            Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                        }

                        cmd = new SqlCommand(Statement, conn);
                    }
                    else
                    {
                        // Brand only: the brand list is present and the group list is empty.
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo)
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }
                            else
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ")";
                            }

                            if (String.IsNullOrEmpty(IdProducto))
                            {
                                Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                            }
                            else
                            {
                                Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                            }

                            cmd = new SqlCommand(Statement, conn);
                        }
                        else
                        {
                            // Neither brand nor group: only the flag and the optional product list
                            // narrow the active, non-ingredient products.
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo)
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }
                                else
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                                }
                                

                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                                }
                                else
                                {
                                    Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                }

                                cmd = new SqlCommand(Statement, conn);
                            }
                            else
                            {
                                // Reached when both brand and group are present. A product must
                                // match both lists.
                                if (RalveTiaEsActivo)
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }
                                else
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") ";
                                }                                

                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                                }
                                else
                                {
                                    Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                }

                                cmd = new SqlCommand(Statement, conn);
                            }
                        }
                    }

                }
                else
                {
                    // Same four cases as above, but every query starts with
                    // TBAPRODUCTO.IDDEPARTAMENTO IN the expanded department placeholders.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                        }
                        else
                        {
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ")";
                        }
                                                

                        if (String.IsNullOrEmpty(IdProducto))
                        {
                            Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                        }

                        cmd = new SqlCommand(Statement, conn);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo)
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }
                            else
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ")";
                            }
                            

                            if (String.IsNullOrEmpty(IdProducto))
                            {
                                Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                            }
                            else
                            {
                                Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                            }

                            cmd = new SqlCommand(Statement, conn);
                        }
                        else
                        {
                            // Department only. Here the department is compared with the expanded
                            // IN list, so several department IDs can match. The @IDDEPARTAMENTO
                            // parameter is still added to the command but is not referenced.
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo)
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }
                                else
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                                }                                

                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                                }
                                else
                                {
                                    Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                }

                                cmd = new SqlCommand(Statement, conn);
                                cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamentoValor);
                            }
                            else
                            {
                                if (RalveTiaEsActivo)
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }
                                else
                                {
                                    Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA, TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBAEXISTENCIA.IdSucursal = TBASUCURSAL.IDSUCURSAL WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + IdDepartamento + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ")";
                                }                                                                

                                if (String.IsNullOrEmpty(IdProducto))
                                {
                                    Statement += " ORDER BY TBAPRODUCTO.NOMBRE";
                                }
                                else
                                {
                                    Statement += " AND TBAPRODUCTO.IDPRODUCTO IN (" + IdProducto + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                }

                                cmd = new SqlCommand(Statement, conn);
                            }
                        }
                    }

                }

                
                

                // Adds every parameter gathered at the top, including ones whose placeholders the
                // chosen text does not contain (for example the branch list when the flag is
                // false).
                cmd.Parameters.AddRange(parametros.ToArray());
                // Executes the command and loads the whole reader into the table. The column names
                // come from the SELECT: CODIGO, CODIGO2, NOMBRE, EXISTENCIA and SUCURSAL.
                dtDatos.Load(cmd.ExecuteReader());

                conn.Close();
            }
            catch (System.Exception ex)
            {
                // Any failure from opening, building or executing propagates to the caller. The
                // connection is only closed on the success path above.
                throw ex;
            }
            return dtDatos;
        }

        /// <summary>
        /// Returns one row per active, non-ingredient product whose IDCATTE is null, with its stock
        /// summed and its unit cost. Optional brand, group and branch lists narrow the rows, and
        /// the four brand/group cases mirror those of GetExistenciaSucursales. There is no
        /// department or product filter, and every query is ordered by product name.
        /// </summary>
        public static DataTable GetInventarioCosteado(string IdSucursal, string IdMarca, string IdGrupo, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtDatos = new DataTable();
            List<SqlParameter> parametros = new List<SqlParameter>();
            IdSucursal = ListaParametros(IdSucursal, "@IDSUCURSAL", parametros);
            IdMarca = ListaParametros(IdMarca, "@IDMARCA", parametros);
            IdGrupo = ListaParametros(IdGrupo, "@IDGRUPO", parametros);
            try
            {
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();

                string Statement;
                SqlCommand cmd;

                // Group only: the brand list is empty and the group list is not.
                if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                {
                    if (RalveTiaEsActivo)
                    {
                        // The branch list is applied both in the join condition and in the WHERE,
                        // so only products with existence rows in the chosen branches remain.
                        // Their stock is summed across those branches: 4 units in branch 1 and 6
                        // in branch 2 give EXISTENCIA 10. The same placeholders appear twice, and
                        // both uses bind to one set of parameters.
                        Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN ("+IdSucursal+ ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                    }
                    else
                    {
                        // Without the flag, stock is summed across every branch. A product with no
                        // existence row still appears, with a null sum because SUM over only nulls
                        // is null.
                        Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                    }
                                               

                    cmd = new SqlCommand(Statement, conn);
                }
                else
                {
                    // Brand only: the brand list is present and the group list is empty.
                    if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else
                        {
                            Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + IdMarca + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        

                        cmd = new SqlCommand(Statement, conn);
                    }
                    else
                    {
                        // Neither brand nor group is given, so only the flag decides between a
                        // branch-limited sum and an all-branch sum.
                        if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo)
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            }
                            else
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            }
                            

                            cmd = new SqlCommand(Statement, conn);
                        }
                        else
                        {
                            // Both brand and group are present. A product must match both lists.
                            if (RalveTiaEsActivo)
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            }
                            else
                            {
                                Statement = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + IdGrupo + ") AND IDMARCA IN (" + IdMarca + ") AND TBAPRODUCTO.IDCATTE IS NULL GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            }                            

                            cmd = new SqlCommand(Statement, conn);
                        }
                    }
                }

                

                // All branch, brand and group parameters are attached, whether or not the chosen
                // text references them.
                cmd.Parameters.AddRange(parametros.ToArray());
                // The result columns are CODIGO, CODIGO2, NOMBRE, EXISTENCIA (the sum) and COSTO.
                // The grouping includes COSTO, so each product yields one row.
                dtDatos.Load(cmd.ExecuteReader());

                conn.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dtDatos;
        }

        /// <summary>
        /// Totals the stock value of active, non-ingredient products per department description, as
        /// stock times unit cost. The only optional filter is the branch list, applied when the
        /// flag is true. There is no ORDER BY, so the row order is whatever the server returns.
        /// </summary>
        public static DataTable GetInventarioCosteadoDepartamentos(string IdSucursal, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtDatos = new DataTable();
            List<SqlParameter> parametros = new List<SqlParameter>();
            IdSucursal = ListaParametros(IdSucursal, "@IDSUCURSAL", parametros);
            try
            {
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();

                string Statement;

                if (RalveTiaEsActivo)
                {
                    // Only existence rows with EXISTENCIA > '0' count. Zero and negative stock add
                    // nothing to a department's total. For example, 3 units at cost 10 and 2 units
                    // at cost 5 in one department give IMPORTE 40. Products with no matching
                    // department fall into a single group with a null DESCRIPCION.
                    Statement = "SELECT TBADEPARTAMENTO.DESCRIPCION, SUM(TBAEXISTENCIA.EXISTENCIA * TBAPRODUCTO.COSTO) AS IMPORTE FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO=TBADEPARTAMENTO.IDDEPARTAMENTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.IDSUCURSAL IN (" + IdSucursal + ") AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBADEPARTAMENTO.DESCRIPCION";
                }
                else
                {
                    // Without the flag, existence rows from all branches are multiplied and summed
                    // together.
                    Statement = "SELECT TBADEPARTAMENTO.DESCRIPCION, SUM(TBAEXISTENCIA.EXISTENCIA * TBAPRODUCTO.COSTO) AS IMPORTE FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBADEPARTAMENTO ON TBAPRODUCTO.IDDEPARTAMENTO = TBADEPARTAMENTO.IDDEPARTAMENTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBADEPARTAMENTO.DESCRIPCION";
                }                            


                SqlCommand cmd = new SqlCommand(Statement, conn);
                // The branch parameters are attached even when the flag is false and the text does
                // not use them.
                cmd.Parameters.AddRange(parametros.ToArray());
                dtDatos.Load(cmd.ExecuteReader());

                conn.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
            return dtDatos;
        }
    }    
}
