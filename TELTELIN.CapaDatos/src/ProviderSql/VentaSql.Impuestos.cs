/*
 * Totals the sales of a date range by tax breakdown into one ReporteVentaDetallado.
 * GetVentasTipoDocImpuesto runs thirteen aggregate queries one after another, each on its own
 * SqlConnection. Five are line-level sums for IDTIPODOC 2, split by IVA '0.16' or '0' and by IESPS
 * '0.8', '0.7' or '0.0', and five more repeat them for type 1. Then come one header sum per type
 * and a combined header total loaded into a DataTable. Each query has four variants, chosen by
 * RalveTiaEsActivo and by whether IdCajero is null. When RalveTiaEsActivo is set and IdSucursal is
 * non-empty, ParametrosSucursalImpuesto writes IN-list placeholders and
 * AgregarParametrosSucursalImpuesto binds their values from the same string.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Metodo que devuleve las ventas totales entre un rango de fecha agrupados por Tasa de Iva, Impuesto especial y Sin Impuestos
        /// </summary>
        public static ReporteVentaDetallado GetVentasTipoDocImpuesto(string IdSucursal, int? IdCajero, string IdAplicacion, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            // Receives the single combined row of the transaction-totals query at the end and is
            // returned as dt.
            var tablaReporte = new DataTable();
            // Naming: the F fields come from documents with IDTIPODOC 2 and the N fields from type
            // 1. TASA16 and TASA0 split by the line's IVA, and IEPS8, IEPS7 and IEPS0 split by the
            // line's IESPS. FACT and NOTAS are header sums per type. Every field starts at 0 and
            // keeps 0 when its query finds nothing.
            double TOTALFTASA16 = 0,
                TOTALIVAFTASA16 = 0,
                SUBTOTALFTASA16 = 0,
                TOTALIEPSFTASA16 = 0,
                TOTALFTASA0 = 0,
                TOTALIVAFTASA0 = 0,
                SUBTOTALFTASA0 = 0,
                TOTALIEPSFTASA0 = 0,
                TOTALFIEPS8 = 0,
                TOTALIVAFIEPS8 = 0,
                SUBTOTALFIEPS8 = 0,
                TOTALIEPSFIEPS8 = 0,
                TOTALFIEPS7 = 0,
                TOTALIVAFIEPS7 = 0,
                SUBTOTALFIEPS7 = 0,
                TOTALIEPSFIEPS7 = 0,
                TOTALFIEPS0 = 0,
                TOTALIVAFIEPS0 = 0,
                SUBTOTALFIEPS0 = 0,
                TOTALIEPSFIEPS0 = 0,
                TOTALNTASA16 = 0,
                TOTALIVANTASA16 = 0,
                SUBTOTALNTASA16 = 0,
                TOTALIEPSNTASA16 = 0,
                TOTALNTASA0 = 0,
                TOTALIVANTASA0 = 0,
                SUBTOTALNTASA0 = 0,
                TOTALIEPSNTASA0 = 0,
                TOTALNIEPS8 = 0,
                TOTALIVANIEPS8 = 0,
                SUBTOTALNIEPS8 = 0,
                TOTALIEPSNIEPS8 = 0,
                TOTALNIEPS7 = 0,
                TOTALIVANIEPS7 = 0,
                SUBTOTALNIEPS7 = 0,
                TOTALIEPSNIEPS7 = 0,
                TOTALNIEPS0 = 0,
                TOTALIVANIEPS0 = 0,
                SUBTOTALNIEPS0 = 0,
                TOTALIEPSNIEPS0 = 0,
                TOTALFACT = 0,
                TOTALIVAFACT = 0,
                SUBTOTALFACT = 0,
                TOTALIEPSFACT = 0,
                TOTALNOTAS = 0,
                TOTALIVANOTAS = 0,
                SUBTOTALNOTAS = 0,
                TOTALIEPSNOTAS = 0;
            // All queries share this try, so a failure in any block ends the whole call, and no
            // partially filled ReporteVentaDetallado is ever returned.
            try
            {
                //Ventas Tasa 16
                #region "Ventas Tasa 16"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    // consulta and cmd are assigned in each of the four branches below, so cmd is
                    // always set before the connection opens.
                    string consulta = string.Empty;
                    // Declared without an initial value. The compiler's definite-assignment check
                    // accepts the later ExecuteReader call only because each of the four branches
                    // assigns cmd, so a new branch that does not build a command fails to compile
                    // rather than running with no command.
                    SqlCommand cmd;
                    // There are four variants: cloud or not, and with or without a cashier. Cloud
                    // adds the IdAplicacion join key and the branch filter, and with a cashier
                    // also the USUARIOIDAPP match.
                    if (RalveTiaEsActivo)
                    {
                        // A null IdCajero means all cashiers, and then no @IDCAJERO parameter is
                        // added.
                        if (IdCajero == null)
                        {
                            // Every query here trims FECHADEVENTA to a day: style 103 prints it as
                            // dd/mm/yyyy and the outer convert parses that back, which drops the
                            // time. A sale at 18:30 on the end day then compares as that day's
                            // midnight. It falls inside BETWEEN when @hasta is midnight of that
                            // day, and BETWEEN includes both ends. Rows whose CANCELADO or AFECTO
                            // is NULL never pass, because a comparison with NULL is not true. In
                            // cloud mode lines are joined on IdAplicacion as well as IDVENTA, so a
                            // line only counts under the header of the same application.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            // Only placeholders are spliced into the text: "3,7" becomes IN
                            // (@IDSUCURSAL0,@IDSUCURSAL1), and the values are bound separately.
                            // The clause is appended at the end of a WHERE made only of ANDs, so
                            // it narrows every other condition.
                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            // The command is created only after the IN clause is appended, so its
                            // text already holds every placeholder bound below.
                            cmd = new SqlCommand(consulta, sqlConnection1);
                            // This must get the same IdSucursal as the call that wrote the
                            // placeholders. Both split on ',', so the names in the text and the
                            // parameters added match one to one. It adds nothing when IdSucursal
                            // is null or empty, which matches the skipped IN clause.
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            // FechaInicio is bound as a DateTime and compared with each sale date
                            // cut to midnight. With FechaInicio at 05/03 00:00, every sale of
                            // 05/03 counts. With FechaInicio at 05/03 09:00, a sale at 10:00 that
                            // day still compares as 05/03 00:00, which lies before @desde, so the
                            // whole first day is left out. The same comparison appears in all
                            // thirteen queries, so the first day of the range counts only when the
                            // start value is at midnight.
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            // FechaFin may carry a time of day. With 31/03 23:59, every sale of
                            // 31/03 compares as 31/03 00:00 and counts, while a sale of 01/04
                            // compares as 01/04 00:00, which is later than the bound, and does
                            // not. If FechaFin is earlier than FechaInicio, BETWEEN matches no
                            // row, every SUM comes back NULL and the four fields of this region
                            // stay at 0.
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            // '2' selects the documents totalled into the F fields; the Notas
                            // blocks use '1'. It is sent as text, and the server converts it when
                            // comparing with IDTIPODOC.
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // The rate is sent as text and matched against TBAVENTAART.IVA; this
                            // block fills the TASA16 fields.
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                        }
                        else
                        {
                            // With a cashier, three conditions join the no-cashier filters:
                            // CONDPAGO must equal 'AC', IDCAJERO must equal @IDCAJERO, and
                            // USUARIOIDAPP must equal @USUARIOIDAPP. The conditions appear in a
                            // different order than in the no-cashier text, which changes nothing
                            // because the WHERE is a chain of ANDs. A cashier's sale whose
                            // CONDPAGO is anything other than 'AC', or NULL, is therefore left out
                            // of this region, although the no-cashier query would count it.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            // The branch filter applies with a cashier as well. For IdSucursal
                            // "3,7" and IdCajero 5, only sales of cashier 5 in branches 3 or 7
                            // count, and a sale by cashier 5 in branch 9 adds nothing. A cashier
                            // who sells in several branches is therefore totalled in full only
                            // when all of them are listed or IdSucursal is empty.
                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            // The command is bound to sqlConnection1 while that connection is
                            // still closed. Creating a SqlCommand and adding parameters needs no
                            // open connection, so each of the four branches builds cmd first, and
                            // the single Open after the if/else serves whichever branch ran.
                            cmd = new SqlCommand(consulta, sqlConnection1);
                            // The branch parameters are added before the date and type parameters.
                            // SqlClient matches parameters to placeholders by name, not by
                            // position, so this order has no effect on the query. What matters is
                            // that every name written into the text has a parameter with that
                            // name.
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            // The same FechaInicio and FechaFin are bound in every region and are
                            // never adjusted inside the method. All thirteen queries therefore
                            // cover exactly the same days, and the header totals can be set
                            // against the line totals.
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            // AddWithValue infers the parameter type from the .NET value, so this
                            // '2' is sent as a string. The combined total at the end writes the
                            // types as the literals 1 and 2 in its text instead, so the two styles
                            // of type filter coexist in this method.
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                            // IdCajero has a value in this branch, so the parameter is bound as an
                            // int.
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            // In this branch IdAplicacion must not be null. SqlClient treats a
                            // parameter whose Value is null, rather than DBNull.Value, as not
                            // supplied, and the command fails when executed.
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        // Without RalveTiaEsActivo, no query in the method binds IdAplicacion, so
                        // its value has no effect in this mode. Only IdCajero, the two dates and
                        // the fixed type, rate and IESPS values reach the server.
                        if (IdCajero == null)
                        {
                            // Without the cloud flag, lines are joined on IDVENTA alone and no IN
                            // clause is added, so IdSucursal has no effect on any query in this
                            // mode.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            // This command carries exactly @desde, @hasta, @TIPODOC and @TASAIVA,
                            // the four placeholders in consulta. If a placeholder is added to the
                            // text without a matching AddWithValue, ExecuteReader fails on the
                            // missing parameter, and that exception leaves the method through the
                            // catch without any report being built.
                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                        }
                        else
                        {
                            // With a cashier but without RalveTiaEsActivo, only CONDPAGO = 'AC'
                            // and IDCAJERO are added. USUARIOIDAPP and IDSUCURSAL are not checked,
                            // so every sale of that cashier id in the date range counts, whatever
                            // application or branch it belongs to.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            // This is built without AgregarParametrosSucursalImpuesto because the
                            // text has no IN clause. IdSucursal is never split in this mode, so no
                            // branch list, however it is written, reaches the server or changes
                            // the result.
                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                            // The cashier id is sent as an int. An id of 0 is still a value: it
                            // filters on IDCAJERO = 0 and does not mean all cashiers. Only a null
                            // IdCajero selects the branches without any cashier condition.
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    // The connection opens only once the command is complete. The reader is closed
                    // along with the connection when the using block disposes it.
                    sqlConnection1.Open();
                    // The row below is read by alias, so the column order in the SELECT can change
                    // freely. An alias renamed in the SQL text must also be renamed in the
                    // matching reader key; otherwise the indexer throws IndexOutOfRangeException
                    // inside the try, and the whole call fails.
                    var reader = cmd.ExecuteReader();
                    // An ungrouped SUM always yields exactly one row, so Read returns true once.
                    if (reader.Read())
                    {
                        // An ungrouped SUM with no matching rows still returns one row, with every
                        // column NULL. These checks leave the total at 0 in that case. ToString
                        // and double.Parse both use the thread's current culture, so the decimal
                        // separator written out is the one read back.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFTASA16 = double.Parse(reader["TOTAL"].ToString());

                        // Each column is checked on its own. When no line matches, all four SUMs
                        // are NULL together. When lines do match, one column is NULL only if every
                        // matching line holds NULL in it, because SUM skips NULLs. For example,
                        // TOTALIVA values of 16.00 and 8.00 on two lines and NULL on a third give
                        // 24.00.
                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFTASA16 = double.Parse(reader["TOTALIVA"].ToString());

                        // The value passes through its text form into a double. A double holds
                        // about 15 to 17 significant digits, so a sum such as 1234567.89 comes
                        // back with its cents, while a decimal longer than that keeps only its
                        // leading digits.
                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFTASA16 = double.Parse(reader["SUBTOTAL"].ToString());
                        // The column is spelled TOTALIESPS in the query, while the field uses
                        // IEPS; the reader key must match the SQL alias.
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFTASA16 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Ventas Tasa 0
                #region "Ventas Tasa 0"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    // Each region declares its own consulta, cmd and reader inside its using
                    // block. The same names repeat without conflict, and nothing from the Tasa 16
                    // command, its parameters or its reader carries over to this one.
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    // The four-way choice of the Tasa 16 region is repeated here and in every
                    // later region. A filter changed in one variant must be changed in the
                    // matching variants of every region. Otherwise the rate, IEPS and header
                    // totals start counting different sets of documents, and they can no longer be
                    // compared.
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This uses the same filters as the Tasa 16 block, with the IVA rate
                            // sent as '0'. It fills the TASA0 fields.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";
                            // With IdSucursal null or empty, this query spans the sales of every
                            // branch; only a non-empty list narrows it. A list of one item, such
                            // as "4", gives IN (@IDSUCURSAL0) and matches branch 4 alone.
                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // Only lines whose IVA equals this value count. Lines with a NULL IVA
                            // appear in neither rate block.
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                        }
                        else
                        {
                            // The pieces of this text supply their own separating spaces: "'AC'"
                            // is followed by " AND IDCAJERO", and "@USUARIOIDAPP " by "AND
                            // convert", so the joined string reads as one WHERE clause. Removing
                            // either space would run two tokens together, and the server would
                            // reject the query.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC'" +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP " +
                                "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    // Each region opens a fresh SqlConnection with the same connString. SqlClient
                    // pools connections by default, so these opens usually reuse one physical
                    // connection, and disposing the using block returns it to the pool before the
                    // next region opens.
                    sqlConnection1.Open();
                    // The regions run as separate round trips in a fixed order, with no
                    // transaction around them. Each SUM reflects the tables at the moment its own
                    // query runs.
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the four TASA0 fields keep their initial 0.
                    if (reader.Read())
                    {
                        // The stored TOTALIVA of each zero-rate line is summed as it is, and the
                        // query does not force it to 0. TOTALIVAFTASA0 is therefore whatever IVA
                        // amount the matching lines hold.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFTASA0 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFTASA0 = double.Parse(reader["TOTALIVA"].ToString());

                        // IMPORTENETO, SUBTOTAL, TOTALIVA and TOTALIESPS are summed independently
                        // in every region. TOTAL therefore need not equal SUBTOTAL plus TOTALIVA
                        // plus TOTALIESPS unless the stored lines already satisfy that, and no
                        // relation between them is checked here.
                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFTASA0 = double.Parse(reader["SUBTOTAL"].ToString());
                        // IEPS on zero-rate lines lands here. This is a different figure from
                        // TOTALIEPSFIEPS0, which splits lines by IESPS instead of IVA. A line with
                        // IVA '0' and IESPS '0.8' adds its TOTALIESPS here and to TOTALIEPSFIEPS8,
                        // but not to TOTALIEPSFIEPS0.
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFTASA0 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Ventas IESPS 8
                #region "Ventas IESPS 8"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // IEPS blocks filter on TBAVENTAART.IESPS instead of IVA, so one line
                            // can count both here and in a rate block. A line of 116.00 with IVA
                            // '0.16' and IESPS '0.8' adds 116.00 to both TOTALFTASA16 and
                            // TOTALFIEPS8. The IVA and IESPS totals are two separate breakdowns,
                            // not parts of one sum.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // '0.8' is the IESPS value this block matches for the IEPS 8 fields.
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                        }
                        else
                        {
                            // USUARIOIDAPP must equal IdAplicacion, and IDCAJERO must match as
                            // well. If a cashier id is paired with an IdAplicacion other than the
                            // one stored on its sales, the query sums nothing, and every IEPS8
                            // field of this region stays at 0.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                 "FROM TBAVENTA " +
                                 "INNER JOIN TBAVENTAART " +
                                 "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                 "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                               " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // The IEPS regions bind @IESPS instead of @TASAIVA, because their text
                            // filters on TBAVENTAART.IESPS and holds no @TASAIVA placeholder. The
                            // line's IVA rate plays no part in this region.
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the IEPS8 fields stay at 0.
                    if (reader.Read())
                    {
                        // A line with IESPS '0.8' adds its IMPORTENETO to TOTALFIEPS8 and its
                        // TOTALIVA to TOTALIVAFIEPS8. TOTALIVAFIEPS8 is therefore the IVA stored
                        // on the IEPS-8 lines of type 2, whatever IVA rate each of those lines
                        // has.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFIEPS8 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFIEPS8 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFIEPS8 = double.Parse(reader["SUBTOTAL"].ToString());
                        // TOTALIEPSFIEPS8 is the IESPS amount stored on those lines. A line with
                        // SUBTOTAL 100.00 and TOTALIESPS 8.00 adds 100.00 to SUBTOTALFIEPS8 and
                        // 8.00 here. The query reads stored amounts and computes no rate itself.
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFIEPS8 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Ventas IESPS 7
                #region "Ventas IESPS 7"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // The IEPS 7 block matches IESPS '0.7'. Otherwise it has the same
                            // shape as the IEPS 8 block, and the same line can also appear in a
                            // rate block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // This is the value compared with TBAVENTAART.IESPS for the IEPS7
                            // fields.
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    // As in the earlier regions, the connection opens only after cmd holds its
                    // full text and parameters. The connection is held open only for the execute
                    // and the read.
                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the IEPS7 fields stay at 0.
                    if (reader.Read())
                    {
                        // TOTALFIEPS7 receives the net amount of the type-2 lines whose IESPS
                        // equals '0.7'. Lines with any other IESPS value, or NULL, add nothing
                        // here.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFIEPS7 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFIEPS7 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFIEPS7 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFIEPS7 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Ventas IESPS 0
                #region "Ventas IESPS 0"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // The IEPS 0 block matches IESPS '0.0'. Only lines whose IESPS equals
                            // that value count; a NULL IESPS matches no IEPS block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            // The IEPS 0 regions send '0.0' while the Tasa 0 regions send '0'. The
                            // two strings differ, and each is compared with its own column: IESPS
                            // here and IVA there.
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                               " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP " +
                               "AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the IEPS0 fields for type 2 stay at 0.
                    if (reader.Read())
                    {
                        // TOTALFIEPS0 covers the type-2 lines whose IESPS matches '0.0'. Together
                        // the three IEPS regions count only lines with one of three IESPS values,
                        // and the two rate regions count only lines with one of two IVA values.
                        // The IEPS totals therefore need not add up to TOTALFTASA16 plus
                        // TOTALFTASA0.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFIEPS0 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFIEPS0 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFIEPS0 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFIEPS0 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas Tasa 16
                #region "Notas Tasa 16"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    // From here the five line-level regions repeat for IDTIPODOC '1'. They fill
                    // the N fields in the same order as the F fields above: IVA 0.16, IVA 0, then
                    // IESPS 0.8, 0.7 and 0.0.
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is the Ventas Tasa 16 query with @TIPODOC '1', so it fills the
                            // N fields instead of the F fields.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            // '1' is the document type summed into every N field and into
                            // TOTALNOTAS.
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            // The rate text is the same as in the type-2 region, and only @TIPODOC
                            // separates TOTALNTASA16 from TOTALFTASA16. Each document holds one
                            // IDTIPODOC, so its lines count in one of the two and never in both.
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                        }
                        else
                        {
                            // CONDPAGO = 'AC' applies to type 1 here, just as it applies to type 2
                            // in the Ventas cashier regions. Type-1 documents with another
                            // CONDPAGO drop out only when a cashier is given; with a null IdCajero
                            // they are counted.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0.16");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NTASA16 fields stay at 0.
                    if (reader.Read())
                    {
                        // This region fills TOTALNTASA16, TOTALIVANTASA16, SUBTOTALNTASA16 and
                        // TOTALIEPSNTASA16 from the four aliases, summing the amounts as stored,
                        // signs included. Nothing later in the method changes these four values.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNTASA16 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANTASA16 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNTASA16 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNTASA16 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas Tasa 0
                #region "Notas Tasa 0"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is Tasa 0 for document type 1; it mirrors the Ventas Tasa 0
                            // block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            // A type-1 line with IVA '0' is summed here and one with IVA '0.16' in
                            // the Notas Tasa 16 region. A line with any other IVA value, or NULL,
                            // is summed in neither.
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IVA = @TASAIVA AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@TASAIVA", "0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }

                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NTASA0 fields stay at 0.
                    if (reader.Read())
                    {
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNTASA0 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANTASA0 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNTASA0 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNTASA0 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas IESPS 8
                #region "Notas IESPS 8"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is IEPS 8 for document type 1; it mirrors the Ventas IESPS 8
                            // block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                 "FROM TBAVENTA " +
                                 "INNER JOIN TBAVENTAART " +
                                 "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                 "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                               " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.8");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NIEPS8 fields stay at 0.
                    if (reader.Read())
                    {
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNIEPS8 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANIEPS8 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNIEPS8 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNIEPS8 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas IESPS 7
                #region "Notas IESPS 7"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is IEPS 7 for document type 1; it mirrors the Ventas IESPS 7
                            // block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                               " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.7");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NIEPS7 fields stay at 0.
                    if (reader.Read())
                    {
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNIEPS7 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANIEPS7 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNIEPS7 = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNIEPS7 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas IESPS 0
                #region "Notas IESPS 0"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is IEPS 0 for document type 1; it mirrors the Ventas IESPS 0
                            // block.
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            // This is the same '0.0' text the Ventas IESPS 0 region sends. Both
                            // document types are therefore split by identical IESPS values, and
                            // their IEPS0 totals can be compared side by side.
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IdAplicacion = TBAVENTAART.IDAPLICACION " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "INNER JOIN TBAVENTAART " +
                            "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTAART.IMPORTENETO) AS TOTAL,SUM(TBAVENTAART.TOTALIVA) AS TOTALIVA,SUM(TBAVENTAART.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTAART.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "INNER JOIN TBAVENTAART " +
                                "ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' " +
                                " AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTAART.IDESTATUSART IS NULL AND TBAVENTAART.IESPS = @IESPS AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IESPS", "0.0");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NIEPS0 fields stay at 0.
                    if (reader.Read())
                    {
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNIEPS0 = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANIEPS0 = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNIEPS0 = double.Parse(reader["SUBTOTAL"].ToString());
                        // This is the last line-level field. From here on, every F and N rate and
                        // IEPS field has been set or left at 0, and only the two header regions
                        // and the combined total remain.
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNIEPS0 = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Ventas FACT
                #region "Ventas FACT"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    // The FACT and Notas regions read TBAVENTA alone, so each document counts
                    // once. A document with three lines adds its stored TOTAL once here, while in
                    // a rate region each of its three lines adds its own IMPORTENETO.
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This is a header-level sum over TBAVENTA with no join to the lines.
                            // The IDESTATUSART filter of the rate blocks does not apply, so
                            // TOTALFACT counts each document's stored TOTAL whatever the status of
                            // its lines. It can therefore differ from the sum of the rate blocks.
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            // In this single-table query IDSUCURSAL can only be the TBAVENTA
                            // column. The clause narrows the header sum to the listed branches in
                            // the same way it narrows the line regions.
                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                        }
                        else
                        {
                            // The header queries with a cashier require IDCAJERO and, under
                            // RalveTiaEsActivo, USUARIOIDAPP. They do not require CONDPAGO = 'AC',
                            // which the line-level cashier queries do require. A cashier's type-2
                            // document with another CONDPAGO therefore counts in TOTALFACT but in
                            // none of the F rate or IEPS fields.
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                                " AND USUARIOIDAPP = @USUARIOIDAPP" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                        }
                        else
                        {
                            // Without RalveTiaEsActivo, the cashier header sum filters only on
                            // IDCAJERO, type and dates. IdAplicacion and IdSucursal play no part,
                            // as in the other regions of this mode.
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "2");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // TOTALFACT and its companions come from the header columns of TBAVENTA, not
                    // from the line columns IMPORTENETO and related ones.
                    if (reader.Read())
                    {
                        // TOTALFACT is the sum of the stored TBAVENTA.TOTAL of type-2 documents.
                        // Two documents of 1160.00 and 580.00 in the range give 1740.00, whatever
                        // their lines hold or however those lines split by rate.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALFACT = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVAFACT = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALFACT = double.Parse(reader["SUBTOTAL"].ToString());
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSFACT = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Notas 
                #region "Notas"
                using (SqlConnection sqlConnection1 = new SqlConnection(connString))
                {
                    string consulta = string.Empty;
                    SqlCommand cmd;
                    if (RalveTiaEsActivo)
                    {
                        if (IdCajero == null)
                        {
                            // This header sum for type 1 has the same shape as the FACT block. It
                            // is not limited by line status, so it can differ from the sum of the
                            // N rate blocks.
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = @TIPODOC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                                " AND USUARIOIDAPP = @USUARIOIDAPP" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDTIPODOC = @TIPODOC";

                            if (!string.IsNullOrEmpty(IdSucursal))
                                consulta += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            AgregarParametrosSucursalImpuesto(cmd, IdSucursal);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                            cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (IdCajero == null)
                        {
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDTIPODOC = @TIPODOC" +
                            " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                        }
                        else
                        {
                            consulta = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND IDTIPODOC = @TIPODOC";

                            cmd = new SqlCommand(consulta, sqlConnection1);
                            cmd.Parameters.AddWithValue("@desde", FechaInicio);
                            cmd.Parameters.AddWithValue("@hasta", FechaFin);
                            cmd.Parameters.AddWithValue("@TIPODOC", "1");
                            cmd.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        }
                    }


                    sqlConnection1.Open();
                    var reader = cmd.ExecuteReader();
                    // If nothing matched, the NOTAS fields stay at 0.
                    if (reader.Read())
                    {
                        // TOTALNOTAS, like TOTALFACT, is the stored header TOTAL summed once per
                        // document. It is not derived from TOTALNTASA16 or from any other N field.
                        if (reader["TOTAL"] != DBNull.Value)
                            TOTALNOTAS = double.Parse(reader["TOTAL"].ToString());

                        if (reader["TOTALIVA"] != DBNull.Value)
                            TOTALIVANOTAS = double.Parse(reader["TOTALIVA"].ToString());

                        if (reader["SUBTOTAL"] != DBNull.Value)
                            SUBTOTALNOTAS = double.Parse(reader["SUBTOTAL"].ToString());
                        // After this assignment all forty-eight doubles are final. The remaining
                        // region fills only tablaReporte and changes none of them.
                        if (reader["TOTALIESPS"] != DBNull.Value)
                            TOTALIEPSNOTAS = double.Parse(reader["TOTALIESPS"].ToString());
                    }
                }
                #endregion
                //Total de Transacciones
                #region "ConsultaTotalTransaccion
                SqlConnection sqlConnection = new SqlConnection(connString);
                // This connection is opened before the command is built; the reader it serves is
                // consumed by DataTable.Load.
                sqlConnection.Open();
                string consulta1 = string.Empty;
                // cmdTotalTransaccion is assigned in each of the four branches below, as cmd is in
                // the earlier regions, so it is always set when ExecuteReader is called.
                SqlCommand cmdTotalTransaccion;
                if (RalveTiaEsActivo)
                {
                    // A null IdCajero means all cashiers here as well: neither IDCAJERO nor
                    // USUARIOIDAPP is filtered, and only the branch list, if there is one, narrows
                    // the total.
                    if (IdCajero == null)
                    {
                        // The OR on IDTIPODOC must stay in parentheses. The IN clause appended
                        // below is joined with AND, and without the grouping it would bind only to
                        // type 2. Apart from the type, these filters match the FACT and Notas
                        // blocks. So with no cashier, a FACT total of 1160.00 and a Notas total of
                        // 232.00 give TOTAL 1392.00 here.
                        consulta1 = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 ) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (!string.IsNullOrEmpty(IdSucursal))
                            consulta1 += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                        // This command runs on sqlConnection, which was opened above before any
                        // text was built, and it is executed directly by tablaReporte.Load further
                        // down.
                        cmdTotalTransaccion = new SqlCommand(consulta1, sqlConnection);
                        AgregarParametrosSucursalImpuesto(cmdTotalTransaccion, IdSucursal);
                        cmdTotalTransaccion.Parameters.AddWithValue("@desde", FechaInicio);
                        // No @TIPODOC is added, because the types are the literals 1 and 2 in the
                        // text and are compared as numbers rather than sent as a parameter.
                        cmdTotalTransaccion.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // The type condition is parenthesized here as well, since the IN clause
                        // appended below joins with AND.
                        consulta1 = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                                "FROM TBAVENTA " +
                                "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                                " AND USUARIOIDAPP = @USUARIOIDAPP" +
                                " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 )";


                        // As in the header regions, CONDPAGO is not filtered here. With a cashier,
                        // this total can therefore include documents that the line-level cashier
                        // regions leave out.
                        if (!string.IsNullOrEmpty(IdSucursal))
                            consulta1 += " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ")";

                        cmdTotalTransaccion = new SqlCommand(consulta1, sqlConnection);
                        AgregarParametrosSucursalImpuesto(cmdTotalTransaccion, IdSucursal);
                        cmdTotalTransaccion.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdTotalTransaccion.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdTotalTransaccion.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        cmdTotalTransaccion.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    if (IdCajero == null)
                    {
                        // In non-cloud mode the total covers every branch, like the other
                        // non-cloud queries.
                        consulta1 = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 ) AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        cmdTotalTransaccion = new SqlCommand(consulta1, sqlConnection);
                        cmdTotalTransaccion.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdTotalTransaccion.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // In this mode the cashier total filters on IDCAJERO alone, with no
                        // USUARIOIDAPP, in the same way as the other cashier header queries of
                        // this mode.
                        consulta1 = "SELECT SUM(TBAVENTA.TOTAL) AS TOTAL,SUM(TBAVENTA.TOTALIVA) AS TOTALIVA,SUM(TBAVENTA.SUBTOTAL) AS SUBTOTAL,SUM(TBAVENTA.TOTALIESPS) AS TOTALIESPS " +
                            "FROM TBAVENTA " +
                            "WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO" +
                            " AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND (TBAVENTA.IDTIPODOC = 1 OR TBAVENTA.IDTIPODOC = 2 )";

                        cmdTotalTransaccion = new SqlCommand(consulta1, sqlConnection);
                        cmdTotalTransaccion.Parameters.AddWithValue("@desde", FechaInicio);
                        cmdTotalTransaccion.Parameters.AddWithValue("@hasta", FechaFin);
                        cmdTotalTransaccion.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // DataTable.Load reads every row of the reader into tablaReporte. Here that is one
                // row with columns TOTAL, TOTALIVA, SUBTOTAL and TOTALIESPS. Unlike the double
                // fields, a sum over no rows stays DBNull in this row.
                tablaReporte.Load(cmdTotalTransaccion.ExecuteReader());
                // Close runs after Load has read the reader's row into tablaReporte, so the table
                // already holds its data when the connection is closed.
                sqlConnection.Close();
                #endregion
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // A range with no sales returns every double at 0 and dt with one row of DBNull
            // values.
            return new ReporteVentaDetallado
            {
                TOTALFTASA16 = TOTALFTASA16,
                TOTALIVAFTASA16 = TOTALIVAFTASA16,
                SUBTOTALFTASA16 = SUBTOTALFTASA16,
                TOTALIEPSFTASA16 = TOTALIEPSFTASA16,
                TOTALFTASA0 = TOTALFTASA0,
                TOTALIVAFTASA0 = TOTALIVAFTASA0,
                SUBTOTALFTASA0 = SUBTOTALFTASA0,
                TOTALIEPSFTASA0 = TOTALIEPSFTASA0,
                TOTALFIEPS8 = TOTALFIEPS8,
                TOTALIVAFIEPS8 = TOTALIVAFIEPS8,
                SUBTOTALFIEPS8 = SUBTOTALFIEPS8,
                TOTALIEPSFIEPS8 = TOTALIEPSFIEPS8,
                TOTALFIEPS7 = TOTALFIEPS7,
                TOTALIVAFIEPS7 = TOTALIVAFIEPS7,
                SUBTOTALFIEPS7 = SUBTOTALFIEPS7,
                TOTALIEPSFIEPS7 = TOTALIEPSFIEPS7,
                TOTALFIEPS0 = TOTALFIEPS0,
                TOTALIVAFIEPS0 = TOTALIVAFIEPS0,
                SUBTOTALFIEPS0 = SUBTOTALFIEPS0,
                TOTALIEPSFIEPS0 = TOTALIEPSFIEPS0,
                TOTALNTASA16 = TOTALNTASA16,
                TOTALIVANTASA16 = TOTALIVANTASA16,
                SUBTOTALNTASA16 = SUBTOTALNTASA16,
                TOTALIEPSNTASA16 = TOTALIEPSNTASA16,
                TOTALNTASA0 = TOTALNTASA0,
                TOTALIVANTASA0 = TOTALIVANTASA0,
                SUBTOTALNTASA0 = SUBTOTALNTASA0,
                TOTALIEPSNTASA0 = TOTALIEPSNTASA0,
                TOTALNIEPS8 = TOTALNIEPS8,
                TOTALIVANIEPS8 = TOTALIVANIEPS8,
                SUBTOTALNIEPS8 = SUBTOTALNIEPS8,
                TOTALIEPSNIEPS8 = TOTALIEPSNIEPS8,
                TOTALNIEPS7 = TOTALNIEPS7,
                TOTALIVANIEPS7 = TOTALIVANIEPS7,
                SUBTOTALNIEPS7 = SUBTOTALNIEPS7,
                TOTALIEPSNIEPS7 = TOTALIEPSNIEPS7,
                TOTALNIEPS0 = TOTALNIEPS0,
                TOTALIVANIEPS0 = TOTALIVANIEPS0,
                SUBTOTALNIEPS0 = SUBTOTALNIEPS0,
                TOTALIEPSNIEPS0 = TOTALIEPSNIEPS0,
                TOTALFACT = TOTALFACT,
                TOTALIVAFACT = TOTALIVAFACT,
                SUBTOTALFACT = SUBTOTALFACT,
                TOTALIEPSFACT = TOTALIEPSFACT,
                TOTALNOTAS = TOTALNOTAS,
                TOTALIVANOTAS = TOTALIVANOTAS,
                SUBTOTALNOTAS = SUBTOTALNOTAS,
                TOTALIEPSNOTAS = TOTALIEPSNOTAS,
                dt = tablaReporte
            };
        }

        private static string ParametrosSucursalImpuesto(string IdSucursal)
        {
            // Empty items still count. "3,,7" yields three placeholders, and the middle one is
            // later bound to an empty string.
            var ids = IdSucursal.Split(',');
            // Duplicate items are kept: "3,3" gives two placeholders, both later bound to "3", and
            // IN still counts each matching sale once.
            var nombres = new string[ids.Length];
            for (int i = 0; i < ids.Length; i++)
                nombres[i] = "@IDSUCURSAL" + i;
            // The names are joined with commas and no spaces. Numbering runs from 0 to ids.Length
            // - 1, the same range AgregarParametrosSucursalImpuesto uses, so placeholder i always
            // receives value i.
            return string.Join(",", nombres);
        }

        /// <summary>
        /// Binds one value for each placeholder written by ParametrosSucursalImpuesto, under the
        /// same names.
        /// </summary>
        private static void AgregarParametrosSucursalImpuesto(SqlCommand cmd, string IdSucursal)
        {
            // This mirrors the IsNullOrEmpty check the callers make before appending the IN
            // clause, so no stray parameters are added.
            if (string.IsNullOrEmpty(IdSucursal))
                return;
            // This must split exactly as ParametrosSucursalImpuesto does, or names and values stop
            // lining up.
            var ids = IdSucursal.Split(',');
            // Each item is trimmed of spaces first and then of single quotes, so " '7'" binds "7".
            // In the other order " '7'" would trim to "'7" and match nothing. Values are bound as
            // strings.
            for (int i = 0; i < ids.Length; i++)
                cmd.Parameters.AddWithValue("@IDSUCURSAL" + i, ids[i].Trim().Trim('\''));
        }
    }
}
