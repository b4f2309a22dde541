/*
 * Counts and totals open sales orders by stage: in process, ready to ship and partial ship.
 * Separate hold-to-ship figures and not-reserved figures for in process and ready to ship sit
 * alongside them. Two unserialized sums combine the three main stages.
 */
using Newtonsoft.Json;

namespace OMS.Models.Shared.Dashboard.BlockModels;

public class OpenSaleOrdersModel
{
    // In Process
    public int InProcessCount { get; set; }
    public decimal InProcessTotal { get; set; }

    // Ready To Ship
    public int ReadyToShipCount { get; set; }
    public decimal ReadyToShipTotal { get; set; }
    public int HoldToShipCount { get; set; }
    public decimal HoldToShipTotal { get; set; }

    // Partial Ship
    public int PartialShipCount { get; set; }
    public decimal PartialShipTotal { get; set; }

    // Not Reserved
    public int InProcessNotReservedCount { get; set; }
    public decimal InProcessNotReservedTotal { get; set; }
    public int ReadyToShipNotReservedCount { get; set; }
    public decimal ReadyToShipNotReservedTotal { get; set; }

    /// <summary>
    /// Sums only the three main stages; hold-to-ship and not-reserved counts are left out. For
    /// example, 3 in process, 5 ready and 2 partial give 10.
    /// </summary>
    [JsonIgnore]
    public int TotalCount => InProcessCount + ReadyToShipCount + PartialShipCount;

    /// <summary>
    /// Adds the same three stage totals for amounts. Like TotalCount, it is omitted from JSON and
    /// recomputed on each read.
    /// </summary>
    [JsonIgnore]
    public decimal TotalAmount => InProcessTotal + ReadyToShipTotal + PartialShipTotal;
}
