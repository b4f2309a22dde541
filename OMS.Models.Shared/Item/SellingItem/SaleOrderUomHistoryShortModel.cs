namespace OMS.Models.Shared.Item.SellingItem
{
    /// <summary>
    /// A unit of measure an item was sold in on an earlier sale order: the unit chosen and the
    /// main unit it converts to.
    /// </summary>
    public class SaleOrderUomHistoryShortModel
    {
        public long SecondaryUnitOfMeasureId { get; set; }

        public long MainUnitOfMeasureId { get; set; }
    }
}
