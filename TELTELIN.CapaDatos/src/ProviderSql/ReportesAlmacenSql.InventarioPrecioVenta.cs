/*
 * Builds and runs SQL Server queries for warehouse reports: summed product stock with six price
 * columns, the same report limited to positive stock rows, summed stock filtered by lists of
 * departments, groups and brands, and the branch transfers within a date range. The helper
 * ParametrosLista turns a comma-separated id string into numbered parameters. It adds them to the
 * caller's list and returns their names, which the query methods splice into IN clauses before
 * attaching the same list to the command. When RalveTiaEsActivo is false, the branch argument is
 * never read and no branch condition is added. Results come back as a DataTable loaded from a
 * reader, or as a DataSet filled by an adapter.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        private static string ParametrosLista(List<SqlParameter> parametros, string prefijo, string valores)
        {
            // Null becomes an empty string so Split doesn't throw. Splitting an empty string still
            // yields one empty piece, so the result is one parameter holding "" rather than an
            // empty IN list.
            string[] partes = (valores ?? String.Empty).Split(',');
            string[] nombres = new string[partes.Length];
            for (int i = 0; i < partes.Length; i++)
            {
                // The index suffix keeps names unique within one prefix. The prefix keeps this
                // list apart from other lists added to the same command.
                nombres[i] = "@" + prefijo + i;
                parametros.Add(new SqlParameter(nombres[i], partes[i].Trim()));
            }
            // Only parameter names are returned. The SQL text built from them therefore holds
            // placeholders, never the caller's values.
            return String.Join(",", nombres);
        }

        /// <summary>
        /// Returns one row per active product with code, second code, name, stock summed over the
        /// chosen branches and PRECIO1 to PRECIO6, ordered by name. Rows with INGREDIENTE = '-1' or
        /// a non-null IDCATTE are excluded. IdSucursal is a comma-separated list. Department, group
        /// and brand each take a single value, and each is optional.
        /// </summary>
        public static DataTable GetInventarioCosteadoPrecioVenta(string IdSucursal, string IdDepartamento, string IdGrupo, string IdMarca, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                string SQL;
                // Collects the branch parameters first and any optional filter parameters after
                // them. The whole list is attached to the command only once the SQL text is
                // complete.
                List<SqlParameter> parametros = new List<SqlParameter>();
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                if (RalveTiaEsActivo)
                {
                    // The returned names are used twice in the query below, in the join condition
                    // and in WHERE. A parameter defined once can be referenced any number of times
                    // in the text.
                    string sucursales = ParametrosLista(parametros, "IDSUCURSAL", IdSucursal);
                    // The INNER JOIN drops products that have no stock row in the selected
                    // branches, so such products never appear with zero stock.
                    SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ";
                    // A null or empty value skips both the condition and its parameter, so that
                    // filter is simply not applied. The same rule holds for group and brand.
                    if (!String.IsNullOrEmpty(IdDepartamento))
                    {
                        SQL = SQL + " AND IDDEPARTAMENTO = @IDDEPARTAMENTO";
                        parametros.Add(new SqlParameter("@IDDEPARTAMENTO", IdDepartamento));
                    }
                    if (!String.IsNullOrEmpty(IdGrupo))
                    {
                        SQL = SQL + " AND IDGRUPO = @IDGRUPO";
                        parametros.Add(new SqlParameter("@IDGRUPO", IdGrupo));
                    }
                    if (!String.IsNullOrEmpty(IdMarca))
                    {
                        SQL = SQL + " AND IDMARCA = @IDMARCA";
                        parametros.Add(new SqlParameter("@IDMARCA", IdMarca));
                    }
                    // GROUP BY must list every selected column that is not aggregated. Adding a
                    // column to the SELECT means adding it here too, or SQL Server rejects the
                    // query.
                    SQL = SQL + " GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 ORDER BY TBAPRODUCTO.NOMBRE";
                }
                else {
                    // Without the branch flag, stock is summed across every branch and IdSucursal
                    // is ignored. The department, group and brand filters work as in the other
                    // branch.
                    SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO INNER JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ";
                    if (!String.IsNullOrEmpty(IdDepartamento))
                    {
                        SQL = SQL + " AND IDDEPARTAMENTO = @IDDEPARTAMENTO";
                        parametros.Add(new SqlParameter("@IDDEPARTAMENTO", IdDepartamento));
                    }
                    if (!String.IsNullOrEmpty(IdGrupo))
                    {
                        SQL = SQL + " AND IDGRUPO = @IDGRUPO";
                        parametros.Add(new SqlParameter("@IDGRUPO", IdGrupo));
                    }
                    if (!String.IsNullOrEmpty(IdMarca))
                    {
                        SQL = SQL + " AND IDMARCA = @IDMARCA";
                        parametros.Add(new SqlParameter("@IDMARCA", IdMarca));
                    }
                    SQL = SQL + " GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 ORDER BY TBAPRODUCTO.NOMBRE";
                }
                // The command gets the finished text and the full parameter list. Every
                // placeholder in the text has a matching parameter because each was added together
                // with its condition.
                SqlCommand cmd = new SqlCommand(SQL, conn);
                cmd.Parameters.AddRange(parametros.ToArray());
                // DataTable.Load reads the whole result set from the reader into dt.
                dt.Load(cmd.ExecuteReader());
                conn.Close();
            }
            catch (Exception ex)
            {
                // Any failure while opening, building or executing leaves the method through this
                // rethrow, so the caller never receives a partly filled table.
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Same columns, filters and grouping as GetInventarioCosteadoPrecioVenta, but only stock
        /// rows with EXISTENCIA &gt; 0 are counted. The WHERE clause tests TBAEXISTENCIA columns,
        /// so products without a matching stock row are dropped even though the join is a LEFT
        /// JOIN.
        /// </summary>
        public static DataTable GetInventarioCosteadoPrecioVentaExistencia(string IdSucursal, string IdDepartamento, string IdGrupo, string IdMarca, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                string SQL;
                List<SqlParameter> parametros = new List<SqlParameter>();
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                if (RalveTiaEsActivo)
                {
                    string sucursales = ParametrosLista(parametros, "IDSUCURSAL", IdSucursal);
                    // The positive-stock test runs on each stock row before SUM. Example: a
                    // product with rows of 5 and -2 in the chosen branches reports 5, not 3. A
                    // product whose rows are all zero or negative does not appear at all.
                    SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO AND TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") WHERE TBAEXISTENCIA.IDSUCURSAL IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL AND TBAEXISTENCIA.EXISTENCIA > 0 ";
                    if (!String.IsNullOrEmpty(IdDepartamento))
                    {
                        SQL = SQL + " AND IDDEPARTAMENTO = @IDDEPARTAMENTO";
                        parametros.Add(new SqlParameter("@IDDEPARTAMENTO", IdDepartamento));
                    }
                    if (!String.IsNullOrEmpty(IdGrupo))
                    {
                        SQL = SQL + " AND IDGRUPO = @IDGRUPO";
                        parametros.Add(new SqlParameter("@IDGRUPO", IdGrupo));
                    }
                    if (!String.IsNullOrEmpty(IdMarca))
                    {
                        SQL = SQL + " AND IDMARCA = @IDMARCA";
                        parametros.Add(new SqlParameter("@IDMARCA", IdMarca));
                    }
                    // The grouping columns must match the non-aggregated SELECT list, exactly as
                    // in the previous method.
                    SQL = SQL + " GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 ORDER BY TBAPRODUCTO.NOMBRE";
                }
                else {
                    // Without the branch flag, positive stock rows from every branch are summed.
                    SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA,TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL AND TBAEXISTENCIA.EXISTENCIA > 0 ";
                    if (!String.IsNullOrEmpty(IdDepartamento))
                    {
                        SQL = SQL + " AND IDDEPARTAMENTO = @IDDEPARTAMENTO";
                        parametros.Add(new SqlParameter("@IDDEPARTAMENTO", IdDepartamento));
                    }
                    if (!String.IsNullOrEmpty(IdGrupo))
                    {
                        SQL = SQL + " AND IDGRUPO = @IDGRUPO";
                        parametros.Add(new SqlParameter("@IDGRUPO", IdGrupo));
                    }
                    if (!String.IsNullOrEmpty(IdMarca))
                    {
                        SQL = SQL + " AND IDMARCA = @IDMARCA";
                        parametros.Add(new SqlParameter("@IDMARCA", IdMarca));
                    }
                    SQL = SQL + " GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE, TBAPRODUCTO.PRECIO1,TBAPRODUCTO.PRECIO2,TBAPRODUCTO.PRECIO3,TBAPRODUCTO.PRECIO4,TBAPRODUCTO.PRECIO5,TBAPRODUCTO.PRECIO6 ORDER BY TBAPRODUCTO.NOMBRE";
                }
                SqlCommand cmd = new SqlCommand(SQL, conn);
                cmd.Parameters.AddRange(parametros.ToArray());
                dt.Load(cmd.ExecuteReader());
                conn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
        /// <summary>
        /// Lists warehouse movements with IDTIPOMOV = 6, AFECTO = -1 and IDESTATUS = 2 whose date
        /// falls between FechaInicio and FechaFin, ordered by date. Each row carries amounts,
        /// destination and origin branch ids and names, and the user name. TBASUCURSAL is joined
        /// twice under two names, once per branch column. When IdSucursal is null, movements of
        /// every branch are returned.
        /// </summary>
        public static DataSet GetTraspasosEnviados(int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, int IdTipoDoc, string connString)
        {
            DataSet ds = new DataSet();
            try
            {
                // The using block disposes the connection. SqlDataAdapter.Fill opens a closed
                // connection itself and closes it again afterwards, so there is no explicit Open
                // here.
                using (SqlConnection cnx = new SqlConnection(connString))
                {
                    string SQL = string.Empty;
                    // IdTipoDoc decides only which branch column the optional filter uses: 15
                    // filters on the destination branch, and any other value filters on the origin
                    // branch. The rest of the query is identical in both branches.
                    if (IdTipoDoc == 15)
                    {
                        // FECHA is returned as dd/mm/yyyy text (style 103). In WHERE, the date is
                        // turned into style-103 text and back to datetime, which drops the time of
                        // day. A movement at any hour of the last day therefore still matches when
                        // FechaFin carries midnight.
                        SQL = "SELECT convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA, FOLIO, SUBTOTAL, IVA , TOTAL, IDSUCURSALDESTINO, TBASUCURSAL.NOMBRE AS SUCURSALDESTINO, IDSUCURSALORIGEN,  TBASUCURSALORIGEN.NOMBRE AS SUCURSALORIGEN, TBAUSUARIO.NOMBRE AS USUARIO FROM TBAALMMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALDESTINO LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                        // The placeholder and its parameter are added under the same condition, so
                        // the command never has an unused parameter or an undefined placeholder.
                        if (IdSucursal.HasValue)
                        {
                            SQL += " AND TBAALMMOV.IDSUCURSALDESTINO = @IDSUCURSAL";
                        }
                        // ORDER BY has to follow every WHERE condition, so it is appended after
                        // the optional branch filter.
                        SQL += " ORDER BY TBAALMMOV.FECHA";
                        SqlCommand cmd = new SqlCommand(SQL, cnx);
                        if (IdSucursal.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        // Fill adds the result as one table to ds.
                        da.Fill(ds);
                    }
                    else
                    {
                        // Same query as the destination case. Only the column used by the optional
                        // branch filter differs.
                        SQL = "SELECT convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA, FOLIO, SUBTOTAL, IVA , TOTAL, IDSUCURSALDESTINO, TBASUCURSAL.NOMBRE AS SUCURSALDESTINO, IDSUCURSALORIGEN,  TBASUCURSALORIGEN.NOMBRE AS SUCURSALORIGEN, TBAUSUARIO.NOMBRE AS USUARIO FROM TBAALMMOV LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALDESTINO LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                        if (IdSucursal.HasValue)
                        {
                            // Here the branch filter applies to the origin column of the movement.
                            SQL += " AND TBAALMMOV.IDSUCURSALORIGEN = @IDSUCURSAL";
                        }
                        SQL += " ORDER BY TBAALMMOV.FECHA";
                        SqlCommand cmd = new SqlCommand(SQL, cnx);
                        if (IdSucursal.HasValue)
                        {
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }
                        cmd.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd.Parameters.AddWithValue("@hasta", FechaFin);
                        SqlDataAdapter da = new SqlDataAdapter(cmd);
                        da.Fill(ds);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }
        /// <summary>
        /// Returns code, second code, name and summed stock per active product whose INGREDIENTE is
        /// not '-1'. Unlike the price reports, it adds no IDCATTE condition. The argument order
        /// here is branch, brand, group, department, and every id argument may be a comma-separated
        /// list. The query text is chosen from sixteen variants: department given or not, four
        /// group/brand combinations, and the branch flag.
        /// </summary>
        public static DataTable GetProductosExistenciaReal(string IdSucursal, string IdMarca, string IdGrupo, string IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt = new DataTable();
            try
            {
                string SQL;
                List<SqlParameter> parametros = new List<SqlParameter>();
                // All IN lists are built up front with distinct prefixes. Each list is built only
                // under the same condition that puts its IN clause into the chosen query. The
                // branch list depends on the flag, and the others depend on a non-empty argument.
                // As a result, the parameter list holds exactly the placeholders the selected text
                // references.
                string sucursales = RalveTiaEsActivo ? ParametrosLista(parametros, "IDSUCURSAL", IdSucursal) : null;
                string departamentos = String.IsNullOrEmpty(IdDepartamento) ? null : ParametrosLista(parametros, "IDDEPARTAMENTO", IdDepartamento);
                string grupos = String.IsNullOrEmpty(IdGrupo) ? null : ParametrosLista(parametros, "IDGRUPO", IdGrupo);
                string marcas = String.IsNullOrEmpty(IdMarca) ? null : ParametrosLista(parametros, "IDMARCA", IdMarca);
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                SqlCommand cmd;
                // The outer test only decides whether a department IN clause leads the WHERE. The
                // inner tests pick group only, brand only, neither, or both.
                if (String.IsNullOrEmpty(IdDepartamento))
                {
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The WHERE condition on TBAEXISTENCIA.IdSucursal drops products that
                            // have no stock row in those branches, even though the join is a LEFT
                            // JOIN.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            // Without a branch condition, the LEFT JOIN keeps products that have
                            // no stock row at all. Their SUM over only NULL values comes back as
                            // NULL, not 0.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            // With no department, group or brand, this variant returns every
                            // active product and needs no parameters. The parameter list is then
                            // empty.
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else
                    {
                        // Reaching this else means both group and brand are non-empty, because the
                        // three earlier tests cover every other combination.
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                }
                else
                {
                    // Same four cases as above, each with the department IN clause added at the
                    // start of WHERE.
                    if (String.IsNullOrEmpty(IdMarca) && !String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else if (!String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else if (String.IsNullOrEmpty(IdMarca) && String.IsNullOrEmpty(IdGrupo))
                    {
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                    else
                    {
                        // Department, group and brand are all given here, so the text uses every
                        // list built at the top.
                        if (RalveTiaEsActivo)
                        {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAEXISTENCIA.IdSucursal IN (" + sucursales + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        else {
                            SQL = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,SUM(TBAEXISTENCIA.EXISTENCIA) AS EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO IN (" + departamentos + ") AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDGRUPO IN (" + grupos + ") AND TBAPRODUCTO.IDMARCA IN (" + marcas + ") GROUP BY TBAPRODUCTO.CODIGO, TBAPRODUCTO.CODIGO2, TBAPRODUCTO.NOMBRE ORDER BY TBAPRODUCTO.NOMBRE";
                        }
                        cmd = new SqlCommand(SQL, conn);
                    }
                }
                // Every branch above assigns cmd, so the parameters are attached once, after
                // whichever variant was chosen.
                cmd.Parameters.AddRange(parametros.ToArray());
                dt.Load(cmd.ExecuteReader());
                conn.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt;
        }
    }
}
