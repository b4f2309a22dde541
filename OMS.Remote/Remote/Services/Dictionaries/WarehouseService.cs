/*
 * Gives client code access to warehouse dictionary operations over an HTTP API. When the offline
 * manager reports offline mode, Search(WarehouseFilter) and GetDefaultByUser are answered from
 * local repositories instead. The NameFilter overloads of Search and SearchByName copy name,
 * paging, ordering and update-date fields into a WarehouseFilter and pass it to the
 * WarehouseFilter overload, so the Search overloads get offline handling only through
 * Search(WarehouseFilter). The remaining methods, including the paired notification settings
 * calls, each map onto one server action under the root segments set in the constructor.
 */
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base;
using OMS.Core.Base.Offline;
using OMS.Core.Base.Security;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Warehouse;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries;

public class WarehouseService : ISearchService<WarehouseDto, NameFilter>, ISearchService<WarehouseDto, WarehouseFilter>
{
    private readonly HttpApiClient _httpClient;

    /// <summary>
    /// Checked on each call of Search(WarehouseFilter) and GetDefaultByUser to choose between local
    /// repositories and the HTTP API.
    /// </summary>
    private readonly IOfflineManager _offlineManager;
    /// <summary>
    /// Creates disposable repository handles, used only in the offline branches.
    /// </summary>
    private readonly IRepositoryFactory _repositoryFactory;
    /// <summary>
    /// Supplies the current user and the hardware id, read only in the offline branch of
    /// GetDefaultByUser.
    /// </summary>
    private readonly SecurityManager _securityManager;

    public WarehouseService(HttpApiClient httpClient, IOfflineManager offlineManager, IRepositoryFactory repositoryFactory, SecurityManager securityManager)
    {
        _offlineManager = offlineManager;
        _repositoryFactory = repositoryFactory;
        _securityManager = securityManager;
        _httpClient = httpClient;
        // Root segments are set once; every method passes only its own action name.
        _httpClient.SetRootSegments("Dictionaries", "Warehouse");
    }

    /// <summary>
    /// By default inactive warehouses are included, the opposite of the Search and SearchByName
    /// overloads whose showInactive defaults to false.
    /// </summary>
    public async Task<IList<WarehouseDto>> GetAll(bool showInactive = true, bool eCommerceOnly = false)
    {
        return (await _httpClient.GetList<object, WarehouseDto>("GetAll", new { showInactive, eCommerceOnly })).List.ToList();
    }

    /// <summary>
    /// A null allocation type is allowed and is sent unchanged in the query object.
    /// </summary>
    public async Task<IList<WarehouseDto>> GetAllByAllocationType(Shared.Common.Enums.WarehouseAllocationType? warehouseAllocationType)
    {
        return (await _httpClient.GetList<object, WarehouseDto>("GetAllByAllocationType", new { warehouseAllocationType })).List.ToList();
    }

    public async Task<IList<NameDto>> GetAllOutbound()
    {
        // Uses the GetList overload without a query object, because this action takes no
        // parameters.
        return (await _httpClient.GetList<NameDto>("GetAllOutbound")).List.ToList();
    }

    public async Task<IList<WarehouseDto>> Search(NameFilter filter)
    {
        // Only the shared NameFilter fields are copied; ActiveState and WarehouseAllocationType
        // keep the WarehouseFilter defaults, unlike the overload below.
        var warehouseFilter = new WarehouseFilter
        {
            Name = filter.Name,
            Skip = filter.Skip,
            Take = filter.Take,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo
        };
        // Routes through Search(WarehouseFilter), so this overload also works offline.
        return await Search(warehouseFilter);
    }

    public async Task<IList<WarehouseDto>> Search(NameFilter filter, bool excludeWarehouseTypeStore, bool excludeSalesTypeStore = false, bool showInactive = false)
    {
        // Example: showInactive false gives ActiveState.Active, leaving inactive warehouses out;
        // true gives ActiveState.All.
        var warehouseFilter = new WarehouseFilter
        {
            Name = filter.Name,
            Skip = filter.Skip,
            Take = filter.Take,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            ActiveState = showInactive ? ActiveState.All : ActiveState.Active
        };
        // The two exclusions are exclusive, and the warehouse-type exclusion wins. If both flags
        // are true, the filter gets Sales and excludeSalesTypeStore has no effect.
        if (excludeWarehouseTypeStore)
        {
            warehouseFilter.WarehouseAllocationType = Shared.Common.Enums.WarehouseAllocationType.Sales;
        }
        else if (excludeSalesTypeStore)
        {
            // Example: excludeWarehouseTypeStore false and excludeSalesTypeStore true gives
            // Warehouse; with both false, the allocation type stays unset.
            warehouseFilter.WarehouseAllocationType = Shared.Common.Enums.WarehouseAllocationType.Warehouse;
        }
        return await Search(warehouseFilter);
    }

    /// <summary>
    /// Offline, the filter runs against the local warehouse repository. Online, it is posted to
    /// "Search" and the server's list is returned without copying.
    /// </summary>
    public async Task<IList<WarehouseDto>> Search(WarehouseFilter filter)
    {
        if (_offlineManager.IsOffline)
        {
            // The using declaration disposes the factory result when this block exits. Awaiting on
            // the next line keeps the repository alive until the search finishes. Returning the
            // task without awaiting would dispose it while the search may still be running.
            using var factoryResult = _repositoryFactory.CreateInstance<IWarehouseRepository>();
            return await factoryResult.Instance.Search(filter);
        }

        return (await _httpClient.PostList<WarehouseFilter, WarehouseDto>("Search", filter)).List;
    }

    public async Task<WarehouseCounters> LoadCounters(WarehouseFilter filter)
    {
        // Uses the token from the filter's counter cancellation source when one exists. When
        // GetCounterCancellationToken returns null, default gives CancellationToken.None and the
        // request cannot be cancelled.
        return await _httpClient.Post<WarehouseFilter, WarehouseCounters>("LoadCounters", filter, false, filter.GetCounterCancellationToken()?.Token ?? default);
    }

    /// <summary>
    /// Builds the same WarehouseFilter as the showInactive Search overload, but sets no
    /// allocation-type exclusion.
    /// </summary>
    public async Task<IList<WarehouseShortDto>> SearchByName(NameFilter filter, bool showInactive = false)
    {
        var warehouseFilter = new WarehouseFilter
        {
            Name = filter.Name,
            Skip = filter.Skip,
            Take = filter.Take,
            OrderBy = filter.OrderBy,
            OrderDirection = filter.OrderDirection,
            UpdatedFrom = filter.UpdatedFrom,
            UpdatedTo = filter.UpdatedTo,
            ActiveState = showInactive ? ActiveState.All : ActiveState.Active
        };
        return await SearchByName(warehouseFilter);
    }

    /// <summary>
    /// Has no offline branch, so it always goes to the HTTP API, even when the offline manager
    /// reports offline.
    /// </summary>
    public async Task<IList<WarehouseShortDto>> SearchByName(WarehouseFilter filter)
    {
        return (await _httpClient.PostList<WarehouseFilter, WarehouseShortDto>("SearchByName", filter)).List.ToList();
    }

    public async Task<IList<NameDto>> SearchShortByName(NameFilter filter)
    {
        // Posts the NameFilter directly, without converting it to a WarehouseFilter, so no
        // ActiveState is set here.
        return (await _httpClient.PostList<NameFilter, NameDto>("SearchShortByName", filter)).List.ToList();
    }

    public async Task<IList<WarehouseWithLocationDto>> SearchByNameWithLocation(NameFilter filter)
    {
        return (await _httpClient.PostList<NameFilter, WarehouseWithLocationDto>("SearchByNameWithLocation", filter)).List.ToList();
    }

    public async Task<IList<WarehouseItemDto>> SearchWithItemAvailabilityAsync(WarehouseNameFilter filter)
    {
        return (await _httpClient.PostList<WarehouseNameFilter, WarehouseItemDto>("SearchWithItemAvailability", filter)).List.ToList();
    }

    public async Task<decimal> LoadInStock(long itemId, long warehouseId)
    {
        // Both ids travel in one query object; the decimal result keeps fractional stock values.
        return await _httpClient.Get<object, decimal>("LoadInStock", new { itemId, warehouseId });
    }

    public async Task<long> Save(WarehouseDto model)
    {
        return await _httpClient.Post<WarehouseDto, long>("Save", model);
    }

    /// <summary>
    /// The warehouses offered for choosing in edit screens.
    /// </summary>
    public async Task<IList<WarehouseDto>> GetForView()
    {
        return (await _httpClient.GetList<WarehouseDto>("GetForView")).List.ToList();
    }

    public async Task<bool> IsInUse(long id)
    {
        return await _httpClient.Get<object, bool>("IsInUse", new { id });
    }

    public async Task<bool> Delete(long id)
    {
        // Posts a BaseDto carrying only the Id, where the vendor type and zone services use
        // IdModel.
        return await _httpClient.Post<BaseDto, bool>("Delete", new BaseDto { Id = id });
    }

    public async Task<WarehouseDto> Get(long id)
    {
        return await _httpClient.Get<object, WarehouseDto>("Get", new { id });
    }

    public async Task<WarehouseDto> GetDefault()
    {
        // These default getters send no parameters and have no offline branch, so the choice of
        // warehouse comes entirely from the server.
        return await _httpClient.Get<WarehouseDto>("GetDefault");
    }

    public async Task<WarehouseDto> GetDefaultForTransfers()
    {
        return await _httpClient.Get<WarehouseDto>("GetDefaultForTransfers");
    }

    public async Task<WarehouseDto> GetDefaultForAllocation()
    {
        return await _httpClient.Get<WarehouseDto>("GetDefaultForAllocation");
    }

    /// <summary>
    /// Offline, returns the warehouse assigned to the current user or, failing that, the one
    /// assigned to the cash register for this hardware id. It returns null when neither gives an id
    /// or when the warehouse is inactive. Online, the server's answer is returned without these
    /// client-side checks.
    /// </summary>
    public async Task<WarehouseDto> GetDefaultByUser()
    {
        if (_offlineManager.IsOffline)
        {
            var user = _securityManager.CurrentUser;
            // Without a remote user id the local user record cannot be looked up, so there is no
            // default.
            if (user.Id == null)
            {
                return null;
            }

            // One factory result hands out all three repositories and is disposed when the method
            // returns.
            using var factoryResult = _repositoryFactory.CreateInstance<IWarehouseRepository, IUserRepository, ICashRegisterRepository>();
            var warehouseRepository = factoryResult.Instance;
            var userRepository = factoryResult.Instance2;
            var cashRegisterRepository = factoryResult.Instance3;
            var userEntity = await userRepository.GetByRemoteId(user.Id.Value);
            // If no local user matches, the null-conditional call leaves model null.
            var model = userEntity?.JsonObject();

            // Loaded whether or not the user has a warehouse, although its value matters only when
            // the user has none.
            var cashRegister = await cashRegisterRepository.LoadByHardwareId(_securityManager.HardwareId);

            // The user's setting wins. Example: user WarehouseId null and register WarehouseId 7
            // gives 7; user 3 and register 7 gives 3.
            var warehouseId = model?.WarehouseId ?? cashRegister?.WarehouseId;
            if (warehouseId == null)
            {
                return null;
            }

            // Takes the first local warehouse matching the remote id; if none matches, warehouse
            // is null.
            var warehouse = (await warehouseRepository.GetByRemoteIds(new[] { warehouseId.Value })).FirstOrDefault()?.JsonObject();

            // An inactive warehouse is never offered as a default. A null warehouse skips this
            // check and is returned as null anyway.
            if (warehouse?.IsInactive == true)
            {
                return null;
            }

            return warehouse;
        }

        return await _httpClient.Get<WarehouseDto>("GetDefaultByUser");
    }

    public async Task<WarehouseDto> GetDefaultByUserOrEmpty()
    {
        // Online only; unlike GetDefaultByUser, it has no offline branch.
        var u = await _httpClient.Get<WarehouseDto>("GetDefaultByUserOrEmpty");
        return u;
    }

    /// <summary>
    /// Not async: the client's task is returned directly. id may be null and is sent together with
    /// warehouseUid.
    /// </summary>
    public Task<bool> WarehouseUidUnique(long? id, string warehouseUid)
    {
        return _httpClient.Get<object, bool>("WarehouseUidUnique", new { id, warehouseUid });
    }

    // Each notification settings group of a warehouse is read and saved by its own call.

    public async Task<WarehouseNotificationSettingsDto> GetNotificationSettingsAsync(long? warehouseId)
    {
        // Each getter in this group sends its nullable warehouseId unchanged in the query object,
        // and each saver posts the whole settings DTO and returns a long.
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetSafetyStockDigestNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetSafetyStockDigestNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveSafetyStockDigestNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveSafetyStockDigestNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetCustomerOrderUpdatesNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetCustomerOrderUpdatesNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveCustomerOrderUpdatesNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveCustomerOrderUpdatesNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetSaleOrderNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetSaleOrderNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveSaleOrderNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveSaleOrderNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetItemReceiptNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetItemReceiptNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveItemReceiptNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveItemReceiptNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetPickOrderNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetPickOrderNotificationSettings", new { warehouseId });
    }

    public async Task<long> SavePickOrderNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SavePickOrderNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetShipOrderNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetShipOrderNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveShipOrderNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveShipOrderNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetPaymentNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetPaymentNotificationSettings", new { warehouseId });
    }

    public async Task<long> SavePaymentNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SavePaymentNotificationSettings", model);
    }

    public async Task<WarehouseNotificationSettingsDto> GetTagNotificationSettingsAsync(long? warehouseId)
    {
        return await _httpClient.Get<object, WarehouseNotificationSettingsDto>("GetTagNotificationSettings", new { warehouseId });
    }

    public async Task<long> SaveTagNotificationSettingsAsync(WarehouseNotificationSettingsDto model)
    {
        return await _httpClient.Post<WarehouseNotificationSettingsDto, long>("SaveTagNotificationSettings", model);
    }

    /// <summary>
    /// The warehouses the ship orders ship from.
    /// </summary>
    public async Task<IList<NameDto>> GetByShipOrderIds(IList<long> shipOrderIds)
    {
        // The ship order ids go in an IdsModel body, so the list is posted rather than sent as
        // query parameters.
        return (await _httpClient.PostList<IdsModel, NameDto>("GetByShipOrderIds", new IdsModel { Ids = shipOrderIds })).List.ToList();
    }
}
