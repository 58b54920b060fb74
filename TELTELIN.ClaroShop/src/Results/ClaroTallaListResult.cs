/*
 * Adds one ClaroColor to BaseClaroResult; that color's tallas list carries the items.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroTallaListResult : BaseClaroResult
    {
        public ClaroColor color { get; set; }
    }
}
