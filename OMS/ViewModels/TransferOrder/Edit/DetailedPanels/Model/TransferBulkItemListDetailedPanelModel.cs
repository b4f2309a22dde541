/*
 * Holds the item types and the source and destination warehouses for a bulk item list panel;
 * nothing is initialized, so each property may be null.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;

namespace OMS.ViewModels.TransferOrder.Edit.DetailedPanels.Model
{
    public class TransferBulkItemListDetailedPanelModel
    {
        public IList<ItemType> ItemTypes { get; set; }
        public WarehouseDto WarehouseFrom { get; set; }
        public WarehouseDto WarehouseTo { get; set; }
    }
}
