/*
 * Pairs one ClaroColor with a ClaroError; both stay null until set.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroColorResult
    {
        public ClaroColor Color { get; set; }
        public ClaroError Error { get; set; }
    }
}
