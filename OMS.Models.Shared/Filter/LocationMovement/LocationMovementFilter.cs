using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Item.Item.ItemLocationSearch;
using OMS.Models.Shared.LocationMovement;

namespace OMS.Models.Shared.Filter.LocationMovement
{
    /// <summary>
    /// Search criteria for location movements; NameFilter supplies the name text and paging.
    /// </summary>
    public class LocationMovementFilter : NameFilter
    {
        /// <summary>
        /// Every list starts empty rather than null, so callers can add to it or loop over it
        /// without null checks.
        /// </summary>
        public LocationMovementFilter()
        {
            this.Ids = new List<long>();
            this.ItemLocations = new List<ItemLocationPairDto>();
            this.PalletIds = new List<long>();
            this.ItemClassIds = new List<long>();
            this.BrandIds = new List<long>();
            this.CategoryIds = new List<long>();
            this.DepartmentIds = new List<long>();
            this.LocationMovementList = new List<LocationMovementListItemDto>();
        }

        /// <summary>
        /// Item and location pairs to match exactly.
        /// </summary>
        public IList<ItemLocationPairDto> ItemLocations { get; set; }

        public IList<long> Ids { get; set; }

        public IList<long> PalletIds { get; set; }

        public DateTime? DateFrom { get; set; }

        public DateTime? DateTo { get; set; }

        public string SourceNumber { get; set; }

        public string OrderNumber { get; set; }

        public long? WarehouseId { get; set; }

        public long? LocationId { get; set; }

        /// <summary>
        /// Limits results to stock that is available.
        /// </summary>
        public bool OnlyAvailable { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public bool FilterByPresetLocation { get; set; }

        /// <summary>
        /// WMS 2.0 replenishment key to distinguish either filter going from replenishment screen or not
        /// </summary>
        public bool IsReplanishment { get; set; }

        /// <summary>
        /// WMS 2.0 not auto suggest key to distinguish either going to filter item text or not
        /// </summary>
        public bool NotAutoSuggest { get; set; }

        /// <summary>
        /// WMS 2.0 show available key to distinguish either going to include available locations or not
        /// </summary>
        public bool ShowAvailable { get; set; }

        /// <summary>
        /// WMS 2.0 TRS
        /// </summary>
        public bool HasLocationTo { get; set; }

        /// <summary>
        /// Used together with HasLocationTo.
        /// </summary>
        public bool EmptyLocationTo { get; set; }

        public IList<LocationMovementListItemDto> LocationMovementList { get; set; }
    }
}
