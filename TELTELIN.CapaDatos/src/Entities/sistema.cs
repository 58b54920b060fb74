/*
 * Defines one data-only entity whose members are all public auto-implemented properties with
 * getters and setters, and no declared constructor, methods, validation or computed values. Apart
 * from IDSISTEMA, which is a plain int, every value-typed member is declared Nullable, so a fresh
 * instance starts with its numbers, flags, dates and Guids at null and its strings at null too,
 * not at zero or empty. Nothing in the type enforces ranges or links between members, so code that
 * reads an instance must handle null itself and apply any rule that ties one property to another.
 * Instances are mutable and carry no synchronization of their own.
 */
namespace TELTELIN.CapaDatos.Entities
{
    using System;
    
    /// <summary>
    /// Has only the implicit parameterless constructor, so it is built with new Sistema() or an
    /// object initializer and filled one property at a time; no setter depends on any other
    /// property being set first.
    /// </summary>
    public class Sistema
    {
        /// <summary>
        /// The only non-nullable value member: a new instance holds 0 here, not null, so this
        /// property alone cannot tell 0 apart from a value that was never assigned.
        /// </summary>
        public int IDSISTEMA { get; set; }
        public string NOMBRE { get; set; }
        public string DOMICILIO { get; set; }
        public string SMTPSERVIDOR { get; set; }
        /// <summary>
        /// Stored as a string, not a number, so code that needs it as an integer must parse it,
        /// e.g. int.TryParse("25", out var n) sets n to 25, and must decide what to do when it is
        /// null or not numeric.
        /// </summary>
        public string SMTPPUERTO { get; set; }
        public string SMTPCORREO { get; set; }
        /// <summary>
        /// The identifier contains Ñ, which C# accepts; any reflection or string-based lookup of
        /// this member has to spell it with that same character.
        /// </summary>
        public string SMTPCONTRASEÑA { get; set; }
        public string EMAIL { get; set; }
        public string RUTA { get; set; }
        /// <summary>
        /// TICKETENC1 to TICKETENC6 form a numbered series in which each string is followed by a
        /// Nullable&lt;short&gt; with the same prefix and the suffix IZQ; the pairs are independent
        /// properties, so the class lets a string be set while its partner stays null, or the
        /// reverse.
        /// </summary>
        public string TICKETENC1 { get; set; }
        /// <summary>
        /// A Nullable&lt;short&gt; holds -32768 to 32767 or null; GetValueOrDefault() turns null
        /// into 0, while reading .Value on null throws InvalidOperationException.
        /// </summary>
        public Nullable<short> TICKETENC1IZQ { get; set; }
        public string TICKETENC2 { get; set; }
        public Nullable<short> TICKETENC2IZQ { get; set; }
        public string TICKETENC3 { get; set; }
        public Nullable<short> TICKETENC3IZQ { get; set; }
        public string TICKETENC4 { get; set; }
        public Nullable<short> TICKETENC4IZQ { get; set; }
        public string TICKETENC5 { get; set; }
        public Nullable<short> TICKETENC5IZQ { get; set; }
        public string TICKETENC6 { get; set; }
        public Nullable<short> TICKETENC6IZQ { get; set; }
        /// <summary>
        /// TICKETPIE1 to TICKETPIE6 repeat the same string plus Nullable&lt;short&gt; IZQ pairing
        /// as the TICKETENC series, and TICKETPIEAP1 to TICKETPIEAP6 repeat it once more further
        /// down.
        /// </summary>
        public string TICKETPIE1 { get; set; }
        public Nullable<short> TICKETPIE1IZQ { get; set; }
        public string TICKETPIE2 { get; set; }
        public Nullable<short> TICKETPIE2IZQ { get; set; }
        public string TICKETPIE3 { get; set; }
        public Nullable<short> TICKETPIE3IZQ { get; set; }
        public string TICKETPIE4 { get; set; }
        public Nullable<short> TICKETPIE4IZQ { get; set; }
        public string TICKETPIE5 { get; set; }
        public Nullable<short> TICKETPIE5IZQ { get; set; }
        public string TICKETPIE6 { get; set; }
        public Nullable<short> TICKETPIE6IZQ { get; set; }
        /// <summary>
        /// This and the other FOLIO members are plain Nullable&lt;int&gt; values with no increment
        /// logic here; code that advances one must read, change and write it back itself, and must
        /// pick its own starting value when it finds null.
        /// </summary>
        public Nullable<int> FOLIOTICKET { get; set; }
        public Nullable<short> CONFIRTICKET { get; set; }
        /// <summary>
        /// Nullable&lt;decimal&gt; keeps base-10 values exactly, so an amount like 0.10 stays 0.10,
        /// unlike the float and double members elsewhere in the class.
        /// </summary>
        public Nullable<decimal> CONFIRIMPORTE { get; set; }
        /// <summary>
        /// IMAGEN1, IMAGEN2 and IMAGEN3 each head a group of a string, four Nullable&lt;float&gt;
        /// members suffixed POSV, POSH, ALTO and ANCHO, and Nullable&lt;short&gt; members suffixed
        /// ACTIVO and REP; IMAGENRPT, IMAGENLOGOFAC and IMAGENLOGOTICKET reuse the four floats with
        /// fewer or no short members.
        /// </summary>
        public string IMAGEN1 { get; set; }
        /// <summary>
        /// Nullable&lt;float&gt; carries about seven significant digits, so a value such as
        /// 12.345678 is held only approximately, and an equality test against a literal can fail
        /// for that reason.
        /// </summary>
        public Nullable<float> IMAGEN1POSV { get; set; }
        public Nullable<float> IMAGEN1POSH { get; set; }
        public Nullable<float> IMAGEN1ALTO { get; set; }
        public Nullable<float> IMAGEN1ANCHO { get; set; }
        public Nullable<short> IMAGEN1ACTIVO { get; set; }
        public Nullable<short> IMAGEN1REP { get; set; }
        public string IMAGEN2 { get; set; }
        public Nullable<float> IMAGEN2POSV { get; set; }
        public Nullable<float> IMAGEN2POSH { get; set; }
        public Nullable<float> IMAGEN2ALTO { get; set; }
        public Nullable<float> IMAGEN2ANCHO { get; set; }
        public Nullable<short> IMAGEN2ACTIVO { get; set; }
        public Nullable<short> IMAGEN2REP { get; set; }
        public string IMAGEN3 { get; set; }
        public Nullable<float> IMAGEN3POSV { get; set; }
        public Nullable<float> IMAGEN3POSH { get; set; }
        public Nullable<float> IMAGEN3ALTO { get; set; }
        public Nullable<float> IMAGEN3ANCHO { get; set; }
        public Nullable<short> IMAGEN3ACTIVO { get; set; }
        public Nullable<short> IMAGEN3REP { get; set; }
        public string IMAGENRPT { get; set; }
        public Nullable<float> IMAGENRPTPOSV { get; set; }
        public Nullable<float> IMAGENRPTPOSH { get; set; }
        public Nullable<float> IMAGENRPTALTO { get; set; }
        public Nullable<float> IMAGENRPTANCHO { get; set; }
        public Nullable<short> IMAGENRPTACTIVO { get; set; }
        public string LICENCIA { get; set; }
        public Nullable<int> NOLICENCIAS { get; set; }
        public Nullable<int> FOLIORECETA { get; set; }
        public Nullable<int> IDCOLONIA { get; set; }
        public Nullable<int> IDPOBLACION { get; set; }
        public Nullable<int> IDMUNICIPIO { get; set; }
        public Nullable<int> IDESTADO { get; set; }
        public string RFC { get; set; }
        public string TELEFONO { get; set; }
        public string NOEXTERIOR { get; set; }
        public string NOINTERIOR { get; set; }
        public Nullable<int> CP { get; set; }
        public string PAIS { get; set; }
        public string SERIE { get; set; }
        /// <summary>
        /// FOLIOINICIAL, FOLIOFINAL, FOLIOSIGUIENTE and FOLIOAVISAR are four separate
        /// Nullable&lt;int&gt; values; the class does not check their order, so code that expects,
        /// say, FOLIOINICIAL 1 to stay below FOLIOFINAL 500 has to test that itself.
        /// </summary>
        public Nullable<int> FOLIOINICIAL { get; set; }
        public Nullable<int> FOLIOFINAL { get; set; }
        public Nullable<int> FOLIOSIGUIENTE { get; set; }
        public Nullable<int> FOLIOAVISAR { get; set; }
        public Nullable<int> NOAPROBACION { get; set; }
        /// <summary>
        /// Nullable&lt;System.DateTime&gt; uses null for an absent date instead of
        /// DateTime.MinValue; a DateTime also carries its Kind, and nothing here normalizes it.
        /// </summary>
        public Nullable<System.DateTime> FECHAAPROBACION { get; set; }
        public string LEYENDA1 { get; set; }
        public string LEYENDA2 { get; set; }
        public string LEYENDA3 { get; set; }
        public string REGIMEN { get; set; }
        public string RUTACBB { get; set; }
        public Nullable<int> FOLIOAPARTADOS { get; set; }
        public Nullable<short> AFECTARAPARTADOS { get; set; }
        public Nullable<int> TIPOFACTURA { get; set; }
        public string IMAGENLOGOFAC { get; set; }
        public Nullable<float> IMAGENLOGOFACPOSV { get; set; }
        public Nullable<float> IMAGENLOGOFACPOSH { get; set; }
        public Nullable<float> IMAGENLOGOFACALTO { get; set; }
        public Nullable<float> IMAGENLOGOFACANCHO { get; set; }
        public Nullable<short> IMAGENLOGOFACACTIVO { get; set; }
        public Nullable<int> FOLIOABONOS { get; set; }
        public string TICKETPIEAP1 { get; set; }
        public Nullable<short> TICKETPIEAP1IZQ { get; set; }
        public string TICKETPIEAP2 { get; set; }
        public Nullable<short> TICKETPIEAP2IZQ { get; set; }
        public string TICKETPIEAP3 { get; set; }
        public Nullable<short> TICKETPIEAP3IZQ { get; set; }
        public string TICKETPIEAP4 { get; set; }
        public Nullable<short> TICKETPIEAP4IZQ { get; set; }
        public string TICKETPIEAP5 { get; set; }
        public Nullable<short> TICKETPIEAP5IZQ { get; set; }
        public string TICKETPIEAP6 { get; set; }
        public Nullable<short> TICKETPIEAP6IZQ { get; set; }
        public Nullable<decimal> IVAPORDEFECTO { get; set; }
        /// <summary>
        /// A double, while IVAPORDEFECTO just above is a decimal; arithmetic that mixes the two
        /// needs an explicit cast, since C# has no implicit conversion between decimal and double.
        /// </summary>
        public Nullable<double> INTMORATORIO { get; set; }
        public Nullable<short> CBBFORMATO { get; set; }
        public string RUTACERTIFICADO { get; set; }
        public string RUTALLAVE { get; set; }
        public string PASSWORDCERTIFICADO { get; set; }
        public string SERIECERTIFICADO { get; set; }
        /// <summary>
        /// FECHAINICIOCERTIFICADO and FECHAFINCERTIFICADO are independent properties, so a start
        /// later than the end is not rejected here.
        /// </summary>
        public Nullable<System.DateTime> FECHAINICIOCERTIFICADO { get; set; }
        public Nullable<System.DateTime> FECHAFINCERTIFICADO { get; set; }
        public string RUTACFDI { get; set; }
        public string EMAILFACT { get; set; }
        /// <summary>
        /// The LEXP-prefixed members mostly mirror IDCOLONIA, IDPOBLACION, IDMUNICIPIO, IDESTADO,
        /// NOEXTERIOR, NOINTERIOR, CP and PAIS above as a second, separate set, with LEXP itself a
        /// Nullable&lt;short&gt; below; nothing here copies one set into the other.
        /// </summary>
        public Nullable<int> LEXPIDCOLONIA { get; set; }
        public Nullable<int> LEXPIDPOBLACION { get; set; }
        public Nullable<int> LEXPIDMUNICIPIO { get; set; }
        public Nullable<int> LEXPIDESTADO { get; set; }
        public string LEXPCALLE { get; set; }
        public string LEXPNOEXTERIOR { get; set; }
        public string LEXPNOINTERIOR { get; set; }
        public Nullable<int> LEXPCP { get; set; }
        public string LEXPPAIS { get; set; }
        public Nullable<short> COPIAFACTEFECT { get; set; }
        public Nullable<short> PAGAREFACTEFECT { get; set; }
        public Nullable<short> IMPRESIONDIRECTA { get; set; }
        public Nullable<int> NOCOPIAS { get; set; }
        public Nullable<short> LEXP { get; set; }
        public Nullable<int> ANIODEAPROBACION { get; set; }
        public Nullable<short> PRECIOSNETOS { get; set; }
        public Nullable<int> FILTRO { get; set; }
        /// <summary>
        /// FILTRO and VALIDARPRECIO are Nullable&lt;int&gt; while most neighbouring members are
        /// Nullable&lt;short&gt;; assigning an int to a short needs a cast, and in the default
        /// unchecked context a value out of range wraps, e.g. 40000 becomes -25536.
        /// </summary>
        public Nullable<int> VALIDARPRECIO { get; set; }
        public string CONTRAPRECIO { get; set; }
        public Nullable<int> FOLIOENTRADAS { get; set; }
        public Nullable<int> FOLIOSALIDAS { get; set; }
        public Nullable<int> FOLIOAJUSTES { get; set; }
        public Nullable<int> FOLIOTRASPASOS { get; set; }
        public Nullable<int> FOLIOCOTIZACIONES { get; set; }
        public Nullable<int> FOLIOPEDIDOS { get; set; }
        public string LEYENDACOT1 { get; set; }
        public string LEYENDACOT2 { get; set; }
        public string LEYENDACOT3 { get; set; }
        public string LEYENDACOT4 { get; set; }
        public Nullable<int> FACTRETENCIONES { get; set; }
        public string USUARIOPAC { get; set; }
        public string PASSWORDPAC { get; set; }
        public Nullable<short> AUTONOMBRE { get; set; }
        public Nullable<short> FACTMULTIIVA { get; set; }
        public Nullable<short> COSTOSNETOS { get; set; }
        public Nullable<short> COSTOSNETOSCOMPRA { get; set; }
        public Nullable<short> CONSERVARTIPOPRECIO { get; set; }
        public Nullable<short> PAGAREENPEDIDO { get; set; }
        public string CURP { get; set; }
        public Nullable<short> AFECTARPEDIDOS { get; set; }
        public Nullable<short> PEDIDOFORMATO { get; set; }
        public Nullable<short> NODESGLOSARIVAPEDIDO { get; set; }
        public Nullable<int> FOLIORECIBOSARRENDAMIENTO { get; set; }
        /// <summary>
        /// EMAILCUERPO1 to EMAILCUERPO10 are ten separate strings, and EMAILCUERPO further down is
        /// one more string with no number; nothing in the class joins or orders them.
        /// </summary>
        public string EMAILCUERPO1 { get; set; }
        public string EMAILCUERPO2 { get; set; }
        public string EMAILCUERPO3 { get; set; }
        public string EMAILCUERPO4 { get; set; }
        public string EMAILCUERPO5 { get; set; }
        public string EMAILCUERPO6 { get; set; }
        public string EMAILCUERPO7 { get; set; }
        public string EMAILCUERPO8 { get; set; }
        public string EMAILCUERPO9 { get; set; }
        public string EMAILCUERPO10 { get; set; }
        public Nullable<short> EMAILNOMBREDEFAULT { get; set; }
        public string EMAILNOMBREEMISOR { get; set; }
        public Nullable<int> FOLIOCOMPRAS { get; set; }
        public Nullable<short> VALIDARCANCELAR { get; set; }
        public Nullable<short> RECALCULARPRECIOS { get; set; }
        public Nullable<short> PRODUCTOSPRECIOSNETOS { get; set; }
        public Nullable<short> SELECCIONARNOMBRE { get; set; }
        public Nullable<short> REDONDEOPRECIOS { get; set; }
        public Nullable<float> FCTRETENCIONTF { get; set; }
        public Nullable<short> VALIDARMOVCAJA { get; set; }
        public Nullable<short> AGREGARNO { get; set; }
        public Nullable<short> VALIDARREIMPRIMIR { get; set; }
        public Nullable<short> MOSTRARIMPCAJA { get; set; }
        public Nullable<short> METODOUTILIDAD { get; set; }
        public Nullable<short> VALIDAREXISTENCIA { get; set; }
        public Nullable<short> MOSTRAREXISTBP { get; set; }
        public Nullable<short> INDICARCOMISION { get; set; }
        /// <summary>
        /// Folio counters and series strings are separate members: FOLIONOTADECREDITO pairs by name
        /// with SERIENOTADECREDITO, and FOLIORECIBOHONORARIOS with SERIERECIBOHONORARIOS below, but
        /// nothing combines a counter and its series into one value.
        /// </summary>
        public Nullable<int> FOLIONOTADECREDITO { get; set; }
        public string SERIENOTADECREDITO { get; set; }
        public Nullable<short> FACTURACIONISH { get; set; }
        public Nullable<short> FACTRETENCIONIVA { get; set; }
        public Nullable<short> VALIDARDEVOLUCION { get; set; }
        public Nullable<short> MULTISUCURSAL { get; set; }
        /// <summary>
        /// TIPOCAMBIODLLS and, further down, TIPOCAMBIOPUNTOS and IMPORTEXPUNTO are
        /// Nullable&lt;decimal&gt;; multiplying two of them stays in decimal with the scales added,
        /// e.g. 2.5m * 4.00m gives 10.000m, and if either side is null the lifted * operator
        /// returns null.
        /// </summary>
        public Nullable<decimal> TIPOCAMBIODLLS { get; set; }
        public Nullable<short> VALIDARDESCMAXIMO { get; set; }
        public Nullable<short> FACT5RETENCIONES { get; set; }
        public Nullable<short> NOBTNDEVMERCANCIA { get; set; }
        public Nullable<short> NOBTNDESVENTA { get; set; }
        public Nullable<short> NOBTNMOVCAJA { get; set; }
        public Nullable<short> VALIDARQUITARPROD { get; set; }
        public Nullable<short> CINCOCODPROD { get; set; }
        public Nullable<short> NOBTNSELECCLIENTE { get; set; }
        public Nullable<short> ETIVENTAGUARDADA { get; set; }
        public Nullable<short> VALIDARELIMVTAG { get; set; }
        public Nullable<short> PESTANAEXISTSUC { get; set; }
        public Nullable<short> CFDFORMATO { get; set; }
        public Nullable<int> TIMBRADAS { get; set; }
        public Nullable<int> CANCELADAS { get; set; }
        /// <summary>
        /// PREFIJO is a string followed by PREFIJOPOS and three POS/DIG pairs of
        /// Nullable&lt;short&gt; members (CODIGO, KG, G); the QR-suffixed block further down
        /// repeats this layout, with GRPOSQR and GRDIGQR in place of GPOS and GDIG.
        /// </summary>
        public string PREFIJO { get; set; }
        public Nullable<short> PREFIJOPOS { get; set; }
        public Nullable<short> CODIGOPOS { get; set; }
        public Nullable<short> CODIGODIG { get; set; }
        public Nullable<short> KGPOS { get; set; }
        public Nullable<short> KGDIG { get; set; }
        public Nullable<short> GPOS { get; set; }
        public Nullable<short> GDIG { get; set; }
        /// <summary>
        /// DATOSEMISORPOSH is a Nullable&lt;float&gt;, but DATOSEMISORPOSV further down is a
        /// Nullable&lt;short&gt;, so code that uses them as a pair must convert between the types,
        /// and a float such as 2.7f cast to short truncates to 2.
        /// </summary>
        public Nullable<float> DATOSEMISORPOSH { get; set; }
        public Nullable<int> FOLIOPAGOS { get; set; }
        public Nullable<short> COMISIONTARJETABANCARIA { get; set; }
        public Nullable<double> PORCTARJETABANCARIA { get; set; }
        public Nullable<short> CONTROLEXISTKIT { get; set; }
        public Nullable<short> CONFIRMAREMAIL { get; set; }
        public Nullable<short> CFDIFORMATO { get; set; }
        public Nullable<short> LEYENDAIVAFACT { get; set; }
        public Nullable<short> MOSTRARCOLUMNACOSTO { get; set; }
        public Nullable<short> EMAILSSL { get; set; }
        public Nullable<short> EMAILCC { get; set; }
        public string EMAILCCDIRECCION { get; set; }
        public string EMAILCUERPO { get; set; }
        public Nullable<short> OBSERXML { get; set; }
        public string NOMBRECOMERCIAL { get; set; }
        public Nullable<short> CFDIFORMATONORMAL { get; set; }
        public Nullable<short> FORMAPAGODEFECTO { get; set; }
        public Nullable<short> PRECIOSNETOSCAJA { get; set; }
        public Nullable<short> FACTIESPS { get; set; }
        public Nullable<int> FOLIORECIBOHONORARIOS { get; set; }
        public string SERIERECIBOARRENDAMIENTO { get; set; }
        public string SERIERECIBOHONORARIOS { get; set; }
        public Nullable<decimal> TIPOCAMBIOPUNTOS { get; set; }
        public Nullable<decimal> IMPORTEXPUNTO { get; set; }
        public Nullable<short> FACTCARTAPORTE { get; set; }
        public Nullable<double> PORCIMPCEDULAR { get; set; }
        public Nullable<short> VALIDARDESHACER { get; set; }
        public Nullable<short> FUENTECAJA { get; set; }
        public Nullable<short> GUARDADASPORCAJERO { get; set; }
        public Nullable<short> FACTTRASLADOIVA { get; set; }
        public Nullable<short> FORMATOENTRADA { get; set; }
        public Nullable<short> FORMATOSALIDA { get; set; }
        public Nullable<short> FORMATOAJUSTE { get; set; }
        public Nullable<short> FORMATOTRASPASO { get; set; }
        public Nullable<short> FACT3RETTRASIVA { get; set; }
        public Nullable<float> DOCTF { get; set; }
        public Nullable<short> FORMATOARRENDAMIENTO { get; set; }
        public Nullable<short> LEYENDAPARCIALIDADES { get; set; }
        public Nullable<int> FOLIORECTXPROD { get; set; }
        public Nullable<short> FACTPRESENTACIONES { get; set; }
        public Nullable<short> NOMBRECOMERENASUNTO { get; set; }
        public string VERSIONBD { get; set; }
        public Nullable<short> FACT2RET4CON { get; set; }
        public Nullable<short> RETIVAX { get; set; }
        public Nullable<double> PORCRETIVA { get; set; }
        public Nullable<short> DATOSEMISORTF { get; set; }
        public Nullable<short> DATOSEMISORPOSV { get; set; }
        public Nullable<short> DATOSEMISORCENTRAR { get; set; }
        public Nullable<short> FACTUSD { get; set; }
        public Nullable<short> CONFIRMARCORTEZ { get; set; }
        public Nullable<int> FOLIOORDENDESERVICIO { get; set; }
        public Nullable<short> SELECLIENTE { get; set; }
        public Nullable<short> SELECMEDICO { get; set; }
        public Nullable<short> IMPRIMIRLOTETRASP { get; set; }
        public Nullable<decimal> IMPORTESELECLIENTE { get; set; }
        public Nullable<double> INTPAGARE { get; set; }
        public Nullable<int> FOLIOORDENDESERVICIOART { get; set; }
        public Nullable<short> NOABRIRCAJONREIMPRIMIR { get; set; }
        public Nullable<int> FOLIOORDENDECOMPRA { get; set; }
        public Nullable<short> DESBLOQUEARCAMPOS { get; set; }
        public Nullable<short> NOCLMEXISTF5 { get; set; }
        public Nullable<short> FORMATOODSVEHICULOS { get; set; }
        public Nullable<short> CLMCOSTOF5 { get; set; }
        public Nullable<short> VALIDARDESCIMPORTE { get; set; }
        public Nullable<short> OPCEDITARALMMOV { get; set; }
        public Nullable<short> FORMATOCOMPRA { get; set; }
        public Nullable<short> FORMATOORDENCOMPRA { get; set; }
        public Nullable<short> COTIZACIONIEPS { get; set; }
        public Nullable<short> COMPRAIEPS { get; set; }
        public Nullable<short> FACT2RETLOCYRETIVA { get; set; }
        /// <summary>
        /// FACTNUMERODECIMALES and CANTNUMERODECIMALES have no bound here; if one is passed to
        /// Math.Round(decimal, int), only 0 to 28 is accepted, and a stored 30 would throw
        /// ArgumentOutOfRangeException there.
        /// </summary>
        public Nullable<short> FACTNUMERODECIMALES { get; set; }
        public Nullable<short> CANTNUMERODECIMALES { get; set; }
        public Nullable<short> FORMATOMETODOPAGO { get; set; }
        public Nullable<short> FORMATOTICKETVENTA { get; set; }
        public Nullable<short> AFECTARORDVEHICULO { get; set; }
        public Nullable<short> MODUTILCOMPRAS { get; set; }
        public string IMAGENLOGOTICKET { get; set; }
        public Nullable<float> IMAGENLOGOTICKETPOSV { get; set; }
        public Nullable<float> IMAGENLOGOTICKETPOSH { get; set; }
        public Nullable<float> IMAGENLOGOTICKETALTO { get; set; }
        public Nullable<float> IMAGENLOGOTICKETANCHO { get; set; }
        public string RUTAIMAGEN1 { get; set; }
        public Nullable<int> FOLIOPEDIDOSUGERIDO { get; set; }
        public Nullable<short> FORMATOPEDIDOSUGERIDO { get; set; }
        public Nullable<int> VALIDARPRECIOOTRACONTRA { get; set; }
        public string CONTRAVALCAJA { get; set; }
        public Nullable<short> COMPRASACTCOSTOCONIMP { get; set; }
        public Nullable<short> DATOSRAZONSOCIALTF { get; set; }
        public Nullable<short> CARACTRAZONSOCIAL { get; set; }
        public Nullable<short> COMPRASACTCOSTOS { get; set; }
        public Nullable<short> COMPRASACTPRECIOS { get; set; }
        public Nullable<short> COMPRASACTUTILIDADES { get; set; }
        public Nullable<short> VERSIONCS { get; set; }
        public Nullable<short> CLAVEREGFISCAL { get; set; }
        public Nullable<short> RENGLONDESCCONCEPTO { get; set; }
        public Nullable<short> FORMATONOTACREDITO { get; set; }
        public Nullable<int> IDLISTAPRECIOS { get; set; }
        public Nullable<short> VALIDARFECHA { get; set; }
        public Nullable<short> VERSIONCATBANCO { get; set; }
        public Nullable<int> IDCUENTAEMPRESABANCODEFECTO { get; set; }
        public Nullable<short> METODOFACTURAPERIODO { get; set; }
        public Nullable<short> FORMATOREP { get; set; }
        public Nullable<int> FOLIOREP { get; set; }
        public Nullable<short> AGRUPARPRODUCTOCAJA { get; set; }
        public Nullable<short> VALIDARMAXIMOEFECTIVOENCAJA { get; set; }
        /// <summary>
        /// A double, unlike the decimal amounts such as CONFIRIMPORTE; comparing it with a decimal
        /// needs an explicit conversion, and a value like 0.1 is held only approximately.
        /// </summary>
        public Nullable<double> IMPORTEMAXIMOEFECTIVOENCAJA { get; set; }
        public Nullable<short> CONFIGTECLADOCAJA { get; set; }
        public Nullable<double> MAXDESCGLOBALCAJA { get; set; }
        public Nullable<short> TIPODEPRECIOSUCURSAL { get; set; }
        public Nullable<short> TIPOFRMCAJA { get; set; }
        public Nullable<short> ORIENTACIONCAJA { get; set; }
        public Nullable<short> FORMATODIFERENCIASAJUSTE { get; set; }
        public Nullable<short> ESPACIADOTICKET { get; set; }
        public Nullable<short> NOFUENTETICKET { get; set; }
        /// <summary>
        /// The first Nullable&lt;bool&gt; member; from here on the class mixes Nullable&lt;bool&gt;
        /// and Nullable&lt;short&gt; members, so they cannot be tested alike: a bool? needs == true
        /// or GetValueOrDefault(), a short? needs a comparison against a number.
        /// </summary>
        public Nullable<bool> SUMARPRODUCTOSENAJUSTES { get; set; }
        public Nullable<bool> MOSTRARSUCHIJAS { get; set; }
        public Nullable<bool> TBAVENTARALVETIA { get; set; }
        public string ADMINUNIDADSSN { get; set; }
        public Nullable<bool> SRVECOMMERCEACTIVO { get; set; }
        public Nullable<int> IDPUESTOINFO { get; set; }
        public string MISION { get; set; }
        public string VISION { get; set; }
        public string FACEBOOK { get; set; }
        public string INSTAGRAM { get; set; }
        public string TWITTER { get; set; }
        public string LINKEDIN { get; set; }
        public Nullable<bool> COMPRASSRVNUBE { get; set; }
        public Nullable<bool> USUARIOSSRVNUBE { get; set; }
        public Nullable<bool> CORTESSRVNUBE { get; set; }
        public Nullable<bool> PRODUCCIONMASASRVNUBE { get; set; }
        public Nullable<bool> SALDOMOVSRVNUBE { get; set; }
        public Nullable<int> VALIDARDIASDEVOLUCION { get; set; }
        public Nullable<int> DIASPERMITIDOSDEVOLUCION { get; set; }
        public Nullable<int> CONDICIONDEVOLUCION { get; set; }
        public Nullable<bool> NOTIFICARALTADEUSUARIO { get; set; }
        public Nullable<bool> NOTIFICARCAMBIOSENUSUARIO { get; set; }
        public Nullable<bool> NOTIFICACORREOTAREATERMINADA { get; set; }
        public Nullable<bool> TIPOPRECIOPORSUCURSALACTIVO { get; set; }
        public Nullable<bool> APLICAROFERTASOBREPRECIOPORVOLUMEN { get; set; }
        public Nullable<bool> CONFIRMARPINPAD { get; set; }
        public string BINESURL { get; set; }
        public string CLAVEBINES { get; set; }
        public string CLAVELOGS { get; set; }
        public string CLAVESECRETA { get; set; }
        public string COMERCIOAFILIACION { get; set; }
        public Nullable<bool> FUNCIONALIDADGARANTI { get; set; }
        public Nullable<bool> FUNCIONALIDADMOTO { get; set; }
        /// <summary>
        /// HOSTTIMEOUT is a string while TIMEOUTTE further down is a Nullable&lt;short&gt;, so the
        /// two are read differently and the string must be parsed before any numeric use.
        /// </summary>
        public string HOSTTIMEOUT { get; set; }
        public string HOSTURL { get; set; }
        public Nullable<bool> LOGS { get; set; }
        public string PINPADMENSAJE { get; set; }
        public string TELECARGAURL { get; set; }
        public string TOKENURL { get; set; }
        public string PINPADIDAPLICACION { get; set; }
        /// <summary>
        /// Same layout as PREFIJO and its seven Nullable&lt;short&gt; members, kept as separate
        /// properties, so changing one set leaves the other untouched.
        /// </summary>
        public string PREFIJOQR { get; set; }
        public Nullable<short> PREFIJOPOSQR { get; set; }
        public Nullable<short> CODIGOPOSQR { get; set; }
        public Nullable<short> CODIGODIGQR { get; set; }
        public Nullable<short> KGPOSQR { get; set; }
        public Nullable<short> KGDIGQR { get; set; }
        public Nullable<short> GRPOSQR { get; set; }
        public Nullable<short> GRDIGQR { get; set; }
        public string IDCLIENTETE { get; set; }
        public Nullable<int> IDSTORE { get; set; }
        public string CLERKCODE { get; set; }
        public Nullable<short> MOSTRARSALDO { get; set; }
        public Nullable<short> MOSTRARBTNSALDO { get; set; }
        public Nullable<short> ACTIVARVENTATE { get; set; }
        public string URLTE { get; set; }
        public Nullable<short> TIMEOUTTE { get; set; }
        public Nullable<short> IDPROVEEDORTE { get; set; }
        public string URLFTPTE { get; set; }
        public string USUARIOFTPTE { get; set; }
        public string PASSWORDFTPTE { get; set; }
        public string PREFIJORECARGAS { get; set; }
        /// <summary>
        /// IdSucursal through RalveTiaIdCliente switch to mixed-case names, while
        /// RALVETIABDACTUALIZADA and VERSIONRALVETIA below go back to upper case; C# member names
        /// are case-sensitive, and so is Type.GetProperty unless BindingFlags.IgnoreCase is passed,
        /// so these must be referenced exactly as written.
        /// </summary>
        public Nullable<int> IdSucursal { get; set; }
        /// <summary>
        /// Nullable&lt;System.Guid&gt;, like SRVNUBECLIENTEID further down, marks an unset value
        /// with null rather than with any particular Guid.
        /// </summary>
        public Nullable<System.Guid> IdAplicacion { get; set; }
        public Nullable<short> RalveTiaEsActivo { get; set; }
        public string RalveTiaConnString { get; set; }
        public Nullable<short> RalveTiaEsServidor { get; set; }
        public Nullable<short> RalveTiaEsProvisionado { get; set; }
        public Nullable<short> RalveTiaEsSyncManual { get; set; }
        public Nullable<int> RalveTiaFrecuenciaSync { get; set; }
        public string RalveTiaUsuario { get; set; }
        public string RalveTiaContrasenia { get; set; }
        public Nullable<short> FACTIESPSMODO { get; set; }
        public Nullable<int> RalveTiaIdCliente { get; set; }
        public Nullable<bool> RALVETIABDACTUALIZADA { get; set; }
        public Nullable<bool> REPORTEDECAMBIODEPRECIOENCOMPRA { get; set; }
        public Nullable<short> PARAMETROCOSTOSNETOCOMPRA { get; set; }
        public Nullable<short> VERSIONRALVETIA { get; set; }
        public string URLSRVNUBE { get; set; }
        public Nullable<bool> CAJAMOVSRVNUBE { get; set; }
        public Nullable<System.Guid> SRVNUBECLIENTEID { get; set; }
        public Nullable<bool> SELECCIONARPRIMEROCLIETEPEDIDO { get; set; }
        public Nullable<bool> COSTOSNETOORDENESDECOMPRA { get; set; }
        public Nullable<bool> VALIDAREXISTENCIASCOTIZACIONES { get; set; }
        public Nullable<bool> PERMITIRSELECCIONARFECHAENABONOS { get; set; }
        public Nullable<short> FORMATOCORTEZ { get; set; }
        public Nullable<short> FORMATORECETA { get; set; }
        public Nullable<short> FORMATOCONSULTAMEDICA { get; set; }
        public Nullable<bool> PRODUCCIONMASAACTIVO { get; set; }
        public Nullable<decimal> RENDIMIENTOESPERADOPORSACODEMASA { get; set; }
        public Nullable<bool> DESCONTAREXISTENCIAINSUMOENCORTE { get; set; }
        /// <summary>
        /// ESFERA, CILINDRO and ADICION are three Nullable&lt;decimal&gt; values with no range
        /// check; negative values are accepted as readily as positive ones.
        /// </summary>
        public Nullable<decimal> ESFERA { get; set; }
        public Nullable<decimal> CILINDRO { get; set; }
        public Nullable<decimal> ADICION { get; set; }
        public Nullable<int> FOLIODEVOLUCIONVALES { get; set; }
        public Nullable<int> IDPRODUCTOCOMISIONFPAGO { get; set; }
        public Nullable<short> ORIGENPORCCOMISIONFPAGO { get; set; }
        public Nullable<short> FILTROMOSTRARFACTURAS { get; set; }
        public Nullable<short> FILTROMOSTRARCOMPRAS { get; set; }
        /// <summary>
        /// The NUMERODECIMALES members are Nullable&lt;short&gt; counts with no bound here; a
        /// caller turning one into a rounding precision has to handle null and values outside
        /// whatever range its rounding call accepts.
        /// </summary>
        public Nullable<short> NUMERODECIMALESCOSTOSCOMPRA { get; set; }
        public Nullable<short> NUMERODECIMALESPRECIOSCOMPRA { get; set; }
        public Nullable<short> NUMERODECIMALESCOSTOSFACTURACION { get; set; }
        public Nullable<short> NUMERODECIMALESPRECIOSFACTURACION { get; set; }
        public Nullable<short> NUMERODECIMALESCOSTOSCAJA { get; set; }
        public Nullable<short> NUMERODECIMALESPRECIOSCAJA { get; set; }
        public Nullable<short> ORIGENNUMERODECIMALESCOMPRAS { get; set; }
        /// <summary>
        /// Like the other Nullable&lt;bool&gt; members this has three states:
        /// !BLOQUEOFECHAYHORAACTIVO.Value throws when it is null, while BLOQUEOFECHAYHORAACTIVO !=
        /// true treats null the same as false.
        /// </summary>
        public Nullable<bool> BLOQUEOFECHAYHORAACTIVO { get; set; }
    }
}
