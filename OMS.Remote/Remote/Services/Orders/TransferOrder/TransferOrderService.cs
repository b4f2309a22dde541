using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Domain.Models.Orders;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.TransferOrder;
using OMS.Models.Shared;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ExcelModels;
using OMS.Models.Shared.Filter.Transfer;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.OrderAllocationInfo.Params;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.TransferOrder;
using OMS.Models.Shared.TransferOrder.Contracts;
using OMS.Models.Shared.TransferOrder.Contracts.Save;
using OMS.Models.Shared.TransferOrder.Edit;
using OMS.Models.Shared.TransferOrder.List;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums.ActionsManager;

namespace OMS.Remote.Services.Orders.TransferOrder;

/// <summary>
/// Transfer orders service
/// </summary>
public class TransferOrderService : ISearchService<TransferOrderListDto, TransferFilter>, IOrderAllocationService
{
    private readonly HttpApiClient _httpClient;
    private readonly TransferRequestMapper _transferRequestMapper;
    private readonly RecentTransactionMapper _recentTransactionMapper;
    private readonly OrderNoteMapper _orderNoteMapper;
    private readonly IOfflineManager _offlineManager;

    /// <summary>
    /// Ctor
    /// </summary>
    public TransferOrderService(HttpApiClient httpClient, TransferRequestMapper transferRequestMapper,
        RecentTransactionMapper recentTransactionMapper,
        OrderNoteMapper orderNoteMapper,
        IOfflineManager offlineManager)
    {
        _httpClient = httpClient;
        // Every endpoint name below is appended to this root, so the method names (via nameof)
        // double as route segments; renaming a method changes the URL it calls.
        _httpClient.SetRootSegments("TransferOrder");
        _transferRequestMapper = transferRequestMapper;
        _recentTransactionMapper = recentTransactionMapper;
        _orderNoteMapper = orderNoteMapper;
        _offlineManager = offlineManager;
    }

    #region Methods

    /// <summary>
    /// Load transfer order by Ids
    /// </summary>
    /// <param name="ids">Transfer Ids</param>
    /// <returns></returns>
    public async Task<IList<NameDto>> LoadShortTransferOrders(IList<long> ids)
    {
        var result = await _httpClient.PostList<IdsModel, NameDto>(nameof(LoadShortTransferOrders), new IdsModel { Ids = ids });

        // ToList copies the returned list into a new one, so callers can change it without
        // touching the response.
        return result.List.ToList();
    }

    /// <summary>
    /// Save transfer order draft
    /// </summary>
    /// <param name="model">Transfer order</param>
    /// <returns>created Id</returns>
    /// <summary>
    /// Searches the lines of transfer orders of the warehouse (and order) for the item receipt: at
    /// most maxCount lines of the item type whose item matches the text, with locations or without
    /// when asked.
    /// </summary>
    public async Task<OMS.Models.Shared.TransferOrder.SearchResponseModel<OMS.Models.Shared.TransferOrder.OperationListItemModel>?> SearchOrderItems(long? hostId, long? parentId, long itemTypeId, string? searchText, int maxCount, bool? hasLocations)
    {
        return await _httpClient.Post<object, OMS.Models.Shared.TransferOrder.SearchResponseModel<OMS.Models.Shared.TransferOrder.OperationListItemModel>>(nameof(SearchOrderItems),
            new { HostId = hostId, ParentId = parentId, ItemTypeId = itemTypeId, SearchText = searchText, MaxCount = maxCount, HasLocations = hasLocations });
    }

    /// <summary>
    /// The change log of the transfer order.
    /// </summary>
    public async Task<IList<OMS.Domain.Models.ActionLog.ActionLogModel>> LoadTransferOrderLogs(long id)
    {
        var list = await _httpClient.GetList<object, OMS.Models.Shared.ActionLogDto>(nameof(LoadTransferOrderLogs), new { id });
        return list.List.Select(_recentTransactionMapper.MapLog).ToList();
    }

    /// <summary>
    /// Opens a service ticket of the kind for a line of the transfer order (the item, or the package
    /// it is in); gives the ticket's id back, or null when none was opened.
    /// </summary>
    public async Task<long?> CreateTicket(long orderId, bool enterDifference, string ticketType, long itemId, long? packageId)
    {
        return await _httpClient.Post<object, long?>(nameof(CreateTicket), new { OrderId = orderId, EnterDifference = enterDifference, TicketType = ticketType, ItemId = itemId, PackageId = packageId });
    }

    /// <summary>
    /// Deletes the transfer order.
    /// </summary>
    public async Task<bool> Delete(long id)
    {
        return await _httpClient.Post<IdModel, bool>(nameof(Delete), new IdModel { Id = id });
    }

    /// <summary>
    /// Splits the markered items of the marker wizard into carton lines.
    /// </summary>
    public async Task<OMS.Domain.Models.ProductionRequest.MarkeredOrdersToCartonModel> GetCartonsFromMarkeredOrders(OMS.Domain.Models.ProductionRequest.MarkeredOrdersToCartonInputModel input)
    {
        return await _httpClient.Post<OMS.Domain.Models.ProductionRequest.MarkeredOrdersToCartonInputModel, OMS.Domain.Models.ProductionRequest.MarkeredOrdersToCartonModel>(nameof(GetCartonsFromMarkeredOrders), input);
    }

    public async Task<long> SaveDraft(TransferOrderModel model)
    {
        // The model is mapped to the save contract; the server returns the Id of the saved draft.
        var contract = _transferRequestMapper.MapContract(model);

        return await _httpClient.Post<SaveTransferOrderContract, long>(nameof(SaveDraft), contract);
    }

    /// <summary>
    /// Save and process transfer
    /// </summary>
    /// <param name="model"></param>
    public async Task<long> SaveAndProcess(TransferOrderModel model, bool ship, bool receive)
    {
        var contract = _transferRequestMapper.MapContract(model);
        // The ship and receive flags are set after mapping, so they override whatever the mapper
        // put on the contract.
        contract.NeedShip = ship;
        contract.NeedReceive = receive;

        return await _httpClient.Post<SaveTransferOrderContract, long>(nameof(SaveAndProcess), contract);
    }

    /// <summary>
    /// Update processed transfer order
    /// </summary>
    /// <param name="model"></param>
    public async Task<long> UpdateProcessed(TransferOrderModel model, IList<ActionModel> actions, bool ship, bool receive)
    {
        // The processed order and the actions taken on it travel in one request, so the server
        // gets both together.
        var contract = new UpdateProcessedTransferOrderContract
        {
            TransferOrder = _transferRequestMapper.MapContract(model),
            Actions = actions
        };
        // The flags go on the nested order contract, after it is built, so they override the
        // mapped values.
        contract.TransferOrder.NeedShip = ship;
        contract.TransferOrder.NeedReceive = receive;

        return await _httpClient.Post<UpdateProcessedTransferOrderContract, long>(nameof(UpdateProcessed), contract);
    }

    /// <summary>
    /// Merge transfer orders
    /// </summary>
    /// <param name="orderIds"></param>
    /// <returns>merged order Id</returns>
    public async Task<long> MergeDraftOrders(long[] orderIds)
        => await _httpClient.Post<IdsModel, long>(nameof(MergeDraftOrders), new IdsModel
        {
            Ids = orderIds
        });

    /// <summary>
    /// Create transfer by requests
    /// </summary>
    /// <param name="requestIds"></param>
    /// <returns>Transfer order id</returns>
    public async Task<long> CreateByRequests(long[] requestIds, bool mergeSameItems = false)
    {
        var model = new CreateTransferOrderByRequestsModel
        {
            RequestIds = requestIds,
            MergeSameItems = mergeSameItems
        };

        // When mergeSameItems is true, the server is asked to merge lines for the same item across
        // the requests.
        return await _httpClient.Post<CreateTransferOrderByRequestsModel, long>(nameof(CreateByRequests), model);
    }

    /// <summary>
    /// Load transfer order by Id
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public async Task<TransferOrderModel> Load(long id)
    {
        // The Id travels as a query parameter named "id", taken from the anonymous object's
        // property name.
        var transfer = await _httpClient.Get<object, TransferOrderDto>(nameof(Load), new { id });

        return _transferRequestMapper.Map(transfer);
    }

    /// <summary>
    /// The ids of the items on the transfer order, each once, read from the loaded order.
    /// </summary>
    public async Task<IList<long>> GetTransferItems(long id)
    {
        var transfer = await Load(id);

        return (transfer?.Items ?? new List<TransferOrderItemModel>())
            .Where(x => x.Item?.Id != null)
            .Select(x => x.Item.Id.Value)
            .Distinct()
            .ToList();
    }

    /// <summary>
    /// Get orders
    /// </summary>
    public async Task<IList<TransferOrderModel>> List(IList<long> ids)
    {
        var result = await _httpClient.PostList<IdsModel, TransferOrderDto>(nameof(List), new IdsModel { Ids = ids });

        // Each returned item goes through the same mapping as a single Load.
        return result.List.Select(_transferRequestMapper.Map).ToList();
    }

    /// <summary>
    /// Search transfer order
    /// </summary>
    /// <param name="filter">Transfer filter</param>
    public async Task<IList<TransferOrderListDto>> Search(TransferFilter filter)
    {
        var result = await _httpClient.PostList<TransferFilter, TransferOrderListDto>(nameof(Search), filter);

        return result.List;
    }

    /// <summary>
    /// Load transfer order counter
    /// </summary>
    /// <param name="filter">Transfer filter</param>
    public async Task<TransferOrderListCounterDto> LoadCounter(TransferFilter filter)
    {
        // A counter request can be cancelled through the filter's own token source; with none, the
        // default token means no cancellation. A null response is replaced by an empty counter so
        // callers never get null.
        return await _httpClient.Post<TransferFilter, TransferOrderListCounterDto>(
                   nameof(LoadCounter), filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ??
                                                                   default) ??
               new TransferOrderListCounterDto();
    }

    /// <summary>
    /// Create transfer order by import info
    /// </summary>
    /// <param name="infos">List of <see cref="TransferOrderItemInfo" /></param>
    /// <returns>Transfer order Id and missing infos</returns>
    public async Task<CreateNewObjectResult<long, TransferOrderItemInfo>> CreateByInfo(IList<TransferOrderItemInfo> infos)
    {
        // The result carries the new order Id and the import rows the server could not match.
        var result = await _httpClient.Post<IList<TransferOrderItemInfo>, CreateNewObjectResult<long, TransferOrderItemInfo>>(nameof(CreateByInfo), infos);

        return result;
    }

    /// <summary>
    /// Init new transfer order
    /// </summary>
    /// <returns>transfer order</returns>
    public async Task<TransferOrderModel> InitNew(InitNewTransferOrderModel model)
    {
        var transferOrder = await _httpClient.Post<InitNewTransferOrderModel, TransferOrderDto>(nameof(InitNew), model);

        return _transferRequestMapper.Map(transferOrder);
    }

    /// <summary>
    /// Init new transfer order bulk items
    /// </summary>
    /// <returns>transfer order</returns>
    public async Task<TransferOrderModel> InitNewBulkItems(IList<InitTransferOrderDto> models)
    {
        var transferOrder = await _httpClient.Post<IList<InitTransferOrderDto>, TransferOrderDto>(nameof(InitNewBulkItems), models);

        return _transferRequestMapper.Map(transferOrder);
    }

    /// <summary>
    /// Load <see cref="RelatedTransactionInfoModel"/>
    /// </summary>
    /// <param name="id">Transaction item Id</param>
    /// <returns><see cref="RelatedTransactionInfoModel"/></returns>
    public async Task<RelatedTransactionInfoModel> LoadTransferRequestRecentTransactionsGroupByOwner(long id)
    {
        var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadTransferRequestRecentTransactionsGroupByOwner), new { id });
        return _recentTransactionMapper.Map(dto);
    }

    public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
    {
        var result = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRelatedTransactionInfo), new { id });

        return _recentTransactionMapper.Map(result);
    }

    /// <summary>
    /// Get receipt Id for draft id, return null if itemReceipt doesn't exists
    /// </summary>
    /// <param name="id">Transfer order Id</param>
    /// <returns>Item receipt Id</returns>
    public async Task<long?> GetDraftItemReceiptId(long id)
    {
        // A null result means no item receipt exists yet for this draft.
        var result = await _httpClient.Get<object, long?>(nameof(GetDraftItemReceiptId), new { id });

        return result;
    }

    /// <summary>
    /// Convert order to drat from waiting state
    /// </summary>
    /// <param name="model">Action model</param>
    public async Task<bool> ConvertOrderToDraft(ActionModel model)
    {
        var result = await _httpClient.Post<ActionModel, bool>(nameof(ConvertOrderToDraft), model);

        return result;
    }

    /// <summary>
    /// Delete order
    /// </summary>
    /// <param name="model">Action model</param>
    public async Task<bool> DeleteOrder(ActionModel model)
    {
        var result = await _httpClient.Post<ActionModel, bool>(nameof(DeleteOrder), model);

        return result;
    }

    /// <summary>
    /// Close transfer orders
    /// </summary>
    /// <param name="actionModels">Action models</param>
    /// <returns></returns>
    public async Task<bool> CloseOrders(IList<ActionModel> actionModels)
    {
        var result = await _httpClient.Post<IList<ActionModel>, bool>(nameof(CloseOrders), actionModels);

        return result;
    }

    /// <summary>
    /// Starts the pack action of the transfer order; the answer names the action log it is kept under.
    /// </summary>
    public async Task<TransferOrderStartPackActionResult> TransferOrderStartPackAction(long id)
    {
        return await _httpClient.Post<object, TransferOrderStartPackActionResult>(nameof(TransferOrderStartPackAction), new { Id = id });
    }

    /// <summary>
    /// Load connected objects for transfer order list
    /// </summary>
    /// <param name="ids">Transfer orders ids</param>
    /// <param name="action">Action type</param>
    /// <returns>Connected objects names</returns>
    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(IList<long> ids, ActionType action)
    {
        var result = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(
            nameof(LoadConnectedObjects), new LoadConnectedObjectsModel { Ids = ids, Action = action });

        return result.List.ToList();
    }

    /// <summary>
    /// Check if Transfer order has linked transfer requests
    /// </summary>
    public async Task<bool> HasLinkedRequests(long transferOrderId)
        => await _httpClient.Get<object, bool>(nameof(HasLinkedRequests), new { transferOrderId });

    /// <summary>
    /// Check can unreserve related  sale order items by transfer order
    /// </summary>
    public async Task<bool> CanUnreserveRelatedSaleOrderItems(long transferOrderId)
        => await _httpClient.Get<object, bool>(nameof(CanUnreserveRelatedSaleOrderItems), new { transferOrderId });

    /// <summary>
    /// Search transfer orders by name
    /// </summary>
    /// <param name="filter">filter</param>
    /// <returns>List of <see cref="NameDto"/></returns>
    public async Task<IList<NameDto>> SearchTransfersOrdersByName(NameFilter filter)
    {
        var result = await _httpClient.PostList<NameFilter, NameDto>(nameof(SearchTransfersOrdersByName), filter);

        return result.List.ToList();
    }

    /// <summary>
    /// Save order notes
    /// </summary>
    /// <param name="model"></param>
    public async Task<bool> SaveOrderNote(TargetNoteModel model)
    {
        var dto = new TargetNotesDto
        {
            Id = model.Id,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
        };

        var result = await _httpClient.Post<TargetNotesDto, bool>(nameof(SaveOrderNote), dto);

        return result;
    }

    /// <summary>
    /// Load transfers orders linked with left qty by Item Id
    /// </summary>
    /// <param name="itemId"></param>
    /// <param name="warehouseFromId"></param>
    /// <param name="warehouseToId"></param>
    /// <returns></returns>
    public async Task<IList<TransferOrderStatusDto>> LoadByItemAsync(long itemId, long warehouseFromId, long warehouseToId)
    {
        var result =
            await _httpClient.GetList<object, TransferOrderStatusDto>("LoadByItem",
                new { itemId, warehouseFromId, warehouseToId });

        return result.List.ToList();
    }

    /// <summary>
    /// Ship transfer order
    /// </summary>
    /// <param name="model">Transfer order model</param>
    public async Task<IdsModel> ShipTransferOrder(ReceiveTransferOrderDto model)
        => await _httpClient.Post<ReceiveTransferOrderDto, IdsModel>(nameof(ShipTransferOrder), model);

    /// <summary>
    /// Receive transfer order
    /// </summary>
    /// <param name="model">Transfer order model</param>
    public async Task<bool> ReceiveTransferOrder(ReceiveTransferOrderDto model)
        => await _httpClient.Post<ReceiveTransferOrderDto, bool>(nameof(ReceiveTransferOrder), model);

    /// <summary>
    /// Ship and receive transfer order
    /// </summary>
    /// <param name="model">Transfer order model</param>
    public async Task<bool> ShipAndReceiveTransferOrder(ReceiveTransferOrderDto model)
        => await _httpClient.Post<ReceiveTransferOrderDto, bool>(nameof(ShipAndReceiveTransferOrder), model);

    /// <summary>
    /// Bulk ship transfer order
    /// </summary>
    /// <param name="ids">Transfer order Ids</param>
    public async Task<bool> BulkShipTransferOrder(IList<long> ids)
        => await _httpClient.Post<IdsModel, bool>(nameof(BulkShipTransferOrder), new IdsModel { Ids = ids });

    /// <summary>
    /// Bulk receive transfer order
    /// </summary>
    /// <param name="ids">Transfer order Ids</param>
    public async Task<bool> BulkReceiveTransferOrder(IList<long> ids)
        => await _httpClient.Post<IdsModel, bool>(nameof(BulkReceiveTransferOrder), new IdsModel { Ids = ids });

    /// <summary>
    /// Copy transfer order
    /// </summary>
    /// <param name="id"> Transfer order Id</param>
    public async Task<long?> CopyTransferOrder(long id)
        => await _httpClient.Post<IdModel, long?>(nameof(CopyTransferOrder), new IdModel(id));

    /// <summary>
    /// Generate the transfer order list Excel file
    /// </summary>
    /// <param name="filter">Transfer filter</param>
    /// <returns>Excel file stream</returns>
    public async Task<Stream> GenerateExcel(TransferFilter filter)
        => await _httpClient.PostStream(nameof(GenerateExcel), filter);

    /// <summary>
    /// Parse a transfer order Excel file
    /// </summary>
    /// <param name="stream">Excel file stream</param>
    /// <returns>Rows read and parse errors</returns>
    public async Task<TransferOrderExcelResult> ParseExcelFile(Stream stream)
        => await _httpClient.PostMultipartAsync<object, TransferOrderExcelResult>(nameof(ParseExcelFile), null, "model", stream);

    /// <summary>
    /// Second stage of the Excel import: create the new objects the parsed rows need
    /// </summary>
    /// <param name="items">Parsed rows</param>
    /// <returns>Rows and errors</returns>
    public async Task<TransferOrderExcelResult> CreateNewObjects(IList<TransferOrderItemInfo> items)
        => await _httpClient.Post<IList<TransferOrderItemInfo>, TransferOrderExcelResult>(nameof(CreateNewObjects), items);

    /// <summary>
    /// Create transfer order from Excel file rows
    /// </summary>
    /// <param name="items">Rows</param>
    /// <returns>Transfer order Id</returns>
    public async Task<long> CreateByExcelFile(IList<TransferOrderItemInfo> items)
        => await _httpClient.Post<IList<TransferOrderItemInfo>, long>(nameof(CreateByExcelFile), items);


    /// <summary>
    /// Open transfer counter
    /// </summary>
    /// <param name="filter">Open transfer counter filter</param>
    /// <returns>Counter id</returns>
    public async Task<long?> OpenTransferCounter(OpenTransferCounterFilter filter)
        => await _httpClient.Post<OpenTransferCounterFilter, long?>(nameof(OpenTransferCounter), filter);

    /// <summary>
    /// Load short transfers statistics
    /// </summary>
    /// <returns><see cref="ShortOpenTransferStatisticsModel"/></returns>
    public async Task<ShortOpenTransferStatisticsModel> GetOpenTransferStatisticsForUser()
    {
        // When offline, no request is made and an empty statistics model is returned instead of
        // failing.
        if (_offlineManager.IsOffline)
            return new ShortOpenTransferStatisticsModel();

        // A null body from the server also yields an empty model, so the result is never null.
        return await _httpClient.Get<ShortOpenTransferStatisticsModel>(nameof(GetOpenTransferStatisticsForUser))
                   ?? new ShortOpenTransferStatisticsModel();
    }

    /// <summary>
    /// The user's open transfers in the given states, read from the open transfer statistics
    /// (both directions): requests are pending, processed transfers are built, transfers in transit
    /// are shipped, drafts are drafts. Each transfer carries its state in Type.
    /// </summary>
    public async Task<IList<ShortTransferInfoDto>> GetPendingTransfersOrdersAsync(IList<OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus> statuses)
    {
        var statistics = await GetOpenTransferStatisticsForUser();

        var byStatus = new (OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus Status, IEnumerable<ShortTransferInfoDto> Orders)[]
        {
            (OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus.Pending, statistics.FromTransferOrderRequest.Concat(statistics.ToTransferOrderRequest)),
            (OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus.Draft, statistics.FromTransferOrderDraft.Concat(statistics.ToTransferOrderDraft)),
            (OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus.InProcess, statistics.FromTransferOrderProcessed.Concat(statistics.ToTransferOrderProcessed)),
            (OMS.Shared.Common.Enums.TransferOrder.TransferOrderStatus.InTransit, statistics.FromTransferOrderInTransit.Concat(statistics.ToTransferOrderInTransit))
        };

        var result = new List<ShortTransferInfoDto>();
        foreach (var (status, orders) in byStatus.Where(x => statuses.Contains(x.Status)))
        {
            foreach (var order in orders.Where(x => x != null && result.All(r => r.Id != x.Id)))
            {
                order.Type = status;
                result.Add(order);
            }
        }

        return result;
    }

    /// <summary>
    /// Load order allocation info
    /// </summary>
    /// <param name="param">Load order allocation info param</param>
    /// <returns>List of <see cref="OrderAllocationInfoGroupDto"/></returns>
    public async Task<IList<OrderAllocationInfoGroupDto>> LoadOrderAllocationInfo(LoadOrderAllocationInfoParam param)
    {
        // The result list is copied with ToList before it is returned.
        var result = await _httpClient.PostList<LoadOrderAllocationInfoParam, OrderAllocationInfoGroupDto>(nameof(LoadOrderAllocationInfo), param);

        return result.List.ToList();
    }

    /// <summary>
    /// Creates a receipt from in-transit transfer orders of one or more stores, with the given
    /// breakdown and selection mode; null when no receipt could be created.
    /// </summary>
    public async Task<OMS.Models.Shared.ItemReceipt.ItemReceiptDto> CreateItemReceiptByTransferOrdersWithMultipleStores(IList<long> ids, OMS.Models.Shared.ItemReceipt.ItemReceiptPageLoadParameters parameters)
    {
        return await _httpClient.Post<object, OMS.Models.Shared.ItemReceipt.ItemReceiptDto>(nameof(CreateItemReceiptByTransferOrdersWithMultipleStores), new { Ids = ids, Parameters = parameters });
    }

    /// <summary>
    /// Creates a receipt from transfer orders of one or more stores, with the given breakdown,
    /// selection mode and source order kind; null when no receipt could be created.
    /// </summary>
    public async Task<OMS.Models.Shared.ItemReceipt.ItemReceiptDto> CreateReceiptFromMultipleStores(IList<long> ids, OMS.Models.Shared.ItemReceipt.ItemReceiptPageLoadParameters parameters)
    {
        return await _httpClient.Post<object, OMS.Models.Shared.ItemReceipt.ItemReceiptDto>(nameof(CreateReceiptFromMultipleStores), new { Ids = ids, Parameters = parameters });
    }

    #endregion
}
