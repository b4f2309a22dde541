/*
 * Carries the filters a sale order item picker panel applies before first loading its list; null
 * or empty lists fall back to default item types and buckets.
 */
using System.Collections.Generic;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.SaleOrder.DetailedPanels.Models;

public class SaleOrderItemsListDetailedPanelModel
{
    public IList<ItemType> ItemTypes { get; set; }
    public IList<Shared.Common.Enums.SaleOrder.SaleOrderBucket> SaleOrderBuckets { get; set; }
    public bool ExcludeNotLandedCostItems { get; set; }
}
