/*
 * The estatuspedido section of ClaroPedidoResult: a string and a nullable date.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroPedidoEstatus
    {
        public string estatus { get; set; }
        public DateTime? fechacolocado { get; set; }
    }
}
