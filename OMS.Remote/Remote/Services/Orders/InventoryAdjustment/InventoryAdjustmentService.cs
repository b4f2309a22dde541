/*
 * Client-side service for inventory adjustments, making GET and POST calls to actions under the
 * InventoryAdjustment root that the constructor sets on the injected client. Outgoing adjustment
 * models go through InventoryAdjustmentMapper, returned item DTOs through ItemMapper, and action
 * logs through RecentTransactionMapper. Some requests and results pass through without mapping.
 * Save and Update build the same SaveInventoryAdjustmentModel and differ only in the Id and the
 * action name. Several item lookups return values computed by the server without saving anything.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ActionLog;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.Item.InventoryAdjustment;
using OMS.Domain.Models.Filter;
using OMS.Domain.Models.InventoryAdjustment;
using OMS.Models.Shared;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Inventory;
using OMS.Models.Shared.InventoryAdjustment;
using OMS.Models.Shared.Item.Filters;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.InventoryAdjustment;
using OMS.UnitOfMeasure.Models.Item;

namespace OMS.Remote.Services.Orders.InventoryAdjustment;

public class InventoryAdjustmentService : ISearchService<InventoryAdjustmentItemListDto, InventoryAdjustmentListFilter>
{
    private readonly InventoryAdjustmentMapper _inventoryAdjustmentMapper;
    private readonly ItemMapper _itemMapper;
    private readonly RecentTransactionMapper _recentTransactionMapper;
    private readonly HttpApiClient _httpClient;

    public InventoryAdjustmentService(InventoryAdjustmentMapper inventoryAdjustmentMapper,
        HttpApiClient httpClient,
        ItemMapper itemMapper,
        RecentTransactionMapper recentTransactionMapper)
    {
        _inventoryAdjustmentMapper = inventoryAdjustmentMapper;
        _itemMapper = itemMapper;
        _recentTransactionMapper = recentTransactionMapper;
        _httpClient = httpClient;
        // Every call below passes only an action name under this root, so it must be set before
        // use.
        _httpClient.SetRootSegments(["InventoryAdjustment"]);
    }

    /// <summary>
    /// A single id is requested through GetList, so the server answers with a list, which is mapped
    /// to short models and returned as an array.
    /// </summary>
    public async Task<InventoryAdjustmentShortModel[]> Get(long id)
    {
        var contracts = (await _httpClient.GetList<object, InventoryAdjustmentDto>("Get", new { id }))
            .List.ToList();

        var models = _inventoryAdjustmentMapper.MapInventoryAdjustmentShort(contracts).ToArray();

        return models;
    }

    /// <summary>
    /// Maps every row to a contract and sends the rows with the warehouse and the optional
    /// adjustment type; unlike Update, no Id is set, and the server's ActionResult is returned as
    /// it is.
    /// </summary>
    public async Task<ActionResult<long?>> Save(InventoryAdjustmentModel[] models, long warehouseId, long? adjustmentTypeId)
    {
        var data = new SaveInventoryAdjustmentModel
        {
            Adjustments = _inventoryAdjustmentMapper.MapInventoryAdjustment(models).ToArray(),
            WarehouseId = warehouseId,
            AdjustmentTypeId = adjustmentTypeId
        };

        var result = await _httpClient.Post<SaveInventoryAdjustmentModel, ActionResult<long?>>("Save", data);

        return result;
    }

    /// <summary>
    /// Stores a new adjustment in the editor's form.
    /// </summary>
    public Task<ActionResult<long?>> Save(InventoryAdjustmentSaveModel model)
    {
        // Unpacks the form model so the request is the same one the three-argument Save builds;
        // model.Id is not sent.
        return Save(model.Adjustments, model.WarehouseId, model.AdjustmentTypeId);
    }

    /// <summary>
    /// Stores the rows of an adjustment already stored (its Id) in place of the ones it had.
    /// </summary>
    public async Task<ActionResult<long?>> Update(InventoryAdjustmentSaveModel model)
    {
        // The same body as Save plus the Id, posted to the Update action instead.
        var data = new SaveInventoryAdjustmentModel
        {
            Id = model.Id,
            Adjustments = _inventoryAdjustmentMapper.MapInventoryAdjustment(model.Adjustments).ToArray(),
            WarehouseId = model.WarehouseId,
            AdjustmentTypeId = model.AdjustmentTypeId
        };

        return await _httpClient.Post<SaveInventoryAdjustmentModel, ActionResult<long?>>("Update", data);
    }

    /// <summary>
    /// Searches by InventoryAdjustmentSearchFilter and returns mapped short models; the overload
    /// below takes a list filter, calls a different action and returns the list DTOs unmapped.
    /// </summary>
    public async Task<InventoryAdjustmentShortModel[]> Search(InventoryAdjustmentSearchFilter filter)
    {
        var contracts = (await _httpClient.PostList<InventoryAdjustmentSearchFilter, InventoryAdjustmentDto>("Search", filter))
            .List.ToList();

        var models = _inventoryAdjustmentMapper.MapInventoryAdjustmentShort(contracts).ToArray();

        return models;
    }

    public async Task<IList<InventoryAdjustmentItemListDto>> Search(InventoryAdjustmentListFilter filter)
    {
        var result = await _httpClient.PostList<InventoryAdjustmentListFilter, InventoryAdjustmentItemListDto>("SearchList", filter);

        return result.List;
    }

    /// <summary>
    /// Takes the same list filter type as SearchList and returns the server's decimal total
    /// unmapped.
    /// </summary>
    public Task<decimal> LoadTotal(InventoryAdjustmentListFilter filter)
    {
        return _httpClient.Post<InventoryAdjustmentListFilter, decimal>("LoadTotal", filter);
    }

    /// <summary>
    /// Search item for creating adjustment by name
    /// </summary>
    /// <param name="filter"></param>
    /// <returns></returns>
    public async Task<IList<InventoryAdjustmentItemModel>> SearchItemsByNameAsync(SearchFilterModel filter, long? warehouseId)
    {
        // Copies the search text, paging and ordering into the server filter, with filter.Search
        // becoming Name; for example Search "bolt", Skip 20, Take 10 asks for the third page of
        // ten.
        var filterDto = new InventoryAdjustmentFilter
        {
            Name = filter.Search,
            OrderDirection = filter.OrderDirection,
            OrderBy = filter.OrderBy,
            Skip = filter.Skip,
            Take = filter.Take,
            WarehouseId = warehouseId
        };

        var result = (await _httpClient.PostList<InventoryAdjustmentFilter, InventoryAdjustmentItemDto>("SearchItemsByName", filterDto))
            .List.Select(_itemMapper.Map).ToList();

        return result;
    }

    /// <summary>
    /// Search items for an adjustment line by name, for the customer and warehouse in the filter
    /// </summary>
    public async Task<IList<InventoryAdjustmentItemModel>> SearchItemsByName(ItemFilterModel filter)
    {
        // Posts to the same SearchItemsByName action as SearchItemsByNameAsync, but sends the
        // ItemFilterModel as it is.
        var result = (await _httpClient.PostList<ItemFilterModel, InventoryAdjustmentItemDto>("SearchItemsByName", filter))
            .List.Select(_itemMapper.Map).ToList();

        return result;
    }

    /// <summary>
    /// Items matching an id for the customer and warehouse in the filter; the caller picks the match.
    /// </summary>
    public async Task<IList<InventoryAdjustmentItemModel>> GetItemList(long? id, CustomerFilterModel filter)
    {
        // Only the id and the customer and warehouse ids are sent; all other filter fields are
        // dropped.
        var param = new
        {
            id,
            filter.CustomerId,
            filter.WarehouseId
        };

        var result = await _httpClient.Get<object, IList<InventoryAdjustmentItemDto>>("GetItemList", param);

        return result.Select(_itemMapper.Map).ToList();
    }

    /// <summary>
    /// Values the line would have with the new quantity, computed by the server without saving.
    /// </summary>
    public async Task<InventoryAdjustmentItemModel> GetPredictedItem(PredictedItemQueryModel query)
    {
        // The query is sent as it is, and the returned DTO is mapped like any other item.
        var dto = await _httpClient.Post<PredictedItemQueryModel, InventoryAdjustmentItemDto>("GetPredictedItem", query);

        return _itemMapper.Map(dto);
    }

    public async Task<InventoryAdjustmentItemModel> LoadByIdAsync(long id)
    {
        var dto = await _httpClient.Get<object, InventoryAdjustmentItemDto>("LoadById", new { id });

        var model = _itemMapper.Map(dto);

        return model;
    }

    public async Task<IList<ActionLogModel>> LoadLogsByIdAsync(long id)
    {
        // Each log DTO is mapped through RecentTransactionMapper.MapLog, so an empty list from the
        // server gives an empty result.
        var result = await _httpClient.Get<object, IList<ActionLogDto>>("LoadLogsById", new { id });

        return result.Select(x => _recentTransactionMapper.MapLog(x)).ToList();
    }

    /// <summary>
    /// Logs of several adjustment lines, each line's loaded by its id (LoadLogsByIdAsync), line after line.
    /// </summary>
    public async Task<IList<ActionLogModel>> GetActionLogs(IList<long> ids)
    {
        var logs = new List<ActionLogModel>();
        // Requests run one at a time, so the logs keep the order of the ids: for ids [5, 9] the
        // logs of 5 come first, then those of 9. An empty list makes no request, and a repeated id
        // is loaded and added twice.
        foreach (var id in ids)
        {
            logs.AddRange(await LoadLogsByIdAsync(id));
        }

        return logs;
    }

    /// <summary>
    /// Looks up an item's adjustment values by item id, narrowed by an optional warehouse and
    /// location.
    /// </summary>
    public async Task<InventoryAdjustmentItemModel> LoadByItemIdAsync(long itemId, long? warehouseId, long? inventoryLocationId)
    {
        var param = new
        {
            itemId,
            warehouseId,
            inventoryLocationId
        };

        var dto = await _httpClient.Get<object, InventoryAdjustmentItemDto>("LoadByItemId", param);

        var model = _itemMapper.Map(dto);

        return model;
    }

    /// <summary>
    /// Asks the server over GET for the item's values after applying the amount in different;
    /// nothing is saved.
    /// </summary>
    public async Task<InventoryAdjustmentItemModel> PredictItemValueAsync(long itemId, decimal different, long? warehouseId, long? inventoryLocationId)
    {
        var param = new
        {
            itemId,
            different,
            warehouseId,
            inventoryLocationId
        };

        var dto = await _httpClient.Get<object, InventoryAdjustmentItemDto>("PredictItemValue", param);

        var model = _itemMapper.Map(dto);

        return model;
    }

    public async Task<bool> CreateFromOrder(CreateItemAdjustmentShortModel model)
    {
        // The short model is converted to a CreateItemAdjustmentShortContract before posting, and
        // the server's bool is returned unchanged.
        var result = await _httpClient.Post<CreateItemAdjustmentShortContract, bool>("CreateFromOrder", _inventoryAdjustmentMapper.MapInventoryAdjustment(model));

        return result;
    }

    public async Task<bool> CreateAdjustmentFromAssemblyOrder(InventoryAdjustmentCreateFromAssemblyOrderModel model)
    {
        // Unlike CreateFromOrder, the assembly order model is posted without mapping.
        var result = await _httpClient.Post<InventoryAdjustmentCreateFromAssemblyOrderModel, bool>("CreateAdjustmentFromAssemblyOrder", model);

        return result;
    }

    public async Task<CreateNewObjectResult<InventoryAdjustmentShortModel, ItemInventoryInfoDto>> CreateByInfo(IList<ItemInventoryInfoDto> info, long? warehouseId)
    {
        var data = new CreateAdjustmentsByInfoModel { Info = info, WarehouseId = warehouseId };

        var result = await _httpClient.Post<CreateAdjustmentsByInfoModel, CreateNewObjectResult<InventoryAdjustmentDto, ItemInventoryInfoDto>>("CreateByInfo", data);

        // Only the created adjustments are mapped to short models; SkippedInputs are handed back
        // unchanged.
        return new CreateNewObjectResult<InventoryAdjustmentShortModel, ItemInventoryInfoDto>
        {
            Items = _inventoryAdjustmentMapper.MapInventoryAdjustmentShort(result.Items.ToArray()).ToList(),
            SkippedInputs = result.SkippedInputs
        };
    }

    public async Task<UomInventoryAdjustmentModel> ConvertMeasures(UomInventoryAdjustmentModel measure, UomObject fromMeasure)
    {
        // Only UnitOfMeasureId is copied from fromMeasure into a new UomObject, so no other field
        // of fromMeasure is sent.
        var param = new ConvertUomParameter<UomInventoryAdjustmentModel>
        {
            Object = measure,
            FromMeasure = new UomObject
            {
                UnitOfMeasureId = fromMeasure.UnitOfMeasureId
            }
        };

        var result = await _httpClient.Post<ConvertUomParameter<UomInventoryAdjustmentModel>, UomInventoryAdjustmentModel>("ConvertMeasures", param);

        return result;
    }
}
