using System;
using System.Collections.Generic;
using System.Text;

namespace TELTELIN.ClaroShop.Entities
{
    /// <summary>
    /// A product colour together with its sizes.
    /// </summary>
    public class ClaroColor
    {
        public int transactionid { get; set; }

        public int idColor { get; set; }

        public string nombre { get; set; }

        public string color { get; set; }

        public string estatus { get; set; }

        public string idproducto { get; set; }

        public List<ClaroTalla> tallas { get; set; }

        /// <summary>
        /// Builds a form body. On update, idproducto is left out and the body starts with "&amp;".
        /// Values are URL-encoded.
        /// </summary>
        public string ToString(Boolean update = false)
        {
            StringBuilder sb = new StringBuilder();
            if (!update)
                sb.Append("idproducto=" + Uri.EscapeDataString(idproducto ?? ""));
            // An empty name is replaced with "N/A". This writes back into the property, so the
            // object is changed.
            if (String.IsNullOrEmpty(nombre))
                nombre = "N/A";
            sb.Append("&nombre=" + Uri.EscapeDataString(nombre));
            sb.Append("&estatus=" + Uri.EscapeDataString(estatus ?? ""));
            return sb.ToString();
        }
    }
}
