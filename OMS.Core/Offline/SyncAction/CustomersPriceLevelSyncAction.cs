/*
 * Pulls supplier price levels from CustomerService and stores them locally, keyed to local
 * customer and selling-item rows rather than to remote ids. LoadRemoteModels does that translation
 * and discards any level whose customer or item is not yet stored locally, so customers and
 * selling items have to be synced first for their price levels to be kept. UpdateRelatedModels
 * then clears IsPreferred on the other stored levels of each customer and item pair that has a
 * preferred level.
 */
using OMS.Client.Data.Core;
using OMS.Client.Data.Entities;
using OMS.Client.Data.Enums;
using OMS.Client.Data.Repositories.Interfaces;
using OMS.Core.Offline.SyncAction.Base;
using OMS.Models.Shared.Customer;
using OMS.Models.Shared.Filter.Customer;
using OMS.Remote.Services.Customer;
using OMS.Shared.Common.Enums.Customer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Offline.SyncAction
{
    public class CustomersPriceLevelSyncAction : SyncAction<CustomerPriceLevelEntity, CustomerPriceLevelModel>
    {
        private readonly ICustomerPriceLevelRepository _customerPriceLevelRepository;
        private readonly CustomerService _customerService;
        private readonly ICustomerRepository _customerRepository;
        private readonly ISellingItemRepository _sellingItemRepository;

        public CustomersPriceLevelSyncAction(ICustomerPriceLevelRepository customerPriceLevelRepository, CustomerService customerService, ICustomerRepository customerRepository, ISellingItemRepository sellingItemRepository, ITransactionProvider transactionProvider)
            : base(transactionProvider)
        {
            _customerPriceLevelRepository = customerPriceLevelRepository;
            _customerService = customerService;
            _customerRepository = customerRepository;
            _sellingItemRepository = sellingItemRepository;
        }

        public override OfflineSyncEntities OfflineEntity => OfflineSyncEntities.CustomerPriceLevel;
        /// <summary>
        /// Pages of 1000 records replace the base default.
        /// </summary>
        protected override long Take => 1000;

        protected override async Task<IList<CustomerPriceLevelModel>> LoadRemoteModels(DateTime? lastSyncDate, long skip)
        {
            var filter = new CustomerPriceLevelFilter
            {
                CompanyType = CompanyType.Supplier,
                UpdatedFrom = lastSyncDate,
                Skip = skip,
                Take = Take
            };

            var priceLevelDtos = (await _customerService.SearchCustomerPriceLevels(filter)).Select(x => x.Copy()).ToList();

            // ItemId and CustomerId arrive as remote ids. Both are collected as distinct lists, so
            // each repository is queried only once per page.
            var remoteItemIds = priceLevelDtos.Select(x => x.ItemId).Distinct().ToList();
            var remoteCustomerIds = priceLevelDtos.Select(x => x.CustomerId).Distinct().ToList();

            var existingItems = await _sellingItemRepository.GetByRemoteIds(remoteItemIds);
            var existingCustomers = await _customerRepository.GetByRemoteIds(remoteCustomerIds);

            var result = new List<CustomerPriceLevelModel>();
            foreach (var priceLevel in priceLevelDtos)
            {
                // Example: a DTO with ItemId 50, where the local selling item has RemoteId 50 and
                // Id 7, ends up with ItemId 7. If no local item matches, ItemId stays 50, and the
                // level is dropped below.
                long? internalItemId = existingItems.FirstOrDefault(x => x.RemoteId == priceLevel.ItemId)?.Id;
                if (internalItemId != null)
                    priceLevel.ItemId = internalItemId.Value;

                long? internalCustomerId = existingCustomers.FirstOrDefault(x => x.RemoteId == priceLevel.CustomerId)?.Id;
                if (internalCustomerId != null)
                    priceLevel.CustomerId = internalCustomerId.Value;

                // Only levels that have both a local item and a local customer are returned. A
                // level lacking either one is skipped for this page, even if its other id was
                // already rewritten.
                if (internalItemId != null && internalCustomerId != null)
                    result.Add(priceLevel);
            }

            return result;
        }

        protected override Task<IList<CustomerPriceLevelEntity>> LoadSyncedEntities(IList<long> ids)
        {
            return _customerPriceLevelRepository.GetByRemoteIds(ids);
        }

        protected override async Task<IList<CustomerPriceLevelEntity>> SaveSyncedEntities(IList<CustomerPriceLevelEntity> entities)
        {
            // The whole batch is written with one SaveBulk call.
            await _customerPriceLevelRepository.SaveBulk(entities);
            return entities;
        }

        /// <summary>
        /// Works only on preferred models. Any stored level with the same CustomerId and ItemId but
        /// a different RemoteId has IsPreferred set to false inside its JSON. All such entities are
        /// saved in one bulk call, and the method always reports true.
        /// </summary>
        protected override async Task<bool> UpdateRelatedModels(IList<CustomerPriceLevelModel> models)
        {
            var preferredDtos = models.Where(x => x.IsPreferred).ToList();

            var remoteCustomerIds = preferredDtos.Select(x => x.CustomerId).Distinct().ToList();
            var remoteItemIds = preferredDtos.Select(x => x.ItemId).Distinct().ToList();
            // The query takes customer ids and item ids as two separate lists, so it can return
            // levels for combinations that no preferred model has. The per-pair filter below
            // narrows them down.
            var priceLevelsToUnmark = await _customerPriceLevelRepository.LoadByCustomersAndItems(remoteCustomerIds, remoteItemIds);
            var result = new List<CustomerPriceLevelEntity>();
            foreach (CustomerPriceLevelModel customerPriceLevelModel in preferredDtos)
            {
                long internalCustomerId = customerPriceLevelModel.CustomerId;
                long internalItemId = customerPriceLevelModel.ItemId;
                foreach (var unmarkedPriceLevelEntity in priceLevelsToUnmark
                    .Where(x => x.CustomerId == internalCustomerId && x.ItemId == internalItemId && x.RemoteId != customerPriceLevelModel.Id)
                    .ToList())
                {
                    // IsPreferred lives only in the JSON payload, so it is read out, changed and
                    // written back instead of being set on a column.
                    var customerPriceLevel = unmarkedPriceLevelEntity.JsonObject();
                    customerPriceLevel.IsPreferred = false;
                    unmarkedPriceLevelEntity.SetJson(customerPriceLevel);
                    result.Add(unmarkedPriceLevelEntity);
                }
            }

            await _customerPriceLevelRepository.SaveBulk(result);

            return true;
        }

        protected override CustomerPriceLevelEntity Map(CustomerPriceLevelModel model, CustomerPriceLevelEntity existingEntity)
        {
            existingEntity = existingEntity ?? new CustomerPriceLevelEntity();

            existingEntity.RemoteId = model.Id;
            // CustomerId and ItemId are kept in their own columns besides the JSON, and these
            // columns are what UpdateRelatedModels compares against.
            existingEntity.CustomerId = model.CustomerId;
            existingEntity.ItemId = model.ItemId;
            existingEntity.SetJson(model);

            return existingEntity;
        }

        public override Task<bool> ClearDb()
        {
            return _customerPriceLevelRepository.DeleteAllData();
        }
    }
}
