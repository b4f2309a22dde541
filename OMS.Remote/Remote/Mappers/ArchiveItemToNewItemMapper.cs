/*
 * Turns an archived item into the InitNewItemModel that starts a new item, carrying its name,
 * codes, costs, vendor, image and sync flag and linking back to it through ArchiveItemId. Price
 * levels and item type go through two helpers that fill gaps and narrow the type.
 */
using OMS.Models.Shared.Item.Item.Params;
using OMS.Models.Shared.Item.Item;
using System.Collections.Generic;
using OMS.Models.Shared.Item.Pricing;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Remote.Mappers;

public class ArchiveItemToNewItemMapper
{
    /// <summary>
    /// A null archive item gives null; ListCost falls back to Cost when it is zero, so ListCost 0
    /// with Cost 12.5 yields 12.5, and a null VendorPreferred becomes false.
    /// </summary>
    public InitNewItemModel Map(ArchiveItemDto archiveItem, bool needToGenerateSkuBarcode = false)
    {
        if (archiveItem == null)
        {
            return null;
        }

        return new InitNewItemModel
        {
            Name = archiveItem.Name,
            Description = archiveItem.Description,
            ManufacturerPartNumber = archiveItem.ManufacturerPartNumber,
            Barcode = archiveItem.Barcode,
            PriceLevels = MapPriceLevels(archiveItem),
            Cost = archiveItem.Cost,
            ListCost = archiveItem.ListCost != 0 ? archiveItem.ListCost : archiveItem.Cost,
            VendorId = archiveItem.VendorId,
            VendorPreferred = archiveItem.VendorPreferred ?? false,
            ImageId = archiveItem.ImageId,
            ExternalImageLink = archiveItem.ExternalImageLink,
            ArchiveItemId = archiveItem.Id,
            ItemType = MapItemType(archiveItem.ItemType),
            SyncToQb = archiveItem.SyncToQb,
            NeedToGenerateSkuBarcode = needToGenerateSkuBarcode
        };
    }

    /// <summary>
    /// Always yields three levels, A, B and C, with B and C falling back to A when missing: A 10, B
    /// null, C 8 gives 10, 10, 8.
    /// </summary>
    private IList<ItemPriceLevelDto> MapPriceLevels(ArchiveItemDto archiveItem) => new List<ItemPriceLevelDto>
    {
        new ()
        {
            PriceLevelType = PriceLevelType.PriceLevelA,
            SellingPrice = archiveItem.PriceLevelA,
        },
        new ()
        {
            PriceLevelType = PriceLevelType.PriceLevelB,
            SellingPrice = archiveItem.PriceLevelB ?? archiveItem.PriceLevelA,
        },
        new ()
        {
            PriceLevelType = PriceLevelType.PriceLevelC,
            SellingPrice = archiveItem.PriceLevelC ?? archiveItem.PriceLevelA,
        }
    };

    /// <summary>
    /// A null type stays null; inventory, manufacture and assembly types are kept, and any other
    /// type becomes InventoryItem.
    /// </summary>
    private ItemType? MapItemType(ItemType? archiveItemType) => archiveItemType switch
    {
        null => null,
        ItemType.InventoryItem or ItemType.Manufacture or ItemType.AssemblyItem => archiveItemType,
        _ => ItemType.InventoryItem
    };
}
