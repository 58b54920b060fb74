/*
 * Integer-backed enumerations name the folio kinds, document kinds, inventory and balance movement
 * kinds, statuses, movement motives and cash movement kinds used by the data layer; they hold no
 * logic. Every member has an explicit number starting at 1, so 0, the default of each enum, names
 * no member.
 */
using System.Data.Entity;
using System.Transactions;
using TELTELIN.CapaDatos.Entities;
using System.Data.Entity.Spatial;

namespace TELTELIN.CapaDatos
{
    /// <summary>
    /// Members run from 1 to 27 without gaps. Because each number is written out, reordering or
    /// inserting members does not shift existing values, but renaming one changes what ToString
    /// returns.
    /// </summary>
    public enum TipoFolioEnum
    {
        FOLIOABONOS = 1,
        FOLIOAJUSTES = 2,
        FOLIOAPARTADOS = 3,
        FOLIOCOMPRAS = 4,
        FOLIOCORTE = 5,
        FOLIOCOTIZACIONES = 6,
        FOLIOCOTIZACIONPROVEEDOR = 7,
        FOLIODDEVOLUCIONES = 8,
        FOLIOENTRADAS = 9,
        FOLIONOTADECREDITO = 10,
        FOLIOORDENDECOMPRA = 11,
        FOLIOORDENDESERVICIO = 12,
        FOLIOORDENDESERVICIOART = 13,
        FOLIOPAGOS = 14,
        FOLIOPEDIDOS = 15,
        FOLIOPEDIDOSUGERIDO = 16,
        FOLIORECETA = 17,
        FOLIORECIBOHONORARIOS = 18,
        FOLIORECIBOSARRENDAMIENTO = 19,
        FOLIORECTXPROD = 20,
        FOLIOREP = 21,
        FOLIOSALIDAS = 22,
        FOLIOSIGUIENTE = 23,
        FOLIOTICKET = 24,
        FOLIOTRASPASOS = 25,
        FOLIODESPENSAENESPECIE = 26,
        FOLIODEVOLUCIONVALES = 27
    }

    /// <summary>
    /// Identifiers such as Recibo_Electrónico_Pago keep their underscores and accents in ToString,
    /// so Devolución comes out as written rather than as a spaced label.
    /// </summary>
    public enum TipoDocEnum
    {
        Nota = 1,
        Factura = 2,
        Apartado = 3,
        Pedido = 4,
        Cotizacion = 5,
        Facturar_Documento = 6,
        Recibo_Honorarios = 7,
        Nota_Credito = 8,
        Recibo_Arrendamiento = 9,
        Orden_Servicio_Vehiculo = 10,
        Orden_Servicio = 11,
        Otro = 12,
        Adeudo = 13,
        Consulta = 14,
        Recibo_Electrónico_Pago = 15,
        Devolución = 16,
        Pedido_eCommerce = 17,
        Despensa_Especie = 18
    }

    /// <summary>
    /// Values 1 to 30 are contiguous, so a cast such as (TipoMovEnum)31 compiles, but
    /// Enum.IsDefined returns false for it.
    /// </summary>
    public enum TipoMovEnum
    {
        Entrada = 1,
        Salida = 2,
        Ajuste = 3,
        Compra = 4,
        Venta = 5,
        SalidaTraspaso = 6,
        CompraCancelada = 7,
        VentaCancelada = 8,
        EntradaCancelada = 9,
        SalidaCancelada = 10,
        AjusteCancelado = 11,
        DevolucionSobreVenta = 12,
        DevolucionSobreCompra = 13,
        InicializacionInventario = 14,
        EntradaTraspaso = 15,
        EntradaTraspasoCancelada = 16,
        SalidaTraspasoCancelada = 17,
        Eliminado = 18,
        CambioPrecio = 19,
        Otro = 20,
        DevolucionSobreTraspaso = 21,
        CambioCosto = 22,
        AbonoSaldo = 23,
        AbonoSaldoCancelado = 24,
        DevolucionSaldo = 25,
        // Balance (wallet) movements that SaldoBLL records in TBASALDOMOV; the name goes as is to
        // the cloud API, so none shares a value with another member.
        DEPOSITOCAJA = 26,
        RETIROCAJA = 27,
        CARGO = 28,
        REDUCIRCARGO = 29,
        ABONO = 30
    }

    /// <summary>
    /// IDESTATUS values of movements; 2 is the status the reports take as a finished (applied)
    /// movement.
    /// </summary>
    public enum EstatusEnum
    {
        Terminado = 2
    }

    /// <summary>
    /// IDMOTIVOMOV values (TBAMOTIVOMOV) that the code assigns itself.
    /// </summary>
    public enum MotivoMovimientoEnum
    {
        Bascula = 1
    }

    /// <summary>
    /// A stored 0 or any number above 3 casts without error but matches none of the three members
    /// in a switch.
    /// </summary>
    public enum TipoCajaMov
    {
        D = 1,
        DSV = 2,
        R = 3
    }
}
