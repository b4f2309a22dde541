/*
 * Calls the location tag dictionary endpoints, wrapping entity ids and types in small contract
 * objects and posting them through the injected HttpApiClient. Loading relations, saving, moving
 * and reducing all come back as a LocationTagRelationsModel, so a caller can replace its view of
 * an entity's relations with whichever result it receives. History comes back as a list of
 * entries, and item receipt tags as their own model. Most methods return the client's task without
 * awaiting it here.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.LocationTag;
using OMS.Models.Shared.Enums;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries
{
    public class LocationTagService
    {
        private readonly HttpApiClient _httpClient;

        public LocationTagService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            // Sets the root segments on the injected client instance; each action name below is
            // passed bare and relies on this setting.
            _httpClient.SetRootSegments("Dictionaries", "LocationTag");
        }

        public Task<LocationTagRelationsModel> LoadLocationTagRelations(long entityId, BusinessObjectType entityType)
        {
            return _httpClient.Post<LoadLocationTagRelationsContract, LocationTagRelationsModel>("LoadLocationTagRelations", new LoadLocationTagRelationsContract()
            {
                EntityId = entityId,
                EntityType = entityType
            });
        }

        public async Task<IList<LocationTagHistoryEntryDto>> LoadLocationTagHistory(long entityId, BusinessObjectType entityType)
        {
            var data = await _httpClient.PostList<LoadLocationTagHistoryContract, LocationTagHistoryEntryDto>("LoadLocationTagHistory", new LoadLocationTagHistoryContract()
            {
                EntityId = entityId,
                EntityType = entityType
            });

            // ToList copies the client's list into a new List before returning it.
            return data.List.ToList();
        }

        public Task<ItemReceiptLocationTagsModel> LoadItemReceiptLocationTags(long itemReceiptId)
        {
            return _httpClient.Post<LoadItemReceiptLocationTagsContract , ItemReceiptLocationTagsModel> ("LoadItemReceiptLocationTags", new LoadItemReceiptLocationTagsContract()
            {
                ItemReceiptId = itemReceiptId
            });
        }
        
        public Task<LocationTagRelationsModel> SaveLocationTagRelations(SaveLocationTagRelationsContract contract)
        {
            return _httpClient.Post<SaveLocationTagRelationsContract, LocationTagRelationsModel>("SaveLocationTagRelations", contract);
        }

        /// <summary>
        /// Move and reduce send a caller-built contract unchanged and, like save, answer with the
        /// relations model.
        /// </summary>
        public Task<LocationTagRelationsModel> MoveLocationTagQty(MoveLocationTagQtyContract contract)
        {
            return _httpClient.Post<MoveLocationTagQtyContract, LocationTagRelationsModel>("MoveLocationTagQty", contract);
        }

        public Task<LocationTagRelationsModel> ReduceLocationTagQty(ReduceLocationTagQtyContract contract)
        {
            return _httpClient.Post<ReduceLocationTagQtyContract, LocationTagRelationsModel>("ReduceLocationTagQty", contract);
        }
    }
}
