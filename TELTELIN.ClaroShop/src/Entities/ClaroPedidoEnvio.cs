/*
 * Holds the datosenvio section of ClaroPedidoResult as plain strings.
 */
using Newtonsoft.Json;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroPedidoEnvio
    {
        public string ciudad { get; set; }
        public string colonia { get; set; }
        public string cp { get; set; }
        /// <summary>
        /// The JSON key contains a slash, which a C# identifier cannot hold, so the key is mapped
        /// by name.
        /// </summary>
        [JsonProperty("del/municipio")]
        public string municipio { get; set; }
        public string direccion { get; set; }
        public string entrecalles { get; set; }
        public string entregara { get; set; }
        public string estado { get; set; }
        public string observaciones { get; set; }
    }
}
