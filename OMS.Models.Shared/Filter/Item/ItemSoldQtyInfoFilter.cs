using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter.Item
{
    /// <summary>
    /// Фильтр для получения информации о sold qty
    /// </summary>
    public class ItemSoldQtyInfoFilter : BaseFilter
    {
        /// <summary>
        /// Item, warehouse and unit of measure that the sold quantity is counted for.
        /// </summary>
        public long? ItemId { get; set; }

        public long? WarehouseId { get; set; }

        public long? UnitOfMeasureId { get; set; }

        /// <summary>
        /// Включая нетрекабл item
        /// (дополнительный подсчет количества стоума)
        /// </summary>
        public bool IncludeNonTrackable { get; set; }
    }
}
