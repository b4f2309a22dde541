/*
 * Syncs tax items from TaxItemService into the local repository through the base class's paged
 * loop, using the default page size of 100. It matches each page to stored entities by remote id,
 * refreshes or creates them, and saves them one at a time inside the base transaction. ClearDb
 * deletes every stored tax item.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Filter.Dictionary;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries;

namespace OMS.Core.Offline.SyncAction;

public class TaxItemSyncAction : SyncAction<TaxItemEntity, TaxItemDto>
{
    private readonly ITaxItemRepository _taxItemRepository;

    private readonly TaxItemService _taxItemService;

    public TaxItemSyncAction(ITaxItemRepository taxItemRepository, TaxItemService taxItemService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _taxItemRepository = taxItemRepository;
        _taxItemService = taxItemService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.TaxItem;

    /// <summary>
    /// Builds a TaxItemFilter from the update date, skip and Take. Unlike the tax code and sales
    /// representative actions, this one passes no second argument to Search.
    /// </summary>
    protected override async Task<IList<TaxItemDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _taxItemService.Search(new TaxItemFilter { UpdatedFrom = lastSyncDate, Skip = skip, Take = Take }))
        .ToList();

    protected override Task<IList<TaxItemEntity>> LoadSyncedEntities(IList<long> ids) => _taxItemRepository.GetByRemoteIds(ids);

    /// <summary>
    /// Saves entities one by one inside the transaction that Sync opened and returns the list it
    /// was given.
    /// </summary>
    protected override async Task<IList<TaxItemEntity>> SaveSyncedEntities(IList<TaxItemEntity> entities)
    {
        foreach (var e in entities)
            await _taxItemRepository.SaveInTransaction(e);

        return entities;
    }

    /// <summary>
    /// Keeps the matched entity or creates one, then copies RemoteId and Name into columns and the
    /// whole DTO through SetJson.
    /// </summary>
    protected override TaxItemEntity Map(TaxItemDto model, TaxItemEntity existingEntity)
    {
        existingEntity ??= new TaxItemEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    #region public methods
    public override Task<bool> ClearDb() => _taxItemRepository.DeleteAllData();
    #endregion
}
