/*
 * Downloads every module setting from the server in one call and stores each locally with its
 * remote id, name and full JSON. Paging and the last sync date play no part, and stored rows are
 * read all at once.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Modules;
using OMS.Remote.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction;

public class ModuleSettingsSyncAction : SyncAction<ModuleSettingsEntity, ModuleSettingDto>
{
    private readonly IModuleSettingsRepository _moduleSettingsRepository;
    private readonly ModulesService _modulesService;

    public ModuleSettingsSyncAction(
        IModuleSettingsRepository moduleSettingsRepository,
        ModulesService modulesService,
        ITransactionProvider transactionProvider) : base(transactionProvider)
    {
        _moduleSettingsRepository = moduleSettingsRepository;
        _modulesService = modulesService;
    }

    public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.ModuleSettings;

    protected override async Task<IList<ModuleSettingDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
    {
        // Only a call with skip 0 loads anything; later pages come back empty, so one page holds
        // all settings.
        if (skip > 0) return new List<ModuleSettingDto>();

        return await _modulesService.LoadModulesSettingsAsync();
    }

    protected override Task<IList<ModuleSettingsEntity>> LoadSyncedEntities(IList<long> ids)
    {
        // Returns every stored row; the requested ids are not used.
        return _moduleSettingsRepository.GetAll();
    }

    protected override async Task<IList<ModuleSettingsEntity>> SaveSyncedEntities(IList<ModuleSettingsEntity> entities)
    {
        // Each entity is saved by its own SaveInTransaction call.
        foreach (var entity in entities)
            await _moduleSettingsRepository.SaveInTransaction(entity);

        return entities;
    }

    protected override ModuleSettingsEntity Map(ModuleSettingDto model, ModuleSettingsEntity existingEntity)
    {
        // A null entity means nothing stored matched, so a new one is made.
        existingEntity = existingEntity ?? new();

        existingEntity.RemoteId = model.Id;
        existingEntity.Name = model.Name;
        existingEntity.SetJson(model);

        return existingEntity;
    }

    public override Task<bool> ClearDb()
    {
        return _moduleSettingsRepository.DeleteAllData();
    }
}
