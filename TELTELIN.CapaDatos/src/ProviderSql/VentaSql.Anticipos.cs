/*
 * Reads and updates sale records in TBAVENTA and TBAVENTAART on SQL Server through ADO.NET.
 * AjustarSaldo overwrites one sale's SALDO, GetVentasTodosLosProductos lists every product with
 * the quantity sold in a date range, and GetAnticipos totals advance payments on sales whose
 * CONDPAGO is CR or AP, grouped by payment method and condition. Each method opens its own
 * connection from the given connection string and shares no state with the others. Flags choose
 * which SQL text is built, and the two queries that take a branch list pass it through
 * ParametrosLista and add the parameter list they hand it to the command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Sets SALDO of sale idVenta to nuevoSaldo and returns the number of rows the UPDATE
        /// changed, so 0 means no matching sale was found. With esRalveTiaHabilitado the match also
        /// requires IDSUCURSAL and IDAPLICACION to equal idSucursal and idAplicacion, so the same
        /// IDVENTA under another branch or application is left untouched.
        /// </summary>
        public static int AjustarSaldo(int idVenta, decimal nuevoSaldo, string connString, bool esRalveTiaHabilitado = false, int? idSucursal = null, Guid? idAplicacion = null)
        {
            int res = 0;
            string consulta = string.Empty;
            try
            {
                using (SqlConnection sqlCon = new SqlConnection(connString))
                {
                    SqlCommand sqlCmd = new SqlCommand();
                    // The flag picks the WHERE clause; branch and application parameters are added
                    // only in this branch because only this statement names them.
                    if (esRalveTiaHabilitado)
                    {
                        consulta = "UPDATE TBAVENTA SET SALDO = @SALDO WHERE IDVENTA=@IDVENTA AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION";
                        sqlCmd = new SqlCommand(consulta, sqlCon);
                        sqlCmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                        sqlCmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }
                    else
                    {
                        consulta = "UPDATE TBAVENTA SET SALDO = @SALDO WHERE IDVENTA=@IDVENTA";
                        sqlCmd = new SqlCommand(consulta, sqlCon);
                    }

                    // Both statements use these two parameters, so they are added after the branch
                    // whichever command was built.
                    sqlCmd.Parameters.AddWithValue("@IDVENTA", idVenta);
                    sqlCmd.Parameters.AddWithValue("@SALDO", nuevoSaldo);
                    // The connection opens only once the command is complete; the using block
                    // closes it even when ExecuteNonQuery throws.
                    sqlCon.Open();
                    res = sqlCmd.ExecuteNonQuery();
                }
            }
            catch(Exception ex)
            {
                // Any failure from opening the connection or running the statement is passed on to
                // the caller; nothing is swallowed or retried.
                throw ex;
            }
            return res;
        }

        /// <summary>
        /// Returns one row per product in TBAPRODUCTO with IDPRODUCTO, CODIGO, CODIGO2, NOMBRE and
        /// CANTIDAD, the quantity sold in the range; products with no matching sales still appear
        /// with CANTIDAD 0. idCajero, RalveTiaEsActivo and idSucursal narrow which sales count, and
        /// ordenarPor chooses the row order.
        /// </summary>
        public static DataTable GetVentasTodosLosProductos(int? idCajero, string usuarioIdApp, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo, string idSucursal, int ordenarPor, int glbAFECTARPEDIDOS)
        {
            DataTable dt = new DataTable();
            string idTipoDoc = string.Empty;
            string sql = string.Empty;
            List<SqlParameter> parametros = new List<SqlParameter>();
            try
            {
                // With glbAFECTARPEDIDOS equal to -1, document type 4 is counted along with 1, 2
                // and 3; any other value leaves it out. The list is spliced into the IN clause as
                // literal text.
                if (glbAFECTARPEDIDOS == -1)
                    idTipoDoc = "1,2,3,4";
                else
                    idTipoDoc = "1,2,3";
                using (SqlConnection sqlCon = new SqlConnection(connString))
                {
                    sqlCon.Open();
                    // The subquery VENTA sums quantities over sales that are not cancelled and
                    // have AFECTO = '-1'. The double convert with style 103 turns FECHADEVENTA
                    // into day/month/year text and back, dropping the time of day, so a sale at
                    // 18:30 compares as midnight of its day. The statement stays open after the
                    // date filter so the cashier and branch conditions below land inside the
                    // subquery's WHERE.
                    sql = String.Format("SELECT TBAPRODUCTO.IDPRODUCTO,CODIGO,CODIGO2,NOMBRE,ISNULL(VENTA.CANTIDAD, 0) AS CANTIDAD " +
                                    "FROM TBAPRODUCTO LEFT JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO " +
                                    "LEFT JOIN (SELECT IDPRODUCTO, SUM(CANTIDAD) AS CANTIDAD FROM TBAVENTAART " +
                                    "JOIN TBAVENTA ON TBAVENTAART.IDVENTA = TBAVENTA.IDVENTA " +
                                    "WHERE IDTIPODOC IN ({0}) AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO ='-1' " +
                                    "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta ",
                                    idTipoDoc);

                    // A cashier filter applies only for a positive idCajero; null or 0 falls to
                    // the branch-only case below.
                    if (idCajero != null && idCajero > 0)
                    {
                        // In RalveTia mode the cashier's sales must also match USUARIOIDAPP, sent
                        // as DBNull when usuarioIdApp is null, and, when idSucursal is given, one
                        // of its branches.
                        if (RalveTiaEsActivo)
                        {
                            parametros.Add(new SqlParameter("@USUARIOIDAPP", (object)usuarioIdApp ?? DBNull.Value));
                            if (string.IsNullOrEmpty(idSucursal))
                                sql += String.Format("AND IDCAJERO = {0} AND USUARIOIDAPP = @USUARIOIDAPP ",
                                    idCajero);
                            else
                                sql += String.Format("AND IDCAJERO = {0} AND USUARIOIDAPP = @USUARIOIDAPP AND IDSUCURSAL IN ({1}) ",
                                    idCajero,
                                    ParametrosLista("IDSUCURSAL", idSucursal, parametros));
                        }
                        else
                            sql += "AND IDCAJERO = " + idCajero;
                    }
                    else
                    {
                        // Without a cashier, only RalveTia mode can restrict sales, and only to
                        // the branches in idSucursal; an empty idSucursal counts sales from every
                        // branch.
                        if (RalveTiaEsActivo)
                        {
                            if (!string.IsNullOrEmpty(idSucursal))
                                sql = sql + "AND IDSUCURSAL IN (" + ParametrosLista("IDSUCURSAL", idSucursal, parametros) + ") ";
                        }
                    }

                    // Closes the subquery grouped by product and joins it back to every product.
                    // The outer LEFT JOIN to TBAVENTAART repeats a product once per sale line, and
                    // the outer GROUP BY collapses those repeats to one row. @OrdenarPor 1 sorts
                    // by NOMBRE ascending, 2 by CODIGO ascending, 3 by CANTIDAD descending; any
                    // other value makes every CASE null, so no order is imposed.
                    sql = sql + @"GROUP BY IDPRODUCTO) AS VENTA ON TBAPRODUCTO.IDPRODUCTO = VENTA.IDPRODUCTO 
                                GROUP BY TBAPRODUCTO.IDPRODUCTO,CODIGO,NOMBRE,VENTA.CANTIDAD,CODIGO2 
                                ORDER BY CASE WHEN @OrdenarPor = 1 THEN TBAPRODUCTO.NOMBRE END ASC,
                                CASE WHEN @OrdenarPor = 2 THEN TBAPRODUCTO.CODIGO END ASC, 
                                CASE WHEN @OrdenarPor = 3 THEN VENTA.CANTIDAD END DESC";

                    SqlCommand cmd = new SqlCommand(sql, sqlCon);
                    // The bounds go in with their time part and BETWEEN includes both ends, so an
                    // @hasta at midnight still takes that whole day, because each sale date is
                    // truncated to midnight before comparing.
                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@OrdenarPor", ordenarPor);
                    // Adds the parameters collected for USUARIOIDAPP and the branch list; when
                    // neither filter applied the list is empty and nothing is added.
                    cmd.Parameters.AddRange(parametros.ToArray());
                    // DataTable.Load reads the reader to the end, so the table is fully filled
                    // before the connection is closed.
                    dt.Load(cmd.ExecuteReader());
                    sqlCon.Close();
                }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            return dt;
        }

        /// <summary>
        /// Returns one Anticipo per payment method and condition pair, totalling SUBTOTAL,
        /// TOTALIVA, TOTAL and ANTICIPO over sales with CONDPAGO CR or AP that are not cancelled
        /// and have AFECTO = -1, or AFECTO = 0 for AP. esCorteZ, idCorte and idCajero choose among
        /// five query shapes; rows come ordered by CANTIDAD, highest first, and the list is empty
        /// when no sale matches.
        /// </summary>
        public static List<Anticipo> GetAnticipos(string idCorte, int? idCajero, DateTime fInicio, DateTime fFin, string connString, bool esRalveTiaHabilitado, string idSucursal, string idAplicacion, bool esCorteZ, int glbAFECTARPEDIDOS)
        {
            List<Anticipo> listaAnticipos = new List<Anticipo>();

            string consulta = string.Empty;
            SqlCommand cmd = new SqlCommand();
            string idTipoDoc = string.Empty;
            string idFPAGOANTICIPO = string.Empty;
            try
            {
                // Document type 4 joins 1 and 3 only when glbAFECTARPEDIDOS is -1; type 2 is never
                // counted here, unlike in GetVentasTodosLosProductos.
                if (glbAFECTARPEDIDOS == -1)
                    idTipoDoc = "1,4,3";
                else
                    idTipoDoc = "1,3";

                // Only these IDFPAGOANTICIPO codes are grouped. Code 8 has no arm in the CASE that
                // builds FORMAPAGO, so its group comes back with a null FORMAPAGO and that
                // Anticipo keeps the property unset.
                idFPAGOANTICIPO = "1,2,4,5,7,8,9,12,13";

                using (SqlConnection conn = new SqlConnection(connString))
                {
                    conn.Open();
                    // Corte Z mode ignores dates and idCorte and takes every qualifying sale with
                    // CORTEZ <> -1.
                    if (esCorteZ)
                    {
                        // With no cashier the Z query has no branch, application or cashier filter
                        // and binds no parameters.
                        if (idCajero == null)
                        {
                            // IMPORTE sums ANTICIPO over the group while CANTIDAD counts only
                            // sales with ANTICIPO above zero: three sales with advances 100, 0 and
                            // 50 give IMPORTE 150 and CANTIDAD 2.
                            consulta = "SELECT CASE IDFPAGOANTICIPO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO," +
                            "CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CONDPAGO,IDFPAGOANTICIPO,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIVA)AS IVA,SUM(TBAVENTA.TOTAL)AS TOTAL," +
                            "SUM(ANTICIPO) AS IMPORTE,COUNT(CASE WHEN (ANTICIPO > 0) THEN ANTICIPO ELSE NULL END) AS CANTIDAD FROM TBAVENTA WHERE CANCELADO <> -1 AND (AFECTO = -1 OR (AFECTO = 0 AND CONDPAGO = 'AP')) AND CORTEZ <> -1 " +
                            "AND CONDPAGO IN ('CR','AP') AND IDFPAGOANTICIPO IN (" + idFPAGOANTICIPO + ") AND IDTIPODOC IN (" + idTipoDoc + ") GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";

                            cmd = new SqlCommand(consulta, conn);
                        }
                        else
                        {
                            consulta = "SELECT CASE IDFPAGOANTICIPO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO," +
                            "CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CONDPAGO,IDFPAGOANTICIPO,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIVA)AS IVA,SUM(TBAVENTA.TOTAL)AS TOTAL," +
                            "SUM(ANTICIPO) AS IMPORTE,COUNT(CASE WHEN (ANTICIPO > 0) THEN ANTICIPO ELSE NULL END) AS CANTIDAD FROM TBAVENTA WHERE CANCELADO <> -1 AND (AFECTO = -1 OR (AFECTO = 0 AND CONDPAGO = 'AP')) AND CORTEZ <> -1 " +
                            "AND CONDPAGO IN ('CR','AP') AND IDFPAGOANTICIPO IN (" + idFPAGOANTICIPO + ") AND IDTIPODOC IN (" + idTipoDoc + ") AND IDCAJERO=@IDCAJERO";

                            // In RalveTia mode the cashier's sales are also matched on
                            // USUARIOIDAPP, bound to idAplicacion. The WHERE part must be complete
                            // before GROUP BY, which is why each branch appends its filter and the
                            // GROUP BY together.
                            if (esRalveTiaHabilitado)
                            {
                                consulta += " AND USUARIOIDAPP = @USUARIOIDAPP GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", idAplicacion);
                            }
                            else
                            {
                                consulta += " GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                cmd = new SqlCommand(consulta, conn);
                            }
                            // IDCAJERO is bound after the branch because both statements reference
                            // it.
                            cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                        }
                    }
                    else
                    {
                        // A specific cut is chosen by idCorte; any value other than the empty
                        // string takes this branch, including null, which is then sent as DBNull.
                        if (idCorte != "")
                        {
                            consulta = "SELECT CASE IDFPAGOANTICIPO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO," +
                            "CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CONDPAGO,IDFPAGOANTICIPO,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIVA)AS IVA,SUM(TBAVENTA.TOTAL)AS TOTAL, "+
                            "SUM(ANTICIPO) AS IMPORTE,COUNT(CASE WHEN (ANTICIPO > 0) THEN ANTICIPO ELSE NULL END) AS CANTIDAD FROM TBAVENTA WHERE CANCELADO <> '-1' AND (AFECTO = -1 OR (AFECTO = 0 AND CONDPAGO = 'AP')) " +
                            "AND CONDPAGO IN ('CR','AP') AND IDCORTE = @IDCORTE AND IDFPAGOANTICIPO IN (" + idFPAGOANTICIPO + ") AND IDTIPODOC IN (" + idTipoDoc + ")";

                            // Here RalveTia mode filters by a single branch and
                            // TBAVENTA.IDAPLICACION, unlike the cashier shapes, which match
                            // USUARIOIDAPP.
                            if (esRalveTiaHabilitado)
                            {
                                consulta += " AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                cmd = new SqlCommand(consulta, conn);
                                cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                                cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                            }
                            else
                            {
                                consulta += " GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                cmd = new SqlCommand(consulta, conn);
                            }
                            cmd.Parameters.AddWithValue("@IDCORTE", (object)idCorte ?? DBNull.Value);
                        }
                        else
                        {
                            // Without a cut the query filters by sale date, truncated to the day
                            // as in GetVentasTodosLosProductos, and optionally by cashier.
                            if (idCajero == null)
                            {
                                List<SqlParameter> parametrosSucursal = new List<SqlParameter>();
                                consulta = "SELECT CASE IDFPAGOANTICIPO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO," +
                                "CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CONDPAGO,IDFPAGOANTICIPO,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIVA)AS IVA,SUM(TBAVENTA.TOTAL)AS TOTAL, " +
                                "SUM(ANTICIPO) AS IMPORTE,COUNT(CASE WHEN (ANTICIPO > 0) THEN ANTICIPO ELSE NULL END) AS CANTIDAD FROM TBAVENTA WHERE CANCELADO <> '-1' AND (AFECTO = -1 OR (AFECTO = 0 AND CONDPAGO = 'AP')) " +
                                "AND CONDPAGO IN ('CR','AP') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDFPAGOANTICIPO IN (" + idFPAGOANTICIPO + ") AND IDTIPODOC IN (" + idTipoDoc  + ")";
 
                                // A null or empty idSucursal keeps all branches; otherwise
                                // ParametrosLista supplies the text inside IN (...) and receives
                                // parametrosSucursal, which is added to the command below.
                                if (!string.IsNullOrEmpty(idSucursal))
                                {
                                    consulta = consulta + " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista("IDSUCURSAL", idSucursal, parametrosSucursal) + ")";
                                }
                                consulta += " GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";

                                cmd = new SqlCommand(consulta, conn);
                                // Passing only the date part of each bound, with BETWEEN
                                // inclusive, counts every sale from the first day through the
                                // whole last day.
                                cmd.Parameters.AddWithValue("@desde", fInicio.Date);
                                cmd.Parameters.AddWithValue("@hasta", fFin.Date);
                                cmd.Parameters.AddRange(parametrosSucursal.ToArray());
                            }
                            else
                            {
                                consulta = "SELECT CASE IDFPAGOANTICIPO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO," +
                                "CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CONDPAGO,IDFPAGOANTICIPO,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIVA)AS IVA,SUM(TBAVENTA.TOTAL)AS TOTAL, " +
                                "SUM(ANTICIPO) AS IMPORTE,COUNT(CASE WHEN (ANTICIPO > 0) THEN ANTICIPO ELSE NULL END) AS CANTIDAD FROM TBAVENTA WHERE CANCELADO <> '-1' AND (AFECTO = -1 OR (AFECTO = 0 AND CONDPAGO = 'AP')) " +
                                "AND CONDPAGO IN ('CR','AP') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDFPAGOANTICIPO IN (" + idFPAGOANTICIPO + ") AND IDCAJERO=@IDCAJERO AND IDTIPODOC IN (" + idTipoDoc + ")";
                                // With a cashier and RalveTia active, sales are also matched on
                                // USUARIOIDAPP against idAplicacion; this shape applies no branch
                                // filter.
                                if (esRalveTiaHabilitado)
                                {
                                    consulta += " AND USUARIOIDAPP = @USUARIOIDAPP GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                    cmd = new SqlCommand(consulta, conn);
                                    cmd.Parameters.AddWithValue("@USUARIOIDAPP", idAplicacion);
                                }
                                else
                                {
                                    consulta += " GROUP BY IDFPAGOANTICIPO,CONDPAGO ORDER BY CANTIDAD DESC";
                                    cmd = new SqlCommand(consulta, conn);
                                }

                                cmd.Parameters.AddWithValue("@desde", fInicio.Date);
                                cmd.Parameters.AddWithValue("@hasta", fFin.Date);
                                cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                            }
                        }
                    }

                    // Every branch above assigns cmd, so the reader runs the statement that was
                    // built; the columns read below are the aliases all five shapes share.
                    SqlDataReader dr = cmd.ExecuteReader();

                    while (dr.Read())
                    {
                        Anticipo anticipo = new Anticipo();

                        // A null column leaves the matching Anticipo property at its default;
                        // values are turned into text and parsed back into int or decimal.
                        if (dr["FORMAPAGO"] != DBNull.Value)
                            anticipo.FormaPago = dr["FORMAPAGO"].ToString();
                        if (dr["CONDICIONDEPAGO"] != DBNull.Value)
                            anticipo.CondicionDePago = dr["CONDICIONDEPAGO"].ToString();
                        if (dr["IDFPAGOANTICIPO"] != DBNull.Value)
                            anticipo.IDFPAGOANTICIPO = int.Parse(dr["IDFPAGOANTICIPO"].ToString());
                        if (dr["CONDPAGO"] != DBNull.Value)
                            anticipo.CONDPAGO = dr["CONDPAGO"].ToString();
                        if (dr["IMPORTE"] != DBNull.Value)
                            anticipo.ImporteAnticipo = decimal.Parse(dr["IMPORTE"].ToString());
                        if (dr["CANTIDAD"] != DBNull.Value)
                            anticipo.Cantidad = int.Parse(dr["CANTIDAD"].ToString());
                        if (dr["SUBTOTAL"] != DBNull.Value)
                            anticipo.SubTotal = decimal.Parse(dr["SUBTOTAL"].ToString());
                        if (dr["IVA"] != DBNull.Value)
                            anticipo.IVATotal = decimal.Parse(dr["IVA"].ToString());
                        if (dr["TOTAL"] != DBNull.Value)
                            anticipo.Total = decimal.Parse(dr["TOTAL"].ToString());

                        // Rows are added in reader order, so the list keeps the
                        // CANTIDAD-descending order from the SQL.
                        listaAnticipos.Add(anticipo);
                    }
                 }
            }
            catch(Exception ex)
            {
                throw ex;
            }
            // The using block has closed the connection by this return; the list holds plain
            // values and needs no open reader.
            return listaAnticipos;
        }

    }
}
