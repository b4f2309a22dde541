namespace OMS.Domain.Models.Filter
{
    /// <summary>
    /// Narrows an item lookup to one customer and warehouse.
    /// </summary>
    public class CustomerFilterModel
    {
        public long? CustomerId { get; set; }

        public long? WarehouseId { get; set; }
    }
}
