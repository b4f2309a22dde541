/*
 * Serialized with snake_case JSON names such as "sales_from" and "request_url". Both dates are
 * nullable, so either bound can be left null.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.SaleOrder.Scoring;

public class SalesShippingScoreTrainFilter
{
    [JsonProperty("key")]
    public string Key { get; set; }
    [JsonProperty("sales_from")]
    public DateTime? SalesFrom { get; set; }
    [JsonProperty("sales_to")]
    public DateTime? SalesTo { get; set; }
    [JsonProperty("request_url")]
    public string RequestUrl { get; set; }
    [JsonProperty("domain")]
    public string Domain { get; set; }
}
