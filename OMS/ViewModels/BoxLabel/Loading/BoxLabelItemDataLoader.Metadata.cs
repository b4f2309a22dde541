/*
 * Builds the label data of one box-label item by combining its master record, dictionary values,
 * barcodes and parent name into a BoxLabelItemMetadata. Injected resolvers pick the barcode,
 * material, carton rule and default quantity per box, and a formatter joins category, brand and
 * class names.
 */
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel.Loading;

public partial class BoxLabelItemDataLoader
{
    /// <summary>
    /// Builds the label data of one item from its master record (may be null), its dictionary
    /// values, its barcodes and its parent name.
    /// </summary>
    private BoxLabelItemMetadata BuildMetadata(long itemId, SellingItemModel item, IList<DynamicDictionaryInfoDto> dictionaryValues,
        IList<ItemBarcodeDto> itemBarcodes, string parentName)
    {
        // additionalInfo is null when item is null, and every read below goes through ?. so a
        // missing master record yields null fields rather than an exception.
        var additionalInfo = item?.AdditionalInfo;
        // The carton rule is resolved once and reused, both stored and passed to
        // ResolveDefaultQtyPerBox, so the default quantity per box follows the same rule.
        var purchaseCartonRule = _packagingDefaultResolver.ResolveRule(additionalInfo?.AllCartonCBMRules);

        // Size is read from the ItemSpec dictionary type, not a separate size type.
        return new BoxLabelItemMetadata
        {
            ItemId = itemId,
            ItemNumber = item?.Name,
            ItemName = item?.DisplayName,
            ItemDescription = item?.Description,
            Barcode = _barcodeResolver.Resolve(item, itemBarcodes),
            Category = _attributeFormatter.Format(additionalInfo?.Categories?.Select(x => x.Name)),
            Brand = _attributeFormatter.Format(additionalInfo?.Brands?.Select(x => x.Name)),
            ItemClass = _attributeFormatter.Format(additionalInfo?.ItemClasses?.Select(x => x.Name)),
            ParentItem = parentName,
            Color = FormatDictionaryValues(dictionaryValues, DynamicDictionaryType.Color),
            Size = FormatDictionaryValues(dictionaryValues, DynamicDictionaryType.ItemSpec),
            Material = _materialResolver.Resolve(additionalInfo?.CustomDictionaries),
            PurchaseCartonRule = purchaseCartonRule,
            DefaultQtyPerBox = _packagingDefaultResolver.ResolveDefaultQtyPerBox(purchaseCartonRule),
        };
    }
}
