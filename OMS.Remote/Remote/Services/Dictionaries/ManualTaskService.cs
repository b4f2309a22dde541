/*
 * Calls the manual task dictionary endpoints through the injected HttpApiClient for searching,
 * fetching, saving, name uniqueness and usage checks, and deletion by id, after the constructor
 * sets the root segments to Dictionaries and ManualTask.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.ManualTask;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries 
{ 
    public class ManualTaskService : ISearchService<ManualTaskDto, SearchFilterModel> 
    {
        private readonly HttpApiClient _httpClient;

        public ManualTaskService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "ManualTask");
        }

        public async Task<IList<ManualTaskDto>> Search(SearchFilterModel filter)
        {
            // The name filter from GetNameFilter is posted as is, with no mapping into a
            // service-specific filter type.
            var result = await _httpClient.PostList<NameFilter, ManualTaskDto>("Search", filter.GetNameFilter());

            return result.List;
        }

        /// <summary>
        /// Save answers with a full ManualTaskDto rather than an id, so callers can use the
        /// returned dto in place of the one they sent.
        /// </summary>
        public async Task<ManualTaskDto> Save(ManualTaskDto model) => await _httpClient.Post<ManualTaskDto, ManualTaskDto>("Save", model);

        public async Task<bool> NameUnique(long? id, string name) => await _httpClient.Get<object, bool>("NameUnique", new { id, name });

        public async Task<ManualTaskDto> Get(long id) => await _httpClient.Get<object, ManualTaskDto>("Get", new { id });

        public async Task<bool> IsInUse(long id) => await _httpClient.Get<object, bool>("IsInUse", new { id });

        public async Task<bool> DeleteById(long id) => await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
    } 
}
