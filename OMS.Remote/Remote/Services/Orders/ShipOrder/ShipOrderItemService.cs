/*
 * Sends ship order line operations to a remote HTTP API under the "ShipOrderItem" root segment and
 * unwraps the replies. Each public method builds a request body, mapping domain models through
 * ShipOrderMapper where needed, and posts or gets it through the injected HttpApiClient. List
 * replies are read from the response's List property. The constructor sets the client's root
 * segments, and every request path here relies on that. Search, LoadByIds and LoadByShipOrderIds
 * all call the same "Search" endpoint with different filters, while bulk pallet assignment turns
 * its two item lists into separate contracts before a single post.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ShipOrders;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Pallet.BulkAssign;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Pallet;
using OMS.Models.Shared.ShipOrder;
using OMS.Models.Shared.ShipOrder.Save;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.ShipOrder;

public class ShipOrderItemService: ISearchService<ShipOrderItemListDto, ShipOrderItemFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly ShipOrderMapper _shipOrderMapper;

    public ShipOrderItemService(
        ShipOrderMapper shipOrderMapper,
        HttpApiClient httpClient)
    {
        _shipOrderMapper = shipOrderMapper;
        _httpClient = httpClient;

        // Every endpoint name below is resolved against this root, and the change is made on the
        // injected client instance itself rather than on a copy.
        _httpClient.SetRootSegments("ShipOrderItem");
    }

    /// <summary>
    /// The id and name of the ship order's items of the given set of item types.
    /// </summary>
    public async Task<IList<NameDto>> GetItemsShortInfo(long shipOrderId, OMS.Shared.Common.Enums.ItemTypeSet itemTypeSet)
    {
        // nameof keeps the endpoint name matched to the method name, and the anonymous object
        // carries both arguments under their parameter names.
        var response = await _httpClient.GetList<object, NameDto>(nameof(GetItemsShortInfo), new { shipOrderId, itemTypeSet });
        return response.List.ToList();
    }

    /// <summary>
    /// Puts the given lines back to the statuses the server keeps for them, as before they were
    /// taken into this order.
    /// </summary>
    public async Task<bool> RevertItemsStatus(IList<ShipOrderItemModel> items)
    {
        // A null list is treated as empty, so the call still posts an empty list instead of
        // throwing inside Select.
        var dtos = (items ?? new List<ShipOrderItemModel>()).Select(_shipOrderMapper.Map).ToList();
        return await _httpClient.Post<IList<ShipOrderItemDto>, bool>(nameof(RevertItemsStatus), dtos);
    }

    public async Task<bool> DeleteSplitItems(IList<long> ids)
    {
        // The ids are wrapped in IdsModel so the body carries an Ids property rather than a bare
        // array.
        return await _httpClient.Post<IdsModel, bool>("DeleteSplitItems", new IdsModel { Ids = ids });
    }

    public async Task<long> Save(ShipOrderItemModel model, long shipOrderId)
    {
        var item = _shipOrderMapper.Map(model, true);

        // The contract pairs the mapped line with the id of the order it belongs to.
        var contract = new SaveShipOrderItemContract { ShipOrderId = shipOrderId, Item = item };

        // The server's reply is the line's id, and it is passed back unchanged.
        var id = await _httpClient.Post<SaveShipOrderItemContract, long>("Save", contract);

        return id;
    }

    /// <summary>
    /// The objects connected to the given ship order lines for the action.
    /// </summary>
    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(IList<long> ids, OMS.Shared.Common.Enums.ActionsManager.ActionType action)
    {
        var result = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(
            nameof(LoadConnectedObjects), new LoadConnectedObjectsModel { Ids = ids, Action = action });

        return result.List.ToList();
    }

    public async Task<IList<ShipOrderItemListDto>> Search(ShipOrderItemFilter filter)
    {
        // The reply's List is returned as is, without the ToList copy that LoadByShipOrderIds
        // makes.
        return (await _httpClient.PostList<ShipOrderItemFilter, ShipOrderItemListDto>("Search", filter)).List;
    }

    public async Task<IList<ShipOrderItemListDto>> LoadByIds(IList<long> ids)
    {
        // An empty list returns at once with no request, while a null list is not checked for and
        // throws on Count.
        if (ids.Count == 0)
        {
            return new List<ShipOrderItemListDto>();
        }

        // Setting Take to int.MaxValue asks for every matching line rather than a single page.
        var filter = new ShipOrderItemFilter
        {
            Ids = ids,
            Take = int.MaxValue
        };

        return (await _httpClient.PostList<ShipOrderItemFilter, ShipOrderItemListDto>("Search", filter)).List;
    }

    public async Task<IList<ShipOrderItemListDto>> LoadByShipOrderIds(IList<long> shipOrderIds)
    {
        // The early return works the same way as in LoadByIds, and a null list still throws here.
        if (shipOrderIds.Count == 0)
        {
            return new List<ShipOrderItemListDto>();
        }

        var filter = new ShipOrderItemFilter
        {
            ShipOrderIds = shipOrderIds,
            Take = int.MaxValue
        };

        return (await _httpClient.PostList<ShipOrderItemFilter, ShipOrderItemListDto>("Search", filter)).List.ToList();
    }

    public async Task<IList<ShipOrderItemPartialPickInfoResult>> LoadShipOrderItemPartialPick(LoadShipOrderItemPartialPickModel model)
    {
        return (await _httpClient.PostList<LoadShipOrderItemPartialPickModel, ShipOrderItemPartialPickInfoResult>("LoadShipOrderItemPartialPick", model)).List.ToList();
    }

    public async Task<bool> IsNotReserved(long itemId, IList<long> shipOrderIds)
    {
        // The constructor takes the order ids first and the line id second, which is the reverse
        // of this method's parameters.
        return await _httpClient.Post<CheckShipOrderItemNegativeModel, bool>("IsNotReserved", new CheckShipOrderItemNegativeModel(shipOrderIds, itemId));
    }

    public async Task<bool> HasNotReserved(IList<long> shipOrderIds)
    {
        // This is the same check as IsNotReserved but across whole orders, with no single line
        // given.
        return await _httpClient.Post<IdsModel, bool>("HasNotReserved", new IdsModel(shipOrderIds));
    }

    public async Task<bool> SplitShipOrderItems(IList<SplitShipOrderItemModel> models)
    {
        return await _httpClient.Post<IList<SplitShipOrderItemModel>, bool>("SplitShipOrderItems", models);
    }

    public async Task<bool> SplitInventoriesByPallet(long shipOrderItemId, long palletId, decimal qty)
    {
        // The request names one line, one pallet and the quantity to move onto that pallet.
        var param = new SplitShipOrderItemInventoriesByPalletParam
        {
            ShipOrderItemId = shipOrderItemId,
            PalletId = palletId,
            Qty = qty
        };
        
        return await _httpClient.Post<SplitShipOrderItemInventoriesByPalletParam, bool>("SplitInventoriesByPallet", param);
    }

    public async Task<IDictionary<long, IList<string>>> LoadSerialNumbers(IDictionary<long, IList<long>> pairs)
    {
        // Each key maps to a list of ids, and the reply maps the same keys to serial number
        // strings.
        return await _httpClient.Post<IDictionary<long, IList<long>>, IDictionary<long, IList<string>>>("LoadSerialNumbers", pairs);
    }

    /// <summary>
    /// The serial numbers of one ship order line, keyed by that line's id.
    /// </summary>
    public Task<IDictionary<long, IList<string>>> LoadSerialNumbers(long shipOrderItemId)
    {
        // For shipOrderItemId 42 the request is {42: [42]}, so the line id serves both as the key
        // and as the only id looked up.
        return LoadSerialNumbers(new Dictionary<long, IList<long>> { { shipOrderItemId, new List<long> { shipOrderItemId } } });
    }

    public async Task<bool> BulkAssignPalletAsync(
        IList<BulkAssignPalletItemModel> assignedItems, 
        IList<BulkAssignPalletItemModel> unassignedItems, 
        IList<long> palletIds,
        IList<long> emptyPalletIds,
        IList<long> shipOrderIds)
    {
        // Both lists are mapped separately, and a null list for either one throws before any
        // request is sent.
        var mappedAssignedItems = assignedItems.Select(MapAssignedItemToPallet).ToList();
        var mappedUnassignedItems = unassignedItems.Select(MapUnassignedItemFromPallet).ToList();

        // The empty pallet ids and the order ids are sent together in a nested contract, apart
        // from the main pallet ids.
        var model = new SaveBulkAssignPalletContract
        {
            AssignedItems = mappedAssignedItems,
            UnassignedItems = mappedUnassignedItems,
            PalletIds = palletIds,
            EmptyPallet = new SaveBulkAssignEmptyPalletContract
            {
                PalletIds = emptyPalletIds,
                ShipOrderIds = shipOrderIds
            }
        };

        return await _httpClient.Post<SaveBulkAssignPalletContract, bool>("BulkAssignPallet", model);
    }
    
    /// <summary>
    /// A missing PalletId becomes 0 and a missing TotalQty becomes 0.0, so an item with neither set
    /// is sent as pallet 0 with quantity 0.
    /// </summary>
    private SaveAssignItemToPalletContract MapAssignedItemToPallet(BulkAssignPalletItemModel model)

        => new ()
        {
            ItemId = model.ItemId,
            ShipOrderItemId = model.ShipOrderItemId,
            ShipOrderId = model.ShipOrderId,
            PalletId = model.PalletId.GetValueOrDefault(),
            Qty = model.TotalQty.GetValueOrDefault(0.0m),
            IsLinkedOrder = model.IsLinkedOrder 
        };

    /// <summary>
    /// The unassigned contract has no pallet id, and its quantity falls back to 0.0 when TotalQty
    /// is null.
    /// </summary>
    private SaveAssignPalletItemContract MapUnassignedItemFromPallet(BulkAssignPalletItemModel model)
        => new ()
        {
            ItemId = model.ItemId,
            ShipOrderItemId = model.ShipOrderItemId,
            ShipOrderId = model.ShipOrderId,
            Qty = model.TotalQty.GetValueOrDefault(0.0m),
            IsLinkedOrder = model.IsLinkedOrder
        };
}
