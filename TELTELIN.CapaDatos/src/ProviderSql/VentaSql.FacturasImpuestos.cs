/*
 * Builds and runs sales-tax report queries against SQL Server and returns one DataTable row per
 * sale line item, with its subtotal, IVA and IESPS amounts. Both public methods follow the same
 * steps. They open a connection and turn the comma-separated document-type list into numbered
 * parameters through ParametrizarListaIn, which in some branches also handles the branch list.
 * They then pick one of four query texts from RalveTiaEsActivo and from whether IdCajero is given,
 * bind the date range and load the reader. They differ only in the last column: one returns the
 * sale's METODOPAGO, and the other joins TBAFPAGO and returns CLAVESAT.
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
        /// Returns the line items of sales that match all of these: the document type is in
        /// IdTipoDocumento, IDESTATUS is '2', '3' or '4', FOLIO is set, and the sale date falls
        /// between FechaInicio and FechaFin inclusive. METODOPAGO is the last column. When
        /// RalveTiaEsActivo is true, IdSucursal narrows the results by branch, and a given IdCajero
        /// also requires USUARIOIDAPP to equal IdAplicacion. When it is false, IdSucursal and
        /// IdAplicacion are not read, and a given IdCajero filters by cashier alone.
        /// </summary>
        public static DataTable GetFacturasEmitidasImpuestosMetodoPago(string IdSucursal, int? IdCajero, string IdAplicacion, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtFacturaImpuestos = new DataTable();
            try
            {
                string strQuery;
                // The connection is opened here and closed only after Load succeeds.
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                SqlCommand command;
                // Collects the generated IN-list parameters. Every ParametrizarListaIn call in
                // this method shares it, so the names keep counting up: two document types give
                // @tipodoc0 and @tipodoc1, and a branch list after them starts at @sucursal2.
                List<SqlParameter> parametrosIn = new List<SqlParameter>();
                // Only the returned placeholder names are spliced into the SQL text, so the values
                // reach the server as parameters.
                string tiposDocumento = ParametrizarListaIn(IdTipoDocumento, "tipodoc", parametrosIn);


                if (RalveTiaEsActivo)
                {
                    // A null IdCajero means no cashier condition is added.
                    if (IdCajero == null)
                    {
                        // Joining TBAVENTAART yields one row per line item, so a sale with three
                        // items appears three times with the same IDVENTA. FECHADEVENTA is
                        // converted to a dd/mm/yyyy string (style 103) and back, which drops the
                        // time; a sale at 18:30 on the FechaFin day still matches when FechaFin is
                        // that day at midnight. ESTATUS is recased, so 'EMITIDA' becomes
                        // 'Emitida'. The LEFT JOINs keep sales with no client or status row,
                        // leaving CLIENTE or ESTATUS null.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.METODOPAGO FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        // The branch filter is appended only when a list is given, and its
                        // parameters are added to parametrosIn after the document-type ones.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            strQuery = strQuery + @"  AND TBAVENTA.IDSUCURSAL IN (" + ParametrizarListaIn(IdSucursal, "sucursal", parametrosIn) + ")";
                        }

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");

                    }
                    else
                    {
                        // Same query as the no-cashier case plus equality on IDCAJERO and
                        // USUARIOIDAPP, so both must match.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.METODOPAGO FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            strQuery = strQuery + @"  AND TBAVENTA.IDSUCURSAL IN (" + ParametrizarListaIn(IdSucursal, "sucursal", parametrosIn) + ")";
                        }

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        // IdCajero is non-null in this branch, so its int value is bound.
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        command.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);

                    }


                }
                else
                {
                    // IdSucursal is never read in this branch, so results span all branches.
                    if (IdCajero == null)
                    {
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.METODOPAGO FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");

                    }
                    else
                    {
                        // Filters by cashier only, with no USUARIOIDAPP condition.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,TBAVENTA.METODOPAGO FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO =@IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }

                }

                // This runs after the branch choice because a branch list is only turned into
                // parameters inside it. Every generated placeholder in the SQL text gets its
                // matching parameter here.
                command.Parameters.AddRange(parametrosIn.ToArray());


                // Load reads the whole result set, and the DataTable's columns take the SELECT
                // aliases, such as TOTAL for IMPORTENETO and CLIENTE for NOMBRE.
                dtFacturaImpuestos.Load(command.ExecuteReader());
                conn.Close();
                return dtFacturaImpuestos;

            }
            catch (Exception ex)
            {
                // Passes the caught exception on to the caller.
                throw ex;
            }

        }

        /// <summary>
        /// Uses the same filters and branch logic as GetFacturasEmitidasImpuestosMetodoPago. It
        /// also inner-joins TBAFPAGO on IDFPAGO and returns CLAVESAT instead of METODOPAGO, so
        /// sales whose IDFPAGO has no TBAFPAGO row are left out.
        /// </summary>
        public static DataTable GetFacturasEmitidasImpuestosFormaPago(string IdSucursal, int? IdCajero, string IdAplicacion, string IdTipoDocumento, DateTime FechaInicio, DateTime FechaFin, string connString, bool RalveTiaEsActivo = true)
        {
            DataTable dtFacturaImpuestos = new DataTable();
            try
            {
                string strQuery;
                SqlConnection conn = new SqlConnection(connString);
                conn.Open();
                SqlCommand command;
                // One shared list keeps the generated names unique across the document-type and
                // branch lists, as in the method above.
                List<SqlParameter> parametrosIn = new List<SqlParameter>();
                string tiposDocumento = ParametrizarListaIn(IdTipoDocumento, "tipodoc", parametrosIn);


                if (RalveTiaEsActivo)
                {
                    if (IdCajero == null)
                    {
                        // CLAVESAT is not table-qualified, so it is read from whichever joined
                        // table has a column of that name. The date and recasing rules are the
                        // same as in GetFacturasEmitidasImpuestosMetodoPago.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,CLAVESAT FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        // Appended only when branches are given; its placeholders continue the
                        // numbering after the document types.
                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            strQuery = strQuery + @"  AND TBAVENTA.IDSUCURSAL IN (" + ParametrizarListaIn(IdSucursal, "sucursal", parametrosIn) + ")";
                        }

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");

                    }
                    else
                    {
                        // Requires both the cashier and USUARIOIDAPP to match, as in the matching
                        // branch of the method above.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,CLAVESAT FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO = @IDCAJERO AND TBAVENTA.USUARIOIDAPP = @USUARIOIDAPP AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        if (!string.IsNullOrEmpty(IdSucursal))
                        {
                            strQuery = strQuery + @"  AND TBAVENTA.IDSUCURSAL IN (" + ParametrizarListaIn(IdSucursal, "sucursal", parametrosIn) + ")";
                        }

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                        command.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);

                    }


                }
                else
                {
                    // IdSucursal is not read in this branch, so every branch is included.
                    if (IdCajero == null)
                    {
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,CLAVESAT FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");

                    }
                    else
                    {
                        // Cashier filter only; IdAplicacion is not used here.
                        strQuery = @"SELECT TBAVENTA.IDVENTA,convert(varchar, convert(datetime, TBAVENTA.FECHADEVENTA, 103), 103) AS FECHADEVENTA,TBAVENTA.FOLIO,TBAVENTAART.SUBTOTAL,TBAVENTAART.IVA, TBAVENTAART.TOTALIVA, TBAVENTAART.IESPS,TBAVENTAART.TOTALIESPS,TBAVENTAART.IMPORTENETO AS TOTAL,TBAVENTA.CONDPAGO,TBATIPODOC.DESCRIPCION,TBACLIENTE.NOMBRE AS CLIENTE,TBAVENTA.SERIE,TBAVENTA.CANCELADO,TBAVENTA.IDTIPODOC, UPPER(SUBSTRING(TBAESTATUS.DESCRIPCION, 1, 1)) + LOWER(SUBSTRING(TBAESTATUS.DESCRIPCION, 2, 50)) AS ESTATUS,CLAVESAT FROM TBAVENTA INNER JOIN TBAVENTAART ON TBAVENTA.IDVENTA = TBAVENTAART.IDVENTA INNER JOIN TBATIPODOC ON TBAVENTA.IDTIPODOC = TBATIPODOC.IDTIPODOC LEFT JOIN TBACLIENTE ON TBAVENTA.IDCLIENTE = TBACLIENTE.IDCLIENTE LEFT JOIN TBAESTATUS ON TBAVENTA.IDESTATUS = TBAESTATUS.IDESTATUS INNER JOIN TBAFPAGO ON TBAVENTA.IDFPAGO = TBAFPAGO.IDFPAGO WHERE TBAVENTA.IDTIPODOC IN (" + tiposDocumento + ") AND (TBAVENTA.IDESTATUS='2' OR TBAVENTA.IDESTATUS='3' OR TBAVENTA.IDESTATUS='4') AND TBAVENTA.IDCAJERO = @IDCAJERO AND convert(datetime, convert(varchar, TBAVENTA.FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND TBAVENTA.FOLIO IS NOT NULL";

                        command = new SqlCommand(strQuery, conn);
                        command.Parameters.AddWithValue("@desde", FechaInicio);
                        command.Parameters.AddWithValue("@hasta", FechaFin);
                        command.Parameters.AddWithValue("@VC", "-1");
                        command.Parameters.AddWithValue("@IDCAJERO", IdCajero);
                    }
                }

                // Binds the document-type placeholders and any branch placeholders that the chosen
                // query text refers to.
                command.Parameters.AddRange(parametrosIn.ToArray());


                // Loads every row produced by the chosen query into the table that is returned.
                dtFacturaImpuestos.Load(command.ExecuteReader());
                conn.Close();
                return dtFacturaImpuestos;

            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        private static string ParametrizarListaIn(string valores, string prefijo, List<SqlParameter> parametros)
        {
            List<string> nombres = new List<string>();
            // A null input is treated as an empty string, which splits into one blank piece that
            // is then skipped.
            foreach (string valor in (valores ?? string.Empty).Split(','))
            {
                // The first Trim exposes quotes hidden behind spaces, so " '05' " becomes "05".
                // Quotes inside a value are kept.
                string limpio = valor.Trim().Trim('\'').Trim();
                if (limpio.Length == 0)
                {
                    continue;
                }
                // The count is read before Add, so names start at 0 and never repeat in the shared
                // list, even across prefixes.
                string nombre = "@" + prefijo + parametros.Count;
                // The cleaned value is passed as a string whatever the target column type.
                parametros.Add(new SqlParameter(nombre, limpio));
                nombres.Add(nombre);
            }
            // Joins the names with commas, ready to go inside an IN (...) clause.
            return string.Join(",", nombres);
        }

    }

      

}
