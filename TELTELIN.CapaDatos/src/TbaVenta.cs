/*
 * Carries one sale as a flat set of auto-properties with no behaviour. Nearly every field is a
 * Nullable wrapper or a string, so an unset value shows up as null instead of 0 or a default date.
 * The only non-nullable members are IDVENTA (int) and IDAPLICACION (Guid), so both always hold
 * some value.
 */
using System;

namespace TELTELIN.CapaDatos
{
    #region TbaVenta


    public class TbaVenta
    {
        #region PropiedadesAutomaticas

        /// <summary>
        /// IDVENTA is a plain int, so it is 0 until it is assigned.
        /// </summary>
        public int IDVENTA { get; set; }

        /// <summary>
        /// The sale date and the sale time are kept apart: FECHADEVENTA is a nullable DateTime,
        /// while HORADEVENTA is free text.
        /// </summary>
        public Nullable<System.DateTime> FECHADEVENTA { get; set; }

        public string HORADEVENTA { get; set; }

        public Nullable<int> IDTIPODOC { get; set; }

        public Nullable<int> IDESTATUS { get; set; }

        public Nullable<int> IDCLIENTE { get; set; }

        public Nullable<int> IDCAJERO { get; set; }

        public string FOLIO { get; set; }

        /// <summary>
        /// PORCDESC is a double, while IMPORTEDESC and the other amount fields use decimal.
        /// </summary>
        public Nullable<double> PORCDESC { get; set; }

        public Nullable<decimal> IMPORTEDESC { get; set; }

        public Nullable<decimal> SUBTOTAL { get; set; }

        public Nullable<decimal> TOTALIVA { get; set; }

        public Nullable<decimal> TOTAL { get; set; }

        public Nullable<decimal> TOTALOFERTA { get; set; }

        public Nullable<decimal> RECIBIDO { get; set; }

        public Nullable<System.DateTime> FECHAIMPRE { get; set; }

        /// <summary>
        /// CANCELADO and several other flags are nullable short, not bool, so any short value or
        /// null can be stored.
        /// </summary>
        public Nullable<short> CANCELADO { get; set; }

        public Nullable<System.DateTime> FECHACANCELADO { get; set; }

        public Nullable<short> CORTEZ { get; set; }

        public string CONDPAGO { get; set; }

        public Nullable<short> AFECTO { get; set; }

        public string SERIE { get; set; }

        public Nullable<decimal> ANTICIPO { get; set; }

        public Nullable<decimal> SALDO { get; set; }

        public Nullable<System.DateTime> FECHACORTE { get; set; }

        public Nullable<int> IDFOLIO { get; set; }

        public Nullable<int> IDMONEDA { get; set; }

        public Nullable<System.DateTime> FECHAENTREGA { get; set; }

        public Nullable<decimal> TOTAL1 { get; set; }

        /// <summary>
        /// The five TOTALRETENCIONn amounts here and the sixth further down each have an
        /// ETIQUETARETENCIONn string with the same number. TOTALRETENCIONIVA is a separate field
        /// with no matching label.
        /// </summary>
        public Nullable<decimal> TOTALRETENCION1 { get; set; }

        public Nullable<decimal> TOTALRETENCION2 { get; set; }

        public Nullable<decimal> TOTALRETENCION3 { get; set; }

        /// <summary>
        /// The ETIQUETARETENCION labels are plain strings and may be null or empty independently of
        /// their amounts.
        /// </summary>
        public string ETIQUETARETENCION1 { get; set; }

        public string ETIQUETARETENCION2 { get; set; }

        public string ETIQUETARETENCION3 { get; set; }

        public Nullable<decimal> IMPORTENOGRAVADO { get; set; }

        public Nullable<decimal> IMPORTEGRAVADO { get; set; }

        public Nullable<int> DIASCREDITO { get; set; }

        public Nullable<System.DateTime> FECHAVENCIMIENTO { get; set; }

        public string NOTAALPIE1 { get; set; }

        public string NOTAALPIE2 { get; set; }

        public string NOTAALPIE3 { get; set; }

        public Nullable<int> IDVENDEDOR { get; set; }

        public Nullable<short> EXPORTADA { get; set; }

        public Nullable<System.DateTime> FECHAAFECTO { get; set; }

        public Nullable<decimal> TOTALISH { get; set; }

        public string TIPODOC { get; set; }

        public Nullable<int> IDFPAGO { get; set; }

        public Nullable<decimal> TOTALRETENCION4 { get; set; }

        public Nullable<decimal> TOTALRETENCION5 { get; set; }

        public string ETIQUETARETENCION4 { get; set; }

        public string ETIQUETARETENCION5 { get; set; }

        /// <summary>
        /// ETIVENTAGUARDADA is free text, unlike the short flags above.
        /// </summary>
        public string ETIVENTAGUARDADA { get; set; }

        public Nullable<decimal> TOTALIESPS { get; set; }

        public Nullable<int> IDCLIENTEDESTINO { get; set; }

        public Nullable<short> FACTADESTINATARIO { get; set; }

        public Nullable<short> FACTURADO { get; set; }

        public Nullable<decimal> TOTALRETENCION6 { get; set; }

        public string ETIQUETARETENCION6 { get; set; }

        public Nullable<decimal> TOTALRETENCIONIVA { get; set; }

        public Nullable<int> IDVEHICULO { get; set; }

        public Nullable<int> IDMECANICO { get; set; }

        public Nullable<decimal> MANODEOBRA { get; set; }

        public Nullable<int> KILOMETRAJE { get; set; }

        public Nullable<System.DateTime> FECHAPROXSERVICIO { get; set; }

        /// <summary>
        /// IDMESA, IDMESERO and the other foreign ids are nullable ints, so a sale can leave any of
        /// them empty.
        /// </summary>
        public Nullable<int> IDMESA { get; set; }

        public Nullable<int> IDMESERO { get; set; }

        public Nullable<decimal> SUBTOTALANTSDESC { get; set; }

        public Nullable<short> ENTREGADO { get; set; }

        public Nullable<System.DateTime> FECHAENTREGADO { get; set; }

        public Nullable<short> ESTATUSORDEN { get; set; }

        public Nullable<int> IDMEDICO { get; set; }

        public Nullable<int> IDARTICULO { get; set; }

        public string CONTRASENIA { get; set; }

        public Nullable<int> IDFACTURO { get; set; }

        public string TIPOPROCESO { get; set; }

        public string TIPOCOMITE { get; set; }

        public string INEIDCONTABILIDAD { get; set; }

        public Nullable<short> METODOPAGO { get; set; }

        public Nullable<int> IDUSOCFDI { get; set; }

        public Nullable<int> IDSUCURSAL { get; set; }

        /// <summary>
        /// The *IDAPP fields are nullable Guids, kept next to the int ids of the same names.
        /// </summary>
        public Nullable<System.Guid> CLIENTEIDAPP { get; set; }

        public Nullable<System.Guid> VEHICULOIDAPP { get; set; }

        public Nullable<System.Guid> ARTICULOIDAPP { get; set; }

        public Nullable<int> AREAMESAIDSUCURSAL { get; set; }

        public Nullable<int> IDEQUIPO { get; set; }

        public Nullable<System.Guid> EQUIPOIDAPP { get; set; }

        /// <summary>
        /// IDAPLICACION is a non-nullable Guid, so unlike the other Guid fields it can never be
        /// null.
        /// </summary>
        public System.Guid IDAPLICACION { get; set; }


        #endregion
    }
    #endregion
}
