/*
 * Request to move a quantity of one item from one inventory location to another, with optional
 * case-pack figures, unit of measure and pallet ids; every field is nullable.
 */
namespace OMS.Models.Shared.LocationMovement
{
    public class MoveItemModel
    {
        public long? ItemId { get; set; }

        public long? InventoryLocationFromId { get; set; }

        public long? InventoryLocationToId { get; set; }

        public decimal? Qty { get; set; }

        public decimal? QtyCasePack { get; set; }

        public decimal? CasePack { get; set; }
        
        public long? UnitOfMeasureId { get; set; }

        public long? PalletId { get; set; }

        public long? PalletFromId { get; set; }

        public long? PalletToId { get; set; }
    }
}
