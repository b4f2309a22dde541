using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.InventoryLocation
{
    public class InventoryReturnLocationFilter : NameFilter
    {
        public long? ItemId { get; set; }

        /// <summary>
        /// Purchase order line or vendor credit line that the return is made from.
        /// </summary>
        public long? PurchaseOrderItemId { get; set; }

        public long? VendorCreditItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        public long? WarehouseId { get; set; }

        /// <summary>
        /// Loads locations even when they hold no stock.
        /// </summary>
        public bool ForceLoadEmptyLocations { get; set; }

        /// <summary>
        /// Список конкретных локаций для показания на фронте
        /// </summary>
        public IList<long> LocationIds { get; set; }

        public IList<long> ItemIds { get; set; }

        /// <summary>
        /// Пропустить айтемы с qty = 0 (при наличии lotNumber)
        /// </summary>
        public bool SkipZeroQty { get; set; }
    }
}
