/*
 * Describes one place where an item is stocked: warehouse, location name and id, quantity there
 * with its unit, whether it is the item's default location, the default's name and an image id.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item.Item.ItemLocationSearch
{
    public class ItemLocationSearchDto : NameDescriptionDto
    {
        public long WarehouseId { get; set; }
        public string? WarehouseName { get; set; }
        public string Location { get; set; }
        public decimal LocationQty { get; set; } // In stock qty
        public string? UnitOfMeasure { get; set; } // Abbreviation
        public bool IsDefaultLocation { get; set; }
        public string? DefaultLocation { get; set; } // default location - string
        public long? ImageId { get; set; }
        public long? LocationId { get; set; }
    }
}
