/*
 * Pairs an item id with its manufacturer SKU.
 */
namespace OMS.Models.Shared.Item.Item;

public class ItemManufacturerSkuDto
{
    public long ItemId { get; set; }

    public string ManufacturerSku { get; set; }
}
