/*
 * Totals for the order delete logs report; TotalAmounts and TotalCount are JsonIgnore aliases of
 * OrderAmount and OrderCount, so only the latter two are serialized.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Reports;

public class OrderDeleteLogsReportTotalsDto
{
    [JsonIgnore]
    public decimal TotalAmounts => OrderAmount;

    public int OrderCount { get; set; }
    public decimal OrderAmount { get; set; }
    [JsonIgnore]
    public int TotalCount => OrderCount;
}
