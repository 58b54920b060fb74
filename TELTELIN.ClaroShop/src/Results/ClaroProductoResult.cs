/*
 * Holds one ClaroProducto, the response metadata and an error. validationResults can hold
 * ValidationResult entries, such as those that ClaroProducto's data-annotation attributes produce.
 */
using Newtonsoft.Json;
using TELTELIN.ClaroShop.Entities;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace TELTELIN.ClaroShop.Results
{
    public class ClaroProductoResult
    {
        public string estatus { get; set; }

        public string mensaje { get; set; }

        public ClaroProducto producto { get; set; }

        public ClaroError error { get; set; }

        public ICollection<ValidationResult> validationResults { get; set; }

        public String versionConfig { get; set; }

        public String versionAPP { get; set; }

        public String tagManagerID { get; set; }

        public String tagManagerIDCS { get; set; }

        public String visibleMenuCV { get; set; }
    }
}
