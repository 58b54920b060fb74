/*
 * Holds one row of the lists in ClaroPedidoListResult. The dates, decimal amounts and fulfillment
 * are nullable, so they stay null when the JSON omits them. claroid is a plain int and defaults to
 * 0. The other fields are strings and stay null when missing.
 */
using Newtonsoft.Json;
using System;
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroPedido
    {
        public int claroid { get; set; }
        public decimal? comision { get; set; }
        public string nopedido { get; set; }
        public string estatus { get; set; }
        public string estatusguia { get; set; }
        public string articulo { get; set; }
        public DateTime? fechacolocacion { get; set; }
        public DateTime? fechaautorizacion { get; set; }
        public DateTime? fechaembarque { get; set; }
        public string mensajeria { get; set; }
        public string noguia { get; set; }
        public bool? fulfillment { get; set; }
        public string idpedidorelacion { get; set; }
        public string sku { get; set; }
        public string skuhijo { get; set; }
        public string sla { get; set; }
        public decimal? totalpedido { get; set; }
        public decimal? totalproducto { get; set; }
    }
}
