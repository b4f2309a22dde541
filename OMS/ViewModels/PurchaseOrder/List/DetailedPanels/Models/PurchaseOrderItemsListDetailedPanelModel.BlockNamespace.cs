/*
 * Carries the filter settings a purchase order item panel is opened with: item types, order
 * statuses and whether to exclude items that are not landed-cost items.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Enums.PurchaseOrder;

namespace OMS.ViewModels.PurchaseOrder.List.DetailedPanels.Models
{
    public class PurchaseOrderItemsListDetailedPanelModel
    {
        public IList<ItemType> ItemTypes { get; set; }
        
        public IList<PurchaseOrderStatus> PurchaseOrderStatuses { get; set; }
        
        public bool ExcludeNotLandedCostItems { get; set; }
    }
}
