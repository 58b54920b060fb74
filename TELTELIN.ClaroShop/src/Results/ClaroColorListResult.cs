/*
 * Adds the colores list to the fields of BaseClaroResult.
 */
using TELTELIN.ClaroShop.Entities;
using System.Collections.Generic;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroColorListResult : BaseClaroResult
    {
        public List<ClaroColor> colores { get; set; }
    }
}
