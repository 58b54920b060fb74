namespace TELTELIN.CapaNegocios
{
    /// <summary>
    /// Response texts of VentaBLL.Devolucion, one per response code. Those joined per item end
    /// in a space to keep one message apart from the next.
    /// </summary>
    internal static class VentaResources
    {
        /// <summary>{0} folio.</summary>
        internal const string _00 = "No se encontró la venta con folio {0}.";
        internal const string _01 = "La venta está cancelada, no se puede devolver.";
        internal const string _02 = "Devolución realizada correctamente.";
        /// <summary>{0} folio, {1} code, {2} name, {3} quantity.</summary>
        internal const string _03 = "El producto {1} {2} (cantidad {3}) no está en la venta con folio {0}. ";
        /// <summary>{0} folio.</summary>
        internal const string _04 = "Se solicitan más artículos de los que tiene la venta con folio {0}.";
        /// <summary>{0} folio, {1} code, {2} name, {3} quantity.</summary>
        internal const string _05 = "La cantidad {3} del producto {1} {2} no coincide con la vendida en el folio {0}. ";
        internal const string _06 = "No se pudieron consultar los artículos de la venta.";
        /// <summary>{0} code, {1} name, {2} quantity.</summary>
        internal const string _07 = "El producto {0} {1} (cantidad {2}) está fuera del plazo de devolución. ";
        internal const string _08 = "La venta no tiene artículos.";
        /// <summary>{0} code, {1} name, {2} quantity.</summary>
        internal const string _09 = "El producto {0} {1} (cantidad {2}) ya fue devuelto. ";
    }
}
