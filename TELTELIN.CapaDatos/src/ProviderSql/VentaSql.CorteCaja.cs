/*
 * Builds cash-cut reports from the TBAVENTA, TBAVENTAART and TBACAJAMOV tables. Each method
 * assembles SQL Server query text from fixed text plus optional filters, then binds the matching
 * parameters on a fresh connection. The caller supplies a connection string, a date range and, in
 * three methods, a separate time-of-day window. Cashier, application, branch and document-type
 * filters are added only when their arguments are non-null or non-empty. Every IN filter pairs a
 * ListaParametros call in the text with an AgregarListaParametros call on the command, using the
 * same prefix and value. The methods share no state, and each rethrows any exception to its
 * caller.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns, as the first table of the DataSet, the sales whose date falls between the two
        /// dates and whose recorded time falls between HoraInicio and HoraFin, ordered numerically
        /// by folio. When cajeroId is given, rows are further limited to that cashier and to
        /// USUARIOIDAPP equal to IdAplicacion; otherwise IdAplicacion is ignored. The date and time
        /// windows are independent: with 01/03 to 02/03 and 08:00 to 14:00, a sale on 01/03 at
        /// 20:00 is left out.
        /// </summary>
        public static DataSet GetCorteCaja(string IdDocumento, int? cajeroId, string IdAplicacion, int? IdSucursal, DateTime fechaInicioDt, DateTime fechaFinDt, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            // Empty until Fill runs. Fill still adds a table with the selected columns when no row
            // matches.
            DataSet data = new DataSet();

            try
            {
                // The connection is never opened by hand here. SqlDataAdapter.Fill opens a closed
                // connection for the call and closes it again, and the using block disposes it.
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string sql = string.Empty;

                    if (cajeroId != null)
                    {
                        // The REPLACE calls strip dots and spaces from the HORADEVENTA text before
                        // it is cast to time, so a value such as '06:30:15 p. m.' reaches convert
                        // as '06:30:15pm'. FECHADEVENTA is round-tripped through style 103
                        // (dd/mm/yyyy) to a datetime with no time part, so a midnight @hasta still
                        // takes in the whole last day.
                        sql = "SELECT IDVENTA, convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA, FOLIO, SUBTOTAL, TOTALIVA, TOTALIESPS, TOTAL, CANCELADO, HORADEVENTA FROM TBAVENTA WHERE (convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin) AND IDCAJERO = @IDCAJERO AND USUARIOIDAPP = @IDAPLICACION AND FOLIO IS NOT NULL AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103)) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1'";

                        // The document-type list goes in before the branch condition and ORDER BY,
                        // because ORDER BY must stay at the end of the statement.
                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            // ListaParametros supplies the placeholder text for the IN list. The
                            // same prefix and IdDocumento are handed to AgregarListaParametros
                            // once the command exists, so the text and the bound parameters come
                            // from one input.
                            sql = sql + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                        }

                        // The branch condition and the ORDER BY are appended together.
                        // CONVERT(INT, FOLIO) sorts folios as numbers, so '10' comes after '9'; a
                        // folio that is not numeric text makes CONVERT raise an error and the
                        // whole query fails.
                        if (IdSucursal != null)
                        {
                            sql += " AND (TBAVENTA.IdSucursal = @IDSUCURSAL) ORDER BY CONVERT(INT, FOLIO) ";
                        }
                        else { sql += " ORDER BY CONVERT(INT, FOLIO) "; }

                        // The command is built from the final text, and each placeholder in it
                        // must get a parameter below; otherwise the server rejects the statement
                        // as using an undeclared variable.
                        SqlCommand cmd = new SqlCommand(sql, con);

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                        }

                        // @IDSUCURSAL is bound only when the text above refers to it.
                        if (IdSucursal != null)
                        {
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }

                        // In this branch the dates are passed as DateTime values with the time part
                        // dropped, so the thread culture does not change how the server reads them
                        // for the BETWEEN.
                        cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                        cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                        // IdAplicacion must not be null in this branch. A parameter whose value is
                        // null rather than DBNull.Value is sent as not supplied, and the query
                        // fails.
                        cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        // TimeSpan values are sent as SQL time. With HoraInicio later than
                        // HoraFin, for example 14:00 to 08:00, BETWEEN matches nothing.
                        cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd.Parameters.AddWithValue("@HoraFin", HoraFin);

                        SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                        // Fill opens the connection, runs the query and adds the rows as the first
                        // table of data.
                        adaptador.Fill(data);
                    }
                    else
                    {
                        // This is the same statement without the cashier and application
                        // conditions, so sales from every cashier in the window are returned. Only
                        // rows with a folio, CONDPAGO 'AC', CANCELADO other than '-1' and AFECTO
                        // '-1' are kept, as in the other branch.
                        sql = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE (convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin) AND FOLIO IS NOT NULL AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103)) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC' AND TBAVENTA.CANCELADO <> '-1' AND TBAVENTA.AFECTO = '-1'";

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            sql = sql + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                        }

                        if (IdSucursal != null)
                        {
                            sql += " AND (TBAVENTA.IdSucursal = @IDSUCURSAL) ORDER BY CONVERT(INT, FOLIO) ";
                        }
                        else { sql += " ORDER BY CONVERT(INT, FOLIO) "; }

                        SqlCommand cmd = new SqlCommand(sql, con);

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                        }

                        if (IdSucursal != null)
                        {
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }

                        // Here the dates are bound as the caller supplies them, with any time part
                        // included.
                        cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                        cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                        cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd.Parameters.AddWithValue("@HoraFin", HoraFin);

                        SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                        adaptador.Fill(data);
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown, so the caller sees the SQL or connection error and
                // receives no DataSet.
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// Returns TBACAJAMOV rows joined to the NOMBRE of the matching TBAUSUARIO row, sorted by
        /// TIPO and then FECHA. A row is included when its FECHA falls in the date range and its
        /// hora falls between HoraInicio and HoraFin. The inner join keeps only rows whose IDCAJERO
        /// and USUARIOIDAPP match a user row. The result is the single table Fill adds to the
        /// DataSet.
        /// </summary>
        public static DataSet GetMovCaja(string IdDocumento, int? cajeroId, string IdAplicacion, int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString)
        {
            DataTable dt2 = new DataTable();

            DataSet data = new DataSet();

            string sql;

            // This connection is opened by hand. Fill leaves an already open connection open, so
            // later commands in the method can run on it.
            SqlConnection con = new SqlConnection(connString);
            con.Open();

            try
            {
                if (cajeroId == null)
                {
                    // The hora column is turned into hh:mm:ss text with style 108 twice: once for
                    // the HORA output column and once for the time window, where that text is
                    // compared against the TimeSpan parameters. FECHA goes through the same
                    // dd/mm/yyyy round trip as in GetCorteCaja, so the date test ignores the time
                    // of day.
                    sql = "SELECT TBAUSUARIO.NOMBRE,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,convert(char(8), hora, 108) AS HORA,TIPO,IMPORTE,CONCEPTO FROM TBACAJAMOV INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACAJAMOV.IDCAJERO AND TBAUSUARIO.IDAPLICACION = TBACAJAMOV.USUARIOIDAPP WHERE (convert(char(8), hora, 108) BETWEEN @HoraInicio AND @HoraFin) AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        sql = sql + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                    }

                    // As in GetCorteCaja, the branch condition is appended together with the ORDER
                    // BY so that the ORDER BY stays last.
                    if (IdSucursal != null)
                    {
                        sql += " AND TBACAJAMOV.IDSUCURSAL = @IDSUCURSAL ORDER BY TIPO, FECHA";
                    }
                    else
                    {
                        sql += " ORDER BY TIPO, FECHA";
                    }

                    SqlCommand cmd = new SqlCommand(sql, con);

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                    }

                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@VC", "-1");
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);

                    if (IdSucursal != null)
                    {
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    }

                    SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                    // Fill adds the movement rows as the table that is returned in data.
                    adaptador.Fill(data);

                    dt2.Load(cmd.ExecuteReader());

                    con.Close();
                }
                else
                {
                    // This is the same query limited to one cashier and to USUARIOIDAPP equal to
                    // IdAplicacion. IdAplicacion must be non-null here, because a null parameter
                    // value is sent as not supplied.
                    sql = "SELECT TBAUSUARIO.NOMBRE,convert(varchar, convert(datetime, FECHA, 103), 103) AS FECHA,convert(char(8), hora, 108) AS HORA,tipo,IMPORTE,CONCEPTO FROM TBACAJAMOV INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBACAJAMOV.IDCAJERO AND TBAUSUARIO.IDAPLICACION = TBACAJAMOV.USUARIOIDAPP WHERE (convert(char(8), hora, 108) BETWEEN @HoraInicio AND @HoraFin) AND IDCAJERO = @IDCAJERO AND USUARIOIDAPP = @IDAPLICACION AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        sql = sql + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                    }

                    if (IdSucursal != null)
                    {
                        sql += " AND TBACAJAMOV.IDSUCURSAL = @IDSUCURSAL ORDER BY TIPO, FECHA";
                    }
                    else { sql += " ORDER BY TIPO, FECHA"; }

                    SqlCommand cmd = new SqlCommand(sql, con);

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                    }

                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                    cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);

                    if (IdSucursal != null)
                    {
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    }

                    SqlDataAdapter adaptador = new SqlDataAdapter(cmd);
                    adaptador.Fill(data);

                    dt2.Load(cmd.ExecuteReader());

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return data;
        }

        /// <summary>
        /// Returns one table with the item lines of every matching sale. It runs an aggregate query
        /// first, then a list of sale ids, then one detail query per sale, all on the same table
        /// dt2. When RalveTiaEsActivo is true, sales and items are also matched on
        /// IDAPLICACION, because IDVENTA alone is not unique across applications in that mode. When
        /// it is false, the branch filter is not applied at all.
        /// </summary>
        public static DataTable GetCorteCajaDetallado(string IdDocumento, int? cajeroId, string IdAplicacion, int? IdSucursal, DateTime FechaInicio, DateTime FechaFin, TimeSpan HoraInicio, TimeSpan HoraFin, string connString, bool RalveTiaEsActivo = true)
        {
            // dt2 starts with no columns. The first detail Load gives it the detail query's
            // schema, and each later Load appends rows to it.
            DataTable dt2 = new DataTable();
            try
            {
                double totalVenta = 0;
                // The aggregate query runs on its own connection, and the using block disposes
                // that connection before the id query starts.
                using (SqlConnection con2 = new SqlConnection(connString))
                {
                    string sql2 = string.Empty;

                    SqlCommand cmd2;
                    if (RalveTiaEsActivo)
                    {
                       if (cajeroId == null)
                        {
                            // The filters are the ones used for the id list below, except that the
                            // literal '-1' is written inline here instead of being bound as @VC.
                            sql2 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                        }
                        else
                        {
                            sql2 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @IDAPLICACION AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                        }

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            sql2 = sql2 + " AND TBAVENTA.IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                        }

                        // The branch condition is appended without ORDER BY, since an aggregate
                        // over the whole set yields a single row.
                        if (IdSucursal != null)
                        {
                            sql2 += " AND TBAVENTA.IDSUCURSAL = @IDSUCURSAL ";
                        }

                        cmd2 = new SqlCommand(sql2, con2);

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            AgregarListaParametros(cmd2, "@IDDOC", IdDocumento);
                        }

                        cmd2.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd2.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd2.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd2.Parameters.AddWithValue("@HoraFin", HoraFin);

                        // @IDCAJERO and @IDAPLICACION are bound only when cajeroId is set,
                        // matching the only text that references them.
                        if (cajeroId != null)
                        {
                            cmd2.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            cmd2.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                        }
                        if (IdSucursal != null)
                        {
                            cmd2.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                        }
                    }
                    else
                    {
                        // In this mode the cashier is matched on IDCAJERO alone, with no
                        // application condition and no branch condition.
                        if (cajeroId == null)
                        {
                            sql2 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> '-1' AND AFECTO = '-1' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                        }
                        else
                        {
                            sql2 = "SELECT SUM(TOTAL) AS TOTALVENTA,SUM(ANTICIPO) AS ANTICIPO FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                        }

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            sql2 = sql2 + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                        }

                        cmd2 = new SqlCommand(sql2, con2);

                        if (!string.IsNullOrEmpty(IdDocumento))
                        {
                            AgregarListaParametros(cmd2, "@IDDOC", IdDocumento);
                        }

                        cmd2.Parameters.AddWithValue("@desde", FechaInicio);
                        cmd2.Parameters.AddWithValue("@hasta", FechaFin);
                        cmd2.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                        cmd2.Parameters.AddWithValue("@HoraFin", HoraFin);

                        if (cajeroId != null)
                        {
                            cmd2.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        }
                    }
                    
                    // Open is needed here because ExecuteReader, unlike Fill, does not open the
                    // connection itself.
                    con2.Open();

                    SqlDataReader r = cmd2.ExecuteReader();

                    // SUM without GROUP BY always returns exactly one row, so Read succeeds even
                    // when no sale matches.
                    if (r.Read())
                    {
                        // SUM returns NULL when no rows match, so the DBNull check keeps the total
                        // at 0 in that case. The value read is TOTALVENTA, and it is stored in
                        // totalVenta, which is not used afterwards.
                        if (r["TOTALVENTA"] != DBNull.Value)
                        {
                            totalVenta = double.Parse(r["TOTALVENTA"].ToString());
                        }
                    }
                }

                string sql3 = String.Empty;

                // This second connection serves the id list and every per-sale detail query.
                SqlConnection con = new SqlConnection(connString);

                SqlCommand cmd;
                if (RalveTiaEsActivo)
                {
                    if (cajeroId == null)
                    {
                        // Selects the id and application of each matching sale, and row[0] and
                        // row[1] in the loop depend on this column order. @VC is used twice, for
                        // CANCELADO and for AFECTO, and one bound value of '-1' serves both.
                        sql3 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                    }
                    else
                    {
                        sql3 = "SELECT IDVENTA, IDAPLICACION  FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND (TBAVENTA.USUARIOIDAPP = @IDAPLICACION) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                    }

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        sql3 = sql3 + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                    }

                    // In this mode ORDER BY IDVENTA is appended only together with the branch
                    // condition, so without IdSucursal the id list has no ORDER BY.
                    if (IdSucursal != null)
                    {
                        sql3 += " AND IdSucursal = @IDSUCURSAL ORDER BY IDVENTA ";
                    }

                    cmd = new SqlCommand(sql3, con);

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                    }

                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                    // A single @VC parameter covers both places where it appears in the text.
                    cmd.Parameters.AddWithValue("@VC", "-1");

                    if (cajeroId != null)
                    {
                        cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                        cmd.Parameters.AddWithValue("@IDAPLICACION", IdAplicacion);
                    }

                    if (IdSucursal != null)
                    {
                        cmd.Parameters.AddWithValue("@IDSUCURSAL", IdSucursal);
                    }
                }
                else
                {
                    if (cajeroId == null)
                    {
                        sql3 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                    }
                    else
                    {
                        sql3 = "SELECT IDVENTA, IDAPLICACION FROM TBAVENTA WHERE convert(time, REPLACE(REPLACE(HORADEVENTA,'.',''),' ','')) BETWEEN @HoraInicio AND @HoraFin AND CANCELADO <> @VC AND AFECTO = @VC AND TBAVENTA.IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";
                    }

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        sql3 = sql3 + " AND IDTIPODOC IN (" + ListaParametros("@IDDOC", IdDocumento) + ") ";
                    }

                    // In this mode ORDER BY IDVENTA is always appended, since no branch condition
                    // is added.
                    sql3 += " ORDER BY IDVENTA";

                    cmd = new SqlCommand(sql3, con);

                    if (!string.IsNullOrEmpty(IdDocumento))
                    {
                        AgregarListaParametros(cmd, "@IDDOC", IdDocumento);
                    }

                    cmd.Parameters.AddWithValue("@desde", FechaInicio);
                    cmd.Parameters.AddWithValue("@hasta", FechaFin);
                    cmd.Parameters.AddWithValue("@HoraInicio", HoraInicio);
                    cmd.Parameters.AddWithValue("@HoraFin", HoraFin);
                    cmd.Parameters.AddWithValue("@VC", "-1");

                    if (cajeroId != null)
                    {
                        cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                    }
                }
                
                // Fill opens and closes the connection by itself while loading the id list into
                // dt.
                SqlDataAdapter dataAdapter = new SqlDataAdapter(cmd);
                DataTable dt = new DataTable("Citas");

                dataAdapter.Fill(dt);
                // Each cmd3.ExecuteReader in the loop needs the connection open, and Fill does not
                // leave it open.
                con.Open();
                // When no sale matches, no detail query runs and dt2 is returned with no columns
                // and no rows.
                if (dt.Rows.Count == 0)
                {

                }
                else
                {
                    /// iteraremos todos los id de ventas devueltos en el datatable para obtenr sus detales de cada venta (artículos vendidos de cada idventa)
                    foreach (DataRow row in dt.Rows)
                    {
                        /// primera columna es id venta
                        object idVenta = row[0];
                        // Each sale costs one round trip. With 50 sale ids, the method sends 52
                        // queries in total, counting the aggregate and the id list.
                        object idAplicacion = row[1];
                        /// obtendremos los artículos de cada id venta
                        if (RalveTiaEsActivo)
                        {
                            // Joins the product and the sale header to each TBAVENTAART row of the
                            // sale, and the INNER JOINs drop item lines with no matching product
                            // row. FECHADEVENTA comes back as a midnight datetime, not as
                            // dd/mm/yyyy text as in the other methods.
                            sql3 = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IDAPLICACION WHERE TBAVENTAART.IDVENTA = @IDMIN AND TBAVENTAART.IDAPLICACION = @IDAPLICACION AND TBAVENTA.IDAPLICACION = @IDAPLICACION ORDER BY TBAVENTA.FOLIO";
                            SqlCommand cmd3 = new SqlCommand(sql3, con);
                            cmd3.Parameters.AddWithValue("@IDMIN", idVenta);
                            cmd3.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                            // Load appends this sale's rows to dt2 and reads the reader to the end
                            // before the next ExecuteReader runs on the same connection.
                            dt2.Load(cmd3.ExecuteReader());
                        }
                        else
                        {
                            // Here the item lines and the header are joined on IDVENTA alone, so
                            // items of every application that shares the id are returned.
                            sql3 = "SELECT TBAVENTA.IDVENTA, TBAPRODUCTO.NOMBRE,TBAPRODUCTO.CODIGO,TBAPRODUCTO.PRECIO1,CANTIDAD,TBAVENTA.FOLIO,TBAVENTAART.IMPORTENETO,TBAVENTAART.OFERTAPORC,TBAVENTAART.PRECIOU,convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.HORADEVENTA,TBAVENTAART.IDESTATUSART FROM TBAPRODUCTO INNER JOIN TBAVENTAART ON TBAVENTAART.IDPRODUCTO = TBAPRODUCTO.IDPRODUCTO INNER JOIN TBAVENTA ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA WHERE TBAVENTAART.IDVENTA = @IDMIN ORDER BY TBAVENTA.FOLIO";
                            SqlCommand cmd3 = new SqlCommand(sql3, con);
                            cmd3.Parameters.AddWithValue("@IDMIN", idVenta);
                            dt2.Load(cmd3.ExecuteReader());
                        }
                    }
                }

                con.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return dt2;
        }

        /// <summary>
        /// Returns documents of type '16' that have a folio, CONDPAGO 'AC' and a FECHADEVENTA
        /// within the date range. Each row carries the document's totals, the FOLIO of the sale
        /// referenced by IDVENTARELACIONADA as VENTA, and the cashier's name. No time-of-day window
        /// applies. IdSucursal is a string so that it can feed an IN list; that filter and the
        /// SUCURSAL column exist only when RalveTiaEsActivo is true.
        /// </summary>
        public static DataTable GetDevoluciones(int? cajeroId, string IdAplicacion, string IdSucursal, DateTime fechaInicioDt, DateTime fechaFinDt, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dt2 = new DataTable();

            try
            {
                using (SqlConnection con = new SqlConnection(connString))
                {
                    string sql = string.Empty;

                    // Convert.ToString turns a cajeroId of 7 into "7". The string is bound only
                    // when cajeroId is set, and the server then compares it with IDCAJERO.
                    string idcajero = Convert.ToString(cajeroId);
                    // The connection is opened up front because every branch reads with
                    // ExecuteReader, which needs an open connection.
                    con.Open();
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (cajeroId == null)
                        {
                            // Three INNER JOINs fetch the cashier from TBAUSUARIO, the branch from
                            // TBASUCURSAL and the related sale as TBAVENTA2, each also matched on
                            // the application; a document missing any of these rows is left out.
                            // CANCELADO is returned as a column, and no filter is applied to it.
                            sql = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA,TBAUSUARIO.NOMBRE AS CAJERO,TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAVENTA INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO AND TBAVENTA.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal AND TBASUCURSAL.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA AND TBAVENTA.IdAplicacion = TBAVENTA2.IdAplicacion WHERE (TBAVENTA.IDTIPODOC = @TIPODOC) AND (TBAVENTA.FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (TBAVENTA.CONDPAGO = 'AC')";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // The IN list is appended before ORDER BY, and the same prefix and
                                // IdSucursal go to AgregarListaParametros once the command exists.
                                sql = sql + " AND TBAVENTA.IDSUCURSAL IN (" + ListaParametros("@IDSUC", IdSucursal) + ") ";
                            }

                            sql += " ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                            cmd = new SqlCommand(sql, con);

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarListaParametros(cmd, "@IDSUC", IdSucursal);
                            }

                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@TIPODOC", "16");

                            dt2.Load(cmd.ExecuteReader());
                        }
                        else
                        {
                            // Adds the cashier and USUARIOIDAPP conditions. IdAplicacion must be
                            // non-null here, because a null parameter value is sent as not
                            // supplied.
                            sql = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA,TBAUSUARIO.NOMBRE AS CAJERO,TBASUCURSAL.NOMBRE AS SUCURSAL FROM TBAVENTA INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO AND TBAVENTA.USUARIOIDAPP = TBAUSUARIO.IdAplicacion INNER JOIN TBASUCURSAL ON TBASUCURSAL.IDSUCURSAL = TBAVENTA.IdSucursal AND TBASUCURSAL.IDAPLICACION = TBAVENTA.IdAplicacion INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA AND TBAVENTA.IdAplicacion = TBAVENTA2.IdAplicacion WHERE (TBAVENTA.IDTIPODOC = @TIPODOC) AND (TBAVENTA.IDCAJERO=@IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP) AND (TBAVENTA.FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (TBAVENTA.CONDPAGO = 'AC')";
                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sql = sql + " AND TBAVENTA.IDSUCURSAL IN (" + ListaParametros("@IDSUC", IdSucursal) + ")";
                            }

                            sql += " ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                            cmd = new SqlCommand(sql, con);

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                AgregarListaParametros(cmd, "@IDSUC", IdSucursal);
                            }

                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@TIPODOC", "16");
                            cmd.Parameters.AddWithValue("@IDCAJERO", idcajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);

                            dt2.Load(cmd.ExecuteReader());
                        }
                    }
                    else
                    {
                        if (cajeroId == null)
                        {
                            // In this mode the cashier and the related sale are joined on ids
                            // alone, the branch join and the SUCURSAL column are dropped, and
                            // IdSucursal is ignored. ORDER BY sits in the fixed text because
                            // nothing is appended afterwards.
                            sql = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA,TBAUSUARIO.NOMBRE AS CAJERO FROM TBAVENTA INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA WHERE (TBAVENTA.IDTIPODOC = @TIPODOC) AND (TBAVENTA.FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (TBAVENTA.CONDPAGO = 'AC') ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                            cmd = new SqlCommand(sql, con);

                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@TIPODOC", "16");

                            dt2.Load(cmd.ExecuteReader());
                        }
                        else
                        {
                            // This is the same query limited to one cashier by IDCAJERO only;
                            // IdAplicacion is not used.
                            sql = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTA2.FOLIO AS VENTA,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,TBAVENTA.TOTAL,TBAVENTA.CANCELADO,TBAVENTA.HORADEVENTA,TBAUSUARIO.NOMBRE AS CAJERO FROM TBAVENTA INNER JOIN TBAUSUARIO ON TBAUSUARIO.IDUSUARIO = TBAVENTA.IDCAJERO INNER JOIN TBAVENTA AS TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAVENTA.IDVENTARELACIONADA WHERE (TBAVENTA.IDTIPODOC = @TIPODOC) AND (TBAVENTA.IDCAJERO=@IDCAJERO) AND (TBAVENTA.FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND (TBAVENTA.CONDPAGO = 'AC') ORDER BY CONVERT(INT, TBAVENTA.FOLIO)";

                            cmd = new SqlCommand(sql, con);


                            cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                            cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            cmd.Parameters.AddWithValue("@TIPODOC", "16");
                            cmd.Parameters.AddWithValue("@IDCAJERO", idcajero);

                            dt2.Load(cmd.ExecuteReader());
                        }
                    }
                    

                    con.Close();
                }
            }
            catch (Exception ex)
            {
                // The exception is rethrown, so the caller receives the original error and no
                // table.
                throw ex;
            }
            return dt2;
        }
    }
}
