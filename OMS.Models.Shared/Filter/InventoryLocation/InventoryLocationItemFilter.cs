namespace OMS.Models.Shared.Filter.InventoryLocation
{
    /// <summary>
    /// Adds item, stock and id criteria to the location filter.
    /// </summary>
    public class InventoryLocationItemFilter : InventoryLocationFilter
    {
        public long? ItemId { get; set; }

        /// <summary>
        /// load only with existing inventory
        /// </summary>
        public bool InStockOnly { get; set; }

        public IList<long> Ids { get; set; }
    }
}
