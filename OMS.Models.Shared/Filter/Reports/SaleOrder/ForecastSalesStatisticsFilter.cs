/*
 * Request body for forecast sales statistics, written with snake_case JSON keys through Newtonsoft
 * attributes; unlike the report filters here, it has no base filter.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Filter.Reports.SaleOrder
{
    public class ForecastSalesStatisticsFilter
    {
        [JsonProperty("key")]
        public string Key { get; set; }

        /// <summary>
        /// The three dates and two ids are non-nullable, so each always has a value: left unset, a
        /// date is DateTime.MinValue and an id is 0.
        /// </summary>
        [JsonProperty("sales_from")]
        public DateTime SalesFrom { get; set; }

        [JsonProperty("sales_to")]
        public DateTime SalesTo { get; set; }

        [JsonProperty("forecast_to")]
        public DateTime ForecastTo { get; set; }

        [JsonProperty("product_id")]
        public long ProductId { get; set; }

        [JsonProperty("warehouse_id")]
        public long WarehouseId { get; set; }

        [JsonProperty("model_type")]
        public string ModelType { get; set; }

        [JsonProperty("request_url")]
        public string RequestUrl { get; set; }

        [JsonProperty("domain")]
        public string Domain { get; set; }
    }
}
