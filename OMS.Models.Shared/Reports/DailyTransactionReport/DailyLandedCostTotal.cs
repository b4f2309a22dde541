/*
 * Total landed cost for one warehouse on one date; the warehouse and the total may be absent.
 */
using System;

namespace OMS.Models.Shared.Reports.DailyTransactionReport;

public class DailyLandedCostTotal
{
    public long? WarehouseId { get; set; }
    public DateTime Date { get; set; }
    public decimal? TotalLandedCost { get; set; }
}
