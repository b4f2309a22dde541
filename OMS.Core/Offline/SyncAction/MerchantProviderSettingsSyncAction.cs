/*
 * Downloads the merchant provider settings available from the server and stores each one locally
 * with its name, provider type and full JSON. The server list comes in a single call with no
 * paging or date filter, and stored rows are read all at once rather than by remote id.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Payment.Merchant.Settings;
using OMS.Remote.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction;

public class MerchantProviderSettingsSyncAction : SyncAction<MerchantProviderSettingsEntity, MerchantSettingModel>
{
    private readonly IMerchantProviderSettingsRepository _merchantProviderSettingsRepository;
    private readonly MerchantSettingsService _merchantSettingsService;

    public MerchantProviderSettingsSyncAction(
        IMerchantProviderSettingsRepository merchantProviderSettingsRepository,
        MerchantSettingsService merchantSettingsService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _merchantProviderSettingsRepository = merchantProviderSettingsRepository;
        _merchantSettingsService = merchantSettingsService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.MerchantProviderSettings;

    protected override async Task<IList<MerchantSettingModel>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
    {
        // Only the call with skip 0 loads the list; any later skip gets an empty list, so the
        // whole set arrives as one page.
        if (skip > 0) return new List<MerchantSettingModel>();

        return await _merchantSettingsService.LoadAvailable(true);
    }

    protected override Task<IList<MerchantProviderSettingsEntity>> LoadSyncedEntities(IList<long> ids)
    {
        // The ids are ignored: every stored settings row is returned, whatever was asked for.
        return _merchantProviderSettingsRepository.GetAll();
    }

    protected override async Task<IList<MerchantProviderSettingsEntity>> SaveSyncedEntities(
        IList<MerchantProviderSettingsEntity> entities)
    {
        // Rows are saved one at a time, each through SaveInTransaction, instead of in bulk.
        foreach (var entity in entities)
            await _merchantProviderSettingsRepository.SaveInTransaction(entity);

        return entities;
    }

    protected override MerchantProviderSettingsEntity Map(MerchantSettingModel model,
        MerchantProviderSettingsEntity existingEntity)
    {
        existingEntity = existingEntity ?? new();

        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.ProviderType = model.ProviderType;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override Task<bool> ClearDb()
    {
        return _merchantProviderSettingsRepository.DeleteAllData();
    }
}
