/*
 * Holds one Producto with its catalog links, codes, five price levels, tax and retention rates,
 * offer settings and e-commerce fields, followed by decimal totals and a few text fields. The
 * class has no behavior: callers set and read every value. Nothing here keeps related fields in
 * step, such as an ID and its text or PRECIOn and UTILIDADn. Most catalog fields are nullable, so
 * a new instance starts with them null, while the totals start at 0.
 */
using System;
using TELTELIN.CapaDatos.Entities;

namespace TELTELIN.CapaDatos.Entities
{
    public class Producto
    {
        public int IDPRODUCTO { get; set; }
        public int? IDIVA { get; set; }
        public int? IDGRUPO { get; set; }
        public int? IDMARCA { get; set; }
        public int? IDMODELO { get; set; }
        public int? IDCOLOR { get; set; }
        public int? IDTALLA { get; set; }
        public DateTime? FECHAALTA { get; set; }
        /// <summary>
        /// CODIGO, CODIGO2 and CODIGO3 to CODIGO5 are independent strings; the class does not check
        /// them for duplicates or emptiness.
        /// </summary>
        public string CODIGO { get; set; }
        public string CODIGO2 { get; set; }
        public string NOMBRE { get; set; }
        public string TICKET { get; set; }
        public decimal? COSTO { get; set; }
        /// <summary>
        /// Price level n, from 1 to 5, is spread over PRECIOn, UTILIDADn and the PRECIOnINI and
        /// PRECIOnFIN DateTime? pair further down, so changing the number of levels touches all
        /// four groups.
        /// </summary>
        public decimal? PRECIO1 { get; set; }
        public decimal? PRECIO2 { get; set; }
        public decimal? PRECIO3 { get; set; }
        public decimal? PRECIO4 { get; set; }
        public decimal? PRECIO5 { get; set; }
        public decimal? IVA { get; set; }
        /// <summary>
        /// Yes/no values such as EXCENTO, OFERTAACTIVO and ACTIVO are short? rather than bool?, so
        /// they are compared as numbers and can also be null.
        /// </summary>
        public short? EXCENTO { get; set; }
        public short? OFERTAACTIVO { get; set; }
        public decimal? OFERTAPORC { get; set; }
        /// <summary>
        /// Offer dates and offer hours are two separate DateTime? pairs, OFERTAINICIOF with
        /// OFERTAFINF and OFERTAINICIOH with OFERTAFINH.
        /// </summary>
        public DateTime? OFERTAINICIOF { get; set; }
        public DateTime? OFERTAFINF { get; set; }
        public DateTime? OFERTAINICIOH { get; set; }
        public DateTime? OFERTAFINH { get; set; }
        public short? PESAR { get; set; }
        public int? UBICACION { get; set; }
        public short? ANTIBIOTICO { get; set; }
        public short? LOTE { get; set; }
        public int? IDUMEDIDA { get; set; }
        public short? FCAMBIOP { get; set; }
        public decimal? UTILIDAD1 { get; set; }
        public decimal? UTILIDAD2 { get; set; }
        public decimal? UTILIDAD3 { get; set; }
        public decimal? UTILIDAD4 { get; set; }
        public decimal? UTILIDAD5 { get; set; }
        public int? IDIMPUESTO { get; set; }
        public short? ACTIVO { get; set; }
        public short? NOSERIE { get; set; }
        /// <summary>
        /// The three retention rates are decimal? inputs; the IMPORTERETENCION1 to 3 amounts below
        /// are separate non-nullable fields that start at 0.
        /// </summary>
        public decimal? RETENCION1PORC { get; set; }
        public decimal? RETENCION2PORC { get; set; }
        public decimal? RETENCION3PORC { get; set; }
        public short? KIT { get; set; }
        public short? NOFRACCIONES { get; set; }
        public decimal? DESCMAXIMO { get; set; }
        public short? NOMOSTRAREXIST { get; set; }
        public string CODIGO3 { get; set; }
        public string CODIGO4 { get; set; }
        public string CODIGO5 { get; set; }
        public decimal? IESPS { get; set; }
        public short? PRECIOXHORA { get; set; }
        public DateTime? PRECIO1INI { get; set; }
        public DateTime? PRECIO1FIN { get; set; }
        public DateTime? PRECIO2INI { get; set; }
        public DateTime? PRECIO2FIN { get; set; }
        public DateTime? PRECIO3INI { get; set; }
        public DateTime? PRECIO3FIN { get; set; }
        public DateTime? PRECIO4INI { get; set; }
        public DateTime? PRECIO4FIN { get; set; }
        public DateTime? PRECIO5INI { get; set; }
        public DateTime? PRECIO5FIN { get; set; }
        public int? FOLIORECETA { get; set; }
        public short? PRESENTACION { get; set; }
        public string IMAGEN { get; set; }
        public short? CONTROLNOSERIE { get; set; }
        public short? INGREDIENTE { get; set; }
        public short? COMPUESTO { get; set; }
        public short? OFERTAXDIA { get; set; }
        /// <summary>
        /// Seven per-day percentages, PORCOFERTADIA1 to 7, stored beside the short? OFERTAXDIA
        /// flag.
        /// </summary>
        public decimal? PORCOFERTADIA1 { get; set; }
        public decimal? PORCOFERTADIA2 { get; set; }
        public decimal? PORCOFERTADIA3 { get; set; }
        public decimal? PORCOFERTADIA4 { get; set; }
        public decimal? PORCOFERTADIA5 { get; set; }
        public decimal? PORCOFERTADIA6 { get; set; }
        public decimal? PORCOFERTADIA7 { get; set; }
        public DateTime? ULTACT { get; set; }
        public int? IDDEPARTAMENTO { get; set; }
        public int? IDPRESENTACIONPROD { get; set; }
        /// <summary>
        /// PresentacionProducto is an object reference kept beside IDPRESENTACIONPROD and the
        /// short? PRESENTACION; setting any one of the three leaves the others unchanged.
        /// </summary>
        public Presentacion PresentacionProducto { get; set; }
        public short? USOINTERNO { get; set; }
        public short? ESTATUS { get; set; }
        public string CODIGOSAT { get; set; }
        /// <summary>
        /// IDCATTE has an internal setter, so only code in this assembly can assign it, though any
        /// caller can read it.
        /// </summary>
        public int? IDCATTE { get; internal set; }
        public decimal? EXISTENCIA { get; set; }
        public decimal? PIEZASXCAJA { get; set; }
        public int? IDTIPOPRODUCTO { get; set; }
        public int? IDPRODUCTOPADRE { get; set; }
        public int? IDPLANTILLA { get; set; }
        public string NOMBREECOMMERCE { get; set; }
        public string COLORDEFILTRO { get; set; }
        /// <summary>
        /// These e-commerce flags are bool?, unlike the short? flags above, so null, false and true
        /// are three distinct states.
        /// </summary>
        public bool? LINIOPARENTSKU { get; set; }
        public bool? VENTAECOMMERCE { get; set; }
        public bool? CONTROLEXISTENCIAECOMMERCE { get; set; }
        public bool? VENDERSINEXISTENCIAECOMMERCE { get; set; }
        public bool? DESTACADOECOMMERCE { get; set; }
        public string DESCRIPCION1ECOMMERCE { get; set; }
        public string DESCRIPCION2ECOMMERCE { get; set; }
        public string IDPUBLICACION { get; set; }
        public string IDVARIACION { get; set; }
        public short? PRECIOXVOLUMEN { get; set; }
        public bool? VIAJE { get; set; }
        public int? IDCONDICION { get; set; }
        public int? GARANTIA { get; set; }
        /// <summary>
        /// Package dimensions and weight are int?, so fractional measures cannot be kept.
        /// </summary>
        public int? ALTOPAQUETE { get; set; }
        public int? ANCHOPAQUETE { get; set; }
        public int? LARGOPAQUETE { get; set; }
        public int? PESOPAQUETE { get; set; }
        public string CONTENIDOPAQUETE { get; set; }
        public string TAGS { get; set; }
        public string IDCATEGORIACLARO { get; set; }
        public string IDCATEGORIALINIO { get; set; }
        public string IDCATEGORIAWOO { get; set; }
        public string DIMENSIONES { get; set; }
        public string PAISDEPRODUCCION { get; set; }
        public string LINIOREQUESTID { get; set; }
        public int? DIASPERMITIDOSDEVOLUCION { get; set; }

        /// <summary>
        /// From here the totals are plain decimal, not nullable, so an unset total reads as 0
        /// rather than null; nothing in this class computes them from the price and tax fields.
        /// </summary>
        public decimal IMPORTETOTAL { get; set; }

        public decimal IMPORTE { get; set; }

        public decimal SUBTOTALRED4 { get; set; }

        public decimal IVAUTOTAL { get; set; }

        public decimal SUBTOTAL { get; set; }

        public decimal IVATOTAL { get; set; }

        public decimal COSTOUNITARIO { get; set; }

        public decimal COSTOCALC { get; set; }

        public decimal IEPSUTOTAL { get; set; }
        public decimal IEPSTOTAL { get; set; }

        public decimal DESCPORCENTAJE { get; set; }
        public decimal DESCIMPORTE { get; set; }
        public decimal IMPORTERETENCION1 { get; set; }
        public decimal IMPORTERETENCION2 { get; set; }
        public decimal IMPORTERETENCION3 { get; set; }
        public decimal RETENCIONIVA { get; set; }
        public decimal RETENCIONISR { get; set; }
        public decimal RETIMPCEDULAR { get; set; }

        public decimal COSTOTOTAL { get; set; }
        public decimal IMPORTEISH { get; set; }
        public decimal IMPORTECOMISION { get; set; }

        /// <summary>
        /// PRODUCTOPARAVENTACONMASA and PRODUCTOPARAINSUMO are nullable, so an unset product is
        /// neither true nor false.
        /// </summary>
        public bool? PRODUCTOPARAVENTACONMASA { get; set; }
        public bool? PRODUCTOPARAINSUMO { get; set; }

        /// <summary>
        /// UNIDADDEMEDIDA, GRUPO, MARCA and DEPARTAMENTO are text kept beside IDUMEDIDA, IDGRUPO,
        /// IDMARCA and IDDEPARTAMENTO and are set separately from them.
        /// </summary>
        public string UNIDADDEMEDIDA { get; set; }

        public string GRUPO { get; set; }
        public string MARCA { get; set; }
        public string DEPARTAMENTO { get; set; }


    }
}
