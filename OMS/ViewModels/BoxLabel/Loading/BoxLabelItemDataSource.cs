/*
 * Supplies the raw rows for the box label loader by passing each batch of ids to one of five
 * remote services. The loader reads selling items, Color and ItemSpec dictionary values, barcodes,
 * parent names, purchase order numbers and assembly line links through these methods. The services
 * are injected once and are the only state, so the methods can be called in any order.
 */
using OMS.Models.Shared.Item.Item;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Item.Barcode;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Dictionaries;
using OMS.Remote.Services.Item;
using OMS.Remote.Services.Orders.ItemReceipt;
using OMS.Remote.Services.Orders.PurchaseOrder;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;

namespace OMS.ViewModels.BoxLabel.Loading;

/// <summary>
/// Adapter over the remote services used by the item data loader; each method forwards the id list
/// unchanged, so deduplication and empty-list handling stay in the loader.
/// </summary>
public class BoxLabelItemDataSource : IBoxLabelItemDataSource
{
    /// <summary>
    /// Answers two of the methods: selling items and parent names.
    /// </summary>
    private readonly ItemService _itemService;
    private readonly DynamicDictionaryService _dynamicDictionaryService;
    private readonly ItemBarcodeService _itemBarcodeService;
    private readonly OMS.Remote.Services.Orders.PurchaseOrder.PurchaseOrderItemService _purchaseOrderItemService;
    private readonly ItemReceiptItemService _itemReceiptItemService;
    public BoxLabelItemDataSource(ItemService itemService, DynamicDictionaryService dynamicDictionaryService, ItemBarcodeService itemBarcodeService, OMS.Remote.Services.Orders.PurchaseOrder.PurchaseOrderItemService purchaseOrderItemService, ItemReceiptItemService itemReceiptItemService)
    {
        _itemService = itemService;
        _dynamicDictionaryService = dynamicDictionaryService;
        _itemBarcodeService = itemBarcodeService;
        _purchaseOrderItemService = purchaseOrderItemService;
        _itemReceiptItemService = itemReceiptItemService;
    }

    public Task<IList<SellingItemModel>> LoadItems(IList<long> itemIds)
    {
        // The request model holds the caller's list instance itself, not a copy.
        return _itemService.LoadSellingItemsByIds(new LoadSellingItemsByIdsModel { Ids = itemIds });
    }

    /// <summary>
    /// Values are tied to items through BusinessObjectType.Item; the loader groups them by
    /// BusinessObjectId, so rows without one are dropped there.
    /// </summary>
    public Task<IList<DynamicDictionaryInfoDto>> LoadDynamicDictionaryValues(IList<long> itemIds)
    {
        // Only Color and ItemSpec values are requested for items; any other dictionary type
        // filtered later by the loader will always come back empty.
        return _dynamicDictionaryService.LoadEntityValues(
            BusinessObjectType.Item,
            itemIds,
            new[]
            {
                DynamicDictionaryType.Color,
                DynamicDictionaryType.ItemSpec
            });
    }

    public Task<IList<ItemBarcodeDto>> LoadBarcodes(IList<long> itemIds)
    {
        return _itemBarcodeService.LoadByItemIds(itemIds);
    }

    /// <summary>
    /// This method awaits where its siblings return the task directly, so any exception from the
    /// service is carried by the returned task, not thrown on the call.
    /// </summary>
    public async Task<IList<OMS.Models.Shared.Item.Item.ItemParentNameDto>> LoadParentNames(IList<long> itemIds)
    {
        return await _itemService.LoadItemParentNames(itemIds);
    }

    public Task<IList<OMS.Models.Shared.PurchaseOrderItem.PurchaseOrderNumberByItemDto>> LoadPurchaseOrderNumbers(IList<long> purchaseOrderItemIds)
    {
        return _purchaseOrderItemService.LoadPurchaseOrderNumbers(purchaseOrderItemIds);
    }

    /// <summary>
    /// Results are keyed by receipt line id in the loader; receipt lines with no row are left out
    /// of the map.
    /// </summary>
    public Task<IList<OMS.Models.Shared.ItemReceipt.ItemReceiptAssemblyOrderItemDto>> LoadAssemblyOrderItemIds(IList<long> itemReceiptItemIds)
    {
        return _itemReceiptItemService.LoadAssemblyOrderItemIds(itemReceiptItemIds);
    }
}
