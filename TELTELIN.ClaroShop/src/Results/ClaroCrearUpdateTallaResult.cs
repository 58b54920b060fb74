/*
 * Holds estatus, the data talla and error. mensaje goes through JsonObjectStringConverter, so an
 * object, an array or a single string all arrive as a list of strings.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Converters;
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroCrearUpdateTallaResult
    {
        public string estatus { get; set; }
        [JsonConverter(typeof(JsonObjectStringConverter<string>))]
        public IEnumerable<string> mensaje { get; set; }
        public ClaroTalla data { get; set; }
        public ClaroError error { get; set; }
    }
}
