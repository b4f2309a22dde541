/*
 * Client-side calls for the damage type dictionary. Each method sends one HTTP request through
 * HttpApiClient and returns the reply. Searches post a NameFilter, and lookups pass their
 * arguments as an anonymous query object.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class DamageTypeService : ISearchService<NameDto, NameFilter>
    {
        private readonly HttpApiClient _httpClient;
        public DamageTypeService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // This runs once in the constructor. Every call below passes only an action name such
            // as "Search", so these root segments must be set first.
            _httpClient.SetRootSegments("Dictionaries", "DamageType");
        }

        /// <summary>
        /// Only the List part of the PostList reply is returned to the caller.
        /// </summary>
        public async Task<IList<NameDto>> Search(NameFilter filter)
            => (await _httpClient.PostList<NameFilter, NameDto>("Search", filter)).List;

        public async Task<long> Save(NameDto model)
             => await _httpClient.Post<NameDto, long>("Save", model);

        public async Task<NameDto> Get(long id)
            => await _httpClient.Get<object, NameDto>("Get", new
        {
            id
        });

        public async Task<bool> NameUnique(long? id, string name)
            => await _httpClient.Get<object, bool>("NameUnique", new
        {
            id,
            name
        });

        public async Task<bool> IsInUse(long id)
            => await _httpClient.Get<object, bool>("IsInUse", new
            {
                id
            });

        /// <summary>
        /// Delete posts an IdModel body, while the lookups above send their id through Get.
        /// </summary>
        public async Task<bool> Delete(long id)
            => await _httpClient.Post<IdModel, bool>("Delete", new()
            {
                Id = id
            });
    }
}
