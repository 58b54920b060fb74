/*
 * Holds one product as read from JSON and as sent back in a URL-encoded form body. Data-annotation
 * attributes set the required fields, lengths and ranges for a Validator pass, and the result
 * classes can carry its output in validationResults. ToString flattens the fields into key=value
 * pairs. fotos is ignored by JSON and is written there as indexed pairs. With the update flag,
 * skupadre is left out.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Globalization;
using System.Linq;
using System.Text;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroProducto
    {
        public int transactionid { get; set; }
        public string tienda { get; set; }

        /// <summary>
        /// Required rejects null, empty and whitespace-only strings, and StringLength counts
        /// characters, so a 121-character nombre fails.
        /// </summary>
        [Required]
        [StringLength(120)]
        public string nombre { get; set; }

        [Required]
        [StringLength(250)]
        public string descripcion { get; set; }

        [Required]
        [StringLength(4000)]
        public string especificacionestecnicas { get; set; }

        [Required]
        public int alto { get; set; }

        [Required]
        public int ancho { get; set; }

        [Required]
        public int profundidad { get; set; }

        [Required]
        public decimal peso { get; set; }

        [Required]
        public decimal preciopublicobase { get; set; }

        [Required]
        public decimal preciopublicooferta { get; set; }

        [Required]
        public int cantidad { get; set; }

        [Required]
        [StringLength(18)]
        public string skupadre { get; set; }

        [Required]
        [StringLength(60)]
        public string ean { get; set; }

        [Required]
        [StringLength(10)]
        public string estatus { get; set; }

        /// <summary>
        /// The range is inclusive: 1 and 100 pass, 0 and 101 fail.
        /// </summary>
        [Required]
        [Range(1, 100)]
        public int embarque { get; set; }

        /// <summary>
        /// Checks the length of each array item, which StringLength on the array itself would not
        /// do.
        /// </summary>
        [ItemStringLength(45)]
        public string[] filtro { get; set; }

        /// <summary>
        /// Validates each string of an array against a maximum length. A value that is not a
        /// string[] casts to null and counts as valid, as does a null item.
        /// </summary>
        private sealed class ItemStringLengthAttribute : ValidationAttribute
        {
            private readonly int max;

            public ItemStringLengthAttribute(int max)
            {
                this.max = max;
            }

            public override bool IsValid(object value)
            {
                string[] items = value as string[];
                // With max 45, ["a", null] passes, but any item of 46 characters fails the whole
                // array.
                return items == null || items.All(i => i == null || i.Length <= max);
            }
        }

        /// <summary>
        /// Excluded from JSON in both directions; photos leave only through ToString.
        /// </summary>
        [JsonIgnore]
        public List<ClaroFoto> fotos { get; set; }

        [StringLength(500)]
        public string videos { get; set; }

        [StringLength(60)]
        public string marca { get; set; }

        [StringLength(200)]
        public string tag { get; set; }

        [StringLength(45)]
        public string agregarmarca { get; set; }

        public Nullable<int> claroid { get; set; }

        public bool? fulfillment { get; set; }

        public List<ClaroColor> colores { get; set; }

        public ClaroCategoria categorias { get; set; }

        public string thumbnail { get; set; }

        public Nullable<int> colorid { get; set; }

        public string categoria { get; set; }

        public Nullable<int> tallaId { get; set; }

        public ClaroError Error { get; set; }

        public Nullable<decimal> precio { get; set; }

        /// <summary>
        /// Builds the product form body. Text values are URL encoded.
        /// </summary>
        public string ToString(Boolean update = false)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("nombre=" + Enc(this.nombre));
            sb.Append("&descripcion=" + Enc(this.descripcion));
            sb.Append("&especificacionestecnicas=" + Enc(this.especificacionestecnicas));
            sb.Append("&alto=" + this.alto);
            sb.Append("&ancho=" + this.ancho);
            sb.Append("&profundidad=" + this.profundidad);
            // Decimals use the invariant culture, so the decimal separator is always ".".
            sb.Append("&peso=" + this.peso.ToString(CultureInfo.InvariantCulture));
            sb.Append("&preciopublicobase=" + this.preciopublicobase.ToString(CultureInfo.InvariantCulture));
            sb.Append("&preciopublicooferta=" + this.preciopublicooferta.ToString(CultureInfo.InvariantCulture));
            sb.Append("&cantidad=" + this.cantidad);
            // skupadre is sent only when update is false; otherwise the pair is omitted entirely.
            if (!update)
                sb.Append("&skupadre=" + Enc(this.skupadre));
            sb.Append("&ean=" + Enc(this.ean));
            sb.Append("&estatus=" + Enc(this.estatus));
            sb.Append("&embarque=" + this.embarque);
            sb.Append("&categoria=" + Enc(categoria));
            sb.Append("&filtro=" + filtro);
            sb.Append("&marca=" + Enc(this.marca));
            sb.Append("&agregarmarca=" + Enc(this.agregarmarca));
            sb.Append("&tag=" + Enc(this.tag));
            sb.Append("&videos=" + Enc(this.videos));
            // At most the first ten photos are sent, numbered from 1. For 12 photos, length is 10
            // and the keys run from fotos[1] to fotos[10].
            if(fotos != null && fotos.Count > 0)
            {
                int length = fotos.Count > 10 ? 10 : fotos.Count;
                for (int index = 0; index < length; index++)
                {
                    sb.Append("&fotos[" + (index + 1) + "][url]=" + Enc(fotos[index].url));
                    sb.Append("&fotos[" + (index + 1) + "][orden]=" + fotos[index].orden);
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Maps null to an empty value so the key still appears: a null marca gives "&amp;marca=".
        /// Other values go through EscapeDataString, so a space becomes %20 and "&amp;" becomes
        /// %26.
        /// </summary>
        private static string Enc(string value)
        {
            return value == null ? "" : Uri.EscapeDataString(value);
        }
    }
}
