/*
 * Shapes for the status of a Linio feed: state, action, source and timestamps kept as strings,
 * record counts, and the per-SKU errors the feed reported.
 */
using Newtonsoft.Json;
using System;

namespace TELTELIN.eCommerce
{
    public class FeedDetail
    {
        public string Feed { get; set; }
        public string Status { get; set; }
        public string Action { get; set; }
        public string CreationDate { get; set; }
        public string UpdatedDate { get; set; }
        public string Source { get; set; }
        /// <summary>
        /// The counts are nullable, so a missing count stays distinguishable from zero processed or
        /// failed records.
        /// </summary>
        public int? TotalRecords { get; set; }
        public int? ProcessedRecords { get; set; }
        public int? FailedRecords { get; set; }
        public LinioFeedError FeedErrors { get; set; }
    }

    public class LinioFeedError
    {
        /// <summary>
        /// Each LinioError ties a code and message to the SellerSku it concerns.
        /// </summary>
        [JsonConverter(typeof(SingleValueArrayConverter<LinioError>))]
        public LinioError[] Error { get; set; }
    }

    public class LinioError
    {
        public string Code { get; set; }
        public string Message { get; set; }
        public string SellerSku { get; set; }
    }
}
