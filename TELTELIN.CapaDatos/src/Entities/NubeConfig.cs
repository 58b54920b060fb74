/*
 * Synchronization settings row with one bool? switch per kind of data, plus frequencies, batch
 * sizes and paths, stored with no logic. What each value does is decided by the code that reads
 * it.
 */
namespace TELTELIN.CapaDatos.Entities
{
    public class NubeConfig
    {
        public int IDNUBECONFIG { get; set; }
        public int? IDSUCURSAL { get; set; }
        public int? VERSION { get; set; }
        public int? LONGITUDMINDECODIGO { get; set; }
        /// <summary>
        /// Each switch is bool?, so null is a third state distinct from false, and readers must
        /// choose a default for it.
        /// </summary>
        public bool? HABILITARRALVETIASYNC { get; set; }
        public int? FRECUENCIASINCRONIZACIONRALVETIA { get; set; }
        public bool? PRODUCTOS { get; set; }
        public bool? PROVEEDORESDEPRODUCTOS { get; set; }
        public bool? TRANSFERENCIAS { get; set; }
        public bool? PRESENTACIONESDEPRODUCTOS { get; set; }
        public bool? DESCARGARPEDIDOSSUGERIDOS { get; set; }
        public bool? SUBIRPEDIDOSSUGERIDOS { get; set; }
        public bool? CLIENTES { get; set; }
        public bool? VENTAS { get; set; }
        public bool? MOVIMIENTOSDECAJA { get; set; }
        public bool? PROVEEDORES { get; set; }
        public bool? EXISTENCIAS { get; set; }
        public bool? PRODUCTOSDETAE { get; set; }
        public bool? USUARIOS { get; set; }
        public bool? PRECIOPORVOLUMEN { get; set; }
        public bool? KITSPORVOLUMEN { get; set; }
        public bool? COMPRAS { get; set; }
        public bool? SUCURSALES { get; set; }
        public bool? PERMITIRMULTIPLESINSTANCIASSRVSUCURSALES { get; set; }
        public bool? KARDEX { get; set; }
        public bool? CORTES { get; set; }
        public bool? RELACIONPRODUCTOSSRVeCOMMERCE { get; set; }
        public bool? PRODUCCIONMASA { get; set; }
        public bool? IMAGENESDETIENDAENLINEA { get; set; }
        public bool? MOVIMIENTOSDESALDO { get; set; }
        /// <summary>
        /// Ñ is a valid C# identifier character, so the TAMAÑO properties compile as written. Any
        /// column or JSON mapping by name must match that spelling exactly.
        /// </summary>
        public int? TAMAÑOBATCHPARASINCRONIZACION { get; set; }
        /// <summary>
        /// The path settings are plain strings, and nothing here checks that they exist.
        /// </summary>
        public string RUTAHISTORIALDEPAQUETES { get; set; }
        public bool? SRVeCOMMERCE { get; set; }
        public bool? SRVeCOMMERCEPLATAFORMAS { get; set; }
        public bool? PRODUCTOSeCOMMERCE { get; set; }
        /// <summary>
        /// Frequencies and batch sizes are int? with no unit or lower bound set here, so zero or
        /// negative values pass through unchecked.
        /// </summary>
        public int? FRECUENCIADESINCRONIZACIONPRODUCTOSeCOMMERCE { get; set; }
        public int? TAMAÑOBATCHPARASINCRONIZARPRODUCTOS { get; set; }
        public int? NUMEROPRECIOPARAPDORUCTOS { get; set; }
        public string RUTAIMAGENESPRODUCTOSeCOMMERCE { get; set; }
        public bool? PEDIDOSeCOMMERCE { get; set; }
        public int? FRECUENCIASINCRONIZACIONEXISTENCIAS { get; set; }
        public int? TAMAÑOBATCHPARASINCRONIZAREXISTENCIAS { get; set; }
        public bool? EXISTENCIAeCOMMERCE { get; set; }
        public int? FRECUENCIASINCRONIACIONPEDIDOSeCOMMERCE { get; set; }
        public int? TAMAÑOBATCHPARASINCRONIZARPEDIDOS { get; set; }
        public int? FRECUENCIASINCRONIZACIONPLATAFORMAS { get; set; }
    }
}
