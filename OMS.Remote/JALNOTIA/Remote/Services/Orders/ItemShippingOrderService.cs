/*
 * Client for the item shipping order area of the remote API, covering unit conversion, loading,
 * drafts, saving, search and related transaction lookups. Requests go through the injected
 * HttpApiClient, which the constructor points at the ItemShippingOrder root.
 * ItemShippingOrderMapper or RecentTransactionMapper turn the replies into domain models. Search
 * translates the domain filter into the shared filter type before posting and maps each list item
 * back. DeleteDraft, Save and Update return a plain Task and discard the server's bool reply.
 */
using OMS.Core.Base;

using OMS.Domain.Models;
using OMS.Domain.Models.ItemShippingOrder;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ItemShipping.Save;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.ItemShipping;
using OMS.Shared.Common.Enums;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ItemShipping;
using OMS.Models.Shared.RecentTransaction;
using ItemShippingOrderFilter = OMS.Domain.Models.Filter.ItemShippingOrderFilter;

namespace OMS.Remote.Services.Orders;

public class ItemShippingOrderService : ISearchService<ItemShippingOrderListItemModel, ItemShippingOrderFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly RecentTransactionMapper _recentTransactionMapper;
    private readonly ItemShippingOrderMapper _itemShippingOrderMapper;
    public ItemShippingOrderService(ItemShippingOrderMapper itemShippingOrderMapper,
                                    HttpApiClient httpApiClient,
                                    RecentTransactionMapper recentTransactionMapper)
    {
        _itemShippingOrderMapper = itemShippingOrderMapper;
        _recentTransactionMapper = recentTransactionMapper;

        _httpClient = httpApiClient;
        _httpClient.SetRootSegments("ItemShippingOrder");
    }

    public async Task<UomItemShippingLineItem> ConvertMeasures(UomItemShippingLineItem measure, UomObject fromMeasure)
    {
        // One line item and the measure it is converted from are posted together, and the
        // converted line item is returned without mapping.
        return await _httpClient.Post<ItemShippingOrderUomConvertParameter, UomItemShippingLineItem>(nameof(ConvertMeasures), new ItemShippingOrderUomConvertParameter
        {
            Measure = measure,
            FromMeasure = fromMeasure
        });
    }

    public async Task<ItemShippingOrderModel> InitPartialShip(long purchaseOrderId)
    {
        // Builds an order from a purchase order for a partial shipment, and the server's DTO is
        // mapped to a model the same way Load does.
        var dto = await _httpClient.Get<object, ItemShippingOrderDto>(nameof(InitPartialShip), new { purchaseOrderId });
        return _itemShippingOrderMapper.Map(dto);
    }

    public async Task<ItemShippingOrderModel> Load(long id)
    {
        var dto = await _httpClient.Get<object, ItemShippingOrderDto>(nameof(Load), new { id });
        return _itemShippingOrderMapper.Map(dto);
    }

    public async Task DeleteDraft(long id)
    {
        // The action name is the literal DeleteDraftOrder rather than the method name, and the
        // bool reply is ignored, so callers get no sign of whether anything was deleted.
        await _httpClient.Post<IdModel, bool>("DeleteDraftOrder", new IdModel { Id = id });
    }

    public async Task Save(ItemShippingOrderModel itemShippingOrder, IList<ItemShippingOrderItemModel> itemShippingOrderItems, CloseDropshipType closeDropshipType, bool linkItemsToVendor)
    {
        // The header and its items are mapped separately, with linkItemsToVendor applied only to
        // the header; each item is mapped on its own, and all are sent in one save parameter.
        var contract = _itemShippingOrderMapper.Map(itemShippingOrder, linkItemsToVendor);
        var itemContracts = itemShippingOrderItems.Select(_itemShippingOrderMapper.MapItem).ToArray();

        await _httpClient.Post<ItemShippingOrderSaveParam, bool>(nameof(Save), new() { Contract = contract, Items = itemContracts, CloseDropshipType = closeDropshipType });
    }

    public async Task Update(ItemShippingOrderModel itemShippingOrder, CloseDropshipType closeDropshipType, bool linkItemsToVendor)
    {
        // Unlike Save, Update posts only the header contract and the close type, leaving Items
        // unset in the parameter.
        var contract = _itemShippingOrderMapper.Map(itemShippingOrder, linkItemsToVendor);
        await _httpClient.Post<ItemShippingOrderSaveParam, bool>(nameof(Update), new ItemShippingOrderSaveParam
        {
            Contract = contract,
            CloseDropshipType = closeDropshipType
        });
    }

    public async Task<IList<ItemShippingOrderListItemModel>> Search(ItemShippingOrderFilter filter)
    {
        // The filter alias refers to the domain filter, so it is mapped to the shared filter
        // before posting, and each reply DTO is mapped back to a list item model.
        var response = await _httpClient.PostList<OMS.Models.Shared.ItemShipping.ItemShippingOrderFilter, ItemShippingOrderListItemDto>(nameof(Search), _itemShippingOrderMapper.MapFilter(filter));
        return response.List.Select(_itemShippingOrderMapper.MapListItem).ToList();
    }

    public async Task<IList<NumberModel>> SearchShort(string number)
    {
        // The number is sent as a query value, and each short DTO becomes a NumberModel.
        var dto = await _httpClient.GetList<object, NumberDto>(nameof(SearchShort), new { number });
        return dto.List.Select(_itemShippingOrderMapper.MapShort).ToList();
    }

    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id)
    {
        // Only the id is set, so Action keeps its default, unlike the assembly order version; the
        // reply's List is returned without copying.
        var response = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(nameof(LoadConnectedObjects), new LoadConnectedObjectsModel { Ids = new List<long> { id } });
        return response.List;
    }

    public async Task<RelatedTransactionInfoModel> LoadShippingOrderRecentTransactionsGroupByOwner(long id)
    {
        // This and LoadRelatedTransactionInfo both map a RelatedTransactionInfoDto for one id and
        // differ only in the action name sent.
        var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadShippingOrderRecentTransactionsGroupByOwner), new { id });
        return _recentTransactionMapper.Map(dto);
    }

    public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
    {
        var info = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRelatedTransactionInfo), new { id });

        return _recentTransactionMapper.Map(info);
    }
}
