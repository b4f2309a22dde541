using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.InventoryLocation
{
    public class InventoryReceiveLocationFilter : NameFilter
    {
        public long? ItemId { get; set; }

        public IList<long> ItemIds { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? WarehouseId { get; set; }

        /// <summary>
        /// Minimum quantity in stock; null means there is no minimum.
        /// </summary>
        public decimal? MinAvailableInStockQty { get; set; }

        /// <summary>
        /// Starts out empty, never null.
        /// </summary>
        public IList<long> IncludeLocationIds { get; set; } = new List<long>();

        /// <summary>
        /// Locations left out of the result, such as the one a line is already picked from; null
        /// leaves none out.
        /// </summary>
        public IList<long> ExcludeLocationIds { get; set; }

        public bool ShowWithZeroQty { get; set; }

        public bool LoadPalletsCount { get; set; }

        /// <summary>
        /// Исключить стораж локации
        /// </summary>
        public bool ExcludeStorageLocations { get; set; }
    }
}
