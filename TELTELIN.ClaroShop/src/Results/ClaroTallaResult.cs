using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;

namespace TELTELIN.ClaroShop.Results
{
    /// <summary>
    /// Pairs one ClaroTalla with a ClaroError; both stay null until set.
    /// </summary>
    public class ClaroTallaResult
    {
        public ClaroTalla Talla { get; set; }
        public ClaroError Error { get; set; }
    }
}
