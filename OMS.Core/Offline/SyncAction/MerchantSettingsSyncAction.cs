/*
 * Keeps one local copy of the general merchant settings. The server returns a single settings
 * object with no paging, which is wrapped in a one-item list, given a fixed id and stored under a
 * fixed name together with its full JSON.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Payment.Merchant;
using OMS.Remote.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction;

public class MerchantSettingsSyncAction : SyncAction<MerchantSettingsEntity, GeneralMerchantSettings>
{
    private readonly IMerchantSettingsRepository _merchantSettingsRepository;
    private readonly MerchantSettingsService _merchantSettingsService;

    public MerchantSettingsSyncAction(
        IMerchantSettingsRepository merchantSettingsRepository,
        MerchantSettingsService merchantSettingsService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _merchantSettingsRepository = merchantSettingsRepository;
        _merchantSettingsService = merchantSettingsService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.MerchantSettings;

    protected override async Task<IList<GeneralMerchantSettings>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
    {
        // Any skip above zero gets an empty list, so the settings are fetched once per sync.
        if (skip > 0) return new List<GeneralMerchantSettings>();

        var response = await _merchantSettingsService.GetGeneralSettings();
        // The id is forced to 0, so the stored row always carries RemoteId 0 whatever the server
        // sent.
        response.Id = 0;

        return new[] { response };
    }

    protected override Task<IList<MerchantSettingsEntity>> LoadSyncedEntities(IList<long> ids)
    {
        // The ids are ignored and every stored row is returned.
        return _merchantSettingsRepository.GetAll();
    }

    protected override async Task<IList<MerchantSettingsEntity>> SaveSyncedEntities(
        IList<MerchantSettingsEntity> entities)
    {
        foreach (var entity in entities)
            await _merchantSettingsRepository.SaveInTransaction(entity);

        return entities;
    }

    protected override MerchantSettingsEntity Map(GeneralMerchantSettings model,
        MerchantSettingsEntity existingEntity)
    {
        existingEntity = existingEntity ?? new();

        existingEntity.RemoteId = model.Id;
        // Every stored copy gets this same fixed name.
        existingEntity.Name = "merchant settings";
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override Task<bool> ClearDb()
    {
        return _merchantSettingsRepository.DeleteAllData();
    }
}
