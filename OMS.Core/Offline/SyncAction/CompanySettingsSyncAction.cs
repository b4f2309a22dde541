/*
 * Keeps a local copy of the company settings obtained from CompanySettingsProvider, fitted into
 * the SyncAction base hooks. Unlike the paged actions, LoadRemoteModels yields the settings only
 * on the first page. LoadSyncedEntities ignores the requested ids and returns every stored
 * settings row, so Map can overwrite an existing record instead of building a new one.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Core.Providers;
using OMS.Models.Shared.Settings;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction
{
    public class CompanySettingsSyncAction : SyncAction<CompanySettingsEntity, CompanySettingsDto>
    {
        private readonly ICompanySettingsRepository _companySettingsRepository;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public CompanySettingsSyncAction(ICompanySettingsRepository companySettingsRepository, 
                                         ITransactionProvider transactionProvider,
                                         CompanySettingsProvider companySettingsProvider)
            : base(transactionProvider)
        {
            _companySettingsRepository = companySettingsRepository;
            _companySettingsProvider = companySettingsProvider;
        }

        public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.CompanySettings;

        protected override async Task<IList<CompanySettingsDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
        {
            // Every page after the first is empty, so a caller paging by skip gets exactly one
            // settings object in total.
            if (skip > 0)
                return new List<CompanySettingsDto>();

            var companySettings = await _companySettingsProvider.Get();
            // Id is forced to 0, so Map always writes RemoteId 0, and the remote id is never used
            // as the settings key.
            companySettings.Id = 0;
            return new[] { companySettings };
        }

        protected override Task<IList<CompanySettingsEntity>> LoadSyncedEntities(IList<long> ids)
        {
            // The ids are ignored because the stored settings row carries RemoteId 0 rather than a
            // real remote id.
            return _companySettingsRepository.GetAll();
        }

        protected override async Task<IList<CompanySettingsEntity>> SaveSyncedEntities(IList<CompanySettingsEntity> entities)
        {
            foreach (var entity in entities)
                await _companySettingsRepository.SaveInTransaction(entity);

            return entities;
        }

        protected override CompanySettingsEntity Map(CompanySettingsDto model, CompanySettingsEntity existingEntity)
        {
            existingEntity = existingEntity ?? new CompanySettingsEntity();

            existingEntity.RemoteId = model.Id;
            // Every settings row gets this same fixed name; nothing from the DTO is used for it.
            existingEntity.Name = "settings";
            existingEntity.SetJson(model);

            return existingEntity;
        }

        public override Task<bool> ClearDb()
        {
            return _companySettingsRepository.DeleteAllData();
        }
    }
}
