/*
 * Syncs sales representatives from SalesRepresentativeService into the local repository by filling
 * in the steps of the base sync loop. It requests remote pages by update date using the base Take
 * of 100. It matches them to stored rows by remote id, copies them into entities and saves them
 * one at a time inside the base class's transaction. ClearDb deletes every stored sales
 * representative.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.SaleRep;
using OMS.Remote.Services.Dictionaries;

namespace OMS.Core.Offline.SyncAction;

public class SaleRepresentativeSyncAction : SyncAction<SaleRepresentativeEntity, SalesRepresentativeDto>
{
    private readonly ISaleRepresentativeRepository _saleRepresentativeRepository;

    private readonly SalesRepresentativeService _salesRepresentativeService;

    public SaleRepresentativeSyncAction(ISaleRepresentativeRepository saleRepresentativeRepository,
        SalesRepresentativeService salesRepresentativeService, ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _saleRepresentativeRepository = saleRepresentativeRepository;
        _salesRepresentativeService = salesRepresentativeService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.SalesRepresentative;

    /// <summary>
    /// Requests one page starting at skip. lastSyncDate may be null and goes into the filter
    /// unchanged as UpdatedFrom, and the false argument is passed straight to Search.
    /// </summary>
    protected override async Task<IList<SalesRepresentativeDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _salesRepresentativeService.Search(new NameFilter { UpdatedFrom = lastSyncDate, Skip = skip, Take = Take }, false))
        .ToList();

    protected override Task<IList<SaleRepresentativeEntity>> LoadSyncedEntities(IList<long> ids) =>
        _saleRepresentativeRepository.GetByRemoteIds(ids);

    /// <summary>
    /// Saves each entity in turn with SaveInTransaction and returns the same list. It relies on
    /// Sync having already begun the transaction.
    /// </summary>
    protected override async Task<IList<SaleRepresentativeEntity>> SaveSyncedEntities(IList<SaleRepresentativeEntity> entities)
    {
        foreach (var e in entities)
            await _saleRepresentativeRepository.SaveInTransaction(e);

        return entities;
    }

    /// <summary>
    /// Reuses the stored entity when one was found, so its local identity is kept, and otherwise
    /// creates a new one. RemoteId and Name are copied into columns, and the whole DTO is kept
    /// through SetJson.
    /// </summary>
    protected override SaleRepresentativeEntity Map(SalesRepresentativeDto model, SaleRepresentativeEntity existingEntity)
    {
        existingEntity ??= new SaleRepresentativeEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    #region public methods
    public override Task<bool> ClearDb() => _saleRepresentativeRepository.DeleteAllData();
    #endregion
}
