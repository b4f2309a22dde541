/*
 * Asks for count rows built from an item search filter, with options to preset or skip location.
 */
namespace OMS.Models.Shared.InventoryCount.Edit.Search
{
    public class CreateInventoryCountOrderItemsFromSearchModel
    {
        public InventoryCountOrderSearchItemFilter Filter { get; set; }
        public long? PresetLocationId { get; set; }
        public bool IsPresetLocation { get; set; }
        public bool SkipLocation { get; set; }
    }
}
