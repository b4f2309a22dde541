/*
 * Location movement history criteria: an id list, a date range, batch and source numbers,
 * warehouse and pallet ids, and lists of item classes, brands, departments and categories.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.LocationMovement
{
    public class LocationMovementHistoryFilter : NameFilter
    {
        /// <summary>
        /// No constructor fills these lists, unlike LocationMovementFilter, so each one stays null
        /// until it is set.
        /// </summary>
        public IList<long> Ids { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public string BatchNumber { get; set; }

        public string SourceNumber { get; set; }

        public long? WarehouseId { get; set; }

        public long? PalletId { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public IList<long> CategoryIds { get; set; }
    }
}
