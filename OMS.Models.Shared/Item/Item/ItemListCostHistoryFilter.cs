namespace OMS.Models.Shared.Item.Item
{
    /// <summary>
    /// Cost history of one selling item, optionally for one customer.
    /// </summary>
    public class ItemListCostHistoryFilter
    {
        public long ItemId { get; set; }

        public long? CustomerId { get; set; }
    }
}
