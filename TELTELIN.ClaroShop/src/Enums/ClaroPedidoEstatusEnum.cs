/*
 * Order status names kept as string constants, for use wherever a status string is expected.
 */
using System;

namespace TELTELIN.ClaroShop.Enums
{
    public static class ClaroPedidoEstatusEnum
    {
        public const String PENDIENTES = "pendientes";
        public const String EMBARCADOS = "embarcados";
        public const String ENTREGADOS = "entregados";
    }
}
