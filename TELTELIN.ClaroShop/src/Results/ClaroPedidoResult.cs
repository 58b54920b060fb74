/*
 * Extends BaseClaroResult with comentarios, estatuspedido, datosenvio and productos, each null
 * when the JSON omits it.
 */
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroPedidoResult : BaseClaroResult
    {
        public IEnumerable<ClaroPedidoComentario> comentarios { get; set; }
        public ClaroPedidoEstatus estatuspedido { get; set; }
        public ClaroPedidoEnvio datosenvio { get; set; }
        public IEnumerable<ClaroPedidoProducto> productos { get; set; }
    }
}
