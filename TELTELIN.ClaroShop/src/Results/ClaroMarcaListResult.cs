/*
 * marcas turns each key of a JSON object into a dictionary entry with its string value.
 */
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroMarcaListResult : BaseClaroResult
    {
        public Dictionary<string, string> marcas { get; set; }
    }
}
