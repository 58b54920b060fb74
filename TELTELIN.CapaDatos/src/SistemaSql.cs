using System;
using System.Data.SqlClient;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos
{
    public partial class SistemaSql
    {

        /// <summary>
        /// This is the connection string used by the instance method Get. The static members ignore
        /// it and take their own connection string argument on every call.
        /// </summary>
        String connString { get; set; }

        /// <summary>
        /// Constructor donde especificamos la cadena de conexión, que es la base de datos a consultar 
        /// </summary>
        /// <param name="connectionString">Cadena de conexión de la base de datos</param>
        public SistemaSql(String connectionString)
        {
            // No validation happens here. An empty or malformed string only surfaces when a method
            // first creates or opens a connection.
            this.connString = connectionString;
        }

        /// <summary>
        /// Reads the full configuration record for the given id into a Sistema entity. It returns
        /// null when no record has that id.
        /// </summary>
        public Sistema Get(int id)
        {
            Sistema retVal = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(this.connString))
                {
                    // Every column a reader consumer looks up by name has to appear in this select
                    // list. SqlDataReader throws IndexOutOfRangeException for a name that is not
                    // in the result set. Adding a column to the table is not enough; it must also
                    // be listed here.
                    SqlCommand cmd = new SqlCommand("SELECT IDSISTEMA, NOMBRE, DOMICILIO, SMTPSERVIDOR, SMTPPUERTO, SMTPCORREO, SMTPCONTRASEÑA, EMAIL, RUTA, TICKETENC1, TICKETENC1IZQ, TICKETENC2, TICKETENC2IZQ, TICKETENC3, TICKETENC3IZQ, TICKETENC4, TICKETENC4IZQ, TICKETENC5, TICKETENC5IZQ, TICKETENC6, TICKETENC6IZQ, TICKETPIE1, TICKETPIE1IZQ, TICKETPIE2, TICKETPIE2IZQ, TICKETPIE3, TICKETPIE3IZQ, TICKETPIE4, TICKETPIE4IZQ, TICKETPIE5, TICKETPIE5IZQ, TICKETPIE6, TICKETPIE6IZQ, FOLIOTICKET, CONFIRTICKET, CONFIRIMPORTE, IMAGEN1, IMAGEN1POSV, IMAGEN1POSH, IMAGEN1ALTO, IMAGEN1ANCHO, IMAGEN1ACTIVO, IMAGEN1REP, IMAGEN2, IMAGEN2POSV, IMAGEN2POSH, IMAGEN2ALTO, IMAGEN2ANCHO, IMAGEN2ACTIVO, IMAGEN2REP, IMAGEN3, IMAGEN3POSV, IMAGEN3POSH, IMAGEN3ALTO, IMAGEN3ANCHO, IMAGEN3ACTIVO, IMAGEN3REP, IMAGENRPT, IMAGENRPTPOSV, IMAGENRPTPOSH, IMAGENRPTALTO, IMAGENRPTANCHO, IMAGENRPTACTIVO, LICENCIA, NOLICENCIAS, FOLIORECETA, IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO, RFC, TELEFONO, NOEXTERIOR, NOINTERIOR, CP, PAIS, SERIE, FOLIOINICIAL, FOLIOFINAL, FOLIOSIGUIENTE, FOLIOAVISAR, NOAPROBACION, FECHAAPROBACION, LEYENDA1, LEYENDA2, LEYENDA3, REGIMEN, RUTACBB, FOLIOAPARTADOS, AFECTARAPARTADOS, TIPOFACTURA, IMAGENLOGOFAC, IMAGENLOGOFACPOSV, IMAGENLOGOFACPOSH, IMAGENLOGOFACALTO, IMAGENLOGOFACANCHO, IMAGENLOGOFACACTIVO, FOLIOABONOS, TICKETPIEAP1, TICKETPIEAP1IZQ, TICKETPIEAP2, TICKETPIEAP2IZQ, TICKETPIEAP3, TICKETPIEAP3IZQ, TICKETPIEAP4, TICKETPIEAP4IZQ, TICKETPIEAP5, TICKETPIEAP5IZQ, TICKETPIEAP6, TICKETPIEAP6IZQ, IVAPORDEFECTO, INTMORATORIO, CBBFORMATO, RUTACERTIFICADO, RUTALLAVE, PASSWORDCERTIFICADO, SERIECERTIFICADO, FECHAINICIOCERTIFICADO, FECHAFINCERTIFICADO, RUTACFDI, EMAILFACT, LEXPIDCOLONIA, LEXPIDPOBLACION, LEXPIDMUNICIPIO, LEXPIDESTADO, LEXPCALLE, LEXPNOEXTERIOR, LEXPNOINTERIOR, LEXPCP, LEXPPAIS, COPIAFACTEFECT, PAGAREFACTEFECT, IMPRESIONDIRECTA, NOCOPIAS, LEXP, ANIODEAPROBACION, PRECIOSNETOS, FILTRO, VALIDARPRECIO, CONTRAPRECIO, FOLIOENTRADAS, FOLIOSALIDAS, FOLIOAJUSTES, FOLIOTRASPASOS, FOLIOCOTIZACIONES, FOLIOPEDIDOS, LEYENDACOT1, LEYENDACOT2, LEYENDACOT3, LEYENDACOT4, FACTRETENCIONES, USUARIOPAC, PASSWORDPAC, AUTONOMBRE, FACTMULTIIVA, COSTOSNETOS, COSTOSNETOSCOMPRA, CONSERVARTIPOPRECIO, PAGAREENPEDIDO, CURP, AFECTARPEDIDOS, PEDIDOFORMATO, NODESGLOSARIVAPEDIDO, FOLIORECIBOSARRENDAMIENTO, EMAILCUERPO1, EMAILCUERPO2, EMAILCUERPO3, EMAILCUERPO4, EMAILCUERPO5, EMAILCUERPO6, EMAILCUERPO7, EMAILCUERPO8, EMAILCUERPO9, EMAILCUERPO10, EMAILNOMBREDEFAULT, EMAILNOMBREEMISOR, FOLIOCOMPRAS, VALIDARCANCELAR, RECALCULARPRECIOS, PRODUCTOSPRECIOSNETOS, SELECCIONARNOMBRE, REDONDEOPRECIOS, FCTRETENCIONTF, VALIDARMOVCAJA, AGREGARNO, VALIDARREIMPRIMIR, MOSTRARIMPCAJA, METODOUTILIDAD, VALIDAREXISTENCIA, MOSTRAREXISTBP, INDICARCOMISION, FOLIONOTADECREDITO, SERIENOTADECREDITO, FACTURACIONISH, FACTRETENCIONIVA, VALIDARDEVOLUCION, MULTISUCURSAL, TIPOCAMBIODLLS, VALIDARDESCMAXIMO, FACT5RETENCIONES, NOBTNDEVMERCANCIA, NOBTNDESVENTA, NOBTNMOVCAJA, VALIDARQUITARPROD, CINCOCODPROD, NOBTNSELECCLIENTE, ETIVENTAGUARDADA, VALIDARELIMVTAG, PESTANAEXISTSUC, CFDFORMATO, TIMBRADAS, CANCELADAS, PREFIJO, PREFIJOPOS, CODIGOPOS, CODIGODIG, KGPOS, KGDIG, GPOS, GDIG, DATOSEMISORPOSH, FOLIOPAGOS, COMISIONTARJETABANCARIA, PORCTARJETABANCARIA, CONTROLEXISTKIT, CONFIRMAREMAIL, CFDIFORMATO, LEYENDAIVAFACT, MOSTRARCOLUMNACOSTO, EMAILSSL, EMAILCC, EMAILCCDIRECCION, EMAILCUERPO, OBSERXML, NOMBRECOMERCIAL, CFDIFORMATONORMAL, FORMAPAGODEFECTO, PRECIOSNETOSCAJA, FACTIESPS, FOLIORECIBOHONORARIOS, SERIERECIBOARRENDAMIENTO, SERIERECIBOHONORARIOS, TIPOCAMBIOPUNTOS, IMPORTEXPUNTO, FACTCARTAPORTE, PORCIMPCEDULAR, VALIDARDESHACER, FUENTECAJA, GUARDADASPORCAJERO, FACTTRASLADOIVA, FORMATOENTRADA, FORMATOSALIDA, FORMATOAJUSTE, FORMATOTRASPASO, FACT3RETTRASIVA, DOCTF, FORMATOARRENDAMIENTO, LEYENDAPARCIALIDADES, FOLIORECTXPROD, FACTPRESENTACIONES, NOMBRECOMERENASUNTO, VERSIONBD, FACT2RET4CON, RETIVAX, PORCRETIVA, DATOSEMISORTF, DATOSEMISORPOSV, DATOSEMISORCENTRAR, FACTUSD, CONFIRMARCORTEZ, FOLIOORDENDESERVICIO, SELECLIENTE, SELECMEDICO, IMPRIMIRLOTETRASP, IMPORTESELECLIENTE, INTPAGARE, FOLIOORDENDESERVICIOART, NOABRIRCAJONREIMPRIMIR, FOLIOORDENDECOMPRA, DESBLOQUEARCAMPOS, NOCLMEXISTF5, FORMATOODSVEHICULOS, CLMCOSTOF5, VALIDARDESCIMPORTE, OPCEDITARALMMOV, FORMATOCOMPRA, FORMATOORDENCOMPRA, COTIZACIONIEPS, COMPRAIEPS, FACT2RETLOCYRETIVA, FACTNUMERODECIMALES, CANTNUMERODECIMALES, FORMATOMETODOPAGO, FORMATOTICKETVENTA, AFECTARORDVEHICULO, MODUTILCOMPRAS, IMAGENLOGOTICKET, IMAGENLOGOTICKETPOSV, IMAGENLOGOTICKETPOSH, IMAGENLOGOTICKETALTO, IMAGENLOGOTICKETANCHO, RUTAIMAGEN1, FOLIOPEDIDOSUGERIDO, FORMATOPEDIDOSUGERIDO, VALIDARPRECIOOTRACONTRA, CONTRAVALCAJA, COMPRASACTCOSTOCONIMP, DATOSRAZONSOCIALTF, CARACTRAZONSOCIAL, COMPRASACTCOSTOS, COMPRASACTPRECIOS, COMPRASACTUTILIDADES, VERSIONCS, CLAVEREGFISCAL, RENGLONDESCCONCEPTO, FORMATONOTACREDITO, METODOFACTURAPERIODO, IDCUENTAEMPRESABANCODEFECTO, VERSIONCATBANCO, VALIDARFECHA, FOLIOREP, FORMATOREP, IdSucursal, IdAplicacion, RalveTiaConnString, RalveTiaEsActivo, RalveTiaEsServidor, RalveTiaEsProvisionado, RalveTiaEsSyncManual, RalveTiaFrecuenciaSync, RalveTiaUsuario, RalveTiaContrasenia, RALVETIABDACTUALIZADA, IDCLIENTETE, IDSTORE, CLERKCODE, MOSTRARSALDO, MOSTRARBTNSALDO, ACTIVARVENTATE, URLTE, TIMEOUTTE, IDPROVEEDORTE, URLFTPTE, USUARIOFTPTE, PASSWORDFTPTE, FACTIESPSMODO, RalveTiaIdCliente, PREFIJORECARGAS, AGRUPARPRODUCTOCAJA, VALIDARMAXIMOEFECTIVOENCAJA, IMPORTEMAXIMOEFECTIVOENCAJA, CONFIGTECLADOCAJA, MAXDESCGLOBALCAJA, TIPODEPRECIOSUCURSAL, REPORTEDECAMBIODEPRECIOENCOMPRA, TIPOFRMCAJA, PARAMETROCOSTOSNETOCOMPRA, VERSIONRALVETIA, SUMARPRODUCTOSENAJUSTES, MOSTRARSUCHIJAS, FORMATODIFERENCIASAJUSTE, ESPACIADOTICKET, NOFUENTETICKET,SELECCIONARPRIMEROCLIETEPEDIDO,COSTOSNETOORDENESDECOMPRA,VALIDAREXISTENCIASCOTIZACIONES,TBAVENTARALVETIA,ADMINUNIDADSSN, URLSRVNUBE, CAJAMOVSRVNUBE, COMPRASSRVNUBE, SRVNUBECLIENTEID, SRVECOMMERCEACTIVO, IDPUESTOINFO, MISION, VISION, FACEBOOK, INSTAGRAM, TWITTER, LINKEDIN, USUARIOSSRVNUBE, NOTIFICARALTADEUSUARIO, NOTIFICARCAMBIOSENUSUARIO, NOTIFICACORREOTAREATERMINADA,TIPOPRECIOPORSUCURSALACTIVO,CONFIRMARPINPAD,BINESURL,CLAVEBINES,CLAVELOGS,CLAVESECRETA,COMERCIOAFILIACION,FUNCIONALIDADGARANTI,FUNCIONALIDADMOTO,HOSTTIMEOUT,HOSTURL,LOGS,PINPADMENSAJE,TELECARGAURL,TOKENURL,PINPADIDAPLICACION,APLICAROFERTASOBREPRECIOPORVOLUMEN,PREFIJOQR,PREFIJOPOSQR,CODIGOPOSQR,CODIGODIGQR,KGPOSQR,KGDIGQR,GRPOSQR,GRDIGQR,PERMITIRSELECCIONARFECHAENABONOS,PRODUCCIONMASAACTIVO,FORMATOCORTEZ,FORMATORECETA,RENDIMIENTOESPERADOPORSACODEMASA, CORTESSRVNUBE, PRODUCCIONMASASRVNUBE, DESCONTAREXISTENCIAINSUMOENCORTE,ESFERA,CILINDRO,ADICION,SALDOMOVSRVNUBE, VALIDARDIASDEVOLUCION, DIASPERMITIDOSDEVOLUCION,CONDICIONDEVOLUCION,FORMATOCONSULTAMEDICA,FOLIODEVOLUCIONVALES,IDPRODUCTOCOMISIONFPAGO,ORIGENPORCCOMISIONFPAGO,FILTROMOSTRARFACTURAS,FILTROMOSTRARCOMPRAS,NUMERODECIMALESCOSTOSCOMPRA,NUMERODECIMALESPRECIOSCOMPRA,NUMERODECIMALESCOSTOSFACTURACION,NUMERODECIMALESPRECIOSFACTURACION,NUMERODECIMALESCOSTOSCAJA,NUMERODECIMALESPRECIOSCAJA,ORIGENNUMERODECIMALESCOMPRAS,BLOQUEOFECHAYHORAACTIVO FROM TBASISTEMA WHERE IDSISTEMA = @IDSISTEMA", conn);
                    // The id is bound as a parameter rather than concatenated into the text.
                    // AddWithValue sends an int, which matches the key comparison.
                    cmd.Parameters.AddWithValue("@IDSISTEMA", id);

                    conn.Open();

                    // The reader is not wrapped in its own using block. It is closed when the
                    // connection is disposed at the end of the enclosing using.
                    SqlDataReader rdr = cmd.ExecuteReader();
                    // If no row matches the id, the loop body never runs and the method returns
                    // null. When rows are read, the entity from the last one is the one returned.
                    while (rdr.Read())
                    {
                        retVal = ToEntity(rdr);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return retVal;
        }

        /// <summary>
        /// Obtiene la ultima actualizacion del sync
        /// </summary>
        /// <param name="connString">Connection string</param>
        /// <returns>Ultima actualizacion</returns>
        public static DateTime? GetUltimaActualizacionSync(string connString)
        {
            // Stays null unless row 1 exists and its column holds a value.
            DateTime? ultimaActualizacion = null;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Unlike Get, this read is fixed to the configuration row with IDSISTEMA 1.
                    // All the static helpers in this class read or write that same row, whatever
                    // id an instance was built with.
                    SqlCommand cmd = new SqlCommand("SELECT ULTIMAACTUALIZACIONSYNC FROM TBASISTEMA WHERE IDSISTEMA = 1", conn);
                    conn.Open();
                    SqlDataReader rdr = cmd.ExecuteReader();
                    // The loop keeps the value from the last row read. With the filter on
                    // IDSISTEMA 1, that is the only row the query targets.
                    while (rdr.Read())
                    {
                        // A NULL column and a missing row 1 both leave the result as null. Callers
                        // cannot tell these two cases apart.
                        if (rdr["ULTIMAACTUALIZACIONSYNC"] != DBNull.Value)
                            ultimaActualizacion = DateTime.Parse(rdr["ULTIMAACTUALIZACIONSYNC"].ToString());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return ultimaActualizacion;
        }

        /// <summary>
        /// Actualiza la ultima actualizacion del sync
        /// </summary>
        /// <param name="connString">Connection string</param>
        /// <param name="ultimaActualizacion">Ultima actualizacion</param>
        /// <returns>Numero de filas afectadas</returns>
        public static int UpdateUltimaActualizacionSync(DateTime ultimaActualizacion, string connString)
        {
            // Stays 0 if Open or the update throws, but in that case the exception propagates, so
            // a return of 0 always means the statement ran and matched no row.
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET ULTIMAACTUALIZACIONSYNC = @ULTIMAACTUALIZACIONSYNC WHERE IDSISTEMA = 1", conn);
                    // AddWithValue maps a DateTime to SqlDbType.DateTime, whose range starts at
                    // the year 1753. Passing default(DateTime) or DateTime.MinValue therefore
                    // fails with an exception before the update runs.
                    cmd.Parameters.AddWithValue("@ULTIMAACTUALIZACIONSYNC", ultimaActualizacion);

                    conn.Open();
                    // ExecuteNonQuery returns the count of rows changed by the update. With the
                    // filter on IDSISTEMA 1, the only values expected are 0 or 1.
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }

        /// <summary>
        /// Actualiza los parametros de RalveTia en la tabla TBASISTEMA
        /// </summary>
        /// <param name="connString">Cadena de conexion a la base de datos</param>
        /// <param name="idSucursal">Id de la sucursal</param>
        /// <param name="idAplicacion">Id de la aplicacion RalveTia</param>
        /// <param name="RalveTiaEsServidor">Indica si es servidor debe ser 1 o true sino sera 0 o false</param>
        /// <param name="RalveTiaEsProvisionado">Indica si esta provisionado debe ser 1 o true sino sera 0 o false</param>
        /// <param name="RalveTiaEsActivo">Indica si esta habilitado debe ser 1 o true sino sera 0 o false</param>
        /// <param name="RALVETIABDACTUALIZADA">Indica si la base de datos cloud esta actualizada</param>
        /// <param name="RalveTiaConnString">Cadena de conexion que utilizara la aplicacion externa paraobtener los datos del cliente, normalmente se configura esta clave donde le dice que toda la informacion requerida la consulte desde el VPS.</param>
        ///  <param name="RalveTiaIdCliente">Id del cliente en la nube.</param>
        /// <param name="SRVNUBECLIENTEID">Id del cliente en la nube TELTELIN.</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateRalveTiaParametros(int idSucursal, Guid idAplicacion, short RalveTiaEsServidor, short RalveTiaEsProvisionado, short RalveTiaEsActivo, Boolean RALVETIABDACTUALIZADA, string RalveTiaConnString, int RalveTiaIdCliente, Guid SRVNUBECLIENTEID, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // This statement writes nine columns in one round trip, so they change
                    // together: within the statement, either all nine take the new values or none
                    // do. It only touches the row with IDSISTEMA 1. If that row does not exist,
                    // nothing is inserted and the method returns 0.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET IdSucursal=@IdSucursal, IdAplicacion=@IdAplicacion, RalveTiaEsActivo=@RalveTiaEsActivo, RalveTiaConnString=@RalveTiaConnString, RalveTiaEsServidor=@RalveTiaEsServidor, RalveTiaEsProvisionado=@RalveTiaEsProvisionado, RalveTiaIdCliente=@RalveTiaIdCliente, RALVETIABDACTUALIZADA=@RALVETIABDACTUALIZADA, SRVNUBECLIENTEID=@SRVNUBECLIENTEID WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@IdSucursal", idSucursal);
                    cmd.Parameters.AddWithValue("@IdAplicacion", idAplicacion);
                    // The three flags arrive as short, so AddWithValue sends them as smallint
                    // rather than bit. Per the documented contract, callers pass 1 for true and 0
                    // for false. The shown code does not check the range.
                    cmd.Parameters.AddWithValue("@RalveTiaEsActivo", RalveTiaEsActivo);
                    // A null connection string here reaches ADO.NET as a parameter with a null
                    // value. SQL Server then reports the parameter as not supplied and
                    // ExecuteNonQuery throws a SqlException. To store NULL in the column,
                    // DBNull.Value has to be passed instead.
                    cmd.Parameters.AddWithValue("@RalveTiaConnString", RalveTiaConnString);
                    cmd.Parameters.AddWithValue("@RalveTiaEsServidor", RalveTiaEsServidor);
                    cmd.Parameters.AddWithValue("@RalveTiaEsProvisionado", RalveTiaEsProvisionado);
                    cmd.Parameters.AddWithValue("@RalveTiaIdCliente", RalveTiaIdCliente);
                    // A Boolean goes to the server as bit, so true becomes 1 and false becomes 0.
                    cmd.Parameters.AddWithValue("@RALVETIABDACTUALIZADA", RALVETIABDACTUALIZADA);
                    // A Guid goes as uniqueidentifier. Guid.Empty is stored as a value like any
                    // other, and it is not turned into NULL.
                    cmd.Parameters.AddWithValue("@SRVNUBECLIENTEID", SRVNUBECLIENTEID);

                    // The connection is opened only after all parameters are bound. The using
                    // block closes it, and returns it to the pool, even when ExecuteNonQuery
                    // throws.
                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }

        /// <summary>
        /// Actualiza la versión de actualización RALVETIA
        /// </summary>
        /// <param name="version">Versión de actualización</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateVersionRalveTia(int version, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Stores the version number as given. The shown code does not compare it with
                    // the stored value, so a lower number overwrites a higher one.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET VERSIONRALVETIA = @VERSIONRALVETIA WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@VERSIONRALVETIA", version);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }




        /// <summary>
        /// Actualiza la variable TBAVENTARALVETIA en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateTbaVentaRalveTia(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // This and the following single-flag setters all share one pattern: each sets
                    // one bit column on row 1 and returns 1 when that row exists, 0 otherwise.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET TBAVENTARALVETIA = @TBAVENTARALVETIA WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@TBAVENTARALVETIA", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable CAJAMOVSRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateCajaMovNubeTELTELIN(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Only this one sync flag changes here. The other cloud flags on the row keep
                    // their current values.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET CAJAMOVSRVNUBE = @CAJAMOVSRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@CAJAMOVSRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable SALDOMOVSRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateSALDOMOVSRVNUBE(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // The Boolean is sent as bit, so passing false writes 0 and does not clear the
                    // column to NULL.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET SALDOMOVSRVNUBE = @SALDOMOVSRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@SALDOMOVSRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable CORTESSRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateCortesNubeTELTELIN(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET CORTESSRVNUBE = @CORTESSRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@CORTESSRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }




        /// <summary>
        /// Actualiza la variable PRODUCCIONMASASRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdatePRODUCCIONMASASRVNUBE(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET PRODUCCIONMASASRVNUBE = @PRODUCCIONMASASRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@PRODUCCIONMASASRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable USUARIOSSRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateUsuariosNubeTELTELIN(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET USUARIOSSRVNUBE = @USUARIOSSRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@USUARIOSSRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable COMPRASSRVNUBE en RALVETIA
        /// </summary>
        /// <param name="value">Valor a asignar</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateComprasNubeTELTELIN(Boolean value, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET COMPRASSRVNUBE = @COMPRASSRVNUBE WHERE IDSISTEMA = 1", conn);
                    cmd.Parameters.AddWithValue("@COMPRASSRVNUBE", value);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }



        /// <summary>
        /// Actualiza la variable SRVNUBECLIENTEID en RALVETIA
        /// </summary>
        /// <param name="clienteId">Id del cliente en la nube</param>
        /// <param name="connString">Cadena de conexión a la base de datos</param>
        /// <returns>Número de filas afectadas</returns>
        public static int UpdateSRVNUBECLIENTEID(Guid clienteId, string connString)
        {
            int numRows = 0;
            try
            {
                using (SqlConnection conn = new SqlConnection(connString))
                {
                    // Writes only the cloud client id. UpdateRalveTiaParametros also sets
                    // this column, so whichever of the two runs last determines the stored value.
                    SqlCommand cmd = new SqlCommand("UPDATE TBASISTEMA SET SRVNUBECLIENTEID = @SRVNUBECLIENTEID WHERE IDSISTEMA = 1", conn);
                    // The Guid is bound as uniqueidentifier, and Guid.Empty is stored as is.
                    cmd.Parameters.AddWithValue("@SRVNUBECLIENTEID", clienteId);

                    conn.Open();
                    numRows = cmd.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            return numRows;
        }




    }
}
