/*
 * Pallet criteria for movements. WarehouseId is a plain long that defaults to 0. PalletsTake is a
 * nullable count kept apart from the inherited Take.
 */
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.LocationMovement
{
    public class MovementPalletFilter : NameFilter
    {
        /// <summary>
        /// Обязательное поле склад фромы
        /// </summary>
        public long WarehouseId { get; set; }

        public long? ItemId { get; set; }

        public bool InStockOnly { get; set; }

        public int? PalletsTake { get; set; }

        public bool SplitPerPallet { get; set; }
    }
}
