/*
 * Runs two SQL Server inventory reports and returns each result as a DataTable. One lists active,
 * non-ingredient products whose stock rows read zero; the other lists active, non-ingredient
 * products with summed stock plus group and brand labels. Both open a connection from the given
 * string and expand each comma-separated id filter through ListaParametros into numbered
 * parameters. They splice only the returned placeholder names into SQL text chosen by which
 * filters are present, then attach the parameters, load the reader into a new table and close the
 * connection. The id values themselves reach the server only as parameter values, never as part of
 * the text.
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
        #region Inventario de Productos en Cero
        /// <summary>
        /// Returns one row per product with CODIGO, CODIGO2, NOMBRE and summed EXISTENCIA. Each
        /// filter string is a comma-separated id list, and null or empty means no filter on that
        /// column. OrdenarPor 1 sorts by name ascending, 2 by code ascending and 3 by summed stock
        /// descending; null or any other value leaves the row order to the server.
        /// </summary>
        public static DataTable GetProductosExistencia0(string IdSucursal, string IdDepartamento, string IdMarca, string IdGrupo, int? OrdenarPor, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtResult = new DataTable();
            try
            {
                string sCadena;
                SqlConnection oConn = new SqlConnection(connString);
                oConn.Open();

                // Every supplied filter is turned into parameters before any SQL text is built, so
                // the placeholder names used in the strings below match what is added after the branches.
                List<SqlParameter> parametros = new List<SqlParameter>();
                // Example: IdSucursal "1,2" gives sSucursales "@IdSucursal0,@IdSucursal1". A null
                // or empty filter comes back unchanged, and no branch below splices it in, because
                // each IN clause is added only when its filter is non-empty.
                string sSucursales = ListaParametros(parametros, "@IdSucursal", IdSucursal);
                string sDepartamentos = ListaParametros(parametros, "@IdDepartamento", IdDepartamento);
                string sMarcas = ListaParametros(parametros, "@IdMarca", IdMarca);
                string sGrupos = ListaParametros(parametros, "@IdGrupo", IdGrupo);

                // C# definite assignment requires cmd to be set on every path before it is used
                // after the branches, and each of the eight branches creates it.
                SqlCommand cmd;
                // Eight query shapes come from two tests: whether a department list is given, and
                // then the four combinations of brand and group being empty or not. The branch
                // filter is appended afterwards in every shape.
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group list only: the product must have an IDGRUPO in that list.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        // Both values of RalveTiaEsActivo produce the same text in every branch of
                        // this method, so the flag does not change this report's output.
                        if (RalveTiaEsActivo)
                        {
                            // The WHERE test on TBAEXISTENCIA.EXISTENCIA rejects the NULL-extended
                            // rows the LEFT JOIN would otherwise keep, so a product with no stock
                            // row at all is not listed. A NULL INGREDIENTE also fails the <> test
                            // and drops the row.
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ")";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ")";
                        }
                        // The branch test joins the WHERE clause before grouping. A product
                        // therefore appears if any selected branch holds a zero row, even when
                        // another branch holds stock, and the sum covers only the zero rows.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        // IDPRODUCTO is in GROUP BY so two products sharing name and codes stay as
                        // separate rows. Each CASE yields NULL unless @OrdenarPor matches its
                        // number, so at most one sort key takes effect. With 3, every sum is zero
                        // because only zero rows pass the filter, which leaves all rows tied.
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        // AddWithValue boxes the nullable int, so a null OrdenarPor becomes a null
                        // Value here; the step after the branches replaces it.
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE  TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDMARCA IN (" + sMarcas + ")";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDMARCA IN (" + sMarcas + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else
                    {
                        if(RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ") AND IDMARCA IN (" + sMarcas + ")";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ") AND IDMARCA IN (" + sMarcas + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                }
                else 
                {
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if(RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ")";
                        }
                        else
                        { 
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDMARCA IN (" + sMarcas + ")";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDMARCA IN (" + sMarcas + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                    else 
                    {
                        if (RalveTiaEsActivo)
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ") AND IDMARCA IN (" + sMarcas + ")";
                        }
                        else
                        {
                            sCadena = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO " +
                                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                                            "WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + sDepartamentos + ") AND TBAEXISTENCIA.EXISTENCIA = '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                                            "AND IDGRUPO IN (" + sGrupos + ") AND IDMARCA IN (" + sMarcas + ")";
                        }
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sCadena += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sSucursales + ")";
                        }
                        sCadena += " GROUP BY TBAPRODUCTO.NOMBRE, TBAPRODUCTO.CODIGO, TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO2 " +
                                    "ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC, CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, CASE WHEN @OrdenarPor = 3 THEN SUM(TBAEXISTENCIA.EXISTENCIA) END DESC";

                        cmd = new SqlCommand(sCadena, oConn);
                        cmd.Parameters.AddWithValue("@OrdenarPor", OrdenarPor);
                    }
                }

                // SqlClient treats a parameter whose Value is a null reference as not supplied,
                // and the command fails. DBNull sends SQL NULL instead, which makes every CASE in
                // the ORDER BY yield NULL.
                cmd.Parameters["@OrdenarPor"].Value = (object)OrdenarPor ?? DBNull.Value;
                // The list parameters are attached only now because cmd exists only after the
                // branches. In this method each one is referenced by the chosen text, since every
                // non-empty filter produced both its parameters and its IN clause.
                cmd.Parameters.AddRange(parametros.ToArray());

                // DataTable.Load takes its columns from the reader's schema, so the table holds
                // CODIGO, CODIGO2, NOMBRE and EXISTENCIA in that order.
                dtResult.Load(cmd.ExecuteReader());

                oConn.Close();

            }
            catch (Exception ex)
            {
                // Any failure while opening, building or executing is passed on to the caller, and
                // no table is returned in that case.
                throw ex;
            }
            return dtResult;
        }
        #endregion

        #region Grupos y Marcas
        /// <summary>
        /// Lists active, non-ingredient products with summed stock and labelled group and brand,
        /// ordered by group, brand, code and name. IdSucursal and IdGrupo are comma-separated id
        /// lists, and a null or empty IdGrupo means all groups. RalveTiaEsActivo chooses whether
        /// stock is limited to the listed branches.
        /// </summary>
        public static DataTable GetProductosGrupoMarca(string IdSucursal, string IdGrupo, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtResult = new DataTable();
            try
            {
                string sCadena;
                SqlConnection oConn = new SqlConnection(connString);
                oConn.Open();

                List<SqlParameter> parametros = new List<SqlParameter>();
                string sSucursales = ListaParametros(parametros, "@IdSucursal", IdSucursal);
                string sGrupos = ListaParametros(parametros, "@IdGrupo", IdGrupo);

                SqlCommand cmd;

                // Four query texts come from two tests: whether a group list is given, and whether
                // the flag limits stock to the branch list.
                if (string.IsNullOrEmpty(IdGrupo))
                {
                    // With the flag set, sSucursales is spliced into both the join condition and
                    // the WHERE clause without a check, so this text needs a non-empty IdSucursal.
                    if(RalveTiaEsActivo)
                    {
                        // NULL and 'No Especificado' descriptions are both labelled 'Sin Grupo' or
                        // 'Sin Marca', but grouping and ordering use the raw descriptions. The two
                        // cases therefore stay in separate rows and sort apart, with NULL first in
                        // ascending order. GROUP BY leaves out IDPRODUCTO, so products with equal
                        // code, second code, name, group and brand merge into one row with their
                        // stock summed.
                        sCadena = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA," +
                                            "CASE WHEN TBAMARCA.DESCRIPCION IS NULL THEN 'Sin Marca' WHEN TBAMARCA.DESCRIPCION='No Especificado' THEN 'Sin Marca' ELSE TBAMARCA.DESCRIPCION END AS MARCA FROM TBAPRODUCTO " +
                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal IN ("+ sSucursales +") "+
                                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                                            "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA " +
                                            "WHERE TBAEXISTENCIA.IDSUCURSAL IN ("+ sSucursales +") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                            "GROUP BY TBAGRUPO.DESCRIPCION, TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE";
                    }
                    else
                    {
                        // Without the flag no branch test is applied. Stock is summed over every
                        // branch, and a product with no stock rows stays in the result with a NULL
                        // EXISTENCIA.
                        sCadena = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA," +
                                            "CASE WHEN TBAMARCA.DESCRIPCION IS NULL THEN 'Sin Marca' WHEN TBAMARCA.DESCRIPCION='No Especificado' THEN 'Sin Marca' ELSE TBAMARCA.DESCRIPCION END AS MARCA FROM TBAPRODUCTO " +
                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                                            "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA " +
                                            "WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                            "GROUP BY TBAGRUPO.DESCRIPCION, TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE";
                    }
                    

                    cmd = new SqlCommand(sCadena, oConn);
                }
                else
                {
                    if(RalveTiaEsActivo)
                    {
                        // Same as the flagged text for all groups, plus the TBAPRODUCTO.IDGRUPO IN
                        // test on the group placeholders. The WHERE test on IDSUCURSAL still drops
                        // products with no stock row in the listed branches.
                        sCadena = "SELECT CASE WHEN TBAGRUPO.DESCRIPCION IS NULL THEN 'Sin Grupo' WHEN TBAGRUPO.DESCRIPCION='No Especificado' THEN 'Sin Grupo' ELSE TBAGRUPO.DESCRIPCION END AS GRUPO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA," +
                                            "CASE WHEN TBAMARCA.DESCRIPCION IS NULL THEN 'Sin Marca' WHEN TBAMARCA.DESCRIPCION='No Especificado' THEN 'Sin Marca' ELSE TBAMARCA.DESCRIPCION END AS MARCA FROM TBAPRODUCTO " +
                                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IdSucursal IN (" + sSucursales + ") " +
                                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                                            "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA " +
                                            "WHERE IDSUCURSAL IN (" + sSucursales + ") AND TBAPRODUCTO.IDGRUPO IN (" + sGrupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                                            "GROUP BY TBAGRUPO.DESCRIPCION, TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE";
                    }
                    else
                    {
                        // This text returns the raw group description column, named DESCRIPCION,
                        // and summed EXISTENCIA, and it applies no NULL/'No Especificado'
                        // labelling, so its column names differ from the other three queries.
                        sCadena = "SELECT TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAMARCA.DESCRIPCION AS MARCA FROM TBAPRODUCTO " +
                            "LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO " +
                            "LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO " +
                            "LEFT JOIN TBAMARCA ON TBAPRODUCTO.IDMARCA = TBAMARCA.IDMARCA " +
                            "WHERE TBAPRODUCTO.IDGRUPO IN (" + sGrupos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' " +
                            "GROUP BY TBAGRUPO.DESCRIPCION, TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAGRUPO.DESCRIPCION,TBAMARCA.DESCRIPCION, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE";
                    }
                    

                    cmd = new SqlCommand(sCadena, oConn);
                }

                // Branch parameters are added even when the chosen text does not reference them.
                // This is accepted in the same way as in GetProductosExistencia0.
                cmd.Parameters.AddRange(parametros.ToArray());

                // Columns come from the chosen text. Callers reading the group column by name get
                // GRUPO from three texts but DESCRIPCION from the unflagged text with a group
                // list, so they must handle both names.
                dtResult.Load(cmd.ExecuteReader());

                oConn.Close();

            }
            catch (Exception ex)
            {
                // As in the other report, any failure reaches the caller unchanged and no table is
                // returned.
                throw ex;
            }
            return dtResult;
        }
        #endregion

        private static string ListaParametros(List<SqlParameter> parametros, string prefijo, string valores)
        {
            // Null or empty input adds no parameters and returns the input unchanged, so callers
            // get null or an empty string, which must not be spliced into an IN clause.
            if (string.IsNullOrEmpty(valores))
                return valores;

            List<string> nombres = new List<string>();
            // Split keeps empty entries, so "3,,4" or a trailing comma yields a parameter whose
            // value is an empty string.
            string[] partes = valores.Split(',');
            for (int i = 0; i < partes.Length; i++)
            {
                // The index suffix keeps names unique within one list, so @IdGrupo1 and @IdGrupo10
                // are distinct. None of the four prefixes used in this class begins another, so
                // lists sharing one command cannot produce the same name.
                string nombre = prefijo + i;
                // Whitespace is trimmed before quotes, so an item written as " '7' " loses both
                // and is sent as "7". The value goes as a string, and SQL Server converts it when
                // compared with a column of another type.
                parametros.Add(new SqlParameter(nombre, partes[i].Trim().Trim('\'')));
                nombres.Add(nombre);
            }
            // Names are joined in the same order as their values, matching the order in which they
            // were added to parametros.
            return string.Join(",", nombres);
        }
    }
}
