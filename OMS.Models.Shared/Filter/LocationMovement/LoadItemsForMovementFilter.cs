/*
 * Criteria for loading items for a movement. WarehouseId is a plain long, so it is 0 when omitted,
 * while the item, location and pallet ids stay null.
 */
using OMS.Models.Shared.Base.Filter;


namespace OMS.Models.Shared.Filter.LocationMovement
{
    public class LoadItemsForMovementFilter : NameFilter
    {
        /// <summary>
        /// обязательное поле, склад фромы
        /// </summary>
        public long WarehouseId { get; set; }

        public long? ItemId { get; set; }

        public long? InventoryLocationId { get; set; }

        public long? PalletId { get; set; }
    }
}
