namespace OMS.Models.Shared.InventoryLocation
{
    /// <summary>
    /// One part of a line's quantity split across locations.
    /// </summary>
    public class SplitLocationModel
    {
        public bool IsPrimary { get; set; } //Indicates that cost and price by location should be considered
        public long InventoryLocationId { get; set; }
        public decimal Qty { get; set; }

        public long? UnitOfMeasureId { get; set; }
        public decimal? ItemCost { get; set; }
    }
}
