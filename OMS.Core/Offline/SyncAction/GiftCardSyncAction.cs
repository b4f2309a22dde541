/*
 * Keeps local gift cards in step with the server in two phases. Sync first uploads gift cards
 * created offline: it pages through local rows that have no remote id, rebuilds a save request
 * from each row's stored JSON, sends the page, and writes the returned remote ids back to the
 * matching rows. Only after that does it call the base Sync, for which this class supplies the
 * remote page search, lookup by remote id, mapping and bulk saving.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.GiftCards;
using OMS.Remote.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction;

public class GiftCardSyncAction : SyncAction<GiftCardEntity, GiftCardDto>
{
    private readonly IGiftCardRepository _giftCardRepository;
    private readonly GiftCardService _giftCardService;

    public GiftCardSyncAction(
        IGiftCardRepository giftCardRepository,
        GiftCardService giftCardService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _giftCardRepository = giftCardRepository;
        _giftCardService = giftCardService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.GiftCard;

    /// <summary>
    /// Page size, used both for the remote search filter and for each page of new local rows in
    /// Sync.
    /// </summary>
    protected override long Take => 1000;

    protected override async Task<IList<GiftCardDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
    {
        return await _giftCardService.SearchFull(new NameFilter { UpdatedFrom = lastSyncDate, Skip = skip, Take = Take });
    }

    protected override Task<IList<GiftCardEntity>> LoadSyncedEntities(IList<long> ids)
    {
        return _giftCardRepository.GetByRemoteIds(ids);
    }

    protected override async Task<IList<GiftCardEntity>> SaveSyncedEntities(IList<GiftCardEntity> entities)
    {
        await _giftCardRepository.SaveBulk(entities);

        return entities;
    }

    protected override GiftCardEntity Map(GiftCardDto model, GiftCardEntity existingEntity)
    {
        // A null entity means no stored row matched, so a new one is created; RemoteId and Number
        // are copied and the whole DTO is kept as JSON.
        existingEntity = existingEntity ?? new();

        existingEntity.RemoteId = model.Id;
        existingEntity.Number = model.Number;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override async Task<bool> Sync(DateTime? lastSyncDate, CancellationTokenSource cts)
    {
        var loaded = 0;
        var skip = 0;
        var processed = 0;
        // Total of all local gift cards, used only as RowsCount in the progress reports.
        var rowsCount = await _giftCardRepository.Count(new NameFilter());
        do
        {
            // Cancellation is checked before each page; a cancelled run returns false without
            // calling the base Sync, and rows already uploaded keep their remote ids.
            if (cts.IsCancellationRequested)
                return false;

            // Skip grows by the rows of each page still left without a remote id, so the repository
            // is expected to keep returning the same ordering between pages.
            var models = await _giftCardRepository.LoadNew(skip, (int)Take);
            if (models.Count == 0)
                break;

            OnUpdateSyncStatus(new SyncActionStatusModel
            {
                Count = 0,
                RowsCount = rowsCount,
                OfflineType = OfflineEntity,
                Completed = false,
            });

            var data = models
                .Select(x =>
                {
                    // Rebuilds the gift card from the row's stored JSON; a missing warehouse gives
                    // a null WarehouseId, and OfflineId carries the local Id so results can be
                    // matched back.
                    var giftCard = x.JsonObject();
                    return new SaveGiftCardDto
                    {
                        Number = giftCard.Number,
                        Amount = giftCard.Amount,
                        WarehouseId = giftCard.Warehouse?.Id,
                        IsInitial = true,
                        IsReopen = true,
                        OfflineId = x.Id
                    };
                }).ToArray();

            var result = await _giftCardService.Save(data);
            var uploaded = 0;
            foreach (var dto in result)
            {
                // Results are matched to local rows by OfflineId; a result with no match is not
                // counted as uploaded, so its row stays new and is skipped on later pages.
                // Example: with 1000 rows loaded and 990 matched, skip rises by 10.
                var item = models.FirstOrDefault(x => x.Id == dto.Model.OfflineId);
                if (item is not null)
                {
                    item.RemoteId = dto.Model.GiftCard.Id;
                    // Each matched row is saved on its own as soon as its remote id is set.
                    await _giftCardRepository.SaveInTransaction(item);
                    uploaded++;
                }
            }

            loaded = models.Count;
            // Uploaded rows leave the set of new rows, so only the rows left behind are skipped.
            skip += models.Count - uploaded;
            processed += models.Count;

            OnUpdateSyncStatus(new SyncActionStatusModel
            {
                Count = processed,
                RowsCount = rowsCount,
                OfflineType = OfflineEntity,
                Completed = false,
            });
        } while (loaded > 0);

        // Download from the server starts only once the upload loop has met an empty page.
        return await base.Sync(lastSyncDate, cts);
    }

    public override Task<bool> ClearDb()
    {
        return _giftCardRepository.DeleteAllData();
    }
}
