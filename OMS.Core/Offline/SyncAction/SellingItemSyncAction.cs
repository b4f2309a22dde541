/*
 * Syncs selling items from ItemService into the local repository through the base paged loop. It
 * uses pages of 1000 and a filter tied to the current user's warehouse. It matches each page to
 * stored rows by remote id and maps it to entities. It writes the page with a single SaveBulk call
 * inside the base class's transaction, and ClearDb deletes every stored selling item.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Base.Security;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Filter;
using OMS.Models.Shared.Item.SellingItem;
using OMS.Remote.Services.Item;

namespace OMS.Core.Offline.SyncAction;

public class SellingItemSyncAction : SyncAction<SellingItemEntity, SellingItemModel>
{
    private readonly ISellingItemRepository _sellingItemRepository;
    private readonly ItemService _itemService;
    private readonly SecurityManager _securityManager;

    public SellingItemSyncAction(ISellingItemRepository sellingItemRepository, ItemService itemService,
        SecurityManager securityManager, ITransactionProvider transactionProvider)
        : base(transactionProvider)
    {
        _sellingItemRepository = sellingItemRepository;
        _itemService = itemService;
        _securityManager = securityManager;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.SellingItem;

    /// <summary>
    /// Raises the page size from the base 100 to 1000, which is passed as Take in the filter below.
    /// </summary>
    protected override long Take => 1000;

    /// <summary>
    /// WarehouseId is null when CurrentUser is null, because of the null-conditional access. The
    /// filter also asks for inactive items, assembly items, groups, additional info and rate
    /// calculation, along with the update date and paging values.
    /// </summary>
    protected override async Task<IList<SellingItemModel>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _itemService.Search(new SellingItemFilter
                {
                    IncludeAssemblyItems = true,
                    IncludeGroups = true,
                    LoadAdditionalInfo = true,
                    CalculateRate = true,
                    WarehouseId = _securityManager.CurrentUser?.WarehouseId,
                    UpdatedFrom = lastSyncDate,
                    ShowWithInactive = true,
                    Skip = skip,
                    Take = Take
                }))
        .ToList();

    protected override Task<IList<SellingItemEntity>> LoadSyncedEntities(IList<long> ids) =>
        _sellingItemRepository.GetByRemoteIds(ids);

    /// <summary>
    /// Writes the whole page in one SaveBulk call rather than saving entity by entity as the other
    /// actions do, and returns the list it was given.
    /// </summary>
    protected override async Task<IList<SellingItemEntity>> SaveSyncedEntities(IList<SellingItemEntity> entities)
    {
        await _sellingItemRepository.SaveBulk(entities);

        return entities;
    }

    /// <summary>
    /// Keeps the stored entity or creates a new one. It copies RemoteId, Name, Description and
    /// IsMisc into columns and stores the full model through SetJson.
    /// </summary>
    protected override SellingItemEntity Map(SellingItemModel model, SellingItemEntity existingEntity)
    {
        existingEntity ??= new SellingItemEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.Description = model.Description;
        existingEntity.IsMisc = model.IsMisc;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    #region public methods
    public override Task<bool> ClearDb() => _sellingItemRepository.DeleteAllData();
    #endregion
}
