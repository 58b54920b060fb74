/*
 * Holds error fields read from a response, all of them strings. It repeats estatus, mensaje and
 * the version and tag names that BaseClaroResult also has.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.ClaroShop.Entities
{
    public class ClaroError
    {
        public string estatus { get; set; }
        public string info { get; set; }
        public string mensaje { get; set; }
        public string producto { get; set; }
        public String versionConfig { get; set; }
        public String versionAPP { get; set; }
        public String tagManagerID { get; set; }
        public String tagManagerIDCS { get; set; }
        public String visibleMenuCV { get; set; }
    }
}
