using System.Collections.Generic;

namespace TELTELIN.eCommerce.MercadoLibre
{
    /// <summary>
    /// One attribute that sets a variation apart, e.g. COLOR = Negro.
    /// </summary>
    public class MeliAttributeCombinations
    {
        public string id { get; set; }
        public string name { get; set; }
        public string value_id { get; set; }
        public string value_name { get; set; }
        public IEnumerable<MeliValues> values { get; set; }
    }
}
