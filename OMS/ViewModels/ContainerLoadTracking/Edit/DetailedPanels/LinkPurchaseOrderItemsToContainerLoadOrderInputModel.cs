/*
 * Carries the warehouse and the source names that the link panel's InitData uses to preset its
 * list filters.
 */
using OMS.Models.Shared.Warehouse;
using OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels;

namespace OMS.ViewModels.ContainerLoadTracking.Edit.DetailedPanels
{
    public class LinkPurchaseOrderItemsToContainerLoadOrderInputModel 
    {
        public WarehouseDto Warehouse { get; set; }
        public string SourceNames { get; set; }
    }
}
