/*
 * Builds warehouse report data from SQL Server: a stock listing of products, and detailed lists of
 * transfers that a branch sent or received within a date range. Every method is static, creates
 * its own connections from the given connection string, runs parameterized queries and returns a
 * DataTable. The transfer methods also return a movement count, wrapped in a
 * ReporteVentaDetallado. The product listing picks one of sixteen fixed query texts, depending on
 * which filters are set. The transfer methods first count matching movements, then collect
 * matching detail-line ids, then fetch each line with its own query and append it to one table.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class ReportesAlmacenSql
    {
        /// <summary>
        /// Lists active, non-ingredient products with their stock, ordered by name. A null
        /// IdSucursal, IdDepartamento, IdMarca or IdGrupo means that filter is not applied; with no
        /// branch, each stock row of every branch is listed. Flags are stored as
        /// '-1' for true, which is why ACTIVO is compared to '-1' and ingredients are excluded with
        /// &lt;&gt; '-1'.
        /// </summary>
        public static DataTable GetTodosLosProductos(int? IdSucursal, int? IdMarca, int? IdGrupo, int? IdDepartamento, string connString, bool RalveTiaEsActivo = true)
        {
            // Filled by a single Load at the end; if any step throws, the exception reaches the
            // caller and no table is returned.
            DataTable dt = new DataTable();
            try
            {
                string query;
                // Opened before the query text is chosen and closed only after the reader has been
                // loaded into dt.
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();

                // Every leaf branch below assigns cmd and binds the filter parameters its text
                // uses, plus @IDSUCURSAL whenever IdSucursal has a value, even when the chosen
                // text has no branch test.
                SqlCommand cmd;
                // The department test splits the code into two mirrored halves: this half has no
                // IDDEPARTAMENTO test, and the else half adds
                // TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO to every query text and binds it
                // last.
                if (IdDepartamento == null)
                {
                    // Brand and group are matched as four cases in this order: group only, brand
                    // only, neither, both. Example: IdMarca null and IdGrupo 7 takes this case and
                    // binds @IDGRUPO=7.
                    if (IdMarca == null && IdGrupo != null)
                    {
                        // With RalveTiaEsActivo and a branch, the branch test sits in WHERE on the
                        // joined stock table. This drops products that have no stock row for that
                        // branch, even though the join is LEFT. Without a branch, the query text
                        // without that test is used, so @IDSUCURSAL is never left undeclared.
                        if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND IDGRUPO = @IDGRUPO AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                        else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                        cmd = new SqlCommand(query, conn);
                        // When RalveTiaEsActivo is false but a branch is given, the parameter is
                        // still bound, yet the chosen text has no branch test, so stock rows of
                        // all branches come back.
                        if (IdSucursal != null)
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        // IdGrupo.Value always has a value here, because this case requires
                        // IdGrupo != null.
                        cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                    }
                    else
                    {
                        // Reached only when the group-only case failed; this test picks the
                        // brand-only case, e.g. IdMarca 5 binds @IDMARCA=5.
                        if (IdMarca != null && IdGrupo == null)
                        {
                            if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                            else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                            cmd = new SqlCommand(query, conn);
                            if (IdSucursal != null)
                                cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                            cmd.Parameters.AddWithValue("@IDMARCA", IdMarca.Value);
                        }
                        else
                        {
                            // Neither brand nor group is set: only the active, non-ingredient and
                            // IDCATTE IS NULL tests remain. With no branch test, each product
                            // appears once per stock row, or once with a null EXISTENCIA when it
                            // has no stock row.
                            if (IdMarca == null && IdGrupo == null)
                            {
                                if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(query, conn);
                                if (IdSucursal != null)
                                    cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                            }
                            else
                            {
                                // Given the three tests above, only both brand and group being set
                                // reaches here, so both .Value reads below have values. Example:
                                // IdMarca 5 and IdGrupo 7 bind @IDGRUPO=7 and @IDMARCA=5.
                                if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(query, conn);
                                if (IdSucursal != null)
                                    cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                                cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                                cmd.Parameters.AddWithValue("@IDMARCA", IdMarca.Value);
                            }
                        }
                    }
                }
                else
                {
                    // Same four cases as the half above, in the same order, with every query text
                    // led by the department test.
                    if (IdMarca == null && IdGrupo != null)
                    {
                        if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                        else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                        cmd = new SqlCommand(query, conn);
                        if (IdSucursal != null)
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                        // The department id is bound in every leaf of this half, since each text
                        // here names @IDDEPARTAMENTO.
                        cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento.Value);
                    }
                    else
                    {
                        if (IdMarca != null && IdGrupo == null)
                        {
                            if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO = @IDDEPARTAMENTO AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<> '-1' AND IDMARCA = @IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                            else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                            cmd = new SqlCommand(query, conn);
                            if (IdSucursal != null)
                                cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                            cmd.Parameters.AddWithValue("@IDMARCA", IdMarca.Value);
                            cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento.Value);
                        }
                        else
                        {
                            if (IdMarca == null && IdGrupo == null)
                            {
                                if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(query, conn);
                                if (IdSucursal != null)
                                    cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                                // Department is the only fixed filter in this case, besides the
                                // optional branch.
                                cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento.Value);
                            }
                            else
                            {
                                if (RalveTiaEsActivo && IdSucursal != null) query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAEXISTENCIA.IDSUCURSAL = @IDSUCURSAL AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                else query = "SELECT TBAPRODUCTO.CODIGO,TBAPRODUCTO.CODIGO2,TBAPRODUCTO.NOMBRE,TBAEXISTENCIA.EXISTENCIA FROM TBAPRODUCTO LEFT JOIN TBAEXISTENCIA ON TBAPRODUCTO.IDPRODUCTO = TBAEXISTENCIA.IDPRODUCTO WHERE TBAPRODUCTO.IDDEPARTAMENTO=@IDDEPARTAMENTO AND TBAPRODUCTO.ACTIVO = '-1' AND INGREDIENTE<>'-1' AND IDGRUPO=@IDGRUPO AND IDMARCA=@IDMARCA AND TBAPRODUCTO.IDCATTE IS NULL ORDER BY TBAPRODUCTO.NOMBRE";
                                cmd = new SqlCommand(query, conn);
                                if (IdSucursal != null)
                                    cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                                cmd.Parameters.AddWithValue("@IDGRUPO", IdGrupo.Value);
                                cmd.Parameters.AddWithValue("@IDMARCA", IdMarca.Value);
                                cmd.Parameters.AddWithValue("@IDDEPARTAMENTO", IdDepartamento.Value);
                            }
                        }
                    }
                }
                // Load takes its columns from the reader: CODIGO, CODIGO2, NOMBRE and EXISTENCIA,
                // sorted by NOMBRE. EXISTENCIA is DBNull where the LEFT JOIN found no stock row.
                dt.Load(cmd.ExecuteReader());
                conn.Close();
            }
            catch (Exception ex)
            {
                // Any failure from connecting, running or loading propagates, so the caller never
                // receives a partly filled table.
                throw ex;
            }

            return dt;
        }

        /// <summary>
        /// Returns transfers sent in a date range: a count of matching movements and a table of
        /// their detail lines, optionally limited to movements whose origin branch is IdSucursal.
        /// All three queries apply the same tests: IDTIPOMOV = 6, AFECTO = -1 and IDESTATUS = 2.
        /// </summary>
        public static ReporteVentaDetallado GetTraspasosEnviadosDetallados(int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();
            // Stays 0 when the count row is missing or DBNull.
            int totalTraspasos = 0;
            try
            {
                #region Contador
                // This first connection only counts movements, and it is disposed before the
                // detail queries open a second one.
                using (SqlConnection conectar = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Converting FECHA to dd/mm/yyyy text with style 103 and back drops its time
                    // of day, so whole days are compared. A movement at 15:30 on the end day
                    // becomes that day's midnight and passes BETWEEN when @hasta is that midnight.
                    // The trailing space lets the branch test be appended.
                    query = "SELECT COUNT(FOLIO) AS TRASPASOS FROM TBAALMMOV LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBASUCURSAL AS TBASUCURSALDESTINO ON TBAALMMOV.IDSUCURSALDESTINO = TBASUCURSALDESTINO.IDSUCURSAL LEFT JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta ";
                    // COUNT(FOLIO) counts movement rows with a non-null FOLIO, not detail lines,
                    // so it need not match the number of rows in dt.
                    if (IdSucursal != null)
                        query += "AND TBAALMMOV.IDSUCURSALORIGEN = @IDSUCURSAL";
                    SqlCommand cmd = new SqlCommand(query, conectar);
                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    if (IdSucursal != null)
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    conectar.Open();
                    SqlDataReader leer = cmd.ExecuteReader();
                    // COUNT yields one row; its value is parsed through its string form.
                    if (leer.Read())
                    {
                        if (leer["TRASPASOS"] == DBNull.Value)
                        {
                            totalTraspasos = 0;
                        }
                        else totalTraspasos = int.Parse(leer["TRASPASOS"].ToString());
                    }
                }
                #endregion
                string query2 = string.Empty;
                // The second connection stays open across the id query and every per-line query in
                // the loop.
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // Collects the id of each detail line of every matching movement. There is no
                    // ORDER BY, so the loop order, and with it the row order of dt, is whatever
                    // order the server returns.
                    query2 = "SELECT TBAALMMOVDET.IDALMMOVDET FROM TBAALMMOVDET INNER JOIN TBAALMMOV ON TBAALMMOVDET.IDALMMOV = TBAALMMOV.IDALMMOV WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    if (IdSucursal != null)
                        query2 += " AND IDSUCURSALORIGEN = @IDSUCURSAL";
                    SqlCommand cmd22 = new SqlCommand(query2, conn);

                    if (IdSucursal != null)
                        cmd22.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    cmd22.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd22.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd22.Parameters.AddWithValue("@VC", "-1");
                    SqlDataAdapter da = new SqlDataAdapter(cmd22);
                    DataTable Detalles = new DataTable("Detalles");
                    // conn is already open, so Fill leaves it open for the per-line queries that
                    // follow.
                    da.Fill(Detalles);

                    // With no matching lines, dt is returned with no columns at all, because its
                    // schema comes only from the first Load.
                    if (Detalles.Rows.Count == 0)
                    {
                    }
                    else
                    {
                        foreach (DataRow Resultado in Detalles.Rows)
                        {
                            // Column 0 is IDALMMOVDET, the only column query2 selects.
                            object ID_DETALLE = Resultado[0];
                            string query3 = string.Empty;
                            // Fetches one detail line: product code and name, quantity and
                            // amounts, the date as dd/mm/yyyy text, both branch ids and names, and
                            // FOLIO. @IDALMMOV is matched against IDALMMOVDET. The INNER JOIN to
                            // TBAPRODUCTO drops a line whose product row is missing, and the
                            // movement tests are checked again.
                            query3 = "SELECT TBAALMMOVDET.IDALMMOV, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE, CANTIDAD,TBAALMMOVDET.COSTO,IMPORTE,TBAALMMOVDET.SUBTOTAL,TBAALMMOVDET.IVA,convert(varchar, convert(datetime, TBAALMMOV.FECHA, 103), 103) AS FECHA, IDSUCURSALDESTINO,TBASUCURSAL.NOMBRE AS SUCURSALDESTINO, IDSUCURSALORIGEN,  TBASUCURSALORIGEN.NOMBRE AS SUCURSALORIGEN, FOLIO FROM TBAALMMOVDET INNER JOIN TBAALMMOV ON TBAALMMOVDET.IDALMMOV = TBAALMMOV.IDALMMOV INNER JOIN TBAPRODUCTO ON TBAALMMOVDET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALDESTINO LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND TBAALMMOVDET.IDALMMOVDET = @IDALMMOV ORDER BY FECHA";

                            SqlCommand cmd3 = new SqlCommand(query3, conn);
                            cmd3.Parameters.AddWithValue("@IDALMMOV", ID_DETALLE);
                            // Each Load appends rows to dt, and the first call also creates its
                            // columns. No primary key is set on dt, so rows are added rather than
                            // merged.
                            dt.Load(cmd3.ExecuteReader());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // TraspasosTotales comes from the count query and dt from the per-line queries; the
            // two are built separately and are not checked against each other.
            return new ReporteVentaDetallado()
            {
                TraspasosTotales = totalTraspasos,
                dt = dt
            };
        }
        /// <summary>
        /// Same three-query flow and result shape as the sent-transfers method, except that the
        /// optional branch filter compares IdSucursal with the movement's destination branch
        /// instead of its origin.
        /// </summary>
        public static ReporteVentaDetallado GetTraspasosRecibidosDetallados(int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, string connString)
        {
            DataTable dt = new DataTable();
            // Stays 0 when the count row is missing or DBNull.
            int totalTraspasos = 0;
            try
            {
                #region Contador
                using (SqlConnection conectar = new SqlConnection(connString))
                {
                    string query = string.Empty;
                    // Same whole-day date comparison and movement tests as the sent count; the
                    // trailing space again lets the branch test be appended.
                    query = "SELECT COUNT(FOLIO) AS TRASPASOS FROM TBAALMMOV LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN LEFT JOIN TBASUCURSAL AS TBASUCURSALDESTINO ON TBAALMMOV.IDSUCURSALDESTINO = TBASUCURSALDESTINO.IDSUCURSAL LEFT JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAALMMOV.IDUSUARIO WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta ";
                    if (IdSucursal != null)
                        query += "AND TBAALMMOV.IDSUCURSALDESTINO = @IDSUCURSAL";
                    SqlCommand cmd = new SqlCommand(query, conectar);
                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    if (IdSucursal != null)
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    conectar.Open();
                    SqlDataReader leer = cmd.ExecuteReader();
                    // COUNT yields one row, parsed through its string form.
                    if (leer.Read())
                    {
                        if (leer["TRASPASOS"] == DBNull.Value)
                        {
                            totalTraspasos = 0;
                        }
                        else totalTraspasos = int.Parse(leer["TRASPASOS"].ToString());
                    }
                }
                #endregion
                string query2 = string.Empty;
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // Collects detail-line ids of matching movements, with no ORDER BY, so this
                    // fixes the row order of dt.
                    query2 = "SELECT TBAALMMOVDET.IDALMMOVDET FROM TBAALMMOVDET INNER JOIN TBAALMMOV ON TBAALMMOVDET.IDALMMOV = TBAALMMOV.IDALMMOV WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND convert(datetime, convert(varchar, TBAALMMOV.FECHA, 103), 103) BETWEEN @desde AND @hasta";
                    if (IdSucursal != null)
                        query2 += " AND IDSUCURSALDESTINO = @IDSUCURSAL";
                    SqlCommand cmd22 = new SqlCommand(query2, conn);

                    if (IdSucursal != null)
                        cmd22.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    cmd22.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd22.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd22.Parameters.AddWithValue("@VC", "-1");
                    SqlDataAdapter da = new SqlDataAdapter(cmd22);
                    DataTable Detalles = new DataTable("Detalles");
                    // conn is already open, so Fill leaves it open for the loop.
                    da.Fill(Detalles);

                    // When nothing matches, dt is returned without rows or columns.
                    if (Detalles.Rows.Count == 0)
                    {
                    }
                    else
                    {
                        foreach (DataRow Resultado in Detalles.Rows)
                        {
                            // Column 0 is IDALMMOVDET, the only column query2 selects.
                            object ID_DETALLE = Resultado[0];
                            string query3 = string.Empty;
                            // Same per-line query as the sent report, matching @IDALMMOV against
                            // IDALMMOVDET and returning at most one row per id.
                            query3 = "SELECT TBAALMMOVDET.IDALMMOV, TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE, CANTIDAD,TBAALMMOVDET.COSTO,IMPORTE,TBAALMMOVDET.SUBTOTAL,TBAALMMOVDET.IVA,convert(varchar, convert(datetime, TBAALMMOV.FECHA, 103), 103) AS FECHA, IDSUCURSALDESTINO,TBASUCURSAL.NOMBRE AS SUCURSALDESTINO, IDSUCURSALORIGEN,  TBASUCURSALORIGEN.NOMBRE AS SUCURSALORIGEN, FOLIO FROM TBAALMMOVDET INNER JOIN TBAALMMOV ON TBAALMMOVDET.IDALMMOV = TBAALMMOV.IDALMMOV INNER JOIN TBAPRODUCTO ON TBAALMMOVDET.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAALMMOV.IDSUCURSALDESTINO LEFT JOIN TBASUCURSAL AS TBASUCURSALORIGEN ON TBASUCURSALORIGEN.IDSUCURSAL = TBAALMMOV.IDSUCURSALORIGEN WHERE IDTIPOMOV = 6 AND AFECTO = -1 AND IDESTATUS = 2 AND TBAALMMOVDET.IDALMMOVDET = @IDALMMOV ORDER BY FECHA";

                            SqlCommand cmd3 = new SqlCommand(query3, conn);
                            cmd3.Parameters.AddWithValue("@IDALMMOV", ID_DETALLE);
                            // Appends that line to dt; the first call creates the columns.
                            dt.Load(cmd3.ExecuteReader());
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The count covers movement rows and dt covers detail lines, so the two totals can
            // differ.
            return new ReporteVentaDetallado()
            {
                TraspasosTotales = totalTraspasos,
                dt = dt
            };
        }
    }
}
