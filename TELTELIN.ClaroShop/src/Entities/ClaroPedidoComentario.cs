/*
 * One entry of ClaroPedidoResult.comentarios; fecha stays null when the JSON omits it.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroPedidoComentario
    {
        public string comentario { get; set; }
        public DateTime? fecha { get; set; }
        public string usuario { get; set; }
    }
}
