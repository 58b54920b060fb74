/*
 * Builds price-list reports from the TBAPRODUCTO table on SQL Server and returns each one as a
 * DataTable. GetListaPrecios and GetListaPreciosCosto follow the same path: open a connection,
 * choose one of eight query shapes from which of the department, brand and group filters are
 * filled, and run the query. GetListaPreciosCosto also returns the COSTO column. Each
 * comma-separated filter goes through ParametrosListaIn, which writes one named placeholder per
 * item into the IN clause and adds a matching SqlParameter to a list shared for that call. That
 * list is attached to the command only after the text is built, just before execution.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        private static string ParametrosListaIn(string lista, string prefijo, List<SqlParameter> parametros)
        {
            List<string> nombres = new List<string>();
            // Split keeps empty pieces, so "1,,2" gives three items and the middle one binds an
            // empty string rather than being dropped.
            string[] valores = lista.Split(',');
            for (int i = 0; i < valores.Length; i++)
            {
                string valor = valores[i].Trim();
                // Removes one pair of surrounding single quotes, so quoted and unquoted lists bind
                // the same values. The length check stops a lone "'" from matching as both its
                // opening and closing quote, so it is kept as is.
                if (valor.Length >= 2 && valor.StartsWith("'") && valor.EndsWith("'"))
                {
                    valor = valor.Substring(1, valor.Length - 2);
                }
                // The parameter name comes from the prefix and the item's position in the list.
                // Each filter passes its own prefix, so lists for different filters in one query
                // never share a name.
                string nombre = prefijo + "_" + i;
                nombres.Add(nombre);
                parametros.Add(new SqlParameter(nombre, valor));
            }
            // Returns only the placeholder names joined by commas. The values themselves reach SQL
            // Server only through the SqlParameter objects added to parametros.
            return string.Join(",", nombres);
        }

        /// <summary>
        /// Returns code, secondary code, name and PRICE1 to PRICE6 for products with ACTIVO = '-1'
        /// and INGREDIENTE other than '-1', ordered by NOMBRE. Each of IdDepartamento, IdMarca and
        /// IdGrupo is either empty, meaning no filter, or a comma-separated list that becomes an IN
        /// filter. IdSucursal is not read.
        /// </summary>
        public static DataTable GetListaPrecios(string IdSucursal, string IdMarca, string IdGrupo, string IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtRetorno = new DataTable();
            // The connection is closed in the finally block, so it is released whether the query
            // succeeds or throws.
            SqlConnection connection = new SqlConnection(connString);
            try
            {
                String queryString;

                connection.Open();

                // Left unassigned so that the compiler requires every branch below to create the
                // command before it is used after the branching.
                SqlCommand cmd;
                // Collects the parameters that ParametrosListaIn creates while the query text is
                // built. They are added to the command only after the branch has chosen its text.
                List<SqlParameter> parametros = new List<SqlParameter>();

                // The first level splits on whether a department filter is present. Each half then
                // handles four cases: group only, brand only, neither, and both.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group filter only: the query restricts IDGRUPO and ignores brand.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        // Both branches under RalveTiaEsActivo build the same query text, so
                        // the flag does not change the result here.
                        if (RalveTiaEsActivo == true)
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                            cmd = new SqlCommand(queryString, connection);
                        }
                        else
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                            cmd = new SqlCommand(queryString, connection);
                        }
                    }
                    else
                    {
                        // Brand filter only: the query restricts IDMARCA.
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                            else
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                                cmd = new SqlCommand(queryString, connection);
                            }
                        }
                        else
                        {
                            // Neither brand nor group is set, so this query adds no parameters and
                            // only the ACTIVO and INGREDIENTE conditions apply.
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo == true)
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                                else
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                            }
                            else
                            {
                                // Reached only when both brand and group are non-empty, because
                                // every other combination was handled above. Both IN lists apply
                                // together, with group placeholders added to parametros before
                                // brand placeholders.
                                if (RalveTiaEsActivo == true)
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                                else
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With a department filter, each query starts with an IDDEPARTAMENTO IN list
                    // and then adds the same group and brand cases as above.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                        cmd = new SqlCommand(queryString, connection);
                    }
                    else
                    {
                        // Department and brand filters without a group filter.
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                            cmd = new SqlCommand(queryString, connection);
                            cmd.Parameters.AddWithValue("@IDMARCA", IdMarca);
                            cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                        }
                        else
                        {
                            // Department filter alone: only the department placeholders are added
                            // to parametros.
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                            else
                            {
                                // All three filters are set, so the result must match department,
                                // group and brand together.
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                        }
                    }
                }

                // Adds the placeholder parameters gathered while the query text was built. Each
                // name is unique because of the per-filter prefix and index, so the names in the
                // text match the parameters here.
                cmd.Parameters.AddRange(parametros.ToArray());
                // Runs the query and fills dtRetorno with its rows. If nothing matches, the table
                // has the selected columns and no rows.
                dtRetorno.Load(cmd.ExecuteReader());

            }
            catch (Exception ex)
            {
                // Any failure from opening, building or running the query goes to the caller, and
                // no partial table is returned.
                throw ex;
            }
            finally
            {
                // Runs on both success and failure, so the connection is closed before the method
                // returns or the exception leaves it.
                connection.Close();
            }

            // Reached only after a successful load.
            return dtRetorno;
        }

        /// <summary>
        /// Same filters, branching and product conditions as GetListaPrecios, but every query also
        /// selects TBAPRODUCTO.COSTO after PRICE6. The returned table therefore has one more
        /// column, COSTO. IdSucursal is not read here either.
        /// </summary>
        public static DataTable GetListaPreciosCosto(string IdSucursal, string IdMarca, string IdGrupo, string IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtRetorno = new DataTable();
            SqlConnection connection = new SqlConnection(connString);
            try
            {
                String queryString;

                connection.Open();

                SqlCommand cmd;
                // Shared by every ParametrosListaIn call in this method and attached to the
                // command once, after the branching.
                List<SqlParameter> parametros = new List<SqlParameter>();

                // The department split, and the group, brand, neither and both cases inside it,
                // follow the same order as in GetListaPrecios. A change to the filter logic in one
                // method has to be made in both to keep the two reports matching.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo == true)
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                            cmd = new SqlCommand(queryString, connection);
                        }
                        else
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                            cmd = new SqlCommand(queryString, connection);
                        }
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo == true)
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                            else
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                                cmd = new SqlCommand(queryString, connection);
                            }
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo == true)
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                                else
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                            }
                            else
                            {
                                if (RalveTiaEsActivo == true)
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                                else
                                {
                                    queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                    cmd = new SqlCommand(queryString, connection);
                                }
                            }
                        }
                    }
                }
                else
                {
                    // With a department filter, the department placeholders come first in
                    // parametros, followed by any group or brand placeholders.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                        cmd = new SqlCommand(queryString, connection);
                    }
                    else
                    {
                        if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                        {
                            queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";

                            cmd = new SqlCommand(queryString, connection);
                            cmd.Parameters.AddWithValue("@IDMARCA", IdMarca);
                            cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento);
                        }
                        else
                        {
                            if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                            {
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                            else
                            {
                                // All three filters are present. The IN lists are joined with AND,
                                // so a product must match at least one value in each list.
                                queryString = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6,TBAPRODUCTO.COSTO FROM TBAPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + ParametrosListaIn(IdDepartamento, "@IDDEPARTAMENTO", parametros) + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + ParametrosListaIn(IdGrupo, "@IDGRUPO", parametros) + ") AND TBAPRODUCTO.IDMARCA IN (" + ParametrosListaIn(IdMarca, "@IDMARCA", parametros) + ") ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(queryString, connection);
                            }
                        }
                    }
                }

                // Attaches the generated placeholder parameters, which are named @PREFIX_index, to
                // the command before it runs.
                cmd.Parameters.AddRange(parametros.ToArray());
                // Loads the result, including COSTO, into the table returned to the caller.
                dtRetorno.Load(cmd.ExecuteReader());

            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the connection on every path, including when the exception from the catch
                // block is leaving the method.
                connection.Close();
            }

            // Returns the filled table. An empty result is a table with its columns and no rows,
            // not null.
            return dtRetorno;
        }
    }
}
