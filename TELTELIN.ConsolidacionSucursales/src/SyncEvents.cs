/*
 * Declares a numbered enumeration and the handler signature for sync events, which carry a
 * SyncEventArgs with a scope name and message.
 */
namespace TELTELIN.ConsolidacionSucursales
{
    /// <summary>
    /// Values run explicitly from 1 to 23 with no zero member, so a default-initialized value
    /// matches no named member.
    /// </summary>
    public enum RalveTia
    {
        Productos=1,
        Sucursales=2,
        Existencias=3,
        Transferencias=4,
        Recargas=5,
        Presentaciones=6,
        Cotizaciones=7,
        Proveedores=8,
        ProductoProveedor=9,
        Usuarios=10,
        PrecioVolumen=11,
        Kits=12,
        Clientes=13,
        Ventas=14,
        CajaMov=15,
        Compras=16,
        ProductoEcommerce=17,
        Kardex=18,
        PedidoSugerido=19,
        Cortes=20,
        ProduccionMasa=21,
        ImagenesTiendaEnLinea = 22,
        SaldoMov=23,
    }

    /// <summary>
    /// Message arrives empty when SyncEventArgs was built without one.
    /// </summary>
    public delegate void SyncEventHandler(object sender, SyncEventArgs e);
}
