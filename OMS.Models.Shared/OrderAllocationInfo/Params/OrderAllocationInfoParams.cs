using System.Collections.Generic;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.Models.Shared.ItemReceipt;

namespace OMS.Models.Shared.OrderAllocationInfo.Params
{
    /// <summary>
    /// Quantity and location details for one order item, used to work out total units.
    /// </summary>
    public class ItemTotalUnitsInfoParam
    {
        public long? OrderItemId { get; set; }
        public string ItemName { get; set; }
        public decimal? OrderedQty { get; set; }
        public decimal? ReceivedQty { get; set; }
        public InventoryLocationDto InventoryLocation { get; set; }
        public IList<ItemReceiptItemLocationInfoModel> LocationsInfo { get; set; }
    }

    /// <summary>
    /// Options for loading allocation info. The two Only flags each narrow the result.
    /// </summary>
    public class LoadOrderAllocationInfoParam
    {
        /// <summary>
        /// Picklist Id
        /// </summary>
        public long? Id { get; set; }

        /// <summary>
        /// If request from transfer, trackers should be excluded
        /// </summary>
        public bool FromTransfer { get; set; }

        /// <summary>
        /// Leaves the sale stores out of the allocation.
        /// </summary>
        public bool ExcludeSaleType { get; set; }

        /// <summary>
        /// Ids
        /// </summary>
        public IdsModel Ids { get; set; }

        /// <summary>
        /// Merge by (item/item location , ...)
        /// </summary>
        public bool Merge { get; set; }

        /// <summary>
        /// Total units info
        /// </summary>
        public IList<ItemTotalUnitsInfoParam> TotalUnits { get; set; }

        /// <summary>
        /// Description Items
        /// </summary>
        public IList<LoadOrderAllocationInfoParamItemModel> DescriptionItems { get; set; }
        
        /// <summary>
        /// Allocated to stock only
        /// </summary>
        public bool AllocatedToStockOnly { get; set; }
        
        /// <summary>
        /// Allocated to order only
        /// </summary>
        public bool AllocatedToOrderOnly { get; set; }
        
        /// <summary>
        /// Show additional filters
        /// </summary>
        public bool ShowAdditionalFilters { get; set; }
    }

    /// <summary>
    /// Description override for the item with the given Id.
    /// </summary>
    public class LoadOrderAllocationInfoParamItemModel
    {
        public long? Id { get; set; }
        public string Description { get; set; }
    }
}
