using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.FreightPacking;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.Item.SellingItem;

namespace OMS.Models.Shared.InventoryCount.Edit
{
    // Transfer data: row picked from Manage Sheet
    public class MoveFromLocationModel
    {
        public SellingItemModel Item { get; set; }
        public InventoryLocationQtyDto Location { get; set; }
        public FreightPackingDto Pallet { get; set; }
        public NameDto SaleOrder { get; set; }
        public decimal? Qty { get; set; }
        /// <summary>
        /// Qty may be negative; NotAllocated marks a negative quantity whose item was not allocated
        /// to orders.
        /// </summary>
        public bool NotAllocated { get; set; } //if this a negative qty, item was allocated to orders 
    }
}
