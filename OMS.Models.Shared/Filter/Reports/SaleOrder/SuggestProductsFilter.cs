/*
 * Request body for product suggestions, with snake_case JSON keys except Algorithm, which is
 * written under "SuggestAlgorithm".
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Filter.Reports.SaleOrder
{
    public class SuggestProductsFilter
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// The sales dates and customer id are nullable and may be left unset, while TopN is a
        /// plain int that is 0 when unset.
        /// </summary>
        [JsonProperty("sales_from")]
        public DateTime? SalesFrom { get; set; }

        [JsonProperty("sales_to")]
        public DateTime? SalesTo { get; set; }

        [JsonProperty("product_ids")]
        public long[] ProductIds { get; set; }

        [JsonProperty("customer_id")]
        public long? CustomerId { get; set; }

        [JsonProperty("SuggestAlgorithm")]
        public SuggestAlgorithm Algorithm { get; set; }

        [JsonProperty("model_type")]
        public string ModelType { get; set; }

        [JsonProperty("top_n")]
        public int TopN { get; set; }

        [JsonProperty("request_url")]
        public string RequestUrl { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }
    }
}
