using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Item
{
    /// <summary>
    /// Фильтр для получения информации о safety stock qty
    /// </summary>
    public class ItemSafetyStockInfoFilter : BaseFilter
    {
        /// <summary>
        /// Each of the three ids is optional; null leaves that criterion unused.
        /// </summary>
        public long? ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
