/*
 * Remote calls for the deletion reason dictionary. Search returns list-item DTOs for
 * ISearchService, while Get and Save work on the full DeletionReasonDto. Each method is one
 * request through HttpApiClient: reads use Get with an anonymous object, and writes use Post.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DeletionReason;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class DeletionReasonService : ISearchService<DeletionReasonListItemDto, DeletionReasonFilter>
    {
        private readonly HttpApiClient _httpClient;

        public DeletionReasonService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // This must be set before any call, because the methods below name only the final
            // action segment.
            _httpClient.SetRootSegments("Dictionaries", "DeletionReason");
        }

        public async Task<IList<DeletionReasonListItemDto>> Search(DeletionReasonFilter filter)
            => (await _httpClient.PostList<DeletionReasonFilter, DeletionReasonListItemDto>("Search", filter)).List;

        /// <summary>
        /// Save returns a DeletionReasonDto from the server, not a bare id as
        /// DamageTypeService.Save does.
        /// </summary>
        public async Task<DeletionReasonDto> Save(DeletionReasonDto model)
            => await _httpClient.Post<DeletionReasonDto, DeletionReasonDto>("Save", model);

        public async Task<bool> NameUnique(long? id, string name)
            => await _httpClient.Get<object, bool>("NameUnique", new
            {
                id,
                name
            });

        public async Task<DeletionReasonDto> Get(long id)
            => await _httpClient.Get<object, DeletionReasonDto>("Get", new
            {
                id
            });

        public async Task<bool> IsInUse(long id)
            => await _httpClient.Get<object, bool>("IsInUse", new
            {
                id
            });

        /// <summary>
        /// The action here is "DeleteById", and the id is posted as an IdModel body.
        /// </summary>
        public async Task<bool> DeleteById(long id)
            => await _httpClient.Post<IdModel, bool>("DeleteById", new()
            {
                Id = id
            });
    }
}
