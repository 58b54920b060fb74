/*
 * Holds estatus, mensaje and a ClaroTallaData; here mensaje is a plain string, not a list.
 */
using Newtonsoft.Json;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroTallaUpdateResult
    {
        public string estatus { get; set; }
        public string mensaje { get; set; }
        public ClaroTallaData data { get; set; }
    }
}
