/*
 * Supporting Linio shapes: product attributes such as model, colour, condition, warranty and
 * package size, the head shared by responses and errors, a success response, warning details and
 * an image list. LinioHeadResult holds request identifiers, timestamp, error fields and a
 * WarningDetail. LinioSuccessResponse uses that same type for both its Head and its Body.
 */
using Newtonsoft.Json;

namespace TELTELIN.eCommerce
{
    public class LinioProductData
    {
        public string Model { get; set; }

        public string ShortDescription { get; set; }

        public string Color { get; set; }

        public string ConditionType { get; set; }

        /// <summary>
        /// Package dimensions and weight are non-nullable floats, so an absent value reads as 0.
        /// </summary>
        public float PackageHeight { get; set; }

        public float PackageLength { get; set; }

        public float PackageWidth { get; set; }

        public float PackageWeight { get; set; }

        public string FilterColor { get; set; }

        public string Gender { get; set; }

        /// <summary>
        /// Warranty months are kept as text, not as a number.
        /// </summary>
        public string SupplierWarrantyMonths { get; set; }

        public string ProductWarranty { get; set; }

        public string ProductionCountry { get; set; }

        public string PackageContent { get; set; }

        public string ProductMeasures { get; set; }

        public string ConditionTypeNote { get; set; }

        public string ProductWeight { get; set; }

        public string SportType { get; set; }
    }

    public class LinioHeadResult
    {
        public string RequestId { get; set; }
        public string RequestAction { get; set; }
        public string ResponseType { get; set; }
        public string Timestamp { get; set; }
        public string ErrorType { get; set; }
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
        public LinioWarningDetail WarningDetail { get; set; }
    }

    public class LinioSuccessResponse
    {
        /// <summary>
        /// Head and Body share the LinioHeadResult type, so only the fields each part actually
        /// carries are filled.
        /// </summary>
        public LinioHeadResult Head { get; set; }
        public LinioHeadResult Body { get; set; }
    }

    public class LinioWarningDetail
    {
        public string Field { get; set; }
        public string Message { get; set; }
        public string Value { get; set; }
    }

    public class Images
    {
        /// <summary>
        /// Image holds image references as plain strings.
        /// </summary>
        public string[] Image { get; set; }
    }
}
