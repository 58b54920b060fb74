/*
 * Holds estatus, the returned infoproducto and error. mensaje goes through
 * JsonObjectStringConverter, so any of its three shapes becomes a list of strings.
 * validationResults can carry the data-annotation failures that ClaroProducto's attributes
 * produce.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Converters;
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroCrearUpdateProductoResult
    {
        public string estatus { get; set; }

        [JsonConverter(typeof(JsonObjectStringConverter<string>))]
        public IEnumerable<string> mensaje { get; set; }

        public ClaroProducto infoproducto { get; set; }

        public ClaroError error { get; set; }

        public ICollection<ValidationResult> validationResults { get; set; }
    }
}
