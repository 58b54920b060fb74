/*
 * Totals abono rows from TBAABONO, joined to their TBAVENTA sale, per payment form, document type
 * and payment condition. The totals cover one of three sets of rows: a cut given by id, rows not
 * yet marked in a Z cut, or a date range. GetSumCount picks one query shape from its arguments and
 * appends the optional filters. Branch placeholders come from ParametrosSucursal, which collects
 * the matching parameters into a list; that list is attached to the command only after the final
 * SqlCommand exists. Each grouped row becomes a nested Abono summary, while ToEntity maps a full
 * TBAABONO row onto the entity type of the same name.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace TELTELIN.CapaDatos.ProviderSql
{
    public class AbonoSql
    {
        /// <summary>
        /// Returns one summary per IDFPAGO, IDTIPODOC and CONDPAGO group, or an empty list when
        /// nothing matches. A non-empty idCorte overrides every other filter. Otherwise esCorteZ
        /// chooses between the Z-cut filter and the fInicio to fFin range, and a value in idCajero
        /// narrows either one to a single cashier. The connection from connString is opened here
        /// and closed when the using block ends.
        /// </summary>
        public static List<Abono> GetSumCount(string idCorte, int? idCajero, DateTime? fInicio, DateTime? fFin,
            string connString,bool esRalveTiaHabilitado, string idSucursal, string idAplicacion, bool esCorteZ, int glbAFECTARPEDIDOS)
        {
            List<Abono> lstAbonos = new List<Abono>();

            string query = string.Empty;
            // Starts as an empty command so the variable is assigned on every path. Each branch
            // replaces it with a command bound to the open connection once its query text is
            // final.
            SqlCommand cmd = new SqlCommand();
            string filtroIdFPago = string.Empty;
            string filtroIdTipoDoc = string.Empty;
            // Filled by ParametrosSucursal while the query text is built. It stays empty on the
            // idCorte path and whenever the branch filter is skipped.
            List<SqlParameter> parametrosSucursal = new List<SqlParameter>();

            try
            {
                // Document types go into the SQL text as literals. A value of -1 adds type 4 to
                // types 1 and 3; any other value keeps only 1 and 3.
                if (glbAFECTARPEDIDOS == -1)
                    filtroIdTipoDoc = "1,3,4";
                else
                    filtroIdTipoDoc = "1,3";

                    // Runs on both branches despite its indentation. Code 8 is in this list but
                    // has no label in the FORMAPAGO CASE, so its groups come back with a NULL
                    // FORMAPAGO and the summary's FormaPago stays null.
                    filtroIdFPago = "1,2,4,5,7,8,9,12,13";

                using (SqlConnection oConn = new SqlConnection(connString))
                {
                    oConn.Open();

                    // A null idCorte is treated like "" and falls through to the end-of-day or
                    // date filters below.
                    if (!string.IsNullOrEmpty(idCorte))
                    {
                        // Shared core of all six query shapes. It drops cancelled rows and keeps
                        // sales with AFECTO -1, or unaffected sales whose CONDPAGO is 'AP'. It
                        // also keeps only abono status 2, then sums IMPORTE and counts rows per
                        // group. The CASE labels yield NULL for any CONDPAGO other than CR or AP.
                        query = "SELECT CONDPAGO,CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CASE TBAABONO.IDFPAGO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO, TBAABONO.IDTIPODOC, TBAABONO.IDFPAGO,SUM(IMPORTE) AS IMPORTE, COUNT(TBAABONO.IDFPAGO) AS CANTIDAD FROM TBAABONO JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> '-1' AND (TBAVENTA.AFECTO = -1 OR (TBAVENTA.AFECTO = 0 AND CONDPAGO = 'AP')) AND TBAABONO.IDESTATUS = '2' AND TBAABONO.IDFPAGO IN (" + filtroIdFPago + ") AND TBAABONO.IDCORTE = @IDCORTE AND TBAABONO.IDTIPODOC IN (" + filtroIdTipoDoc + ")";
                        if (esRalveTiaHabilitado)
                        {
                            // On this path idSucursal is compared as one bound value against
                            // TBAABONO.IDSUCURSAL, not split into a list as on the other paths. It
                            // is also used without the non-empty check those paths make.
                            query += " AND TBAABONO.IDSUCURSAL = @IDSUCURSAL AND TBAABONO.IDAPLICACION = @IDAPLICACION GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                            cmd = new SqlCommand(query, oConn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                            cmd.Parameters.AddWithValue("@IDCORTE", idCorte);
                        }
                        else
                        {
                            query += " GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                            cmd = new SqlCommand(query, oConn);
                            cmd.Parameters.AddWithValue("@IDCORTE", idCorte);
                        }
                    }
                    else
                    {

                        // Without a cut id, esCorteZ keeps rows whose CORTEZ is not -1, with no
                        // date bound. When esCorteZ is false, the FECHA range applies instead.
                        if (esCorteZ)
                        {
                            if (!idCajero.HasValue)
                            {
                                query = "SELECT CONDPAGO,CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CASE TBAABONO.IDFPAGO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO, TBAABONO.IDTIPODOC, TBAABONO.IDFPAGO,SUM(IMPORTE) AS IMPORTE, COUNT(TBAABONO.IDFPAGO) AS CANTIDAD FROM TBAABONO JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> '-1' AND (TBAVENTA.AFECTO = -1 OR (TBAVENTA.AFECTO = 0 AND CONDPAGO = 'AP')) AND TBAABONO.IDESTATUS = '2' AND TBAABONO.IDFPAGO IN (" + filtroIdFPago + ") AND TBAABONO.IDTIPODOC IN (" + filtroIdTipoDoc + ") AND TBAABONO.CORTEZ <> -1";
                                // The branch filter needs both the flag and a non-empty
                                // idSucursal. If either is missing, rows from every branch are
                                // included in the totals.
                                if (esRalveTiaHabilitado && !string.IsNullOrEmpty(idSucursal))
                                {
                                    // ParametrosSucursal returns the placeholder text and, as a
                                    // side effect, adds the matching parameters to
                                    // parametrosSucursal.
                                    query += " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosSucursal(idSucursal, parametrosSucursal) + ")";
                                }
                                query += " GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                cmd = new SqlCommand(query, oConn);
                            }
                            else
                            {
                                query = "SELECT CONDPAGO,CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CASE TBAABONO.IDFPAGO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO, TBAABONO.IDTIPODOC, TBAABONO.IDFPAGO,SUM(IMPORTE) AS IMPORTE, COUNT(TBAABONO.IDFPAGO) AS CANTIDAD FROM TBAABONO JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> '-1' AND (TBAVENTA.AFECTO = -1 OR (TBAVENTA.AFECTO = 0 AND CONDPAGO = 'AP')) AND TBAABONO.IDESTATUS = '2' AND TBAABONO.IDFPAGO IN (" + filtroIdFPago + ") AND TBAABONO.IDCAJERO=@IDCAJERO AND TBAABONO.IDTIPODOC IN (" + filtroIdTipoDoc + ") AND TBAABONO.CORTEZ <> -1";
                                if (esRalveTiaHabilitado && !string.IsNullOrEmpty(idSucursal))
                                {
                                    // On cashier paths the flag also narrows rows to USUARIOIDAPP,
                                    // bound from idAplicacion. GROUP BY is appended in the same
                                    // string here, so any further filter must go before it.
                                    query += " AND TBAABONO.USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTA.IDSUCURSAL IN (" + ParametrosSucursal(idSucursal, parametrosSucursal) + ") GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                    cmd = new SqlCommand(query, oConn);
                                    cmd.Parameters.AddWithValue("@USUARIOIDAPP", idAplicacion);
                                }
                                else
                                {
                                    query += " GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                    cmd = new SqlCommand(query, oConn);
                                }
                                // Bound after either sub-branch so both command shapes receive it.
                                // HasValue is true here, so the bound value is the cashier number.
                                cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                            }
                        }
                        else
                        {
                            if (!idCajero.HasValue)
                            {
                                // The nested convert with style 103 turns FECHA into
                                // day/month/year text and back, dropping the time of day. BETWEEN
                                // therefore compares whole dates, inclusive at both ends: when
                                // fFin is at midnight, an abono at any hour of that day still
                                // matches.
                                query = "SELECT CONDPAGO,CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CASE TBAABONO.IDFPAGO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO, TBAABONO.IDTIPODOC, TBAABONO.IDFPAGO,SUM(IMPORTE) AS IMPORTE, COUNT(TBAABONO.IDFPAGO) AS CANTIDAD FROM TBAABONO JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> '-1' AND (TBAVENTA.AFECTO = -1 OR (TBAVENTA.AFECTO = 0 AND CONDPAGO = 'AP')) AND TBAABONO.IDESTATUS = '2' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBAABONO.IDFPAGO IN (" + filtroIdFPago + ") AND TBAABONO.IDTIPODOC IN (" + filtroIdTipoDoc + ")";
                                if (esRalveTiaHabilitado && !string.IsNullOrEmpty(idSucursal))
                                {
                                    query += " AND TBAVENTA.IDSUCURSAL IN (" + ParametrosSucursal(idSucursal, parametrosSucursal) + ")";
                                }
                                query += " GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                cmd = new SqlCommand(query, oConn);
                                // Both dates are bound as given, so this path expects callers to
                                // pass fInicio and fFin.
                                cmd.Parameters.AddWithValue("@desde", fInicio);
                                cmd.Parameters.AddWithValue("@hasta", fFin);
                            }
                            else
                            {
                                query = "SELECT CONDPAGO,CASE CONDPAGO WHEN 'CR' THEN 'Crédito' WHEN 'AP' THEN 'Apartado' END AS CONDICIONDEPAGO,CASE TBAABONO.IDFPAGO WHEN 1 THEN 'Efectivo' WHEN 2 THEN 'Tarjeta Crédito' WHEN 4 THEN 'American Express' WHEN 5 THEN 'Transferencia E.' WHEN 7 THEN 'Dólares' WHEN 9 THEN 'Cheque Nominativo' WHEN 12 THEN 'Vales Despensa' WHEN 13 THEN 'Tarjeta Débito' END AS FORMAPAGO, TBAABONO.IDTIPODOC, TBAABONO.IDFPAGO,SUM(IMPORTE) AS IMPORTE, COUNT(TBAABONO.IDFPAGO) AS CANTIDAD FROM TBAABONO JOIN TBAVENTA ON TBAABONO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> '-1' AND (TBAVENTA.AFECTO = -1 OR (TBAVENTA.AFECTO = 0 AND CONDPAGO = 'AP')) AND TBAABONO.IDESTATUS = '2' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta AND TBAABONO.IDFPAGO IN (" + filtroIdFPago + ") AND TBAABONO.IDCAJERO=@IDCAJERO AND TBAABONO.IDTIPODOC IN (" + filtroIdTipoDoc + ")";
                                if (esRalveTiaHabilitado && !string.IsNullOrEmpty(idSucursal))
                                {
                                    query += " AND TBAABONO.USUARIOIDAPP = @USUARIOIDAPP AND TBAVENTA.IDSUCURSAL IN (" + ParametrosSucursal(idSucursal, parametrosSucursal) + ") GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                    cmd = new SqlCommand(query, oConn);
                                    cmd.Parameters.AddWithValue("@USUARIOIDAPP", idAplicacion);
                                }
                                else
                                {
                                    query += " GROUP BY TBAABONO.IDFPAGO, TBAABONO.IDTIPODOC, CONDPAGO";
                                    cmd = new SqlCommand(query, oConn);
                                }
                                cmd.Parameters.AddWithValue("@IDCAJERO", idCajero);
                                cmd.Parameters.AddWithValue("@desde", fInicio);
                                cmd.Parameters.AddWithValue("@hasta", fFin);
                            }
                        }
                    }

                    // Added last because the list is filled while the text is built, and cmd only
                    // exists after that. On paths without the branch list this adds nothing.
                    cmd.Parameters.AddRange(parametrosSucursal.ToArray());

                    // The reader is not disposed on its own; it closes together with the
                    // connection when the using block ends.
                    SqlDataReader rdr = cmd.ExecuteReader();

                    while (rdr.Read())
                    {
                        Abono item = new Abono();

                        // Each column is checked for DBNull first, so a NULL leaves the property
                        // at its default of 0 or null. Values are read through their text form and
                        // Parse rather than typed getters.
                        if (rdr["IDFPAGO"] != System.DBNull.Value)
                            item.IDFPAGO = int.Parse(rdr["IDFPAGO"].ToString());

                        if (rdr["IMPORTE"] != System.DBNull.Value)
                            item.ImporteAbono = decimal.Parse(rdr["IMPORTE"].ToString());

                        if (rdr["CANTIDAD"] != System.DBNull.Value)
                            item.Cantidad = int.Parse(rdr["CANTIDAD"].ToString());

                        if (rdr["CONDICIONDEPAGO"] != System.DBNull.Value)
                            item.CondicionDePago = rdr["CONDICIONDEPAGO"].ToString();

                        if (rdr["CONDPAGO"] != System.DBNull.Value)
                            item.CONDPAGO = rdr["CONDPAGO"].ToString();

                        if (rdr["FORMAPAGO"] != System.DBNull.Value)
                            item.FormaPago = rdr["FORMAPAGO"].ToString();

                        lstAbonos.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return lstAbonos;
        }

        static string ParametrosSucursal(string idSucursal, List<SqlParameter> parametros)
        {
            string[] ids = idSucursal.Split(',');
            List<string> nombres = new List<string>();

            for (int i = 0; i < ids.Length; i++)
            {
                string nombre = "@IDSUCURSALFILTRO" + i;
                nombres.Add(nombre);
                parametros.Add(new SqlParameter(nombre, ids[i].Trim()));
            }

            return string.Join(",", nombres);
        }

        /// <summary>
        /// Maps one full TBAABONO row onto the entity type. The type is fully qualified because,
        /// inside this class, a plain Abono means the nested summary class. Every column named
        /// below must be in the reader's result, since indexing a missing name throws.
        /// </summary>
        static TELTELIN.CapaDatos.Entities.Abono ToEntity(SqlDataReader reader)
        {
            TELTELIN.CapaDatos.Entities.Abono entity = new TELTELIN.CapaDatos.Entities.Abono();

            if (reader["IDABONO"] != System.DBNull.Value)
                entity.IDABONO = Int32.Parse(reader["IDABONO"].ToString());

            if (reader["IDVENTA"] != System.DBNull.Value)
                entity.IDVENTA = Int32.Parse(reader["IDVENTA"].ToString());

            if (reader["IDCLIENTE"] != System.DBNull.Value)
                entity.IDCLIENTE = Int32.Parse(reader["IDCLIENTE"].ToString());

            if (reader["IDFPAGO"] != System.DBNull.Value)
                entity.IDFPAGO = Int32.Parse(reader["IDFPAGO"].ToString());

            if (reader["IDCAJERO"] != System.DBNull.Value)
                entity.IDCAJERO = Int32.Parse(reader["IDCAJERO"].ToString());

            if (reader["FECHA"] != System.DBNull.Value)
                entity.FECHA = DateTime.Parse(reader["FECHA"].ToString());

            if (reader["TIPODOC"] != System.DBNull.Value)
                entity.TIPODOC = reader["TIPODOC"].ToString();

            if (reader["FOLIODOC"] != System.DBNull.Value)
                entity.FOLIODOC = reader["FOLIODOC"].ToString();

            if (reader["FOLIOABONO"] != System.DBNull.Value)
                entity.FOLIOABONO = Int32.Parse(reader["FOLIOABONO"].ToString());

            if (reader["IMPORTE"] != System.DBNull.Value)
                entity.IMPORTE = Decimal.Parse(reader["IMPORTE"].ToString());

            if (reader["OBSERVACIONES"] != System.DBNull.Value)
                entity.OBSERVACIONES = reader["OBSERVACIONES"].ToString();

            if (reader["AFECTO"] != System.DBNull.Value)
                entity.AFECTO = Int32.Parse(reader["AFECTO"].ToString());

            if (reader["HORAABONO"] != System.DBNull.Value)
                entity.HORAABONO = reader["HORAABONO"].ToString();

            // CORTEZ is kept as text here, though the summary queries compare it with -1.
            if (reader["CORTEZ"] != System.DBNull.Value)
                entity.CORTEZ = reader["CORTEZ"].ToString();

            if (reader["FECHACORTE"] != System.DBNull.Value)
                entity.FECHACORTE = DateTime.Parse(reader["FECHACORTE"].ToString());

            if (reader["CONCEPTO"] != System.DBNull.Value)
                entity.CONCEPTO = reader["CONCEPTO"].ToString();

            if (reader["IDTIPODOC"] != System.DBNull.Value)
                entity.IDTIPODOC = Int32.Parse(reader["IDTIPODOC"].ToString());

            if (reader["IDESTATUS"] != System.DBNull.Value)
                entity.IDESTATUS = Int32.Parse(reader["IDESTATUS"].ToString());

            if (reader["FACTURADO"] != System.DBNull.Value)
                entity.FACTURADO = Int32.Parse(reader["FACTURADO"].ToString());

            if (reader["IDVENTAPAGOCFDI"] != System.DBNull.Value)
                entity.IDVENTAPAGOCFDI = Int32.Parse(reader["IDVENTAPAGOCFDI"].ToString());

            if (reader["IDCORTE"] != System.DBNull.Value)
                entity.IDCORTE = Int32.Parse(reader["IDCORTE"].ToString());

            if (reader["IDSUCURSAL"] != System.DBNull.Value)
                entity.IDSUCURSAL = Int32.Parse(reader["IDSUCURSAL"].ToString());

            // Both application columns are parsed as GUIDs, so a non-NULL value that is not GUID
            // text throws a FormatException.
            if (reader["IDAPLICACION"] != System.DBNull.Value)
                entity.IDAPLICACION = Guid.Parse(reader["IDAPLICACION"].ToString());

            if (reader["USUARIOIDAPP"] != System.DBNull.Value)
                entity.USUARIOIDAPP = Guid.Parse(reader["USUARIOIDAPP"].ToString());

            return entity;
        }

        /// <summary>
        /// One grouped result of GetSumCount. ImporteAbono holds SUM(IMPORTE), Cantidad holds the
        /// row count, CONDPAGO holds the raw condition code, and CondicionDePago and FormaPago hold
        /// the CASE labels. IDTIPODOC is part of the grouping but is not read back, so two
        /// summaries can share the same IDFPAGO and CONDPAGO.
        /// </summary>
        public class Abono
        {
            public int IDFPAGO { get; set; }
            public decimal ImporteAbono { get; set; }
            public int Cantidad { get; set; }
            public string CondicionDePago { get; set; }
            public string FormaPago { get; set; }
            public string CONDPAGO { get; set; }
        }
    }
}
