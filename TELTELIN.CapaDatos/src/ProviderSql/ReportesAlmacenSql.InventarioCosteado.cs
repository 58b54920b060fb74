/*
 * Runs three read-only stock reports against SQL Server and returns each result as a DataTable.
 * The reports read tables of products, stock per branch and product groups. Two of the reports
 * take comma-separated id lists. ParametrosLista turns each list into numbered SqlParameter
 * placeholders, adds them to one shared list, and returns the placeholder names. The calling
 * method then picks a fixed SQL text based on which filters are empty, pastes those names into its
 * IN clauses, and attaches the whole shared list to the command. Each method opens its own
 * connection from the given connection string, loads the full reader into the table, and closes
 * the connection after loading.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.ProviderSql;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        /// <summary>
        /// Returns one row per product with code, second code, name, summed stock and cost, ordered
        /// by name. The query is one of sixteen fixed texts. The choice depends on three things:
        /// whether a department list is present, which of four brand and group combinations applies
        /// (group only, brand only, neither, both), and whether RalveTiaEsActivo is true with a
        /// non-empty branch list. Each list argument may hold several ids separated by commas. A
        /// null or empty brand, group or department argument leaves that column unfiltered.
        /// </summary>
        public static DataTable GetInventarioCosteadoExistencia(string IdSucursal, string IdMarca, string IdGrupo, string IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                SqlConnection sqlConn = new SqlConnection(connString);
                sqlConn.Open();
                SqlCommand sqlComm;
                string sql;
                List<SqlParameter> parametros = new List<SqlParameter>();
                // Lists are built in the order branch, brand, group, department, and each
                // placeholder number continues from the shared list's count. For example,
                // IdSucursal "3,4", an empty IdMarca and IdGrupo "7" give @IDSUCURSAL0,
                // @IDSUCURSAL1 and @IDGRUPO2. The empty brand list adds nothing and returns an
                // empty string.
                string sucursales = ParametrosLista(IdSucursal, "@IDSUCURSAL", parametros);
                string marcas = ParametrosLista(IdMarca, "@IDMARCA", parametros);
                string grupos = ParametrosLista(IdGrupo, "@IDGRUPO", parametros);
                string departamentos = ParametrosLista(IdDepartamento, "@IDDEPARTAMENTO", parametros);
                // Every text below uses a list inside IN (...) only when its argument is
                // non-empty. That is exactly when ParametrosLista returned names, so no chosen
                // text contains an empty IN ().
                if (string.IsNullOrEmpty(IdDepartamento))
                {
                    // Group only: brand is empty and group is set. In every variant, the WHERE
                    // test TBAEXISTENCIA.EXISTENCIA > '0' drops products for which the LEFT JOIN
                    // found no stock row, because that column is NULL for them. So only products
                    // with at least one positive stock row are listed, and SUM adds only those
                    // positive rows.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        // In cloud mode with a branch list, the branch filter appears both in the
                        // join condition and in the WHERE clause. The query then only sums stock
                        // rows of the requested branches. Outside cloud mode, or with an empty
                        // list, there is no branch filter, and stock is summed across every
                        // branch.
                        if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        else
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        sqlComm = new SqlCommand(sql, sqlConn);
                    }
                    else
                    {
                        // Brand only: IdMarca is set and IdGrupo is empty, so the IN clause uses
                        // the brand placeholders.
                        if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            else
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            sqlComm = new SqlCommand(sql, sqlConn);
                        }
                        else
                        {
                            // Neither brand nor group is set. Only the ACTIVO, INGREDIENTE and
                            // stock tests remain, plus the branch filter when RalveTiaEsActivo and
                            // IdSucursal allow it.
                            if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                else
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                sqlComm = new SqlCommand(sql, sqlConn);
                            }
                            else
                            {
                                // This point is reached only when both brand and group are set,
                                // since the three tests above cover every other combination. Both
                                // IN clauses are joined with AND, so a product must match one
                                // listed group and one listed brand.
                                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                else
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                sqlComm = new SqlCommand(sql, sqlConn);
                            }
                        }
                    }
                }
                else
                {
                    // With a department list, the same four brand and group cases repeat. Each
                    // adds TBAPRODUCTO.IDDEPARTAMENTO IN (...) as its first WHERE condition,
                    // placed ahead of the branch condition when that one is present.
                    if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        else
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                        sqlComm = new SqlCommand(sql, sqlConn);
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            else
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                            sqlComm = new SqlCommand(sql, sqlConn);
                        }
                        else
                        {
                            // Department set, brand and group both empty: only the department list
                            // and, when it applies, the branch list narrow the rows.
                            if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                            {
                                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                else
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                sqlComm = new SqlCommand(sql, sqlConn);
                            }
                            else
                            {
                                // Department, brand and group all set: all three IN clauses must
                                // hold at once, joined with AND.
                                if (RalveTiaEsActivo && !string.IsNullOrEmpty(IdSucursal))
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                else
                                    sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.COSTO FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAEXISTENCIA.EXISTENCIA > '0' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAPRODUCTO.COSTO ORDER BY TBAPRODUCTO.NOMBRE";
                                sqlComm = new SqlCommand(sql, sqlConn);
                            }
                        }
                    }
                }
                // The whole list is attached after the text is chosen, with one placeholder per
                // comma-separated piece of every non-empty argument. A non-empty branch list
                // therefore adds its parameters here even in a variant whose text has no branch
                // condition.
                sqlComm.Parameters.AddRange(parametros.ToArray());
                // DataTable.Load reads the reader to its end, so the returned table's columns are
                // those of the chosen SELECT, in the same order.
                dt.Load(sqlComm.ExecuteReader());
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        public static DataTable GetProductosAgrupadosExistencia(int? IdGrupo, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                SqlConnection sqlConn = new SqlConnection(connString);
                sqlConn.Open();
                SqlCommand sqlComm;
                string sql;
                if (IdGrupo == null)
                {
                    // TBAGRUPO is joined with LEFT JOIN, so a product whose group has no TBAGRUPO
                    // row still appears, with a NULL description. SQL Server sorts NULL first in
                    // ascending order, so such rows come before the named groups.
                    sql = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE,TBAGRUPO.DESCRIPCION, TBAPRODUCTO.CODIGO2 ORDER BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.NOMBRE";
                    sqlComm = new SqlCommand(sql, sqlConn);
                }
                else
                {
                    sql = "SELECT TBAPRODUCTO.IDPRODUCTO,TBAGRUPO.DESCRIPCION,TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO LEFT JOIN TBAGRUPO ON TBAPRODUCTO.IDGRUPO = TBAGRUPO.IDGRUPO WHERE TBAPRODUCTO.IDGRUPO=@IDGRUPO AND TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE,TBAGRUPO.DESCRIPCION, TBAPRODUCTO.CODIGO2 ORDER BY TBAGRUPO.DESCRIPCION,TBAPRODUCTO.NOMBRE";
                    sqlComm = new SqlCommand(sql, sqlConn);
                    // Only this branch adds a parameter; the null case runs its text with no
                    // parameters at all.
                    sqlComm.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                }
                dt.Load(sqlComm.ExecuteReader());
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Lists positive stock rows with each product's location, ordered by location, without
        /// summing across branches. Group, brand and branch arguments are comma-separated id lists,
        /// and a null or empty one leaves that column unfiltered. The branch condition here depends
        /// only on IdSucursal being non-empty, unlike GetInventarioCosteadoExistencia, where
        /// RalveTiaEsActivo must also be true.
        /// </summary>
        public static DataTable GetProductosExistenciaOrdenadoUbicacion(string IdSucursal, string IdGrupo, string IdMarca, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                SqlConnection sqlConn = new SqlConnection(connString);
                sqlConn.Open();
                SqlCommand sqlComm;
                string sql;
                List<SqlParameter> parametros = new List<SqlParameter>();
                // Placeholders are numbered in the order branch, group, brand, unlike the costed
                // report's order. For example, IdSucursal "2", an empty IdGrupo and IdMarca "9,
                // '10'" give @IDSUCURSAL0 with value 2, then @IDMARCA1 and @IDMARCA2 with values 9
                // and 10.
                string sucursales = ParametrosLista(IdSucursal, "@IDSUCURSAL", parametros);
                string grupos = ParametrosLista(IdGrupo, "@IDGRUPO", parametros);
                string marcas = ParametrosLista(IdMarca, "@IDMARCA", parametros);
                // Group only: brand is empty and group is set. The same four cases follow as in
                // the costed report: group only, brand only, neither, both.
                if (string.IsNullOrEmpty(IdMarca) && !string.IsNullOrEmpty(IdGrupo))
                {
                    // There is no GROUP BY, so each matching TBAEXISTENCIA row becomes its own
                    // result row. A product with positive stock in two branches appears twice
                    // unless a branch list narrows the rows.
                    if (RalveTiaEsActivo)
                        sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + grupos + ")";
                    else
                        sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + grupos + ")";
                    // The branch condition is appended after the other WHERE tests and before
                    // ORDER BY, because ORDER BY must come last in the statement.
                    if (!string.IsNullOrEmpty(IdSucursal))
                    {
                        sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ")";
                    }
                    sql += " ORDER BY TBAPRODUCTO.UBICACION";
                    sqlComm = new SqlCommand(sql, sqlConn);
                }
                else
                {
                    // Brand only: IdMarca is set and IdGrupo is empty.
                    if (!string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + marcas + ")";
                        else
                            sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA IN (" + marcas + ")";
                        // Continuing the example above, the brand-only text ends with IDMARCA IN
                        // (@IDMARCA1,@IDMARCA2) AND TBAEXISTENCIA.IDSUCURSAL IN (@IDSUCURSAL0)
                        // ORDER BY TBAPRODUCTO.UBICACION.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ")";
                        }
                        sql += " ORDER BY TBAPRODUCTO.UBICACION";
                        sqlComm = new SqlCommand(sql, sqlConn);
                    }
                    else
                    {
                        // Neither brand nor group is set, so only the stock, ACTIVO and
                        // INGREDIENTE tests remain before the optional branch condition.
                        if (string.IsNullOrEmpty(IdMarca) && string.IsNullOrEmpty(IdGrupo))
                        {
                            if (RalveTiaEsActivo)
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                            else
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1'";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ")";
                            }
                            sql += " ORDER BY TBAPRODUCTO.UBICACION";
                            sqlComm = new SqlCommand(sql, sqlConn);
                        }
                        else
                        {
                            // Reached only when both brand and group are set. A row must match one
                            // listed group and one listed brand.
                            if (RalveTiaEsActivo)
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ")";
                            else
                                sql = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA,TBAPRODUCTO.UBICACION FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.EXISTENCIA > '0' AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO IN (" + grupos + ") AND IDMARCA IN (" + marcas + ")";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql += " AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ")";
                            }
                            sql += " ORDER BY TBAPRODUCTO.UBICACION";
                            sqlComm = new SqlCommand(sql, sqlConn);
                        }
                    }
                }
                // The list is attached once, after the text is complete. The placeholder names
                // pasted into the text and the parameters come from the same ParametrosLista
                // calls, so they match.
                sqlComm.Parameters.AddRange(parametros.ToArray());
                dt.Load(sqlComm.ExecuteReader());
                sqlConn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        private static string ParametrosLista(string valores, string prefijo, List<SqlParameter> parametros)
        {
            // A null or empty valores adds no parameter and returns an empty string. Callers test
            // the same argument before using the result in SQL.
            if (string.IsNullOrEmpty(valores))
                return string.Empty;
            List<string> nombres = new List<string>();
            foreach (string valor in valores.Split(','))
            {
                // Each name is prefijo followed by the list's count before adding. For example, a
                // list that already holds two parameters gives @IDGRUPO2 next, so separate calls
                // never reuse a name.
                string nombre = prefijo + parametros.Count;
                // Each piece is trimmed of spaces first and then of single quotes, so " '7'"
                // becomes 7. The value is passed as a string. An empty piece, as in "1,,2", or
                // whitespace-only input still yields a parameter whose value is an empty string.
                parametros.Add(new SqlParameter(nombre, valor.Trim().Trim('\'')));
                nombres.Add(nombre);
            }
            return string.Join(",", nombres);
        }
    }
}
