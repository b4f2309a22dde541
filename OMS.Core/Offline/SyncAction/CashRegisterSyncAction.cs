/*
 * Syncs cash registers. It reads pages of remote DTOs changed since the last sync, matches them to
 * local rows by remote id, maps them and saves each one. The overrides supply these loading,
 * matching, mapping, saving and clearing steps for the shared SyncAction base.
 */
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Dictionaries.CashRegister;
using OMS.Remote.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Client.Data.Core;

namespace OMS.Core.Offline.SyncAction
{
    public class CashRegisterSyncAction : SyncAction<CashRegisterEntity, CashRegisterDto>
    {
        private readonly ICashRegisterRepository _cashRegisterRepository;
        private readonly ICashRegisterService _cashRegisterService;

        public CashRegisterSyncAction(ICashRegisterRepository cashRegisterRepository, ICashRegisterService cashRegisterService, ITransactionProvider transactionProvider) : base(transactionProvider)
        {
            _cashRegisterRepository = cashRegisterRepository;
            _cashRegisterService = cashRegisterService;
        }

        public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.CashRegister;
        
        /// <summary>
        /// Page size comes from the base Take, and skip sets the page offset; a null lastSyncDate
        /// is sent as a null UpdatedFrom.
        /// </summary>
        protected override async Task<IList<CashRegisterDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
        {
            return await _cashRegisterService.Search(new SearchFilterModel
            {
                UpdatedFrom = lastSyncDate,
                Skip = skip,
                Take = Take
            });
        }

        protected override Task<IList<CashRegisterEntity>> LoadSyncedEntities(IList<long> ids)
        {
            return _cashRegisterRepository.GetByRemoteIds(ids);
        }

        /// <summary>
        /// Each entity is saved on its own inside the current transaction; the same list is
        /// returned.
        /// </summary>
        protected override async Task<IList<CashRegisterEntity>> SaveSyncedEntities(IList<CashRegisterEntity> entities)
        {
            foreach (var entity in entities)
            {
                await _cashRegisterRepository.SaveInTransaction(entity);
            }

            return entities;
        }

        /// <summary>
        /// Reuses the matched local row when there is one, so a re-synced register updates that row
        /// instead of creating a new one. RemoteId links the row to the DTO's Id, and the whole DTO
        /// is also handed to SetJson.
        /// </summary>
        protected override CashRegisterEntity Map(CashRegisterDto model, CashRegisterEntity existingEntity)
        {
            existingEntity ??= new CashRegisterEntity();
            existingEntity.RemoteId = model.Id;
            existingEntity.Name = model.Name;
            existingEntity.SetJson(model);
            return existingEntity;
        }

        /// <summary>
        /// Deletes every local cash register row; the manager's DeleteAll calls this.
        /// </summary>
        public override Task<bool> ClearDb()
        {
            return _cashRegisterRepository.DeleteAllData();
        }
    }
}
