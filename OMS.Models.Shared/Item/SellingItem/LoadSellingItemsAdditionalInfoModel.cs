/*
 * Request for extra data on the selling items in Ids. It is scoped by nullable customer, vendor,
 * warehouse and allocation warehouse ids. Flags choose which parts to load: warehouse info,
 * dimensions, custom fields, pallets and all price levels. Inventory location options narrow which
 * locations are used.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.CartonCBMRules;
using OMS.Models.Shared.InventoryLocation;
using OMS.UnitOfMeasure.Models.Enums;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class LoadSellingItemsAdditionalInfoModel
    {
        public IList<long> Ids { get; set; }
        public UnitOfMeasureBusinessObjectType? UomType { get; set; }
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public bool CheckOtherStock { get; set; }
        public bool LoadItemWarehouseInfo { get; set; }
        public bool CalculatePriceLevelsWithDiscount { get; set; }
        public bool ForReturnOrder { get; set; }
        public bool LoadDimensionsInfo { get; set; }
        public bool LoadCustomFieldAndDictionaries { get; set; }
        /// <summary>
        /// A list of location ids with no initializer, so it is null unless it is set.
        /// </summary>
        public IList<long> InventoryLocations { get; set; }
        public bool NotLoadDefaultLocations { get; set; }
        public InventoryLocationsUsingType InventoryLocationsUsingType { get; set; }
        
        /// <summary>
        /// Newtonsoft ignores FoundRule and EcommerceEnabled, so neither can arrive in a JSON
        /// request. Code must set them, and they stay null and false otherwise.
        /// </summary>
        [JsonIgnore]
        public CartonCBMRuleDto FoundRule { get; set; }
        [JsonIgnore]
        public bool EcommerceEnabled { get; set; }
        public bool LoadPallets { get; set; }
        public bool ExcludeStorageLocations { get; set; }
        public bool LoadAllPriceLevels { get; set; }
    }
}
