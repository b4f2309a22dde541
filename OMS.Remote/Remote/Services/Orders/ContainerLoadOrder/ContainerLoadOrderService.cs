/*
 * Client for the server's ContainerLoadOrder endpoints. It covers searching, counting and
 * totalling container loads and their lines, and creating, loading, saving, deleting and receiving
 * loads. It also provides lookups for vessel data, purchase order links, bin assigns and SLT
 * numbers. It implements ISearchService twice, for load rows and for item rows, and the filter's
 * type picks the Search overload. Orders travel as ContainerLoadOrderDto and are mapped to and
 * from ContainerLoadTrackingModel by ContainerLoadOrderMapper. The constructor sets the client's
 * root segment, which every action below is named relative to.
 */
using OMS.Core.Base;
using OMS.Domain.Models.ContainerLoadTracking;
using OMS.Domain.Models.RecentTransaction;
using OMS.Domain.Models.User;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.ContainerLoadOrder;
using OMS.Models.Shared.ContainerLoadOrder.Params;
using OMS.Models.Shared.ContainerLoadOrder.Params.Save;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Filter.ContainerLoadOrder;
using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.RecentTransaction;
using OMS.Models.Shared.ShipmentLoadTracking;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using System.Threading.Tasks;
using ItemOrderTypeModel = OMS.Models.Shared.Base.ItemOrderTypeModel;

namespace OMS.Remote.Services.Orders.ContainerLoadOrder;
public class ContainerLoadOrderService : ISearchService<ContainerLoadTrackingListItemModel, ContainerLoadOrderFilterModel>,
    ISearchService<ContainerLoadOrderItemListItemModel, ContainerLoadOrderItemFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly ContainerLoadOrderMapper _containerLoadOrderMapper;
    private readonly RecentTransactionMapper _recentTransactionMapper;

    public ContainerLoadOrderService(HttpApiClient httpClient, ContainerLoadOrderMapper containerLoadOrderMapper, RecentTransactionMapper recentTransactionMapper)
    {
        _httpClient = httpClient;
        // SetRootSegments runs before any request can be made, so the root is in place for every
        // method; the mappers are only stored.
        _httpClient.SetRootSegments("ContainerLoadOrder");
        _containerLoadOrderMapper = containerLoadOrderMapper;
        _recentTransactionMapper = recentTransactionMapper;
    }

    public async Task<LoadVesselDataModel> LoadMarineTrafficVesselData(long? id, string vesselNumber)
    {
        // Get with an anonymous object sends Id and VesselNumber as the request's parameters; id
        // is nullable and is sent as null when not given.
        return await _httpClient.Get<object, LoadVesselDataModel>("LoadMarineTrafficVesselData", new { Id = id, VesselNumber = vesselNumber });
    }

    public async Task<IList<ContainerLoadTrackingListItemModel>> Search(ContainerLoadOrderFilterModel filter)
    {
        // The Search overloads and the tag and reason counters return the PostList result's List
        // as is, without the ToList copy that the methods further down make.
        var result = await _httpClient.PostList<ContainerLoadOrderFilterModel, ContainerLoadTrackingListItemModel>("Search", filter);
        return result.List;
    }

    public async Task<IList<ContainerLoadOrderItemListItemModel>> Search(ContainerLoadOrderItemFilter filter)
    {
        var result = await _httpClient.PostList<ContainerLoadOrderItemFilter, ContainerLoadOrderItemListItemModel>("SearchItems", filter);
        return result.List;
    }

    public async Task<ContainerLoadTrackingCounters> LoadCounters(ContainerLoadOrderFilterModel filter)
    {
        // The filter may hold a cancellation token source for counter requests. When it returns
        // null, the null-conditional falls back to default, a token that never cancels. Otherwise,
        // cancelling that source aborts this request.
        return await _httpClient.Post<ContainerLoadOrderFilterModel, ContainerLoadTrackingCounters>("LoadCounters", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
    }

    public async Task<IList<DocumentTagCounterDto>> LoadTagCounters(ContainerLoadOrderFilterModel filter)
    {
        var result = await _httpClient.PostList<ContainerLoadOrderFilterModel, DocumentTagCounterDto>("LoadTagCounters", filter);
        return result.List;
    }

    public async Task<IList<NameCountDto>> LoadAttentionNeededReasonCounters(ContainerLoadOrderFilterModel filter)
    {
        var result = await _httpClient.PostList<ContainerLoadOrderFilterModel, NameCountDto>("LoadAttentionNeededReasonCounters", filter);
        return result.List;
    }

    public async Task<ContainerLoadTrackingListITotalsDto> LoadTotals(ContainerLoadOrderFilterModel filter)
    {
        // Totals use the same counter token source as LoadCounters, so cancelling it stops both
        // requests made with this filter.
        return await _httpClient.Post<ContainerLoadOrderFilterModel, ContainerLoadTrackingListITotalsDto>("LoadTotals", filter, cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
    }

    public async Task<ContainerLoadTrackingModel> InitNew(InitContainerLoadTrackingParamModel model)
    {
        // The server builds the new load from the parameters, and the DTO it returns is mapped to
        // ContainerLoadTrackingModel.
        var result = await _httpClient.Post<InitContainerLoadTrackingParamModel, ContainerLoadOrderDto>("InitNew", model);
        return _containerLoadOrderMapper.Map(result);
    }

    public async Task<SaveContainerLoadResultDto> Save(ContainerLoadTrackingModel model, bool linkItemsToVendor)
    {
        // MapSaveContract builds the same contract for Save and SaveAndReceipt, carrying
        // linkItemsToVendor; the two differ only in action name and result type.
        return await _httpClient.Post<SaveContainerLoadOrderContract, SaveContainerLoadResultDto>("Save", _containerLoadOrderMapper.MapSaveContract(model, linkItemsToVendor));
    }

    public async Task<SaveAndReceiptContainerLoadTrackingDto> SaveAndReceipt(ContainerLoadTrackingModel model, bool linkItemsToVendor)
    {
        return await _httpClient.Post<SaveContainerLoadOrderContract, SaveAndReceiptContainerLoadTrackingDto>("SaveAndReceipt", _containerLoadOrderMapper.MapSaveContract(model, linkItemsToVendor));
    }

    /// <summary>
    /// Saves the fields the quick view edits; the model is sent as the order dto.
    /// </summary>
    public async Task<SaveContainerLoadResultDto> SaveForQuickView(ContainerLoadTrackingModel model)
    {
        return await _httpClient.Post<ContainerLoadOrderDto, SaveContainerLoadResultDto>("SaveForQuickView", _containerLoadOrderMapper.Map(model));
    }

    /// <summary>
    /// The signed-in user's information for the order screens, with their print preferences.
    /// </summary>
    public async Task<UserInfoModel> GetUserInfo()
    {
        return await _httpClient.Get<UserInfoModel>("GetUserInfo");
    }

    public async Task<bool> Delete(long id)
    {
        // Delete and IsCanDeleteByContainerLoadId both post the id wrapped in an IdModel and read
        // a bool back. The check is a separate call, and Delete does not make it itself.
        return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
    }

    public async Task<bool> IsCanDeleteByContainerLoadId(long id)
    {
        return await _httpClient.Post<IdModel, bool>("IsCanDeleteByContainerLoadId", new IdModel { Id = id });
    }

    public async Task<ContainerLoadTrackingModel> Load(long id)
    {
        // The id is sent as a request parameter, and the ContainerLoadOrderDto that comes back is
        // mapped the same way as in InitNew.
        var result = await _httpClient.Get<object, ContainerLoadOrderDto>("Load", new { Id = id });
        return _containerLoadOrderMapper.Map(result);
    }

    public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
    {
        var result = await _httpClient.Get<object, RelatedTransactionInfoDto>("LoadRelatedTransactionInfo", new { Id = id });
        // Related transaction info is mapped by RecentTransactionMapper, the only use of that
        // mapper in this class.
        return _recentTransactionMapper.Map(result);
    }

    public async Task<IList<ContainerLoadWithQtyDto>> SearchForLink(long purchaseOrderId, long? purchaseOrderItemId)
    {
        // purchaseOrderItemId is nullable and is sent as null when absent, beside the required
        // purchaseOrderId.
        var models = await _httpClient.GetList<object, ContainerLoadWithQtyDto>("SearchForLink", new { PurchaseOrderId = purchaseOrderId, PurchaseOrderItemId = purchaseOrderItemId });
        return models.List.ToList();
    }

    /// <summary>
    /// The purchase orders with the given ids as they are assigned to a container load.
    /// </summary>
    public async Task<IList<ContainerLoadTrackingPurchaseOrderItemModel>> LoadPurchaseOrders(IList<long> ids)
    {
        // The ids are wrapped in an IdsModel body, and the returned rows are copied into a new
        // list with ToList.
        var result = await _httpClient.PostList<IdsModel, ContainerLoadTrackingPurchaseOrderItemModel>("LoadPurchaseOrders", new IdsModel { Ids = ids });
        return result.List.ToList();
    }

    /// <summary>
    /// The bin assignments of the given purchase order rows' lots, created on the server where none exist yet.
    /// </summary>
    public async Task<IList<BaseItemLotWarehouseBinAssignModel>> GetOrCreateWarehouseBinAssigns(
        IList<OMS.Models.Shared.PurchaseOrder.PurchaseOrderItemDto> purchaseOrderItems, long? shippingContainerSizeCategoryId,
        bool ignoreShippingContainerSizeInBin, long? warehouseBinId, long? scaleContainerId)
    {
        // The five arguments go as one anonymous body whose property names form the request, so
        // renaming them changes what the server receives.
        var result = await _httpClient.PostList<object, BaseItemLotWarehouseBinAssignModel>("GetOrCreateWarehouseBinAssigns", new
        {
            PurchaseOrderItems = purchaseOrderItems,
            ShippingContainerSizeCategoryId = shippingContainerSizeCategoryId,
            IgnoreShippingContainerSizeInBin = ignoreShippingContainerSizeInBin,
            WarehouseBinId = warehouseBinId,
            ScaleContainerId = scaleContainerId
        });
        return result.List.ToList();
    }

    public async Task<IList<ItemReceiptDto>> Receive(IList<long> ids)
    {
        // Receive and AutoReceive post the same IdsModel and differ only in action name; each
        // copies the returned receipts into a new list.
        var result = await _httpClient.PostList<IdsModel, ItemReceiptDto>("Receive", new IdsModel { Ids = ids });
        return result.List.ToList();
    }

    /// <summary>
    /// Receives several orders at once as Receive does, the server choosing the receipt lines
    /// itself, and returns the item receipts that come back.
    /// </summary>
    public async Task<IList<ItemReceiptDto>> AutoReceive(IList<long> ids)
    {
        var result = await _httpClient.PostList<IdsModel, ItemReceiptDto>("AutoReceive", new IdsModel { Ids = ids });
        return result.List.ToList();
    }

    public async Task<bool> SLTNumberUnique(long? id, string number)
    {
        // The server is asked whether number is unique; id goes along with it and may be null.
        return await _httpClient.Get<object, bool>("SLTNumberUnique", new { Id = id, Number = number });
    }

    public async Task<IList<ShipmentLoadTrackingInfo>> LoadSLTNumbersByOrderBulk(IList<ItemOrderTypeModel> orders)
    {
        // The orders list itself is the request body, not wrapped in a model, and the returned
        // rows are copied by ToList.
        var models = await _httpClient.PostList<IList<ItemOrderTypeModel>, ShipmentLoadTrackingInfo>("LoadSLTNumbersByOrderBulk", orders);
        return models.List.ToList();
    }
}
