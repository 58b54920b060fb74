/*
 * Builds and runs one parameterized SQL query that lists kardex price-change movements joined with
 * product, supplier, branch, purchase header and purchase detail, and returns the rows as a
 * DataTable. The query text is built in stages: a fixed select, an optional filter chosen from the
 * arguments, an optional branch list, then grouping and ordering. Parameters are then bound by
 * repeating the same choices, so the two passes must stay in step. The connection is opened and
 * disposed within the call.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class ReportesCompraSql
    {
        /// <summary>
        /// The date range always applies; the department, supplier, purchase and branch filters
        /// apply only when their strings are non-empty. ordenarPor picks the sort key in SQL rather
        /// than changing the query text.
        /// </summary>
        public static DataTable reportecambiodeprecios(Boolean cambioDeCostoEnCompras, string idDepartamento, string idProveedor, string idCompra, DateTime FechaInicio, DateTime FechaFin, string idSucursal, Int16 ordenarPor, string connString)
        {
            DataTable tabla = new DataTable();
            string sql = string.Empty;
            string modomov = string.Empty;
            // Starts empty so that the branch-binding loop below adds nothing when no branch list
            // is given.
            string[] sucursales = new string[0];
            try
            {
                // The flag selects one of two movement type codes. The code is concatenated into
                // the SQL as a literal rather than bound as a parameter.
                if (cambioDeCostoEnCompras)
                    modomov = "26";
                else
                    modomov = "22";

                using (SqlConnection con = new SqlConnection(connString))
                {
                    con.Open();
                    
                    // The "CALC" columns keep the stored values, while the plain columns divide by
                    // (1 + IVA + IEPS); with IVA 0.16, IEPS 0 and PRECIO1 116, PRECIO1 comes out
                    // as 100. The two margin methods share a guard that yields 0 unless both
                    // prices are positive. With PRECIOANTERIOR 80 and PRECIO1 100, METODO0 gives 1
                    // - 80/100 = 0.2 and METODO1 gives 100/80 - 1 = 0.25. The double convert with
                    // style 103 drops the time of day, so the BETWEEN compares whole dates.
                    sql = "SELECT TBAPRODUCTO.IDPRODUCTO, TBAPRODUCTO.CODIGO, TBAPRODUCTO.NOMBRE, TBAKARDEX.PRECIOANTERIOR AS COSTOANTERIORCALC, TBAKARDEX.PRECIONUEVO COSTONUEVOCALC, (TBAKARDEX.PRECIOANTERIOR / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS COSTOANTERIOR, (TBAKARDEX.PRECIONUEVO / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS COSTONUEVO, TBAKARDEX.FECHA, TBASUCURSAL.IDSUCURSAL, TBACOMPRADET.IVA, TBACOMPRADET.IEPS, TBASUCURSAL.NOMBRE SUCURSAL, TBACOMPRADET.PRECIO1 AS PRECIO1CALC,TBACOMPRADET.PRECIO2 AS PRECIO2CALC, TBACOMPRADET.PRECIO3 AS PRECIO3CALC, TBACOMPRADET.PRECIO4 AS PRECIO4CALC, TBACOMPRADET.PRECIO5 AS PRECIO5CALC,(TBACOMPRADET.PRECIO1 / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS PRECIO1,(TBACOMPRADET.PRECIO2 / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS PRECIO2,(TBACOMPRADET.PRECIO3 / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS PRECIO3,(TBACOMPRADET.PRECIO4 / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS PRECIO4,(TBACOMPRADET.PRECIO5 / (1 + TBACOMPRADET.IVA + TBACOMPRADET.IEPS)) AS PRECIO5, TBACOMPRADET.UTILIDAD1, TBACOMPRADET.UTILIDAD2, TBACOMPRADET.UTILIDAD3, TBACOMPRADET.UTILIDAD4, TBACOMPRADET.UTILIDAD5, TBAKARDEX.IDCOMPRA, TBACOMPRA.FOLIO, TBAKARDEX.IDPROVEEDOR, TBAPROVEEDOR.NOMBRE AS PROVEEDOR, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO1 > 0 THEN (1- TBAKARDEX.PRECIOANTERIOR/TBACOMPRADET.PRECIO1) ELSE 0 END AS UTILIDAD1ESPERADAMETODO0, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO2 > 0 THEN (1- TBAKARDEX.PRECIOANTERIOR/TBACOMPRADET.PRECIO2) ELSE 0 END AS UTILIDAD2ESPERADAMETODO0, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO3 > 0 THEN (1- TBAKARDEX.PRECIOANTERIOR/TBACOMPRADET.PRECIO3) ELSE 0 END AS UTILIDAD3ESPERADAMETODO0, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO4 > 0 THEN (1- TBAKARDEX.PRECIOANTERIOR/TBACOMPRADET.PRECIO4) ELSE 0 END AS UTILIDAD4ESPERADAMETODO0, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO5 > 0 THEN (1- TBAKARDEX.PRECIOANTERIOR/TBACOMPRADET.PRECIO5) ELSE 0 END AS UTILIDAD5ESPERADAMETODO0," +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO1 > 0 THEN (TBACOMPRADET.PRECIO1/TBAKARDEX.PRECIOANTERIOR -1) ELSE 0 END AS UTILIDAD1ESPERADAMETODO1, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO2 > 0 THEN (TBACOMPRADET.PRECIO2/TBAKARDEX.PRECIOANTERIOR -1) ELSE 0 END AS UTILIDAD2ESPERADAMETODO1, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO3 > 0 THEN  (TBACOMPRADET.PRECIO3/TBAKARDEX.PRECIOANTERIOR -1) ELSE 0 END AS UTILIDAD3ESPERADAMETODO1, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO4 > 0 THEN (TBACOMPRADET.PRECIO4/TBAKARDEX.PRECIOANTERIOR -1) ELSE 0 END AS UTILIDAD4ESPERADAMETODO1, " +
                    "CASE WHEN TBAKARDEX.PRECIOANTERIOR > 0 AND TBACOMPRADET.PRECIO5 > 0 THEN (TBACOMPRADET.PRECIO5/TBAKARDEX.PRECIOANTERIOR -1) ELSE 0 END AS UTILIDAD5ESPERADAMETODO1 " +
                    "FROM TBAKARDEX LEFT JOIN TBAPRODUCTO ON TBAPRODUCTO.IDPRODUCTO = TBAKARDEX.IDPRODUCTO LEFT JOIN TBAPROVEEDOR ON TBAPROVEEDOR.IDPROVEEDOR = TBAKARDEX.IDPROVEEDOR LEFT JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAKARDEX.IDSUCURSAL LEFT JOIN TBACOMPRA ON TBACOMPRA.IDCOMPRA = TBAKARDEX.IDCOMPRA " +
                    "LEFT JOIN TBACOMPRADET ON TBAKARDEX.IDPRODUCTO = TBACOMPRADET.IDPRODUCTO AND TBACOMPRADET.IDCOMPRA = TBAKARDEX.IDCOMPRA " +
                    "WHERE IDTIPOMOV = " + modomov + " AND convert(datetime, convert(varchar, TBAKARDEX.FECHA, 103), 103) BETWEEN @FECHAINICIO AND @FECHAFIN ";

                    // At most one branch is taken. A purchase id is honoured only when both
                    // department and supplier are empty; otherwise it is ignored.
                    if (!string.IsNullOrEmpty(idDepartamento) && string.IsNullOrEmpty(idProveedor))
                    {
                        sql += "AND TBAPRODUCTO.IDDEPARTAMENTO = @IDDEPARTAMENTO ";
                    }
                    else if (!string.IsNullOrEmpty(idProveedor) && string.IsNullOrEmpty(idDepartamento))
                    {
                        sql += "AND TBACOMPRA.IDPROVEEDOR = @IDPROVEEDOR ";
                    }
                    else if (!string.IsNullOrEmpty(idProveedor) && !string.IsNullOrEmpty(idDepartamento))
                    {
                        sql += "AND TBACOMPRA.IDPROVEEDOR = @IDPROVEEDOR AND TBAPRODUCTO.IDDEPARTAMENTO = @IDDEPARTAMENTO ";
                    }
                    else if (!string.IsNullOrEmpty(idCompra))
                    {
                        sql += "AND TBACOMPRA.IDCOMPRA = @IDCOMPRA ";
                    }

                    // A comma-separated list becomes one numbered placeholder per entry. For
                    // example, "1, '2'" yields IN (@IDSUCURSAL0,@IDSUCURSAL1).
                    if (!string.IsNullOrEmpty(idSucursal))
                    {
                        sucursales = idSucursal.Split(',');
                        string[] nombresSucursal = new string[sucursales.Length];
                        for (int i = 0; i < sucursales.Length; i++)
                            nombresSucursal[i] = "@IDSUCURSAL" + i;
                        sql = sql + "AND TBAKARDEX.IDSUCURSAL IN (" + string.Join(",", nombresSucursal) + ")";
                    }

                    // IDKARDEX is in the grouping, so separate kardex rows stay separate even when
                    // every other selected value matches.
                    sql += "GROUP BY TBAPRODUCTO.IDPRODUCTO,TBAPRODUCTO.CODIGO,TBAPRODUCTO.NOMBRE,TBAKARDEX.PRECIOANTERIOR,TBAKARDEX.PRECIONUEVO,TBAKARDEX.FECHA, TBASUCURSAL.IDSUCURSAL, TBACOMPRADET.IVA, TBACOMPRADET.IEPS, TBASUCURSAL.NOMBRE, TBACOMPRADET.PRECIO1, TBACOMPRADET.PRECIO2, TBACOMPRADET.PRECIO3, TBACOMPRADET.PRECIO4, TBACOMPRADET.PRECIO5,TBAPROVEEDOR.NOMBRE, TBACOMPRADET.UTILIDAD1, TBACOMPRADET.UTILIDAD2, TBACOMPRADET.UTILIDAD3, TBACOMPRADET.UTILIDAD4, TBACOMPRADET.UTILIDAD5, TBAKARDEX.IDCOMPRA, TBACOMPRA.FOLIO, TBAKARDEX.IDPROVEEDOR,TBAKARDEX.IDKARDEX ORDER BY ";
                    // When branches are filtered, rows are sorted by branch name first, ahead of
                    // the product key.
                    if (!string.IsNullOrEmpty(idSucursal))
                    {
                        sql += "TBASUCURSAL.NOMBRE,";
                    }
                    // ORDENARPOR 1 sorts by product name; any other value sorts by product code.
                    // IDKARDEX breaks ties.
                    sql += " CASE WHEN @ORDENARPOR = 1 THEN TBAPRODUCTO.NOMBRE ELSE TBAPRODUCTO.CODIGO END ,TBAKARDEX.IDKARDEX";
                    SqlCommand com = new SqlCommand(sql, con);
                    
                    // These conditions must mirror the SQL-building branches above; a placeholder
                    // left without a bound parameter makes the command fail at execution.
                    if (!string.IsNullOrEmpty(idDepartamento) && string.IsNullOrEmpty(idProveedor))
                    {
                        com.Parameters.AddWithValue("@IDDEPARTAMENTO", idDepartamento);
                    }
                    else if (!string.IsNullOrEmpty(idProveedor) && string.IsNullOrEmpty(idDepartamento))
                    {
                        com.Parameters.AddWithValue("@IDPROVEEDOR", idProveedor);
                    }
                    else if (!string.IsNullOrEmpty(idProveedor) && !string.IsNullOrEmpty(idDepartamento))
                    {
                        com.Parameters.AddWithValue("@IDPROVEEDOR", idProveedor);
                        com.Parameters.AddWithValue("@IDDEPARTAMENTO", idDepartamento);
                    }
                    else if (!string.IsNullOrEmpty(idCompra))
                    {
                        com.Parameters.AddWithValue("@IDCOMPRA", idCompra);
                    }
                    for (int i = 0; i < sucursales.Length; i++)
                    {
                        // Strips surrounding spaces and single quotes, so " '2'" is bound as "2".
                        com.Parameters.AddWithValue("@IDSUCURSAL" + i, sucursales[i].Trim(' ', '\''));
                    }
                    com.Parameters.AddWithValue("@ORDENARPOR", ordenarPor);

                    com.Parameters.AddWithValue("@FECHAINICIO", FechaInicio);
                    com.Parameters.AddWithValue("@FECHAFIN", FechaFin);
                    // Load reads every row from the reader into the table while the connection is
                    // still open inside the using block.
                    tabla.Load(com.ExecuteReader());

                }
            }
            catch (Exception ex)
            {
                // Any failure from connecting, building or executing is passed on to the caller,
                // so the return below runs only after a successful load.
                throw ex;
            }

            return tabla;
        }
    }
}
