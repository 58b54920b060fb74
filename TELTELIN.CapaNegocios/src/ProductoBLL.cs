/*
 * Decides whether a product other than the given one already holds the insumo mark. It reads the
 * one insumo product the data layer returns and compares its ID with the one asked about. Any
 * exception from the data call is rethrown.
 */
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;
using System;

namespace TELTELIN.CapaNegocios
{
    public class ProductoBLL
    {
        /// <summary>
        /// Descripción: Valida si existe otro producto distinto marcado como insumo
        /// </summary>
        /// <param name="idProducto"></param>
        /// <param name="connString"></param>
        /// <returns></returns>
        public static bool CheckProductosParaInsumo(int idProducto, string connString)
        {
            bool result = false;
            try
            {
                Producto producto = ProductoSql.GetProductoInsumo(connString);
                // No insumo product exists, so there is nothing to conflict with and the answer is
                // false.
                if (producto != null)
                {
                    // Example: the insumo product has ID 5; asking with 5 gives false, and asking
                    // with 7 gives true.
                    if (producto.IDPRODUCTO == idProducto)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                else
                {
                    result = false;
                }
            }
            catch (Exception ex) { throw ex; }

            return result;
        }
    }
}
