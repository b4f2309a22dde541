/*
 * Settings for an item list detailed panel: the item types to show, whether the actions bar is
 * hidden, and a default warehouse.
 */
using OMS.Models.Shared.Warehouse;
using OMS.Shared.Common.Enums.Item;
using System.Collections.Generic;

namespace OMS.ViewModels.Item.DetailedPanels.Models
{
    public class ItemListDetailedPanelModel
    {
        public IList<ItemType> ItemTypes { get; set; }

        public bool HideActionsBar { get; set; }

        public WarehouseDto DefaultWarehouse { get; set; }
    }
}
