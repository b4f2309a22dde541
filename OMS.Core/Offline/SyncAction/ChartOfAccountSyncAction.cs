/*
 * Mirrors chart-of-account records from the remote ChartOfAccountService into the local repository
 * by filling in the hooks of the generic SyncAction base. LoadRemoteModels fetches a page of
 * records changed since the last sync, and LoadSyncedEntities finds the matching local rows by
 * their remote ids. Map copies each DTO onto a new or existing entity, SaveSyncedEntities writes
 * the entities back, and ClearDb wipes the local table.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.ChartOfAccount;
using OMS.Remote.Services.ChartOfAccount;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction
{
    public class ChartOfAccountSyncAction : SyncAction<ChartOfAccountEntity, ChartOfAccountShortInfoDto>
    {
        private readonly ChartOfAccountService _chartOfAccountService;
        private readonly IChartOfAccountRepository _chartOfAccountRepository;

        public ChartOfAccountSyncAction(ChartOfAccountService chartOfAccountService, IChartOfAccountRepository chartOfAccountRepository, ITransactionProvider transactionProvider)
            : base(transactionProvider)
        {
            _chartOfAccountService = chartOfAccountService;
            _chartOfAccountRepository = chartOfAccountRepository;
        }

        public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.ChartOfAccount;

        /// <summary>
        /// Pages by skip and the inherited Take, which this class does not override. A null
        /// lastSyncDate is passed through as a null UpdatedFrom in the filter.
        /// </summary>
        protected override async Task<IList<ChartOfAccountShortInfoDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
        {
            var filter = new SearchFilterModel
            {
                UpdatedFrom = lastSyncDate,
                Skip = skip,
                Take = Take
            };

            return (await _chartOfAccountService.SearchByName(filter, true)).ToList();
        }

        protected override Task<IList<ChartOfAccountEntity>> LoadSyncedEntities(IList<long> ids)
        {
            return _chartOfAccountRepository.GetByRemoteIds(ids);
        }

        /// <summary>
        /// Saves entities one at a time with SaveInTransaction rather than in one bulk call, then
        /// returns the same list it was given.
        /// </summary>
        protected override async Task<IList<ChartOfAccountEntity>> SaveSyncedEntities(IList<ChartOfAccountEntity> entities)
        {
            foreach (var entity in entities)
                await _chartOfAccountRepository.SaveInTransaction(entity);
            return entities;
        }

        /// <summary>
        /// Reuses existingEntity when one was found, so the local row keeps its identity; otherwise
        /// it starts a new entity. Name, AccountType and DefaultForType are copied into their own
        /// columns, and the whole DTO is also stored as JSON.
        /// </summary>
        protected override ChartOfAccountEntity Map(ChartOfAccountShortInfoDto model, ChartOfAccountEntity existingEntity)
        {
            existingEntity = existingEntity ?? new ChartOfAccountEntity();
            existingEntity.RemoteId = model.Id;
            existingEntity.Name = model.Name;
            existingEntity.AccountType = model.AccountType;
            existingEntity.DefaultForType = model.DefaultForType;
            existingEntity.SetJson(model);

            return existingEntity;
        }

        public override Task<bool> ClearDb()
        {
            return _chartOfAccountRepository.DeleteAllData();
        }
    }
}
