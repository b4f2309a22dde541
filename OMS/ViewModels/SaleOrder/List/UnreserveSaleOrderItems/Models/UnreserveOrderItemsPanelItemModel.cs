/*
 * Carries one line to unreserve into the panel: its sale order or transfer order line id plus its
 * suggested inventory locations.
 */
using OMS.Models.Shared.InventoryLocation;
using System.Collections.Generic;

namespace OMS.ViewModels.SaleOrder.List.UnreserveSaleOrderItems.Models
{
    public class UnreserveOrderItemsPanelItemModel
    {

        public long? SaleOrderItemId { get; set; }
        public long? TransferOrderItemId { get; set; }
        public IList<InventoryLocationQtyDto> SuggestedLocations { get; set; }
    }
}
