using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter.Interfaces.Vendor;

namespace OMS.Models.Shared.Item.Filters
{
    /// <summary>
    /// ItemId is non-nullable, so it is always sent and scopes the history to one item.
    /// </summary>
    public class InventoryHistoryFilter : BaseFilter, IVendorCodeFilter
    {
        /// <summary>
        /// Item id for picking an inventory history of particular item 
        /// </summary>
        public long ItemId { get; set; }

        /// <summary>
        /// If passed and UnitOfMeasureId than the `quantity` will be parsed to this unit of measure
        /// </summary>
        public long? WarehouseId { get; set; }


        /// <summary>
        /// If passed and WarehouseId than the `quantity` will be parsed to this unit of measure
        /// </summary>
        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// This is indicates that we should see only items Which are are present in stock
        /// </summary>
        public bool OnlyInStock { get; set; }
        
        /// <summary>
        /// Indicate should we load Vendor Code for each item or not
        /// </summary>
        public bool LoadVendorCode { get; set; }
    }
}
