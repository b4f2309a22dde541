/*
 * Request for selling items by the ids inherited from IdsModel. Many of its options match by name
 * those of LoadSellingItemsAdditionalInfoModel. It adds a unit id and flags for the image url,
 * rate calculation, manufacturing description and deducting not-reserved quantity from in-stock.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.InventoryLocation;
using OMS.UnitOfMeasure.Models.Enums;

namespace OMS.Models.Shared.Item.SellingItem
{
    public class LoadSellingItemsByIdsModel : IdsModel
    {
        public UnitOfMeasureBusinessObjectType? UomType { get; set; }
        public long? UnitOfMeasureId { get; set; }        
        public long? CustomerId { get; set; }
        public long? VendorId { get; set; }
        public long? WarehouseId { get; set; }
        public long? AllocationWarehouseId { get; set; }
        public bool CheckOtherStock { get; set; }
        public bool LoadItemWarehouseInfo { get; set; }
        public bool CalculatePriceLevelsWithDiscount { get; set; }
        public bool NeedImageUrl { get; set; }
        public bool CalculateRate { get; set; }
        public InventoryLocationsUsingType InventoryLocationsUsingType { get; set; }
        public bool LoadPallets { get; set; }
        public bool ExcludeStorageLocations { get; set; }
        /// <summary>
        /// Like every bool here, this defaults to false, so a flag missing from the JSON means off.
        /// </summary>
        public bool DeductNotReservedQtyFromInStock { get; set; }
        public bool ShowManufacturingDescription { get; set; }
        public bool LoadAllPriceLevels { get; set; }
    }
}
