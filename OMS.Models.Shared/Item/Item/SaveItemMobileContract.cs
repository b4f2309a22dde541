/*
 * Carries the item fields a mobile client can save: name, image, descriptions, part number, note
 * and type. It also carries price levels, barcodes to keep or add, and barcode ids to remove.
 */
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.Pricing;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item.Item;

public class SaveItemMobileContract : BaseDto
{
    public string Name { get; set; }

    public long? ImageId { get; set; }

    public string Description { get; set; }

    public string SecondaryDescription { get; set; }

    public string ManufacturerPartNumber { get; set; }

    public string InternalNote { get; set; }

    public ItemType Type { get; set; }

    public IList<ItemPriceLevelContract> ItemPriceLevels { get; set; }

    public IList<ItemBarcodeDto> ItemBarcodes { get; set; }

    public IList<long> RemoveBarcodeIds { get; set; }
}
