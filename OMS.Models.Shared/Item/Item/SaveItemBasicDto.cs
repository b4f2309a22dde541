/*
 * Carries the basic editable fields of an item: name, descriptions, barcode, part number, image
 * and type.
 */
namespace OMS.Models.Shared.Item.Item;

public class SaveItemBasicDto
{
    public long ItemId { get; set; }

    public string Name { get; set; }

    public string Description { get; set; }

    public string Barcode { get; set; }

    public string ManufacturerPartNumber { get; set; }

    public long? ImageId { get; set; }

    public string SecondaryDescription { get; set; }

    public OMS.Shared.Common.Enums.Item.ItemType Type { get; set; }
}
