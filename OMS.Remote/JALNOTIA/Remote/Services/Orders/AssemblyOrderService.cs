/*
 * Client-side wrapper for the assembly order endpoints of the remote API. Each method packs its
 * arguments into a request object or an anonymous query object and sends it through the injected
 * HttpApiClient. Where the server returns DTOs, the injected mappers turn them into models, and
 * list replies are unwrapped from their List property. The constructor sets the client's root
 * segment once, and every method names its action with nameof, so a method's own name is part of
 * the request it sends. Nothing is kept between calls beyond the injected client and mappers.
 */
using OMS.Core.Base;
using OMS.Domain.Models.AssemblyOrder;
using OMS.Domain.Models.RecentTransaction;
using OMS.Models.Shared.Actions;
using OMS.Models.Shared.AssemblyOrder.Save;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Enums;
using OMS.Remote.Mappers;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Domain.Models.Orders;
using OMS.Models.Shared;
using OMS.Models.Shared.AssemblyOrder;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Notes;
using OMS.Models.Shared.RecentTransaction;
using OMS.UnitOfMeasure.Models;
using OMS.UnitOfMeasure.Models.AssemblyOrder;

namespace OMS.Remote.Services.Orders;
public class AssemblyOrderService : ISearchService<AssemblyOrderListItemDto, AssemblyOrderFilter>
{
    private readonly HttpApiClient _httpClient;
    private readonly RecentTransactionMapper _recentTransactionMapper;
    private readonly AssemblyOrderMapper _assemblyOrderMapper;
    private readonly OrderNoteMapper _orderNoteMapper;
    public AssemblyOrderService(AssemblyOrderMapper assemblyOrderMapper,
                                HttpApiClient httpClient,
                                RecentTransactionMapper recentTransactionMapper,
                                OrderNoteMapper orderNoteMapper)
    {
        _assemblyOrderMapper = assemblyOrderMapper;
        _recentTransactionMapper = recentTransactionMapper;

        _orderNoteMapper = orderNoteMapper;

        _httpClient = httpClient;
        // The root segment is set once here on the injected client, and every method below relies
        // on it to target the assembly order area.
        _httpClient.SetRootSegments("AssemblyOrder");
    }
    public async Task<IList<NameDto>> LoadShortAssemblyOrders(IList<long> ids)
    {
        // The ids are wrapped in an IdsModel and posted, and ToList copies the reply into a new
        // list before it is returned.
        var response = await _httpClient.PostList<IdsModel, NameDto>(nameof(LoadShortAssemblyOrders), new IdsModel { Ids = ids });

        return response.List.ToList();
    }

    /// <summary>
    /// Close, void and delete all post the same ActionModel shape and return the server's bool;
    /// they differ only in the action name taken from the method name.
    /// </summary>
    public async Task<bool> CloseOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(CloseOrder), model);
    }

    public async Task<bool> VoidOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(VoidOrder), model);
    }

    public async Task<bool> DeleteOrder(ActionModel model)
    {
        return await _httpClient.Post<ActionModel, bool>(nameof(DeleteOrder), model);
    }

    public async Task<IList<AssemblyOrderListItemDto>> Search(AssemblyOrderFilter filter)
    {
        // Unlike most list methods here, the reply's List is returned as it is, without copying.
        return (await _httpClient.PostList<AssemblyOrderFilter, AssemblyOrderListItemDto>(nameof(Search), filter))
            .List;
    }

    /// <summary>
    /// When the filter yields no counter token source, the default token is passed, so that request
    /// cannot be cancelled.
    /// </summary>
    public async Task<AssemblyOrderCounters> LoadCounters(AssemblyOrderFilter filter)
    {
        //since other calls can be made on the API, we limit calling load counters to 1 call at a time, and we terminate previous request if new one is made 
        return await _httpClient
                 .Post<AssemblyOrderFilter, AssemblyOrderCounters>(nameof(LoadCounters),
                                             filter,
                                             cancellationToken: filter.GetCounterCancellationToken()?.Token ?? default);
    }

    /// <summary>
    /// The assembly order with the given id (Get with the normal load).
    /// </summary>
    public Task<AssemblyOrderModel> GetById(long id)
    {
        return Get(id);
    }

    public async Task<AssemblyOrderModel> Get(long id, OrderLoadType loadType = OrderLoadType.Normal)
    {
        // The id and loadType go as an anonymous object, so these property names are what the
        // server receives; GetById reaches here with loadType Normal.
        var dto = await _httpClient.Get<object, AssemblyOrderDto>(nameof(Get), new { id, loadType });
        return _assemblyOrderMapper.Map(dto);
    }

    public async Task<bool> Save(AssemblyOrderModel model, List<ActionModel> actions)
    {
        // The mapper builds the save contract from the model together with the pending actions
        // passed in.
        var contract = _assemblyOrderMapper.Map(model, actions);
        return await _httpClient.Post<AssemblyOrderSaveContract, bool>(nameof(Save), contract);
    }

    public async Task<bool> QuickSave(AssemblyOrderModel model)
    {
        // QuickSave passes null for the actions, so the contract is built without pending actions
        // and posted to its own QuickSave action.
        var contract = _assemblyOrderMapper.Map(model, null);
        return await _httpClient.Post<AssemblyOrderSaveContract, bool>(nameof(QuickSave), contract);
    }

    /// <summary>
    /// This and LoadRelatedTransactionInfo both fetch a RelatedTransactionInfoDto for one id and
    /// map it the same way; they differ only in the action name sent.
    /// </summary>
    public async Task<RelatedTransactionInfoModel> LoadAssemblyOrderRecentTransactionsGroupByOwner(long id)
    {
        var dto = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadAssemblyOrderRecentTransactionsGroupByOwner), new { id });
        return _recentTransactionMapper.Map(dto);
    }

    public async Task<RelatedTransactionInfoModel> LoadRelatedTransactionInfo(long id)
    {
        var info = await _httpClient.Get<object, RelatedTransactionInfoDto>(nameof(LoadRelatedTransactionInfo), new { id });

        return _recentTransactionMapper.Map(info);
    }

    public async Task<List<UomAssemblyOrderItemModel>> ConvertItems(IList<UomAssemblyOrderItemModel> items, long? newUnitOfMeasureId)
    {
        // The items and the target unit id are posted together, with a null newUnitOfMeasureId
        // sent as it is, and the converted items come back as a new list.
        var response = await _httpClient.PostList<UomConvertActionParameter<UomAssemblyOrderItemModel>, UomAssemblyOrderItemModel>(nameof(ConvertItems), new UomConvertActionParameter<UomAssemblyOrderItemModel>
        {
            Items = items,
            NewUnitOfMeasureId = newUnitOfMeasureId
        });

        return response.List.ToList();
    }

    public async Task<IList<ConnectedObjectDto>> LoadItemConnectedObjects(long id, ActionType action)
    {
        // The single id is wrapped in a one-element list because LoadConnectedObjectsModel takes
        // Ids; LoadConnectedObjects below builds the same request for a different action.
        var response = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(nameof(LoadItemConnectedObjects), new LoadConnectedObjectsModel { Ids = new List<long> { id }, Action = action });
        return response.List.ToList();
    }
    public async Task<IList<ConnectedObjectDto>> LoadConnectedObjects(long id, ActionType action)
    {
        var response = await _httpClient.PostList<LoadConnectedObjectsModel, ConnectedObjectDto>(nameof(LoadConnectedObjects), new LoadConnectedObjectsModel { Ids = new List<long> { id }, Action = action });
        return response.List.ToList();
    }

    /// <summary>
    /// CanClose and RequiresProductionStart are plain GET checks that return the server's bool for
    /// one order id.
    /// </summary>
    public async Task<bool> CanClose(long id)
    {
        return await _httpClient.Get<object, bool>(nameof(CanClose), new { id });
    }

    public async Task<bool> RequiresProductionStart(long id)
    {
        return await _httpClient.Get<object, bool>(nameof(RequiresProductionStart), new { id });
    }

    public async Task<IList<long>> Receive(long id)
    {
        // The order id is posted and the ids in the server's reply are returned as a new list.
        var response = await _httpClient.PostList<IdModel, long>(nameof(Receive), new IdModel { Id = id });

        return response.List.ToList();
    }

    public async Task<bool> SaveAssemblyOrderNote(TargetNoteModel model)
    {
        // A null Notes collection is sent as an empty list, so the contract never carries null
        // notes; each note is converted with the note mapper.
        var contract = new TargetNotesDto
        {
            Id = model.Id,
            Notes = model.Notes?.Select(_orderNoteMapper.Map).ToList() ?? new List<OrderNoteDto>()
        };
        return await _httpClient.Post<TargetNotesDto, bool>(nameof(SaveAssemblyOrderNote), contract);
    }
}
