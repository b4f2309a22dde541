using OMS.Models.Shared.Warehouse;

namespace OMS.Models.Shared.Item
{
    /// <summary>
    /// Asks for the sales of an item, to a customer or to customers of a type.
    /// </summary>
    public class ItemSaleHistoryFilter
    {
        public long ItemId { get; set; }

        public long? CustomerId { get; set; }

        public long? CustomerTypeId { get; set; }
    }

    /// <summary>
    /// One sale of an item: the store front it was sold from, its rate and quantity.
    /// </summary>
    public class ItemSaleHistoryDto
    {
        public WarehouseDto StoreFront { get; set; }

        public decimal? Rate { get; set; }

        public decimal? Qty { get; set; }
    }

    /// <summary>
    /// Asks for the shelf labels of an item in a unit of measure.
    /// </summary>
    public class ShelfLabelDataSourceRequest
    {
        public long ItemId { get; set; }

        public long? UnitOfMeasureId { get; set; }
    }
}
