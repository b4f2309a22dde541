/*
 * Collects the ids produced or touched by a reservation run in six lists, and the constructor
 * creates every one of them empty. Only InventoryAdjustmentIds is written by Newtonsoft.Json. The
 * other five are marked JsonIgnore, so they stay on the in-process object and are left out of any
 * serialized output.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

namespace OMS.Models.Shared.SaleOrder.ReserveInfo;

public class ReserveItemsResult
{
    public ReserveItemsResult()
    {
        this.OrderIds = new List<long>();
        this.NewOrderIds = new List<long>();
        this.InventoryAdjustmentIds = new List<long>();
        this.NegativeSaleOrderIds = new List<long>();
        this.NegativeTransferOrderIds = new List<long>();
        this.AutoShipByOrderIds = new List<long>();
    }

    public List<long> InventoryAdjustmentIds { get; set; }

    [JsonIgnore]
    public List<long> AutoShipByOrderIds { get; set; }

    [JsonIgnore]
    public List<long> OrderIds { get; set; }

    [JsonIgnore]
    public List<long> NewOrderIds { get; set; }

    [JsonIgnore]
    public List<long> NegativeSaleOrderIds { get; set; }

    [JsonIgnore]
    public List<long> NegativeTransferOrderIds { get; set; }
}
