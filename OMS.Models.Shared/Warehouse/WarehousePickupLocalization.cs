namespace OMS.Models.Shared.Warehouse
{
    /// <summary>
    /// Where a store hands pickup orders over, and what the customer is told about it.
    /// </summary>
    public class WarehousePickupLocalization
    {
        public string PickupLocation { get; set; }

        public string Instructions { get; set; }
    }
}
