using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;

namespace TELTELIN.ClaroShop.Results
{
    /// <summary>
    /// Pairs one ClaroFoto with a ClaroError; both stay null until set.
    /// </summary>
    public class ClaroFotoResult
    {
        public ClaroFoto Foto { get; set; }
        public ClaroError Error { get; set; }
    }
}
