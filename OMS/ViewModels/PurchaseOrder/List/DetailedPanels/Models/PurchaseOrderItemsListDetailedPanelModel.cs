/*
 * Inputs for the purchase-order items panel: item types, order statuses and a landed-cost
 * exclusion flag. Null or empty lists make the panel use its default filters.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models;

public class PurchaseOrderItemsListDetailedPanelModel
{
    /// <summary>
    /// Types of item
    /// </summary>
    public IList<ItemType> ItemTypes { get; set; }

    public IList<PurchaseOrderStatus> PurchaseOrderStatuses { get; set; }

    public bool ExcludeNotLandedCostItems { get; set; }
}
