using Newtonsoft.Json;
using System;
using System.Linq;
using System.Text;

namespace TELTELIN.ClaroShop.Entities
{
    /// <summary>
    /// Size of a colour, with its stock and SKU.
    /// </summary>
    public class ClaroTalla
    {
        public int transactionid { get; set; }
        public int idTalla { get; set; }
        public string talla { get; set; }
        public int stock { get; set; }
        public string sku { get; set; }
        public string ean { get; set; }
        public string estatus { get; set; }
        public int idColor { get; set; }
        /// <summary>
        /// Builds a form body. On update, idcolor and sku are left out, so the body starts with
        /// "&amp;talla=". Values are URL-encoded.
        /// </summary>
        public string ToString(Boolean update = false)
        {
            StringBuilder sb = new StringBuilder();
            if(!update)
            {
                sb.Append("idcolor=" + idColor);
                sb.Append("&sku=" + Uri.EscapeDataString(sku ?? ""));
            }
            sb.Append("&talla=" + Uri.EscapeDataString(talla ?? ""));
            sb.Append("&ean=" + Uri.EscapeDataString(ean ?? ""));
            sb.Append("&estatus=" + Uri.EscapeDataString(estatus ?? ""));
            sb.Append("&stock=" + stock);
            return sb.ToString();
        }
    }
}
