/*
 * Builds a cash-closing report with movements by running a chain of aggregate SQL Server queries
 * and packing their results into a ReporteVentaDetallado. An optional closing folio is first
 * resolved to a TBACORTE row. When one is found, the later queries select rows by its IDCORTE;
 * otherwise they use the date range and an optional cashier. RalveTiaEsActivo switches each query
 * between a form that also matches application user, application and branch list, and a plainer
 * form. glbAFECTARPEDIDOS widens the accepted sale document types. Advances and payments come from
 * GetAnticipos and AbonoSql.GetSumCount, cash figures are derived at the end, and a detail query
 * prepared earlier fills the returned DataTable last.
 */
using TELTELIN.CapaDatos.Entities;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;


namespace TELTELIN.CapaDatos.ProviderSql
{
    public partial class VentaSql
    {
        /// <summary>
        /// Returns totals for either one closing or one date range. IdCorte is a closing folio, not
        /// the IDCORTE key; the key is looked up from it first. cajeroId narrows the folio lookup
        /// and the date-range queries to one cashier. IdAplicacion is compared with USUARIOIDAPP in
        /// the RalveTiaEsActivo forms. IdSucursal is a comma-separated list of integer branch ids.
        /// Every step opens its own connection from connString. With the defaults, RalveTiaEsActivo
        /// is true and glbAFECTARPEDIDOS is 0, which limits sales to IDTIPODOC 1.
        /// </summary>
        public static ReporteVentaDetallado GetCorteCajaMov(int? cajeroId, string IdAplicacion, string IdSucursal, int? IdCorte, DateTime fechaInicioDt, DateTime fechaFinDt, string connString, bool RalveTiaEsActivo = true, int glbAFECTARPEDIDOS = 0)
        {
            // Filled only at the very end, when the prepared detail reader is loaded into it. The
            // totals below are computed by separate queries and are not read from this table.
            System.Data.DataTable dt = new System.Data.DataTable();
            string Nombre_Reporte = string.Empty;

            // The title depends only on whether a folio was passed, not on whether the lookup
            // found it. A folio with no matching TBACORTE row still gives the Z title, while the
            // totals fall back to the date-range queries because idCorte stays empty.
            if (IdCorte.HasValue)
            {
                Nombre_Reporte = "Corte de Caja Z con Movimientos";
            }
            else
            {
                Nombre_Reporte = "Reporte de Corte de Caja con Movimientos";
            }
            #region Variables para llenar ReporteVentaDetallado
            #region Variables para cuentaReporte

            // Empty idCorte is the switch used throughout. It stays empty when IdCorte is null,
            // when the folio lookup returns no row, or when that row's IDCORTE is NULL, and each
            // later block that tests idCorte != "" then takes its date-range form. idAplicacion
            // and idSucursal are set only by the RalveTiaEsActivo lookup and are bound only in
            // RalveTiaEsActivo closing-mode queries, so the other path never needs them.
            string idCorte = string.Empty;
            string idAplicacion = string.Empty;
            string idSucursal = string.Empty;
            // Accumulators for the query results. Each keeps its zero start value when its query
            // finds nothing, because SUM over no matching rows returns NULL in SQL Server and the
            // readers below skip DBNull. COUNT returns 0 in that case, so the counters also end at
            // 0.
            double totalVenta = 0;
            int numeroTotalVenta = 0;
            double totalVentaContado = 0.00;
            int noVentasContado = 0;
            double totalVentaCredito = 0.00;
            int numeroVentasCredito = 0;
            double anticiposCredito = 0.00;
            int numeroAnticiposCredito = 0;
            double apartados = 0.00;
            int numeroApartados = 0;
            double depositos = 0.00;
            int numeroDepositos = 0;
            double retiros = 0.00;
            int numeroRetiros = 0;
            double dsv = 0.00;
            int numeroDSV = 0;
            double abonosContado = 0.00;
            int numeroAbonosContado = 0;
            double tarjetaCredito = 0.00;
            double tarjetaDebito = 0.00;
            double transferenciaEL = 0.00;
            double efectivo = 0.00;
            double totalCaja = 0.00;

            // Advance amounts per IDFPAGOANTICIPO for GetAnticipos rows with CONDPAGO 'CR', each
            // paired with a count in the block below. They are decimal, and ImporteAnticipo is
            // assigned to them without conversion.
            decimal anticiposEfectivo = 0.00M;
            decimal anticiposTransferencia = 0.00M;
            decimal anticiposCheque = 0.00M;
            decimal anticiposDolares = 0.00M;
            decimal anticiposTarjetaCredito = 0.00M;
            decimal anticiposMonederoElectronico = 0.00M;
            decimal anticiposValesDespensa = 0.00M;
            decimal anticiposTarjetaDebito = 0.00M;


            int numeroAnticiposEfectivo = 0;
            int numeroAnticiposTransferencia = 0;
            int numeroAnticiposCheque = 0;
            int numeroAnticiposDolares = 0;
            int numeroAnticiposTarjetaCredito = 0;
            int numeroAnticiposMonederoElectronico = 0;
            int numeroAnticiposValesDespensa = 0;
            int numeroAnticiposTarjetaDebito = 0;

            // Set to totalVenta plus totalVentaCredito once both sales queries have run. For
            // example, 1000 plus 300 gives 1300.
            double ventat = 0.00;

            // Same per-IDFPAGOANTICIPO split as the block above, but for GetAnticipos rows with
            // CONDPAGO 'AP'. efectivoA, filled from ID 1, and its count are the values copied into
            // the result and added to totalCaja.
            decimal efectivoA = 0.00M;
            decimal transferenciaA = 0.00M;
            decimal chequeA = 0.00M;
            decimal dolaresA = 0.00M;
            decimal tarjetacreditoA = 0.00M;
            decimal monederoElectronicoA = 0.00M;
            decimal valesDespensaA = 0.00M;
            decimal tarjetaDebitoA = 0.00M;

            int CantidadefectivoA = 0;
            int CantidadtransferenciaA = 0;
            int CantidadchequeA = 0;
            int CantidaddolaresA = 0;
            int CantidadtarjetacreditoA = 0;
            int CantidadmonederoElectronicoA = 0;
            int CantidadvalesDespensaA = 0;
            int CantidadtarjetaDebitoA = 0;

            // Filled from the comd4 totals query. Unlike the totalVenta query, that query has no
            // AFECTO condition and adds FOLIO IS NOT NULL, so these sums and totalVenta can differ
            // for the same inputs.
            double subtotalVentaC = 0.00;
            double totalIvaVentaC = 0.00;
            double totalIESPSVentaC = 0.00;
            double totalVentaC = 0.00;

            // Payment amounts per IDFPAGO from AbonoSql.GetSumCount. abonoEfectivo and the
            // C-suffixed fields take rows whose CONDPAGO is anything but 'CR'. The unsuffixed
            // decimals take 'CR' rows, whose ID 1 amount goes to abonosContado instead.
            // abonoEfectivo is a double, like abonosContado, and both are added into totalCaja.
            double abonoEfectivo = 0.00;
            int abonoEfectivoCantidad = 0;
            decimal abonoCheque = 0.00M;
            int abonoChequeCantidad = 0;
            decimal abonoTransferencia = 0.00M;
            int abonoTransferenciaCantidad = 0;
            decimal abonoTarjetaCredito = 0.00M;
            int abonoTarjetaCreditoCantidad = 0;
            decimal abonoMonederoElectronico = 0.00M;
            int abonoMonederoElectronicoCantidad = 0;
            decimal abonoValesDespensa = 0.00M;
            int abonoValesDespensaCantidad = 0;
            decimal abonoTarjetaDebito = 0.00M;
            int abonoTarjetaDebitoCantidad = 0;
            decimal abonoDolares = 0.00M;
            int abonoDolaresCantidad = 0;

            decimal abonoDolaresC = 0.00M;
            int abonoDolaresCantidadC = 0;
            decimal abonoChequeC = 0.00M;
            int abonoChequeCantidadC = 0;
            decimal abonoTransferenciaC = 0.00M;
            int abonoTransferenciaCantidadC = 0;
            decimal abonoTarjetaCreditoC = 0.00M;
            int abonoTarjetaCreditoCantidadC = 0;
            decimal abonoMonederoElectronicoC = 0.00M;
            int abonoMonederoElectronicoCantidadC = 0;
            decimal abonoValesDespensaC = 0.00M;
            int abonoValesDespensaCantidadC = 0;
            decimal abonoTarjetaDebitoC = 0.00M;
            int abonoTarjetaDebitoCantidadC = 0;

            // Filled by the TBAVENTAPAGO IDFPAGO 7 query: ventaDolares from the summed
            // IMPORTEMONEDA and ventaMoneda from the summed IMPORTE. Both stay 0 when no payment
            // matches.
            decimal ventaDolares = 0.00M;
            decimal ventaMoneda = 0.00M;
            #endregion
            #endregion
            // Every query and both helper calls run inside this block in a fixed sequence. Each
            // step gets its own connection, except the detail command on cn2 and the totals
            // command on cn3, which are created outside using blocks.
            try
            {
                if (!string.IsNullOrEmpty(IdSucursal))
                {
                    // Normalises the branch list before any SQL is built. Each comma-separated
                    // piece is trimmed and parsed as int, and the pieces are rejoined with commas;
                    // for example " 3, 5 ,12" becomes "3,5,12". A piece that is not an integer, or
                    // an empty piece as in "3,,5", makes int.Parse throw, and the exception leaves
                    // the method through the catch. Only parsed integers are rejoined into the
                    // string that is spliced into the IN lists below.
                    IdSucursal = string.Join(",", IdSucursal.Split(',').Select(s => int.Parse(s.Trim())));
                }

                #region Obtener los Datos de la consulta 
                #region Consulta Inicial

                //--> Obtener Corte
                if (IdCorte.HasValue)
                {
                    // Lookup of the closing by folio; it runs only when a folio was passed. Its
                    // result sets idCorte, and in the RalveTiaEsActivo form also idSucursal and
                    // idAplicacion, which the closing-mode queries below bind as parameters
                    // instead of the method arguments.
                    using (SqlConnection cnn = new SqlConnection(connString))
                    {
                        string sqlQuery = string.Empty;
                        SqlCommand cmd;

                        // With RalveTiaEsActivo the closing is also matched on the cashier's
                        // application user (USUARIOIDAPP), and IDAPLICACION is selected so later
                        // queries can filter by it. Without it, only IDCORTE is read.
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Without a cashier, any closing with this folio matches. The
                                // query is optionally narrowed to the branch list.
                                sqlQuery = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO";

                                // With IdSucursal "3,5" the text gains " AND TBACORTE.IDSUCURSAL
                                // IN (3,5)". A null or empty list adds nothing, so closings of all
                                // branches are searched.
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    // Uses IN, so this lookup accepts the normalised branch-id
                                    // list.
                                    sqlQuery = sqlQuery + " AND TBACORTE.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                // @FOLIO is bound from the nullable IdCorte. It always has a value
                                // here, because this block runs only under IdCorte.HasValue.
                                cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                            }
                            else
                            {
                                // With a cashier, the closing must also carry that user in
                                // IDUSUARIO and the application user passed in IdAplicacion in
                                // USUARIOIDAPP.
                                sqlQuery = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL, TBACORTE.IDAPLICACION FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO AND IDUSUARIO = @IDCAJERO AND USUARIOIDAPP = @USUARIOIDAPP";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBACORTE.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                // If IdAplicacion is null, AddWithValue creates a parameter with
                                // no value, and SqlClient reports it as not supplied when the
                                // command runs. The RalveTiaEsActivo cashier forms here and below
                                // therefore need a non-null IdAplicacion.
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                // The non-Ralve lookup ignores IdSucursal, so only the folio, or
                                // the folio and cashier, select the closing.
                                sqlQuery = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                            }
                            else
                            {
                                sqlQuery = "SELECT TBACORTE.IDCORTE, TBACORTE.FOLIO, TBACORTE.IDSUCURSAL FROM TBACORTE WHERE TBACORTE.FOLIO = @FOLIO AND IDUSUARIO = @IDCAJERO";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@FOLIO", IdCorte);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }

                        // Opened only after the command is complete. The using block disposes the
                        // connection when the lookup ends, so nothing from this step stays open.
                        cnn.Open();
                        // Read is called once in each branch below. If more than one closing
                        // matches, only the first row returned sets the ids; with no row, all
                        // three strings stay empty.
                        SqlDataReader dr = cmd.ExecuteReader();

                        // The reader must be read in the same RalveTiaEsActivo shape as the SELECT
                        // above. IDAPLICACION only exists in that query's column list, so reading
                        // it in the other branch would throw IndexOutOfRangeException.
                        if (RalveTiaEsActivo)
                        {
                            if (dr.Read())
                            {
                                // Each column is checked against DBNull before ToString, so a NULL
                                // column leaves its string empty. A NULL IDCORTE therefore behaves
                                // like a missing closing and sends later queries to their
                                // date-range form.
                                if (!ReferenceEquals(dr["IDCORTE"], DBNull.Value))
                                {
                                    idCorte = dr["IDCORTE"].ToString();
                                }

                                if (!ReferenceEquals(dr["IDAPLICACION"], DBNull.Value))
                                {
                                    // The application recorded on the closing row. It is later
                                    // compared with TBAVENTA.IDAPLICACION and
                                    // TBACAJAMOV.IDAPLICACION, not with USUARIOIDAPP.
                                    idAplicacion = dr["IDAPLICACION"].ToString();
                                }

                                if (!ReferenceEquals(dr["IDSUCURSAL"], DBNull.Value))
                                {
                                    // A single branch id taken from the closing row, bound later
                                    // as a string parameter, so closing-mode queries look at that
                                    // one branch and not at the IdSucursal list.
                                    idSucursal = dr["IDSUCURSAL"].ToString();
                                }
                            }
                        }
                        else
                        {
                            if (dr.Read())
                            {
                                if (!ReferenceEquals(dr["IDCORTE"], DBNull.Value))
                                {
                                    idCorte = dr["IDCORTE"].ToString();
                                }
                            }
                        }

                    }

                }
                //--> Contado
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;
                    cnn.Open();
                    SqlCommand cmd;

                    // Chooses closing mode or date-range mode. In closing mode this query ignores
                    // cajeroId, fechaInicioDt and fechaFinDt, because the closing id already fixes
                    // which sales count.
                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // The RalveTiaEsActivo closing form also requires the branch and
                            // application stored on the closing row, bound from idSucursal and
                            // idAplicacion. idCorte is spliced into the text; it is the string
                            // form of the IDCORTE column read by the lookup.
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            // glbAFECTARPEDIDOS == -1 widens the document types, so the clause
                            // becomes IN (1,4). Any other value, including the default 0, keeps
                            // IDTIPODOC = 1. The same switch appears in the sales and payment
                            // queries below, but not in the IDTIPODOC 3 query, the TBACAJAMOV
                            // queries or the IDFPAGO 7 query.
                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            // Non-Ralve closing form: the closing id, the cancellation and AFECTO
                            // conditions, the payment condition and the document type apply, and
                            // no parameters are bound.
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Date-range form. FECHADEVENTA is converted to a dd/mm/yyyy
                                // string with style 103 and back to datetime, which drops the time
                                // of day, so BETWEEN compares calendar days with both ends
                                // included. A sale at 18:30 on the end day still counts when
                                // fechaFinDt is that day at midnight.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                // Only the RalveTiaEsActivo branches add the branch-list filter.
                                // The other branches cover all branches whatever IdSucursal holds.
                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    // For example, IdSucursal "3,5" appends " AND
                                    // TBAVENTA.IDSUCURSAL IN (3,5)". The column is table-qualified
                                    // here, although this query reads only TBAVENTA.
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                // The bounds keep any time part they carry, while the column side
                                // is always at midnight. The start bound therefore includes its
                                // own day only when it is itself at midnight.
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // When a cashier is given, the RalveTiaEsActivo form also requires
                                // USUARIOIDAPP to equal IdAplicacion. IdCajero alone is not unique
                                // across applications in that mode.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";
                                }

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                // @IDCAJERO comes from the nullable cajeroId, which has a value in
                                // this branch. @USUARIOIDAPP comes from the argument, not from a
                                // closing row, because no closing is in play in date-range mode.
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Non-Ralve date range without a cashier: no branch or application
                                // condition is added, so sales of every branch within the days are
                                // summed.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // Non-Ralve cashier form: the sale's IDCAJERO alone picks the
                                // cashier, with no USUARIOIDAPP match.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTA,COUNT(IDVENTA)AS VENTAS FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }


                    // An aggregate with no GROUP BY returns exactly one row, so Read succeeds even
                    // when nothing matched. TOTALVENTA goes into totalVenta, the base of the
                    // efectivo calculation, and VENTAS goes into numeroTotalVenta.
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["TOTALVENTA"], DBNull.Value))
                        {
                            // The value passes through its string form. Both ToString and
                            // double.Parse use the current culture, so the decimal separator
                            // written is the one read back.
                            totalVenta = double.Parse(dr["TOTALVENTA"].ToString());
                        }

                        if (!ReferenceEquals(dr["VENTAS"], DBNull.Value))
                        {
                            numeroTotalVenta = int.Parse(dr["VENTAS"].ToString());
                        }
                    }
                    cnn.Close();
                }

                //--> TOTAL DE DOLARES Y TOTAL DE MONEDA DE LA APP
                string sqlQuery2 = string.Empty;

                // Totals for TBAVENTAPAGO rows with IDFPAGO 7 on CONDPAGO 'AC' sales. Unlike the
                // other queries, this one has no closing-mode branch and always filters by the
                // date range. It fixes IDTIPODOC = 1 whatever glbAFECTARPEDIDOS holds and applies
                // no branch list. In closing mode it therefore still depends on fechaInicioDt and
                // fechaFinDt.
                using (SqlConnection Conn = new SqlConnection(connString))
                {
                    Conn.Open();
                    sqlQuery2 = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS DOLARES FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE CANCELADO <> -1 AND AFECTO = -1 AND IDTIPODOC = 1 AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND TBAVENTAPAGO.IDFPAGO = 7 AND CONDPAGO = 'AC'";
                    if (RalveTiaEsActivo)
                    {
                        if (cajeroId.HasValue)
                        {
                            // The cashier filter is appended only when a cashier was given.
                            // cajeroId is an int, so its ToString is a plain number that can sit
                            // in the text. The RalveTiaEsActivo form also adds @USUARIOIDAPP.
                            sqlQuery2 = sqlQuery2 + " AND IDCAJERO = " + cajeroId.ToString() + " AND USUARIOIDAPP = @USUARIOIDAPP";
                        }
                    }
                    else
                    {
                        if (cajeroId.HasValue)
                        {
                            sqlQuery2 = sqlQuery2 + " AND IDCAJERO = " + cajeroId.ToString();
                        }
                    }

                    SqlCommand cmd = new SqlCommand(sqlQuery2, Conn);
                    cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                    cmd.Parameters.AddWithValue("@hasta", fechaFinDt);

                    // Repeats the exact condition used when the text was built, so @USUARIOIDAPP
                    // is bound precisely when the SQL references it. Without that value the
                    // command fails with an undeclared variable.
                    if (RalveTiaEsActivo && cajeroId.HasValue)
                    {
                        cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                    }

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        // DOLARES is the summed IMPORTEMONEDA and TOTAL the summed IMPORTE of the
                        // matching payments. Each is parsed from its string form into a decimal.
                        if (!ReferenceEquals(dr["DOLARES"], DBNull.Value))
                        {
                            ventaDolares = decimal.Parse(dr["DOLARES"].ToString());
                        }

                        if (!ReferenceEquals(dr["TOTAL"], DBNull.Value))
                        {
                            ventaMoneda = decimal.Parse(dr["TOTAL"].ToString());
                        }
                    }
                }

                // Second CONDPAGO 'AC' sales query. Its WHERE clauses match the first sales query
                // branch for branch, so for the same inputs it yields the same sum and count,
                // stored separately as totalVentaContado and noVentasContado.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;
                    // Opened before the command is chosen, like the first sales query. Every
                    // branch below builds cmd on this open connection.
                    cnn.Open();

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing-mode text identical to the first sales query except for the
                            // column aliases TOTALVENTACONTADO and VENTASCONTADO, which the reader
                            // below expects.
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Besides the sum and count, this form also selects SUM(ANTICIPO).
                                // The reader below looks up only the two contado aliases.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }


                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACONTADO,COUNT(TBAVENTA.IDVENTA)AS VENTASCONTADO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AC' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }


                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        // A NULL sum, when no sale matched, leaves totalVentaContado at 0.0, while
                        // the count reads as 0.
                        if (!ReferenceEquals(dr["TOTALVENTACONTADO"], DBNull.Value))
                        {
                            totalVentaContado = double.Parse(dr["TOTALVENTACONTADO"].ToString());
                        }

                        if (!ReferenceEquals(dr["VENTASCONTADO"], DBNull.Value))
                        {
                            noVentasContado = int.Parse(dr["VENTASCONTADO"].ToString());
                        }
                    }
                }

                //--> Credito
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing-mode credit form; like the others it binds the branch and
                            // application from the closing row and splices in the closing id.
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                            {
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            }
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // Cashier form for credit sales in RalveTiaEsActivo mode: cashier,
                                // application user, day range and optional branch list all apply.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,SUM(ANTICIPO) AS ANTICIPO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALVENTACREDITO,COUNT(TBAVENTA.IDVENTA)AS VENTASCREDITO FROM TBAVENTA WHERE CANCELADO <> '-1' AND AFECTO = '-1' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'CR' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (glbAFECTARPEDIDOS == -1)
                                {
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                }
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }
                    // Opened after the command is built; the command needs an open connection only
                    // at ExecuteReader.
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["TOTALVENTACREDITO"], DBNull.Value))
                        {
                            // Only the TOTALVENTACREDITO and VENTASCREDITO columns are read, by
                            // name, so renaming an alias in any branch above breaks this read with
                            // an IndexOutOfRangeException.
                            totalVentaCredito = double.Parse(dr["TOTALVENTACREDITO"].ToString());
                        }

                        if (!ReferenceEquals(dr["VENTASCREDITO"], DBNull.Value))
                        {
                            numeroVentasCredito = int.Parse(dr["VENTASCREDITO"].ToString());
                        }
                    }
                }

                #region Nuevo Anticipos

                List<Anticipo> anticipos = new List<Anticipo>();

                // Advances come from GetAnticipos, called with the resolved idCorte, so it
                // receives the same closing-or-date-range choice as the queries here. It gets the
                // normalised IdSucursal list and the IdAplicacion argument, not the idAplicacion
                // read from the closing. The empty list created just above is replaced by the
                // returned one.
                anticipos = GetAnticipos(idCorte, cajeroId, fechaInicioDt, fechaFinDt, connString, RalveTiaEsActivo, IdSucursal, IdAplicacion, false, glbAFECTARPEDIDOS);

                // Each row is matched on its CONDPAGO and IDFPAGOANTICIPO pair, and its amount and
                // count are assigned, not added. If the list holds two rows for the same pair, the
                // later one wins. Rows with any other pair, or with a CONDPAGO other than 'CR' or
                // 'AP', change nothing, and an empty list leaves all these values at zero.
                foreach (var item in anticipos)
                {
                    // The 'CR' rows fill the anticipos* fields. Of these, the ID 1 amount is the
                    // one added to totalCaja.
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 1)
                    {
                        anticiposEfectivo = item.ImporteAnticipo;
                        numeroAnticiposEfectivo = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 2)
                    {
                        anticiposTransferencia = item.ImporteAnticipo;
                        numeroAnticiposTransferencia = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 4)
                    {
                        anticiposCheque = item.ImporteAnticipo;
                        numeroAnticiposCheque = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 5)
                    {
                        anticiposDolares = item.ImporteAnticipo;
                        numeroAnticiposDolares = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 7)
                    {
                        anticiposTarjetaCredito = item.ImporteAnticipo;
                        numeroAnticiposTarjetaCredito = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 9)
                    {
                        anticiposMonederoElectronico = item.ImporteAnticipo;
                        numeroAnticiposMonederoElectronico = item.Cantidad;
                    }
                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 12)
                    {
                        anticiposValesDespensa = item.ImporteAnticipo;
                        numeroAnticiposValesDespensa = item.Cantidad;
                    }

                    if (item.CONDPAGO == "CR" && item.IDFPAGOANTICIPO == 13)
                    {
                        anticiposTarjetaDebito = item.ImporteAnticipo;
                        numeroAnticiposTarjetaDebito = item.Cantidad;
                    }

                    // The 'AP' rows fill the A-suffixed fields. efectivoA, from ID 1, is added to
                    // totalCaja and also returned as AnticiposApartados.
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 1)
                    {
                        efectivoA = item.ImporteAnticipo;
                        CantidadefectivoA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 2)
                    {
                        transferenciaA = item.ImporteAnticipo;
                        CantidadtransferenciaA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 4)
                    {
                        chequeA = item.ImporteAnticipo;
                        CantidadchequeA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 5)
                    {
                        dolaresA = item.ImporteAnticipo;
                        CantidaddolaresA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 7)
                    {
                        tarjetacreditoA = item.ImporteAnticipo;
                        CantidadtarjetacreditoA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 9)
                    {
                        monederoElectronicoA = item.ImporteAnticipo;
                        CantidadmonederoElectronicoA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 12)
                    {
                        valesDespensaA = item.ImporteAnticipo;
                        CantidadvalesDespensaA = item.Cantidad;
                    }
                    if (item.CONDPAGO == "AP" && item.IDFPAGOANTICIPO == 13)
                    {
                        tarjetaDebitoA = item.ImporteAnticipo;
                        CantidadtarjetaDebitoA = item.Cantidad;
                    }
                }

                #endregion

                // Rows with IDTIPODOC '3' and CONDPAGO 'AP'. Unlike the sales queries, this one
                // has no AFECTO condition and no glbAFECTARPEDIDOS switch, so its document type is
                // fixed. The results go to apartados and numeroApartados, which are returned but
                // do not enter totalCaja.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing-mode form for IDTIPODOC 3. Its branch and application come
                            // from the closing row, like the other closing-mode queries.
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND IDCORTE =" + idCorte;
                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {

                                // RalveTiaEsActivo cashier form: cashier, application user, day
                                // range and optional branch list, with IDTIPODOC fixed at 3.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }
                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // Non-Ralve cashier form: cashier and day range only, with no
                                // branch list.
                                sqlQuery = "SELECT SUM(TOTAL) AS TOTALAPARTADOS,COUNT(TBAVENTA.IDVENTA)AS APARTADOS FROM TBAVENTA WHERE CANCELADO <> '-1' AND IDTIPODOC = '3' AND IDCAJERO=@IDCAJERO AND CONDPAGO = 'AP' AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["TOTALAPARTADOS"], DBNull.Value))
                        {
                            // Both values come from the same aggregate row; each defaults to 0
                            // when its column is NULL.
                            apartados = double.Parse(dr["TOTALAPARTADOS"].ToString());
                        }

                        if (!ReferenceEquals(dr["APARTADOS"], DBNull.Value))
                        {
                            numeroApartados = int.Parse(dr["APARTADOS"].ToString());
                        }
                    }
                }

                // Fills depositos from TBACAJAMOV rows with TIPO 'D'. That table has its own FECHA
                // column and, in closing mode, its own IDSUCURSAL and IDAPLICACION columns, so no
                // join to TBAVENTA is needed. The summed IMPORTE is added to totalCaja.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Column names are unqualified here, since only TBACAJAMOV is read.
                            // The closing id is spliced in as in the sales queries.
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCORTE =" + idCorte;
                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // FECHA is truncated to the day through style 103, the same way as
                                // FECHADEVENTA in the sales queries.
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                // This branch passes .Date, which sets the time to midnight; the
                                // other branches of this query pass the bounds with their time.
                                // With midnight inputs both forms select the same days.
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                            }
                            else
                            {

                                // RalveTiaEsActivo cashier form for movements: TBACAJAMOV must
                                // carry the cashier in IDCAJERO and the application user in
                                // USUARIOIDAPP.
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Non-Ralve form without a cashier: all TIPO 'D' movements in the
                                // day range, with no branch list.
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS DEPOSITOS FROM TBACAJAMOV WHERE TIPO = 'D' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["IMPORTE"], DBNull.Value))
                        {
                            // A NULL sum, when there were no movements of this type, leaves
                            // depositos at 0, so it adds nothing to totalCaja.
                            depositos = double.Parse(dr["IMPORTE"].ToString());
                        }

                        if (!ReferenceEquals(dr["DEPOSITOS"], DBNull.Value))
                        {
                            numeroDepositos = int.Parse(dr["DEPOSITOS"].ToString());
                        }
                    }
                }

                //--> Retiros
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing-mode form: the closing's branch, application and id select
                            // the movements.
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCORTE =" + idCorte;
                            cmd = new SqlCommand(sqlQuery, cnn);
                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // RalveTiaEsActivo form without a cashier: day range plus optional
                                // branch list.
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {

                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS RETIROS FROM TBACAJAMOV WHERE TIPO = 'R' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["IMPORTE"], DBNull.Value))
                        {
                            // A NULL sum leaves retiros at 0, so nothing is subtracted for it.
                            retiros = double.Parse(dr["IMPORTE"].ToString());
                        }

                        if (!ReferenceEquals(dr["RETIROS"], DBNull.Value))
                        {
                            numeroRetiros = int.Parse(dr["RETIROS"].ToString());
                        }
                    }
                }

                //--> DSV

                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // Closing-mode form; the only difference from the TIPO 'R' text is the
                            // TIPO value and the NODSV alias that the reader below expects.
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDSUCURSAL = @IDSUCURSAL AND IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCORTE =" + idCorte;

                            cmd = new SqlCommand(sqlQuery, cnn);
                        }

                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                            }
                            else
                            {
                                // RalveTiaEsActivo cashier form: cashier, application user, day
                                // range and optional branch list.
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                            }

                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);

                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(IMPORTE) AS IMPORTE,COUNT(IDCAJAMOV)AS NODSV FROM TBACAJAMOV WHERE TIPO = 'DSV' AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHA, 103), 103) BETWEEN @desde AND @hasta";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                // In this query, the non-Ralve cashier branch is the one that
                                // passes .Date for its bounds; the other branches pass them with
                                // their time.
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt.Date);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt.Date);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            }
                        }
                    }
                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["IMPORTE"], DBNull.Value))
                        {
                            // A NULL sum leaves dsv at 0.
                            dsv = double.Parse(dr["IMPORTE"].ToString());
                        }

                        if (!ReferenceEquals(dr["NODSV"], DBNull.Value))
                        {
                            numeroDSV = int.Parse(dr["NODSV"].ToString());
                        }
                    }
                }

                #region Nuevo Abonos pp
                List<AbonoSql.Abono> abonos = new List<AbonoSql.Abono>();
                // Payments come from AbonoSql.GetSumCount, called with the same arguments as
                // GetAnticipos, so both follow the same closing-or-date-range choice and the same
                // branch list.
                abonos = AbonoSql.GetSumCount(idCorte, cajeroId, fechaInicioDt, fechaFinDt, connString, RalveTiaEsActivo, IdSucursal, IdAplicacion, false, glbAFECTARPEDIDOS);

                // Within each CONDPAGO group, an if/else chain picks the target by IDFPAGO; ids
                // other than 1, 2, 4, 5, 7, 9, 12 and 13 are dropped. As with the advances, values
                // are assigned rather than added, so a repeated pair keeps its last row.
                foreach (var item in abonos)
                {
                    // Only the exact string "CR" takes this path. Every other CONDPAGO, including
                    // null, falls to the else branch.
                    if (item.CONDPAGO == "CR")
                    {
                        if (item.IDFPAGO == 1)
                        {
                            // ImporteAbono is converted through its string form to a double,
                            // because abonosContado is a double and is added to totalCaja.
                            abonosContado = double.Parse(item.ImporteAbono.ToString());
                            numeroAbonosContado = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 2)
                        {
                            // The remaining 'CR' ids are stored as decimals next to their counts.
                            abonoTransferencia = item.ImporteAbono;
                            abonoTransferenciaCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 4)
                        {
                            abonoCheque = item.ImporteAbono;
                            abonoChequeCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 5)
                        {
                            abonoDolares = item.ImporteAbono;
                            abonoDolaresCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 7)
                        {
                            abonoTarjetaCredito = item.ImporteAbono;
                            abonoTarjetaCreditoCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 9)
                        {
                            abonoMonederoElectronico = item.ImporteAbono;
                            abonoMonederoElectronicoCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 12)
                        {
                            abonoValesDespensa = item.ImporteAbono;
                            abonoValesDespensaCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 13)
                        {
                            abonoTarjetaDebito = item.ImporteAbono;
                            abonoTarjetaDebitoCantidad = item.Cantidad;
                        }
                    }
                    else
                    {
                        if (item.IDFPAGO == 1)
                        {
                            // The ID 1 amount of non-'CR' rows is the second payment figure added
                            // to totalCaja. Like abonosContado, it is converted through its string
                            // form.
                            abonoEfectivo = double.Parse(item.ImporteAbono.ToString());
                            abonoEfectivoCantidad = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 2)
                        {
                            abonoTransferenciaC = item.ImporteAbono;
                            abonoTransferenciaCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 4)
                        {
                            abonoChequeC = item.ImporteAbono;
                            abonoChequeCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 5)
                        {
                            abonoDolaresC = item.ImporteAbono;
                            abonoDolaresCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 7)
                        {
                            abonoTarjetaCreditoC = item.ImporteAbono;
                            abonoTarjetaCreditoCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 9)
                        {
                            abonoMonederoElectronicoC = item.ImporteAbono;
                            abonoMonederoElectronicoCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 12)
                        {
                            abonoValesDespensaC = item.ImporteAbono;
                            abonoValesDespensaCantidadC = item.Cantidad;
                        }
                        else if (item.IDFPAGO == 13)
                        {
                            abonoTarjetaDebitoC = item.ImporteAbono;
                            abonoTarjetaDebitoCantidadC = item.Cantidad;
                        }
                    }
                }

                #endregion

                // Per-payment-type totals that are subtracted from totalVenta to get efectivo.
                // Each of the three queries that follow sums TBAVENTAPAGO.IMPORTE over sales for
                // one IDFPAGO: 12 fills tarjetaDebito, 2 fills tarjetaCredito and 5 fills
                // transferenciaEL. Their sale filters follow the totalVenta query branch for
                // branch, with the payment id added.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            // @FPAGO is bound as a string and @VC as "-1", and SQL Server converts
                            // them to the column types. Every branch keeps CONDPAGO = 'AC', as
                            // totalVenta does, so payments on credit sales are not subtracted.
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            // The IDFPAGO for this query is bound as "12". @VC, "-1", is used for
                            // both the CANCELADO and the AFECTO condition.
                            cmd.Parameters.AddWithValue("@FPAGO", "12");
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            // Non-Ralve closing form: the payment id, the two flag conditions, the
                            // payment condition, the closing id and the document type apply.
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@FPAGO", "12");
                            cmd.Parameters.AddWithValue("@VC", "-1");

                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // RalveTiaEsActivo date-range form without a cashier. The
                                // TBAVENTA.IDSUCURSAL qualification matters here, since the join
                                // brings in two tables.
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "12");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                // Parameters are matched by name, so the order in which they are
                                // added does not matter.
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                cmd.Parameters.AddWithValue("@FPAGO", "12");
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                // Non-Ralve form without a cashier: payment id and day range only,
                                // across every branch.
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "12");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@FPAGO", "12");
                            }
                        }
                    }

                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        // Only the IMPORTE sum, aliased TOTAL, is kept. A NULL, when no payment of
                        // this id matched, leaves tarjetaDebito at 0, and efectivo then equals
                        // totalVenta less the other two sums.
                        if (!ReferenceEquals(dr["TOTAL"], DBNull.Value))
                        {
                            tarjetaDebito = double.Parse(dr["TOTAL"].ToString());
                        }
                    }
                }


                // Same query with @FPAGO "2"; the IMPORTE sum becomes tarjetaCredito.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {

                            // Closing-mode form for IDFPAGO 2, filtered by the closing's branch,
                            // application and id.
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@FPAGO", "2");
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@FPAGO", "2");
                            cmd.Parameters.AddWithValue("@VC", "-1");

                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                // RalveTiaEsActivo date-range form without a cashier for IDFPAGO
                                // 2, with the optional branch list.
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "2");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                cmd.Parameters.AddWithValue("@FPAGO", "2");
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "2");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@FPAGO", "2");
                            }
                        }
                    }

                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["TOTAL"], DBNull.Value))
                        {
                            // A NULL sum leaves tarjetaCredito at 0, so nothing is subtracted for
                            // this id.
                            tarjetaCredito = double.Parse(dr["TOTAL"].ToString());
                        }
                    }
                }

                // Same query with @FPAGO "5"; the IMPORTE sum becomes transferenciaEL, the last
                // amount subtracted for efectivo.
                using (SqlConnection cnn = new SqlConnection(connString))
                {
                    string sqlQuery = string.Empty;

                    SqlCommand cmd;

                    if (idCorte != "")
                    {
                        if (RalveTiaEsActivo)
                        {
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@FPAGO", "5");
                            cmd.Parameters.AddWithValue("@VC", "-1");
                            cmd.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                            cmd.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                        }
                        else
                        {
                            // Non-Ralve closing form for IDFPAGO 5.
                            sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND CONDPAGO = 'AC' AND IDCORTE =" + idCorte;

                            if (glbAFECTARPEDIDOS == -1)
                                sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                            cmd = new SqlCommand(sqlQuery, cnn);
                            cmd.Parameters.AddWithValue("@FPAGO", "5");
                            cmd.Parameters.AddWithValue("@VC", "-1");

                        }
                    }
                    else
                    {
                        if (RalveTiaEsActivo)
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "5");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                // RalveTiaEsActivo cashier form for IDFPAGO 5: cashier,
                                // application user, day range and optional branch list.
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND USUARIOIDAPP=@USUARIOIDAPP AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                if (!string.IsNullOrEmpty(IdSucursal))
                                {
                                    sqlQuery = sqlQuery + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                                }

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                                cmd.Parameters.AddWithValue("@FPAGO", "5");
                            }
                        }
                        else
                        {
                            if (!cajeroId.HasValue)
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA) AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@FPAGO", "5");
                                cmd.Parameters.AddWithValue("@VC", "-1");
                            }
                            else
                            {
                                sqlQuery = "SELECT SUM(TBAVENTAPAGO.CAMBIO)AS CAMBIO,SUM(TBAVENTAPAGO.IMPORTE)AS TOTAL,SUM(TBAVENTAPAGO.IMPORTEMONEDA)AS IMPORTEMONEDA FROM TBAVENTAPAGO INNER JOIN TBAVENTA ON TBAVENTAPAGO.IDVENTA = TBAVENTA.IDVENTA WHERE (TBAVENTAPAGO.IDFPAGO = @FPAGO) AND CANCELADO <> @VC AND AFECTO = @VC AND IDCAJERO=@IDCAJERO AND convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta AND CONDPAGO = 'AC'";

                                if (glbAFECTARPEDIDOS == -1)
                                    sqlQuery = sqlQuery + " AND IDTIPODOC IN (1,4)";
                                else
                                    sqlQuery = sqlQuery + " AND IDTIPODOC = 1";

                                cmd = new SqlCommand(sqlQuery, cnn);
                                cmd.Parameters.AddWithValue("@desde", fechaInicioDt);
                                cmd.Parameters.AddWithValue("@hasta", fechaFinDt);
                                cmd.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                                cmd.Parameters.AddWithValue("@VC", "-1");
                                cmd.Parameters.AddWithValue("@FPAGO", "5");
                            }
                        }
                    }

                    cnn.Open();

                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.Read())
                    {
                        if (!ReferenceEquals(dr["TOTAL"], DBNull.Value))
                        {
                            // A NULL sum leaves transferenciaEL at 0.
                            transferenciaEL = double.Parse(dr["TOTAL"].ToString());
                        }
                    }
                }

                //--> Detalle de Venta
                SqlConnection cn2 = new SqlConnection(connString);
                // cn2 is opened here and stays open past the totals query, because comd3 is
                // executed only at the end, when the DataTable is loaded. Closing it earlier would
                // make that ExecuteReader fail. It sits outside a using block and is closed
                // explicitly after the load.
                cn2.Open();

                string sqlquery3 = string.Empty;
                SqlCommand comd3;

                if (idCorte != "")
                {
                    if (RalveTiaEsActivo)
                    {
                        // Detail rows for the report: one row per CONDPAGO 'AC' sale that has a
                        // FOLIO, with FECHADEVENTA returned as a dd/mm/yyyy string through style
                        // 103. There is no AFECTO condition, so these rows follow the comd4 totals
                        // rather than totalVenta. The exception is comd4's non-Ralve cashier
                        // branch, which adds a branch list that this query lacks.
                        sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDSUCURSAL = @IDSUCURSAL AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                        if (glbAFECTARPEDIDOS == -1)
                            sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                        else
                            sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                        comd3 = new SqlCommand(sqlquery3, cn2);
                        comd3.Parameters.AddWithValue("@FPAGO", "1");
                        comd3.Parameters.AddWithValue("@VC", "-1");
                        comd3.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                        comd3.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }
                    else
                    {
                        // Non-Ralve closing form: the closing id, FOLIO, payment condition,
                        // cancellation flag and document type select the rows.
                        sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDCORTE =" + idCorte;

                        if (glbAFECTARPEDIDOS == -1)
                            sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                        else
                            sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                        comd3 = new SqlCommand(sqlquery3, cn2);
                        comd3.Parameters.AddWithValue("@FPAGO", "1");
                        comd3.Parameters.AddWithValue("@VC", "-1");
                    }
                }
                else
                {
                    if (RalveTiaEsActivo)
                    {
                        if (!cajeroId.HasValue)
                        {
                            sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sqlquery3 = sqlquery3 + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }

                            comd3 = new SqlCommand(sqlquery3, cn2);
                            comd3.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd3.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd3.Parameters.AddWithValue("@FPAGO", "1");
                            comd3.Parameters.AddWithValue("@VC", "-1");
                        }
                        else
                        {
                            // RalveTiaEsActivo cashier form: cashier, application user, payment
                            // condition, FOLIO, day range and optional branch list.
                            sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (IDCAJERO=@IDCAJERO) AND (USUARIOIDAPP=@USUARIOIDAPP) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sqlquery3 = sqlquery3 + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }

                            comd3 = new SqlCommand(sqlquery3, cn2);
                            comd3.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd3.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd3.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            comd3.Parameters.AddWithValue("@VC", "-1");
                            comd3.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!cajeroId.HasValue)
                        {
                            sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                            comd3 = new SqlCommand(sqlquery3, cn2);
                            comd3.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd3.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd3.Parameters.AddWithValue("@FPAGO", "1");
                            comd3.Parameters.AddWithValue("@VC", "-1");
                        }
                        else
                        {
                            // Non-Ralve cashier form: cashier and day range, with no branch list.
                            sqlquery3 = "SELECT IDVENTA,convert(varchar, convert(datetime, FECHADEVENTA, 103), 103) AS FECHADEVENTA,FOLIO,SUBTOTAL,TOTALIVA,TOTALIESPS,TOTAL,CANCELADO,HORADEVENTA FROM TBAVENTA WHERE CANCELADO <> '-1' AND (IDCAJERO=@IDCAJERO) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta)";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery3 = sqlquery3 + " AND IDTIPODOC = 1";

                            comd3 = new SqlCommand(sqlquery3, cn2);
                            comd3.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd3.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd3.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            comd3.Parameters.AddWithValue("@VC", "-1");
                        }
                    }
                }

                #endregion

                #region Consulta 4 Totales


                // Totals for the detail rows, on their own connection cn3. It is closed right
                // after its single row is read, while cn2 stays open with comd3 waiting.
                SqlConnection cn3 = new SqlConnection(connString);
                cn3.Open();

                string sqlquery4 = string.Empty;
                SqlCommand comd4;

                if (idCorte != "")
                {
                    if (RalveTiaEsActivo)
                    {
                        // Sums SUBTOTAL, TOTALIVA, TOTALIESPS and TOTAL over the closing's sales
                        // with a FOLIO, for the closing's branch and application.
                        sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDSUCURSAL = @IDSUCURSAL AND CANCELADO <> -1 AND TBAVENTA.IDAPLICACION = @IDAPLICACION AND IDCORTE =" + idCorte;

                        if (glbAFECTARPEDIDOS == -1)
                            sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                        else
                            sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                        comd4 = new SqlCommand(sqlquery4, cn3);
                        comd4.Parameters.AddWithValue("@FPAGO", "1");
                        comd4.Parameters.AddWithValue("@VC", "-1");
                        comd4.Parameters.AddWithValue("@IDSUCURSAL", idSucursal);
                        comd4.Parameters.AddWithValue("@IDAPLICACION", idAplicacion);
                    }
                    else
                    {
                        sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE CANCELADO <> -1 AND (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND IDCORTE =" + idCorte;

                        if (glbAFECTARPEDIDOS == -1)
                            sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                        else
                            sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                        comd4 = new SqlCommand(sqlquery4, cn3);
                        comd4.Parameters.AddWithValue("@FPAGO", "1");
                        comd4.Parameters.AddWithValue("@VC", "-1");
                    }
                }
                else
                {
                    if (RalveTiaEsActivo)
                    {
                        if (!cajeroId.HasValue)
                        {
                            // Same sums over the day range, narrowed by the optional branch list;
                            // the WHERE clauses match the detail query's corresponding branch.
                            sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // In this query the branch ids are matched with IN, like the
                                // other date-range queries.
                                sqlquery4 = sqlquery4 + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }

                            comd4 = new SqlCommand(sqlquery4, cn3);
                            comd4.Parameters.AddWithValue("@FPAGO", "2");
                            comd4.Parameters.AddWithValue("@VC", "-1");
                            comd4.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd4.Parameters.AddWithValue("@hasta", fechaFinDt);
                        }
                        else
                        {
                            // Cashier form in RalveTiaEsActivo mode: cashier, application user,
                            // day range and optional branch list.
                            sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDCAJERO=@IDCAJERO) AND (USUARIOIDAPP = @USUARIOIDAPP) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                sqlquery4 = sqlquery4 + " AND TBAVENTA.IDSUCURSAL IN (" + IdSucursal + ")";
                            }

                            comd4 = new SqlCommand(sqlquery4, cn3);
                            comd4.Parameters.AddWithValue("@FPAGO", "2");
                            comd4.Parameters.AddWithValue("@VC", "-1");
                            comd4.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd4.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd4.Parameters.AddWithValue("@IDCAJERO", cajeroId);
                            comd4.Parameters.AddWithValue("@USUARIOIDAPP", IdAplicacion);
                        }
                    }
                    else
                    {
                        if (!cajeroId.HasValue)
                        {
                            // Non-Ralve form without a cashier: day range only, over every branch.
                            sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (FOLIO IS NOT NULL) AND (CONDPAGO = 'AC') AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                            comd4 = new SqlCommand(sqlquery4, cn3);
                            comd4.Parameters.AddWithValue("@FPAGO", "2");
                            comd4.Parameters.AddWithValue("@VC", "-1");
                            comd4.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd4.Parameters.AddWithValue("@hasta", fechaFinDt);
                        }
                        else
                        {
                            sqlquery4 = "SELECT SUM(SUBTOTAL) AS SUBTOTAL,SUM(TOTALIVA) AS TOTALIVA,SUM(TOTALIESPS) AS TOTALIESPS,SUM(TOTAL) AS TOTAL FROM TBAVENTA WHERE (IDCAJERO=@IDCAJERO) AND (CONDPAGO = 'AC') AND (FOLIO IS NOT NULL) AND (convert(datetime, convert(varchar, FECHADEVENTA, 103), 103) BETWEEN @desde AND @hasta) AND CANCELADO <> -1";

                            if (glbAFECTARPEDIDOS == -1)
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC IN (1,4)";
                            else
                                sqlquery4 = sqlquery4 + " AND IDTIPODOC = 1";

                            if (!string.IsNullOrEmpty(IdSucursal))
                            {
                                // The branch list is matched with IN, through one parameter per
                                // branch that AgregarParametrosSucursalImpuesto binds below.
                                sqlquery4 = sqlquery4 + " AND IDSUCURSAL IN (" + ParametrosSucursalImpuesto(IdSucursal) + ") ";
                            }

                            comd4 = new SqlCommand(sqlquery4, cn3);
                            comd4.Parameters.AddWithValue("@FPAGO", "2");
                            comd4.Parameters.AddWithValue("@VC", "-1");
                            comd4.Parameters.AddWithValue("@desde", fechaInicioDt);
                            comd4.Parameters.AddWithValue("@hasta", fechaFinDt);
                            comd4.Parameters.AddWithValue("@IDCAJERO", cajeroId);

                            // Called with the same normalised IdSucursal that built the IN list
                            // text above, after the command exists, so the values are on comd4
                            // before ExecuteReader.
                            AgregarParametrosSucursalImpuesto(comd4, IdSucursal);
                        }
                    }
                }

                // One aggregate row. NULL sums from no matching sales leave the four C fields at
                // 0.
                SqlDataReader dr4 = comd4.ExecuteReader();

                if (dr4.Read())
                {
                    if (!ReferenceEquals(dr4["SUBTOTAL"], DBNull.Value))
                    {
                        // Each of the four columns is parsed on its own, so a NULL in one does not
                        // block the others.
                        subtotalVentaC = double.Parse(dr4["SUBTOTAL"].ToString());
                    }
                    if (!ReferenceEquals(dr4["TOTALIVA"], DBNull.Value))
                    {
                        totalIvaVentaC = double.Parse(dr4["TOTALIVA"].ToString());
                    }
                    if (!ReferenceEquals(dr4["TOTALIESPS"], DBNull.Value))
                    {
                        totalIESPSVentaC = double.Parse(dr4["TOTALIESPS"].ToString());
                    }
                    if (!ReferenceEquals(dr4["TOTAL"], DBNull.Value))
                    {
                        totalVentaC = double.Parse(dr4["TOTAL"].ToString());
                    }
                }
                // Only cn3 is closed here; cn2 must stay open for comd3.
                cn3.Close();


                //-->Cálculos para Totales de Caja
                efectivo = totalVenta - tarjetaDebito - tarjetaCredito - transferenciaEL;
                // Builds on efectivo from the line above. Example: totalVenta 1000, tarjetaDebito
                // 200, tarjetaCredito 150 and transferenciaEL 50 give efectivo 600. Then retiros
                // 100, dsv 20, depositos 50, abonosContado 30, abonoEfectivo 10, anticiposEfectivo
                // 40 and efectivoA 25 give 600 - 100 - 20 + 50 + 30 + 10 + 40 + 25 = 635. The two
                // decimals are converted through their string forms to double before being added.
                totalCaja = efectivo - retiros - dsv + depositos + abonosContado + abonoEfectivo + double.Parse(anticiposEfectivo.ToString()) + double.Parse(efectivoA.ToString());

                #endregion


                //--->Cálculos de Total+Credito
                ventat = totalVenta + totalVentaCredito;

                #endregion

                #region Llenado del DataTable Para El Reporte
                // The detail command built before the totals is executed only now, on cn2, and its
                // rows are loaded into dt. DataTable.Load takes the columns from the reader, so dt
                // gets IDVENTA, FECHADEVENTA, FOLIO, SUBTOTAL, TOTALIVA, TOTALIESPS, TOTAL,
                // CANCELADO and HORADEVENTA.
                dt.Load(comd3.ExecuteReader());
                // Closed only after the load has consumed the reader.
                cn2.Close();


                #endregion
            }
            catch (Exception ex)
            {
                // Any exception leaves the method here, and no report object is built. That
                // includes an int.Parse failure on the branch list, a SQL error, an exception from
                // a helper call, or a parse failure on a returned value.
                throw ex;
            }


            #region Masterpage

            // The report is assembled outside the try block. It is reached only when every query
            // succeeded, so no partial totals are ever returned.
            // The returned object carries both the totals and the detail DataTable loaded from
            // comd3.
            return new ReporteVentaDetallado()
            {
                TotalVenta = totalVenta,
                NumeroTotalVenta = numeroTotalVenta,
                TotalVentaContado = totalVentaContado,
                NoVentasContado = noVentasContado,
                TotalVentaCredito = totalVentaCredito,
                NumeroVentasCredito = numeroVentasCredito,
                AnticiposCredito = anticiposCredito,
                NumeroAnticiposCredito = numeroAnticiposCredito,
                Apartados = apartados,
                NumeroApartados = numeroApartados,
                Depositos = depositos,
                NumeroDepositos = numeroDepositos,
                Retiros = retiros,
                NumeroRetiros = numeroRetiros,
                DSV = dsv,
                NumeroDSV = numeroDSV,
                Abonos = abonosContado,
                NumeroAbonos = numeroAbonosContado,
                TarjetaCredito = tarjetaCredito,
                TarjetaDebito = tarjetaDebito,
                TransferenciaEl = transferenciaEL,
                Efectivo = efectivo,
                TotalCaja = totalCaja,
                NombreReporte = Nombre_Reporte,
                Ventat = ventat,
                AnticiposApartados = double.Parse(efectivoA.ToString()),
                NumeroAnticiposApartados = CantidadefectivoA,

                SubtotalVentaC = subtotalVentaC,
                TotalIvaVentaC = totalIvaVentaC,
                TotalIespsVentaC = totalIESPSVentaC,
                TotalVentaC = totalVentaC,

                AbonosCheque = abonoMonederoElectronico,
                NumeroAbonosCheque = abonoMonederoElectronicoCantidad,

                AbonosTransferencia = abonoDolares,
                NumeroAbonosTransferencia = abonoDolaresCantidad,

                NumeroAnticiposEfectivo = numeroAnticiposEfectivo,
                AnticiposEfectivo = anticiposEfectivo,
                NumeroAnticiposTransferencia = numeroAnticiposDolares,
                AnticiposTransferencia = anticiposDolares,
                NumeroAnticiposCheque = numeroAnticiposMonederoElectronico,
                AnticiposCheque = anticiposMonederoElectronico,

                NumeroDolares = ventaDolares,
                ImporteDolares = ventaMoneda,

                dt = dt
            };

            #endregion
        }
    }
}
