using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.SyncEntity;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services
{
    public class SyncEntityService
    {
        private readonly HttpApiClient _httpClient;

        public SyncEntityService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // Every call below resolves under the "SyncEntity" segment, so this must run before
            // any request is made.
            _httpClient.SetRootSegments("SyncEntity");
        }

        public async Task<IList<SyncStatusDto>> CheckSyncEntities(IList<IdEntityTypeDto> entities)
        {
            // The entity list is wrapped in a request object, while ReSync posts the bare list.
            CheckSyncEntitiesDto checkSyncEntitiesDto = new CheckSyncEntitiesDto
            {
                EntityIds = entities
            };
            return (await _httpClient.PostList<CheckSyncEntitiesDto, SyncStatusDto>("CheckSyncEntities", checkSyncEntitiesDto)).List.ToList();
        }

        public async Task<bool> ReSync(IList<IdEntityTypeDto> entities)
        {
            return await _httpClient.Post<IList<IdEntityTypeDto>, bool>("ReSync", entities);
        }

        /// <summary>
        /// Queues the entities for a new sync; the reply tells whether the server accepted them
        /// and, if not, why.
        /// </summary>
        public async Task<OMS.Models.Shared.Base.ErrorResultModel<bool>> ResyncEntities(IList<IdEntityTypeDto> entities)
        {
            return await _httpClient.Post<IList<IdEntityTypeDto>, OMS.Models.Shared.Base.ErrorResultModel<bool>>("ResyncEntities", entities);
        }

        /// <summary>
        /// Takes the given journals out of the sync queue; the reply tells whether the server
        /// removed them and, if not, why.
        /// </summary>
        public async Task<OMS.Models.Shared.Base.ErrorResultModel<bool>> RemoveJournalsFromQueue(IList<long> ids)
        {
            return await _httpClient.Post<OMS.Models.Shared.Base.IdsModel, OMS.Models.Shared.Base.ErrorResultModel<bool>>("RemoveJournalsFromQueue", new OMS.Models.Shared.Base.IdsModel { Ids = ids });
        }
    }
}
