/*
 * A recursive Linio category tree in which each LinioCategory can hold Children with more
 * categories, plus LinioResult. LinioResult carries either a success response or an error head.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace TELTELIN.eCommerce
{
    public class LinioCategory
    {
        public string Name { get; set; }
        public string GlobalIdentifier { get; set; }
        public string CategoryId { get; set; }
        public string AttributeSetId { get; set; }
        public LinioCategoryChildren Children { get; set; }
    }

    public class LinioResult
    {
        public LinioSuccessResponse SuccessResponse { get; set; }
        public LinioHeadResult Error { get; set; }
    }

    public class LinioCategoryChildren
    {
        /// <summary>
        /// Nested categories are read through SingleValueArrayConverter, and this list holds the
        /// next level of the tree.
        /// </summary>
        [JsonConverter(typeof(SingleValueArrayConverter<LinioCategory>))]
        public List<LinioCategory> Category { get; set; }
    }
}
