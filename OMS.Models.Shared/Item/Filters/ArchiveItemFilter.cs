/*
 * Carries optional search criteria for archived items, adding description and manufacture-number
 * text, A/B/C price, cost and list-cost ranges, classification ids, sync settings and a linked
 * regular item to the inherited name filter. It has no logic of its own; each criterion is a
 * nullable property, so an unset field stays null.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.ArchiveItem;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Filters
{
    public class ArchiveItemFilter : NameFilter
    {
        public string? Description { get; set; }
        public string? ManufactureNumber { get; set; }

        #region Price filters

        /// <summary>
        /// Each range is a pair of independent nullable bounds, so a lower or an upper limit can be
        /// given without the other.
        /// </summary>
        public decimal? PriceAFrom { get; set; }
        public decimal? PriceATo { get; set; }

        public decimal? PriceBFrom { get; set; }
        public decimal? PriceBTo { get; set; }

        public decimal? PriceCFrom { get; set; }
        public decimal? PriceCTo { get; set; }

        public decimal? CostFrom { get; set; }
        public decimal? CostTo { get; set; }

        #endregion

        #region List Cost

        public decimal? ListCostFrom { get; set; }
        public decimal? ListCostTo { get; set; }

        #endregion

        #region Classification

        public ItemType? ItemType { get; set; }
        public long? DepartmentId { get; set; }
        public IList<long>? BrandIds { get; set; }
        public IList<long>? CategoryIds { get; set; }
        public IList<long>? ItemClassIds { get; set; }

        #endregion

        #region QB Settings

        public ItemSyncRuleType? SyncRule { get; set; }

        /// <summary>
        /// Being a nullable bool, this has three states: null, true and false.
        /// </summary>
        public bool? ShowOnlySyncToQb { get; set; }

        #endregion

        public long? ReplaceOnSyncItemId { get; set; }

        public LinkedRegularItem? LinkedRegularItem { get; set; }

        /// <summary>
        ///Only for one external association
        /// </summary>
        public IList<Guid>? Ids { get; set; }
    }
}
