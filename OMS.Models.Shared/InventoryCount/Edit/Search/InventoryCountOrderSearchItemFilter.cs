/*
 * Item search criteria for building count rows, adding stock, brand, category, department, item
 * class, warehouse, location, pallet and adjustment-date filters to the inherited name filter.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.InventoryCount.Edit.Search
{
    public class InventoryCountOrderSearchItemFilter : NameFilter
    {
        public ActiveState ActiveState { get; set; }
        public bool OnlyInStock { get; set; }
        public bool LowSafetyStock { get; set; }
        /// <summary>
        /// Each IncludeAll flag sits beside its own id list below; DepartmentIds has no matching
        /// flag.
        /// </summary>
        public bool IncludeAllBrands { get; set; }
        public bool IncludeAllCategories { get; set; }
        public bool IncludeAllItemClasses { get; set; }
        public IList<long> BrandIds { get; set; }
        public IList<long> CategoryIds { get; set; }
        public IList<long> DepartmentIds { get; set; }
        public IList<long> ItemClassIds { get; set; }
        public long? WarehouseId { get; set; }
        public bool SplitByLocation { get; set; }
        /// <summary>
        /// Both bounds are nullable, so a filter can carry either one, both or neither.
        /// </summary>
        public DateTime? AdjustmentDateFrom { get; set; }
        public DateTime? AdjustmentDateTo { get; set; }
        public IList<long> FilterLocations { get; set; }
        public IList<long> FilterPallets { get; set; }
        public IList<long> ItemIds { get; set; }
    }
}
