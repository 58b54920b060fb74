/*
 * Provides a single static method that returns 0 regardless of its arguments.
 */
using TELTELIN.CapaDatos.Entities;
using TELTELIN.CapaDatos.ProviderSql;

namespace TELTELIN.CapaNegocios
{
    public class KardexBBL
    {
        public static int fnKardex(int idProducto, decimal cantidad, int idLote, int idventa, int antibiotico, int tipomov)
        {
            return 0;
        }
    }
}
