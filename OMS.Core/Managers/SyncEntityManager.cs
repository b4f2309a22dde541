/*
 * Reads and triggers the sync state of records through SyncEntityService, and only reads it when a
 * company setting allows. Loading statuses writes each returned status and last sync date back
 * onto the view models that were passed in, so callers read the results off those same objects.
 * The re-sync methods turn view models, models or raw ids into IdEntityTypeDto lists and return
 * the service's boolean. GetLastSyncDate loads first; IsEntityModified does no loading and relies
 * on an earlier load.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;
using OMS.Shared.Common.Models;
using OMS.Shared.Common.Models.QuickBooks;
using OMS.Remote.Services;
using OMS.Core.Providers;
using OMS.Domain.Base.Interfaces;
using OMS.Models.Shared;
using OMS.Models.Shared.SyncEntity;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Core.Managers
{
    public class SyncEntityManager
    {
        private readonly SyncEntityService _syncEntityService;
        private readonly CompanySettingsProvider _companySettingsProvider;

        public SyncEntityManager(SyncEntityService syncEntityService, CompanySettingsProvider companySettingsProvider)
        {
            _syncEntityService = syncEntityService;
            _companySettingsProvider = companySettingsProvider;
        }

        public async Task<bool> LoadStatus(ISyncEntityViewModel entity)
        {
            return await this.LoadStatuses([entity]);
        }

        /// <summary>
        /// Loads the record's sync status and returns when it was last synced.
        /// </summary>
        public async Task<DateTime?> GetLastSyncDate(ISyncEntityViewModel entity)
        {
            await LoadStatus(entity);
            return entity.LastSyncDate;
        }

        /// <summary>
        /// Whether the record changed since its last sync (its loaded status).
        /// </summary>
        public bool IsEntityModified(ISyncEntityViewModel entity)
        {
            return entity.SyncStatus == EntitySyncStatus.Modified;
        }

        public async Task<bool> LoadStatuses(IList<ISyncEntityViewModel> entities)
        {
            // When ShowQbSyncStatus is off, nothing is requested, the view models keep whatever
            // status they already had, and the method still returns true.
            if (!(await _companySettingsProvider.Get()).ShowQbSyncStatus)
            {
                return true;
            }

            // Records without an id are left out of the request, but records typed
            // BusinessObjectType.None are still sent, unlike in ReSync.
            var idEntityTypeDtos = entities
                .Where(x => x.Id.HasValue)
                .Select(x => new IdEntityTypeDto()
                {
                    Id = x.Id,
                    BusinessObjectType = x.BusinessObjectType
                }).ToList();
            var syncStatuses = await _syncEntityService.CheckSyncEntities(idEntityTypeDtos);
            foreach (var syncStatusDto in syncStatuses)
            {
                // A status is matched on both id and type, since one id may exist under two types;
                // if several passed entities share both, only the first one is updated.
                var entity = entities.FirstOrDefault(x =>
                    x.Id == syncStatusDto.Id && x.BusinessObjectType == syncStatusDto.BusinessObjectType);
                if (entity != null)
                {
                    entity.SyncStatus = syncStatusDto.Status;
                    entity.LastSyncDate = syncStatusDto.LastSyncDate;
                }
            }

            // The result is true on every path, so it does not tell whether any status was found.
            return true;
        }

        public async Task<bool> ReSync(IList<ISyncEntityViewModel> entities)
        {
            // Records with no id or with type None are dropped; an empty list is still passed to
            // the service.
            var idEntityTypeDtos = entities
                .Where(x => x.Id.HasValue && x.BusinessObjectType != BusinessObjectType.None)
                .Select(x => new IdEntityTypeDto()
                {
                    Id = x.Id,
                    BusinessObjectType = x.BusinessObjectType
                }).ToList();
            return await _syncEntityService.ReSync(idEntityTypeDtos);
        }

        /// <summary>
        /// Re-syncs the records of the given ids, all of one type (vendors unless another type is
        /// given).
        /// </summary>
        public Task<bool> TransactionSync(IList<long> ids, BusinessObjectType type = BusinessObjectType.Vendor)
        {
            // Every id gets the same type and none are filtered, so duplicates are sent as given.
            var idEntityTypeDtos = ids
                .Select(id => new IdEntityTypeDto()
                {
                    Id = id,
                    BusinessObjectType = type
                }).ToList();
            return _syncEntityService.ReSync(idEntityTypeDtos);
        }

        public async Task<bool> ReSync(IList<ISyncEntityModel> entities)
        {
            // This uses the same filter as the view-model overload, but takes the type from Type.
            var idEntityTypeDtos = entities
                .Where(x => x.Id.HasValue && x.Type != BusinessObjectType.None)
                .Select(x => new IdEntityTypeDto()
                {
                    Id = x.Id,
                    BusinessObjectType = x.Type
                }).ToList();
            return await _syncEntityService.ReSync(idEntityTypeDtos);
        }
    }
}
