/*
 * Holds one item of ClaroPedidoResult.productos. Amounts and dates are nullable and stay null when
 * missing. claroid defaults to 0, so an explicit 0 and an absent value look the same.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroPedidoProducto
    {
        public string asignado { get; set; }
        public int claroid { get; set; }
        public decimal? envio { get; set; }
        public string estatus { get; set; }
        public DateTime? fechaasignacion { get; set; }
        public DateTime? fechaenvio { get; set; }
        public string guia { get; set; }
        public string idpedidorelacion { get; set; }
        public decimal? importe { get; set; }
        public string producto { get; set; }
        public string sku { get; set; }
        public string skuhijo { get; set; }
    }
}
