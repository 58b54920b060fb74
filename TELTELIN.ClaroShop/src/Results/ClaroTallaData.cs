/*
 * stock is a string here, unlike the int stock of ClaroTalla.
 */
using Newtonsoft.Json;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroTallaData
    {
        public int transactionid { get; set; }
        public string estatus { get; set; }
        public string stock { get; set; }
    }
}
