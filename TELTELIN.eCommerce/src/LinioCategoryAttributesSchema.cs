/*
 * Shapes for reading the attribute definitions of a Linio category. Each LinioAttribute carries
 * naming, grouping, type and input metadata, an example value, an optional maximum length and a
 * LinioOptions set of allowed values. Flag properties are nullable bools read through
 * BooleanJsonConverter. The option list is read through SingleValueArrayConverter, so those two
 * converters decide how the raw payload maps onto these types.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace TELTELIN.eCommerce
{
    public class LinioAttribute
    {
        public string Name { get; set; }
        public string FeedName { get; set; }
        public string GlobalIdentifier { get; set; }
        public string GroupName { get; set; }

        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? IsGlobalAttribute { get; set; }
        public string Label { get; set; }

        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? isMandatory { get; set; }
        public string Description { get; set; }
        public string AttributeType { get; set; }
        public string ExampleValue { get; set; }
        public LinioOptions Options { get; set; }
        public string ProductType { get; set; }
        public string InputType { get; set; }
        /// <summary>
        /// Nullable, so an attribute with no length limit stays null instead of reading as zero.
        /// </summary>
        public int? MaxLength { get; set; }
    }

    public class LinioOptions
    {
        /// <summary>
        /// Converted through SingleValueArrayConverter into a List, and each element is a
        /// LinioOption.
        /// </summary>
        [JsonConverter(typeof(SingleValueArrayConverter<LinioOption>))]
        public List<LinioOption> Option { get; set; }
    }

    public class LinioOption
    {
        public string GlobalIdentifier { get; set; }
        public string Name { get; set; }
        [JsonConverter(typeof(BooleanJsonConverter))]
        public bool? isDefault { get; set; }
        public int? id { get; set; }
    }
}
