/*
 * Sends item-receipt line operations to a remote API through HttpApiClient. The constructor sets
 * the client's root segments to "ItemReceiptItem" before any method runs. Each method then builds
 * a request object, passes its own name through nameof as the action, and returns the client's
 * result, unwrapping list responses.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ItemReceipt;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemReceipt;
using OMS.Remote.Mappers;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Remote.Services.Orders.ItemReceipt;

public class ItemReceiptItemService
{
    private readonly HttpApiClient _httpClient;
    private readonly ItemReceiptItemMapper _itemReceiptItemMapper;

    public ItemReceiptItemService(HttpApiClient httpClient, ItemReceiptItemMapper itemReceiptItemMapper)
    {
        _httpClient = httpClient;
        // The root segments are set on the injected client instance, so they apply to every call
        // this service makes through it.
        _httpClient.SetRootSegments("ItemReceiptItem");
        _itemReceiptItemMapper = itemReceiptItemMapper;
    }

    /// <summary>
    /// The model is mapped to its contract form and paired with the parent receipt id.
    /// </summary>
    public async Task<long?> Save(ItemReceiptItemModel model, long itemReceiptId)
    {
        var contract = new SaveItemReceiptItemContract
        {
            ItemReceiptItem = _itemReceiptItemMapper.MapContract(model),
            ItemReceiptId = itemReceiptId
        };
        return await _httpClient.Post<SaveItemReceiptItemContract, long?>(nameof(Save), contract);
    }

    public async Task<decimal> LoadPurchaseOrderQty(long itemReceiptId, long itemId)
    {
        // The property names of the anonymous object come from the parameter names, so renaming
        // itemReceiptId or itemId changes the names that are sent.
        return await _httpClient.Get<object, decimal>(nameof(LoadPurchaseOrderQty), new
        {
            itemReceiptId,
            itemId
        });
    }

    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id, ActionType action)
    {
        // The single id is wrapped in a one-element list because the request model carries a list
        // of ids.
        return (await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(nameof(LoadConnectedObjects), new LoadConnectedObjectsModel
        {
            Ids = new List<long> { id },
            Action = action
        })).List.ToList();
    }

    public async Task<IList<ItemReceiptAssemblyOrderItemDto>> LoadAssemblyOrderItemIds(IList<long> itemReceiptItemIds)
    {
        var idsModel = new IdsModel
        {
            Ids = itemReceiptItemIds
        };

        return (await _httpClient.PostList<IdsModel, ItemReceiptAssemblyOrderItemDto>(nameof(LoadAssemblyOrderItemIds), idsModel)).List;
    }
}
