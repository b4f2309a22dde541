/*
 * Holds the criteria for choosing items in a bulk price update, on top of the paging, ordering and
 * query fields inherited from BaseFilter. Most criteria are nullable or reference types, so any of
 * them can stay null, and the class itself runs no checks on them. Copy builds a second filter
 * carrying every property declared here plus the BaseFilter fields it lists. A caller can then
 * change one filter's scalar values without touching the other's.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Item
{
    public class BulkPriceUpdateFilter : BaseFilter
    {
        /// <summary>
        /// Starts null, as does every list property in this class, since none has an initializer.
        /// </summary>
        public IList<long> Ids { get; set; }

        public string ItemName { get; set; }

        public string Description { get; set; }

        public long? CustomerId { get; set; }

        public long? VendorId { get; set; }

        public string Barcode { get; set; }

        public PriceLevelType? PriceLevel { get; set; }

        /// <summary>
        /// Price bounds, read together with PriceLevel.
        /// </summary>
        public decimal? PriceFrom { get; set; }

        /// <summary>
        /// Either bound can be set alone; nothing here checks that PriceFrom is not above PriceTo.
        /// </summary>
        public decimal? PriceTo { get; set; }

        public long? DepartmentId { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public long? DimensionId { get; set; }

        public IList<long> ChannelIds { get; set; }

        public long? WarehouseId { get; set; }

        /// <summary>
        /// Include and exclude ranges for the last price change date.
        /// </summary>
        public DateTime? LastPriceUpdateIncludeFrom { get; set; }

        public DateTime? LastPriceUpdateIncludeTo { get; set; }

        /// <summary>
        /// The exclude pair has the same shape as the include pair: two separate nullable dates
        /// with no checks between them.
        /// </summary>
        public DateTime? LastPriceUpdateExcludeFrom { get; set; }

        public DateTime? LastPriceUpdateExcludeTo { get; set; }

        public BusinessObjectType? SourceType { get; set; }

        public string SourceNumber { get; set; }

        public IList<long> SizeIds { get; set; }

        /// <summary>
        /// Used together with SizeIds; the same pairing holds for colors.
        /// </summary>
        public bool IncludeAllSizes { get; set; }

        public IList<long> ColorIds { get; set; }

        public bool IncludeAllColors { get; set; }

        public long? ItemSetId { get; set; }

        /// <summary>
        /// The new filter shares the same list instances as this one, so changing a list through
        /// either filter changes it for both.
        /// </summary>
        public BulkPriceUpdateFilter Copy()
        {
            // Built with an object initializer, so only the properties named here carry over; a
            // property added later to this class or to BaseFilter stays at its default in the copy
            // unless it is listed. Scalars and strings are independent afterwards: setting the
            // copy's PriceFrom from 10 to 20 leaves the original at 10. Unqualified names in the
            // BaseFilter block read this instance, the same as this.X.
            return new BulkPriceUpdateFilter
            {
                WarehouseId = this.WarehouseId,
                Barcode = this.Barcode,
                BrandIds = this.BrandIds,
                CategoryIds = this.CategoryIds,
                ChannelIds = this.ChannelIds,
                DepartmentId = this.DepartmentId,
                Description = this.Description,
                DimensionId = this.DimensionId,
                Ids = this.Ids,
                PriceFrom = this.PriceFrom,
                PriceTo = this.PriceTo,
                ItemClassIds = this.ItemClassIds,
                ItemName = this.ItemName,
                LastPriceUpdateExcludeFrom = this.LastPriceUpdateExcludeFrom,
                LastPriceUpdateExcludeTo = this.LastPriceUpdateExcludeTo,
                LastPriceUpdateIncludeFrom = this.LastPriceUpdateIncludeFrom,
                LastPriceUpdateIncludeTo = this.LastPriceUpdateIncludeTo,
                VendorId = this.VendorId,
                CustomerId = this.CustomerId,
                PriceLevel = this.PriceLevel,
                SizeIds = this.SizeIds,
                IncludeAllSizes = this.IncludeAllSizes,
                ColorIds = this.ColorIds,
                IncludeAllColors = this.IncludeAllColors,
                ItemSetId = this.ItemSetId,
                SourceType = this.SourceType,
                SourceNumber = this.SourceNumber,
                //BaseFilter
                Take = Take,
                CurrentId = CurrentId,
                IsExtendedSearch = IsExtendedSearch,
                OrderBy = OrderBy,
                OrderDirection = OrderDirection,
                Query = Query,
                Skip = Skip,
                UpdatedFrom = UpdatedFrom,
                UpdatedTo = UpdatedTo,
                UtcHourOffSet = UtcHourOffSet
            };
        }
    }
}
