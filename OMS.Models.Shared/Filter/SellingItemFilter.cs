/*
 * Criteria for searching items that can be sold, built on NameFilter, so the search text travels
 * in the inherited Name along with inherited paging. Most members are switches that widen or
 * narrow the search or ask for extra data to be loaded. The rest are id lists for brands,
 * categories, departments, item classes, warehouses and locations. Lists start as null, since none
 * has an initializer. Three switches are hidden from JSON and can only be set in code.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Item;
using OMS.Shared.Common.Extensions;
using OMS.UnitOfMeasure.Models.Enums;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace OMS.Models.Shared.Filter
{
    public class SellingItemFilter : NameFilter
    {
        /// <summary>
        /// Leaves every member at its default: null lists and ids, and false switches.
        /// </summary>
        public SellingItemFilter()
        {
        }

        /// <summary>
        /// Fills the inherited Name, Skip and Take for a paged name search; for example ("bolt", 0,
        /// 20) sets Name "bolt", Skip 0 and Take 20, and all other members keep their defaults.
        /// </summary>
        public SellingItemFilter(string name, long skip, long take)
        {
            Name = name;
            Skip = skip;
            Take = take;
        }

        #region data

        public bool IncludeGroups { get; set; }
        public bool IncludeAssemblyItems { get; set; }

        public UnitOfMeasureBusinessObjectType? UomType { get; set; }

        /// <summary>
        /// WarehouseId, AllocationWarehouseId and the WarehouseIds list are separate criteria, and
        /// setting one does not fill the others.
        /// </summary>
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public IList<long> WarehouseIds { get; set; }

        public bool CheckOtherStock { get; set; }
        public bool ForceLoadRawMaterials { get; set; }

        /// <summary>
        /// Newtonsoft.Json ignores it, so request JSON cannot turn raw material selling on and code
        /// must set it.
        /// </summary>
        [JsonIgnore]
        public bool SellingRawMaterials { get; set; }

        public IList<long> BrandIds { get; set; }

        public IList<long> CategoryIds { get; set; }

        public IList<long> DepartmentIds { get; set; }

        public IList<long> ItemClassIds { get; set; }

        public IList<long> SkipIds { get; set; }

        #endregion

        /// <summary>
        /// A concrete List, unlike the IList members, and null when no item types are given.
        /// </summary>
        public List<ItemType> Types { get; set; }
        public bool CalculateRate { get; set; }
        /// <summary>
        /// MobileSearch and SortItemByDescription are likewise ignored by Newtonsoft.Json and can
        /// only be set in code.
        /// </summary>
        [JsonIgnore]
        public bool MobileSearch { get; set; }
        [JsonIgnore]
        public bool SortItemByDescription { get; set; }
        public bool LoadItemWarehouseInfo { get; set; }
        public bool LoadAdditionalInfo { get; set; }
        public bool NotLoadDefaultLocations { get; set; }
        public bool ShowInStockOnly { get; set; }
        public bool ShowOnMarketplaceOnly { get; set; }
        public bool ShowOnlyServiceItems { get; set; }

        /// <summary>
        /// Each stock bound is nullable and is set on its own.
        /// </summary>
        public decimal? StockFrom { get; set; }
        public decimal? StockTo { get; set; }
        public bool SearchOnlyByName { get; set; }
        public bool SearchOnlyByBarcode { get; set; }
        public bool SearchGiftCardItem { get; set; }
        public bool SearchVoucherItem { get; set; }

        public bool SearchFreightItem { get; set; }
        public bool SearchHeaderItem { get; set; }
        public bool CalculatePriceLevelsWithDiscount { get; set; }

        public bool ShowManufacturingDescription { get; set; }
        public bool NeedImageUrl { get; set; }
        public bool ShowWithInactive { get; set; }
        public bool OnlyLinkedToSlt { get; set; }
        public bool OnlyAvailableToLinkToSlt { get; set; }

        /// <summary>
        /// Search item by Manufacturing SKU ID when Skip Number is checked and search criteria is numeric
        /// </summary>
        public bool UseManufacturingSkuNumberOnItemSearch { get; set; }
        public bool ExcludeDiscountItems { get; set; }
        public IList<long> InventoryLocations { get; set; }
        public bool NeedOnlyMisc { get; set; }
        public bool ExcludeItemForCurrentStoreOnPOSnMobile { get; set; }
        public bool ReplaceOnSyncItemsOnly { get; set; }
        public bool LoadPallets { get; set; }
        public bool ExcludeStorageLocations { get; set; }
        public bool DeductNotReservedQtyFromInStock { get; set; }
        public bool DonNotUpdateRate { get; set; }
        public bool LoadLastPrice { get; set; }
        public bool LoadAllPriceLevels { get; set; }
        public bool MasterItemsOnly { get; set; }
    }
}
