/*
 * Syncs customers from CustomerService into the local customer table through the SyncAction base
 * hooks, in pages of 1000 records changed since the last sync. Remote customers are found locally
 * by RemoteId, mapped onto new or existing entities, and written with one bulk save per batch.
 * ClearDb removes all stored customers. CustomersPriceLevelSyncAction looks customers up by
 * RemoteId in the same repository, so its price levels are kept only for customers already stored
 * here.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction
{
    public class CustomersSyncAction : SyncAction<CustomerEntity, CustomerShortDto>
    {
        private readonly ICustomerRepository _customerRepository;
        private readonly CustomerService _customerService;
        public CustomersSyncAction(ICustomerRepository customerRepository, CustomerService customerService, ITransactionProvider transactionProvider)
            : base(transactionProvider)
        {
            _customerRepository = customerRepository;
            _customerService = customerService;
        }

        public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.Customer;
        protected override long Take => 1000;

        protected override async Task<IList<CustomerShortDto>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
        {
            var filter = new CustomerFilter
            {
                UpdatedFrom = lastSyncDate,
                LoadAdditionalInfo = true,
                Skip = skip,
                Take = Take
            };
            return (await _customerService.SearchCustomersByName(filter)).ToList();
        }

        protected override Task<IList<CustomerEntity>> LoadSyncedEntities(IList<long> ids)
        {
            return _customerRepository.GetByRemoteIds(ids);
        }

        /// <summary>
        /// The whole batch is written with one SaveBulk call, and the same list is returned.
        /// </summary>
        protected override async Task<IList<CustomerEntity>> SaveSyncedEntities(IList<CustomerEntity> entities)
        {
            await _customerRepository.SaveBulk(entities);
            return entities;
        }

        /// <summary>
        /// The display name becomes Name and IsAnonymous becomes WalkIn. MainPhone is passed
        /// through StringHelper.AlphaNumericOnly before it is stored, so the phone column can
        /// differ from the phone kept in the JSON copy.
        /// </summary>
        protected override CustomerEntity Map(CustomerShortDto model, CustomerEntity existingEntity)
        {
            existingEntity = existingEntity ?? new CustomerEntity();

            existingEntity.RemoteId = model.Id;
            existingEntity.Name = model.DisplayName;
            existingEntity.WalkIn = model.IsAnonymous;
            existingEntity.MainPhone = StringHelper.AlphaNumericOnly(model.MainPhone);
            existingEntity.SetJson(model);

            return existingEntity;
        }

        public override Task<bool> ClearDb()
        {
            return _customerRepository.DeleteAllData();
        }
    }
}
