/*
 * Serializes with Newtonsoft.Json under the fixed names "key" and "orders", so renaming the C#
 * properties does not change the JSON.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Reports.SaleOrder;

namespace OMS.Models.Shared.SaleOrder.Scoring;

public class SalesShippingScoreOrderFilter
{
    [JsonProperty("key")]
    public string Key { get; set; }
    [JsonProperty("orders")]
    public IList<CustomerSalesShippingTransactionDto> Orders { get; set; }
}
