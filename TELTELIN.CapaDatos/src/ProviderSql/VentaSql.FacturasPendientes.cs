/*
 * Builds and runs SQL Server report queries over the sales tables and returns each result as a
 * DataTable. Both public methods choose one of four fixed query texts. The choice depends on the
 * RalveTiaEsActivo flag and on whether a customer or cashier id was given. ParametrosLista turns
 * each comma-separated id list into numbered parameters inside an IN clause and records their
 * values in a dictionary. Those values can only be copied onto the command once it exists, which
 * happens after the text is complete. Each call opens its own connection, loads the rows, and
 * closes the connection in a finally block around the load.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        private static string ParametrosLista(string prefijo, string valores, Dictionary<string, object> parametros)
        {
            var nombres = new List<string>();

            if (string.IsNullOrEmpty(valores) == false)
            {
                foreach (var valor in valores.Split(','))
                {
                    var nombre = "@" + prefijo + parametros.Count;
                    nombres.Add(nombre);
                    // Spaces are trimmed before quotes, so a list written as SQL literals such as
                    // '1', '2' gives the same string values as 1,2.
                    parametros[nombre] = valor.Trim().Trim('\'');
                }
            }

            return string.Join(",", nombres);
        }

        /// <summary>
        /// Returns issued invoices (status 3, with a folio) in the date range, one row for each
        /// payment link found in TBAPAGOCFDI. A null IdCliente means all customers.
        /// RalveTiaEsActivo chooses between the two query sets below.
        /// </summary>
        public static DataTable GetFacturasEmitidasPendientesPagoDesglosadas(string IdSucursal, int? IdCliente, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, Boolean RalveTiaEsActivo = true)
        {
            // Gets one column per result column; it has no rows when nothing matches.
            var tablaConsultaRemision = new DataTable();

            try
            {
                string strCommand;
                // Collects the tipodoc and sucursal values while the SQL text is being built. They
                // are added to the command after the branch that creates it.
                var parametrosLista = new Dictionary<string, object>();
                var iConn = new SqlConnection(connString);
                iConn.Open();
                SqlCommand command;

                // With the flag set, IdSucursal narrows the result by branch. With it cleared,
                // IdSucursal is ignored, and only the all-customers text restricts payment links
                // by status.
                if (RalveTiaEsActivo == true)
                {
                    if (IdCliente == null)
                    {
                        // The LEFT JOIN to TBAPAGOCFDI matches a sale either as the original
                        // invoice or as the payment document. An invoice with three links
                        // therefore yields three rows, and one with no link yields a single row
                        // with null payment columns. TBAVENTA2 is the linked payment document,
                        // which supplies FECHAELA, FOLIOREP and the second set of amounts.
                        // TOTALPAGADO is that link's paid amount, while SALDO repeats the invoice
                        // balance on every row.
                        strCommand = "SELECT convert(varchar, convert(datetime, TBAVENTA2.FECHADEVENTA, 103), 103) AS FECHAELA,convert(varchar, convert(datetime, TBAVENTAPAGO.FECHAPAGO, 103), 103) AS FECHAPAGO,TBAFPAGO.DESCRIPCION AS FORMAPAGO,TBAPAGOCFDI.IMPPAGADO,TBAPAGOCFDI.IMPSALDOANT, TBAPAGOCFDI.IMPSALDOINSOLUTO,TBAPAGOCFDI.NUMPARCIALIDAD,TBAVENTA.IDCLIENTE,TBAVENTA.IDTIPODOC,TBAVENTA.IDVENTA,TBAPAGOCFDI.IDVENTAORIGINAL, TBAPAGOCFDI.IDVENTAPAGOCFDI, TBAVENTA.FOLIO, TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,CASE WHEN (TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1) OR(TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL) THEN TBAVENTA.TOTAL ELSE 0 END AS TOTAL,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN ISNULL(TBAPAGOCFDI.IMPPAGADO, 0) ELSE 0 END AS TOTALPAGADO,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN TBAVENTA.SALDO ELSE 0 END AS SALDO,CASE WHEN TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1 THEN 1 WHEN TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL THEN 1 ELSE  0 END AS NOFACT,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO,TBAVENTA2.FOLIO FOLIOREP, TBAVENTA2.IDTIPODOC TIPODOCREP,TBAVENTA2.SUBTOTAL,TBAVENTA2.TOTALIVA,TBAVENTA2.TOTALIESPS,TBAVENTA2.TOTAL FROM TBAVENTA INNER JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAPAGOCFDI ON (TBAPAGOCFDI.IDVENTAORIGINAL = TBAVENTA.IDVENTA OR TBAPAGOCFDI.IDVENTAPAGOCFDI = TBAVENTA.IDVENTA) LEFT JOIN TBAVENTA TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND TBAVENTA.IDESTATUS='3' AND TBAVENTA.FOLIO IS NOT NULL AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                        if (string.IsNullOrEmpty(IdSucursal) == false)
                        {
                            // Appended after the tipodoc list has been built, so these suffixes
                            // continue from the tipodoc count.
                            strCommand = strCommand + " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista("sucursal", IdSucursal, parametrosLista) + ")";
                        }

                        // Sorting by folio keeps rows that share a folio next to each other.
                        strCommand = strCommand + " ORDER BY TBAVENTA.FOLIO";

                        // TOTAL and NOFACT are nonzero only for type 2, and only on the row for
                        // partial payment 1 or where IDVENTAORIGINAL is null, as on an unlinked
                        // row. Summing them therefore counts each invoice once. For example, an
                        // invoice of 1000 with partials 1 and 2 gives TOTAL 1000 on the first row
                        // and 0 on the second.
                        command = new SqlCommand(strCommand, iConn);
                        // The query strips the time from FECHADEVENTA by converting it to
                        // dd/mm/yyyy text and back. If FechaInicio carries a time, such as 10:00,
                        // sales on that first day fall before @desde and are left out.
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // Same columns and joins as the all-customers text, plus the condition
                        // TBAVENTA.IDCLIENTE = @IDCLIENTE.
                        strCommand = "SELECT convert(varchar, convert(datetime, TBAVENTA2.FECHADEVENTA, 103), 103) AS FECHAELA,convert(varchar, convert(datetime, TBAVENTAPAGO.FECHAPAGO, 103), 103) AS FECHAPAGO,TBAFPAGO.DESCRIPCION AS FORMAPAGO,TBAPAGOCFDI.IMPPAGADO,TBAPAGOCFDI.IMPSALDOANT, TBAPAGOCFDI.IMPSALDOINSOLUTO,TBAPAGOCFDI.NUMPARCIALIDAD,TBAVENTA.IDCLIENTE,TBAVENTA.IDTIPODOC,TBAVENTA.IDVENTA,TBAPAGOCFDI.IDVENTAORIGINAL, TBAPAGOCFDI.IDVENTAPAGOCFDI, TBAVENTA.FOLIO, TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,CASE WHEN (TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1) OR(TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL) THEN TBAVENTA.TOTAL ELSE 0 END AS TOTAL,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN ISNULL(TBAPAGOCFDI.IMPPAGADO, 0) ELSE 0 END AS TOTALPAGADO,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN TBAVENTA.SALDO ELSE 0 END AS SALDO,CASE WHEN TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1 THEN 1 WHEN TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL THEN 1 ELSE  0 END AS NOFACT,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO,TBAVENTA2.FOLIO FOLIOREP, TBAVENTA2.IDTIPODOC TIPODOCREP,TBAVENTA2.SUBTOTAL,TBAVENTA2.TOTALIVA,TBAVENTA2.TOTALIESPS,TBAVENTA2.TOTAL FROM TBAVENTA INNER JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAPAGOCFDI ON (TBAPAGOCFDI.IDVENTAORIGINAL = TBAVENTA.IDVENTA OR TBAPAGOCFDI.IDVENTAPAGOCFDI = TBAVENTA.IDVENTA) LEFT JOIN TBAVENTA TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND TBAVENTA.IDESTATUS='3' AND TBAVENTA.FOLIO IS NOT NULL AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.IDCLIENTE = @IDCLIENTE";

                        if (string.IsNullOrEmpty(IdSucursal) == false)
                        {
                            strCommand = strCommand + " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista("sucursal", IdSucursal, parametrosLista) + ")";
                        }

                        strCommand = strCommand + " ORDER BY TBAVENTA.FOLIO";

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        // IdCliente is non-null in this branch, so the parameter receives the
                        // boxed integer.
                        command.Parameters.AddWithValue("@IDCLIENTE", IdCliente);
                    }
                }
                else
                {
                    if (IdCliente == null)
                    {
                        // Unlike the other three texts, this one keeps only rows whose
                        // IDESTATUSPAGO is 2 or null; a null also covers sales with no link. ORDER
                        // BY is written into the literal because no sucursal clause follows.
                        strCommand = "SELECT convert(varchar, convert(datetime, TBAVENTA2.FECHADEVENTA, 103), 103) AS FECHAELA,convert(varchar, convert(datetime, TBAVENTAPAGO.FECHAPAGO, 103), 103) AS FECHAPAGO,TBAFPAGO.DESCRIPCION AS FORMAPAGO,TBAPAGOCFDI.IMPPAGADO,TBAPAGOCFDI.IMPSALDOANT, TBAPAGOCFDI.IMPSALDOINSOLUTO,TBAPAGOCFDI.NUMPARCIALIDAD,TBAVENTA.IDCLIENTE,TBAVENTA.IDTIPODOC,TBAVENTA.IDVENTA,TBAPAGOCFDI.IDVENTAORIGINAL, TBAPAGOCFDI.IDVENTAPAGOCFDI, TBAVENTA.FOLIO, TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,CASE WHEN (TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1) OR(TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL) THEN TBAVENTA.TOTAL ELSE 0 END AS TOTAL,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN ISNULL(TBAPAGOCFDI.IMPPAGADO, 0) ELSE 0 END AS TOTALPAGADO,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN TBAVENTA.SALDO ELSE 0 END AS SALDO,CASE WHEN TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1 THEN 1 WHEN TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL THEN 1 ELSE  0 END AS NOFACT,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO,TBAVENTA2.FOLIO FOLIOREP, TBAVENTA2.IDTIPODOC TIPODOCREP,TBAVENTA2.SUBTOTAL,TBAVENTA2.TOTALIVA,TBAVENTA2.TOTALIESPS,TBAVENTA2.TOTAL FROM TBAVENTA INNER JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAPAGOCFDI ON (TBAPAGOCFDI.IDVENTAORIGINAL = TBAVENTA.IDVENTA OR TBAPAGOCFDI.IDVENTAPAGOCFDI = TBAVENTA.IDVENTA) LEFT JOIN TBAVENTA TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND TBAVENTA.IDESTATUS='3' AND (TBAPAGOCFDI.IDESTATUSPAGO = 2 OR TBAPAGOCFDI.IDESTATUSPAGO IS NULL) AND TBAVENTA.FOLIO IS NOT NULL AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta ORDER BY TBAVENTA.FOLIO";


                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                    }
                    else
                    {
                        // Filters to one customer, with neither a payment-status nor a sucursal
                        // condition.
                        strCommand = "SELECT convert(varchar, convert(datetime, TBAVENTA2.FECHADEVENTA, 103), 103) AS FECHAELA,convert(varchar, convert(datetime, TBAVENTAPAGO.FECHAPAGO, 103), 103) AS FECHAPAGO,TBAFPAGO.DESCRIPCION AS FORMAPAGO,TBAPAGOCFDI.IMPPAGADO,TBAPAGOCFDI.IMPSALDOANT, TBAPAGOCFDI.IMPSALDOINSOLUTO,TBAPAGOCFDI.NUMPARCIALIDAD,TBAVENTA.IDCLIENTE,TBAVENTA.IDTIPODOC,TBAVENTA.IDVENTA,TBAPAGOCFDI.IDVENTAORIGINAL, TBAPAGOCFDI.IDVENTAPAGOCFDI, TBAVENTA.FOLIO, TBACLIENTE.NOMBRE,UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.SUBTOTAL,TBAVENTA.TOTALIVA,TBAVENTA.TOTALIESPS,CASE WHEN (TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1) OR(TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL) THEN TBAVENTA.TOTAL ELSE 0 END AS TOTAL,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN ISNULL(TBAPAGOCFDI.IMPPAGADO, 0) ELSE 0 END AS TOTALPAGADO,CASE WHEN TBAVENTA.IDTIPODOC = 2 THEN TBAVENTA.SALDO ELSE 0 END AS SALDO,CASE WHEN TBAVENTA.IDTIPODOC = 2 AND NUMPARCIALIDAD = 1 THEN 1 WHEN TBAVENTA.IDTIPODOC = 2 AND TBAPAGOCFDI.IDVENTAORIGINAL IS NULL THEN 1 ELSE  0 END AS NOFACT,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.METODOPAGO,TBAVENTA2.FOLIO FOLIOREP, TBAVENTA2.IDTIPODOC TIPODOCREP,TBAVENTA2.SUBTOTAL,TBAVENTA2.TOTALIVA,TBAVENTA2.TOTALIESPS,TBAVENTA2.TOTAL FROM TBAVENTA INNER JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC INNER JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAPAGOCFDI ON (TBAPAGOCFDI.IDVENTAORIGINAL = TBAVENTA.IDVENTA OR TBAPAGOCFDI.IDVENTAPAGOCFDI = TBAVENTA.IDVENTA) LEFT JOIN TBAVENTA TBAVENTA2 ON TBAVENTA2.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAVENTAPAGO ON TBAVENTAPAGO.IDVENTA = TBAPAGOCFDI.IDVENTAPAGOCFDI LEFT JOIN TBAFPAGO ON TBAFPAGO.IDFPAGO = TBAVENTAPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND TBAVENTA.IDESTATUS='3' AND TBAVENTA.FOLIO IS NOT NULL AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.IDCLIENTE = @IDCLIENTE ORDER BY TBAVENTA.FOLIO";

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@IDCLIENTE", IdCliente);
                    }
                }

                // Every list parameter named in the SQL text gets its value here. Each name is
                // distinct, so no Add call repeats a name.
                foreach (var parametro in parametrosLista)
                {
                    command.Parameters.AddWithValue(parametro.Key, parametro.Value);
                }

                try
                {
                    // Load reads all rows into memory before the finally block closes the
                    // connection, so the returned table no longer needs it.
                    tablaConsultaRemision.Load(command.ExecuteReader());
                }
                finally
                {
                    iConn.Close();
                }

                return tablaConsultaRemision;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Returns one row per sale line from TBAVENTAART, for sales of the listed document types
        /// that have status 2, 3 or 4 and a folio within the date range. A null IdCajero means all
        /// cashiers. With the flag set, lines must also share the sale's IDAPLICACION and
        /// IdSucursal narrows by branch; a cashier filter then also requires USUARIOIDAPP to equal
        /// IdAplicacion. With the flag cleared, those three conditions are dropped.
        /// </summary>
        public static DataTable GetFacturasEmitidasImpuestos(string IdSucursal, int? IdCajero, string IdAplicacion, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, Boolean RalveTiaEsActivo = true)
        {
            var tablaConsultaRemision = new DataTable();

            try
            {
                string strCommand;
                var parametrosLista = new Dictionary<string, object>();
                var iConn = new SqlConnection(connString);
                iConn.Open();
                SqlCommand command;

                if (RalveTiaEsActivo == true)
                {
                    if (IdCajero == null)
                    {
                        // SUBTOTAL, the taxes and TOTAL are per line, so a sale with several lines
                        // appears several times, and its amounts must be summed by IDVENTA. The
                        // customer and status joins are LEFT, so a sale without a matching
                        // customer still appears, with a null CLIENTE. With no ORDER BY, the
                        // server decides the row order.
                        strCommand = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IdAplicacion INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (string.IsNullOrEmpty(IdSucursal) == false)
                        {
                            // The sucursal suffixes continue after the tipodoc parameters already
                            // in the dictionary.
                            strCommand = strCommand + "  AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista("sucursal", IdSucursal, parametrosLista) + ")";
                        }

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Adds the cashier and application conditions to the text above, so both
                        // IdCajero and IdAplicacion must match.
                        strCommand = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA AND TBAVENTA.IDAPLICACION = TBAVENTAART.IdAplicacion INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (string.IsNullOrEmpty(IdSucursal) == false)
                        {
                            strCommand = strCommand + "  AND TBAVENTA.IDSUCURSAL IN (" + ParametrosLista("sucursal", IdSucursal, parametrosLista) + ")";
                        }

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        // IdCajero is non-null in this branch.
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        command.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }
                }
                else
                {
                    if (IdCajero == null)
                    {
                        // Joins lines on IDVENTA alone, so lines with that sale id are included
                        // whatever their IdAplicacion. ESTATUS keeps the first letter of the
                        // description upper case and lower-cases the next 50 characters, so "ABC"
                        // becomes "Abc".
                        strCommand = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                    }
                    else
                    {
                        // Filters on IDCAJERO only; IdAplicacion plays no part in this branch.
                        strCommand = "SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + ParametrosLista("tipodoc", IdTipoDocumento, parametrosLista) + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strCommand, iConn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Adds the tipodoc values and, in the flagged branch, any sucursal values
                // collected while the text was built.
                foreach (var parametro in parametrosLista)
                {
                    command.Parameters.AddWithValue(parametro.Key, parametro.Value);
                }

                try
                {
                    // The finally block closes the connection whether the load succeeds or throws.
                    tablaConsultaRemision.Load(command.ExecuteReader());
                }
                finally
                {
                    iConn.Close();
                }

                return tablaConsultaRemision;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
    }
}
