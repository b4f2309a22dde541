/*
 * Syncs tax codes from TaxCodeService into the local repository through the base class's paged
 * loop, using the default page size of 100. Each record is upserted by remote id and saved one at
 * a time inside the base transaction. ClearDb deletes every stored tax code.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Taxes;
using OMS.Remote.Services.Dictionaries.Taxes;

namespace OMS.Core.Offline.SyncAction;

public class TaxCodeSyncAction : SyncAction<TaxCodeEntity, TaxCodeDto>
{
    private readonly ITaxCodeRepository _taxCodeRepository;
    private readonly TaxCodeService _taxCodeService;

    public TaxCodeSyncAction(ITaxCodeRepository taxCodeRepository, TaxCodeService taxCodeService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _taxCodeRepository = taxCodeRepository;
        _taxCodeService = taxCodeService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.TaxCode;

    /// <summary>
    /// The filter carries the update date, skip and Take, and the extra true argument is passed
    /// straight to Search.
    /// </summary>
    protected override async Task<IList<TaxCodeDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip) =>
        (await _taxCodeService.Search(new SearchFilterModel { UpdatedFrom = lastSyncDate, Skip = skip, Take = Take }, true))
        .ToList();

    protected override Task<IList<TaxCodeEntity>> LoadSyncedEntities(IList<long> ids) => _taxCodeRepository.GetByRemoteIds(ids);
    /// <summary>
    /// Saves entities one by one with SaveInTransaction, inside the transaction that Sync opened,
    /// and returns the same list.
    /// </summary>
    protected override async Task<IList<TaxCodeEntity>> SaveSyncedEntities(IList<TaxCodeEntity> entities)
    {
        foreach (var e in entities)
            await _taxCodeRepository.SaveInTransaction(e);

        return entities;
    }

    /// <summary>
    /// The entity's Name column takes the DTO's Code, not a name. The whole DTO is still kept
    /// through SetJson, and a new entity is created when none was stored.
    /// </summary>
    protected override TaxCodeEntity Map(TaxCodeDto model, TaxCodeEntity existingEntity)
    {
        existingEntity ??= new TaxCodeEntity();
        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Code;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override Task<bool> ClearDb() => _taxCodeRepository.DeleteAllData();
}
