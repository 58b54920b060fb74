/*
 * Holds a ClaroFoto list and a ClaroError. With default reading, Fotos accepts only a JSON array.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Converters;
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroFotoListResult
    {
        public List<ClaroFoto> Fotos { get; set; }
        public ClaroError Error { get; set; }
    }
}
