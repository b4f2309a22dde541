/*
 * Carries the settings for the inventory details report: item, stock status, origin and
 * destination warehouses, inventory ids, transfer status, transfer number and a search string.
 * Copy builds a second filter from the paging, ordering and selection values.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Enums.Item;
using OMS.Shared.Common.Enums.TransferOrder;

namespace OMS.Models.Shared.Filter.Reports
{
    public class InventoryDetailsReportFilter : BaseReportFilter
    {
        public long? ItemId { get; set; }

        public ItemStockInfoType? Status { get; set; }

        public IList<long> OriginWarehouseIds { get; set; }

        public IList<long> DestinationWarehouseIds { get; set; }

        /// <summary>
        /// Inventory ids are strings, while the other ids in this filter are longs.
        /// </summary>
        public IList<string> InventoryIds { get; set; }

        public TransferOrderStatus? TransferStatus { get; set; }
        public bool DisplayAllocatedOnSo { get; set; }
        public string SearchString { get; set; }
        public string TransferNumber { get; set; }

        /// <summary>
        /// The copy takes paging, query, ordering and the update range, together with the item,
        /// status, warehouse, inventory id, transfer status and allocation values. The warehouse
        /// and inventory lists are the same instances as in the source, so editing them through
        /// either filter affects both.
        /// </summary>
        public InventoryDetailsReportFilter Copy()
        {
            return new InventoryDetailsReportFilter
            {
                Skip = Skip,
                Take = Take,
                Query = Query,
                OrderBy = OrderBy,
                OrderDirection = OrderDirection,
                UpdatedFrom = UpdatedFrom,
                UpdatedTo = UpdatedTo,
                IsExtendedSearch = IsExtendedSearch,
                ItemId = ItemId,
                Status = Status,
                OriginWarehouseIds = OriginWarehouseIds,
                DestinationWarehouseIds = DestinationWarehouseIds,
                InventoryIds = InventoryIds,
                TransferStatus = TransferStatus,
                DisplayAllocatedOnSo = DisplayAllocatedOnSo
            };
        }
    }
}
