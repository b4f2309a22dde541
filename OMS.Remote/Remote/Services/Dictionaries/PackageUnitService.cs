/*
 * Calls the package unit dictionary endpoints through the injected HttpApiClient, after setting
 * its root segments to Dictionaries and PackageUnit: save, delete, search by name filter,
 * uniqueness and usage checks, and fetch by id.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries 
{ 
    public class PackageUnitService : ISearchService<PackageUnitDto, NameFilter> 
    {
        private readonly HttpApiClient _httpClient;

        public PackageUnitService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "PackageUnit");
        }

        /// <summary>
        /// Save answers with the long value from the response rather than the saved DTO.
        /// </summary>
        public async Task<long> Save(PackageUnitDto dto) => await _httpClient.Post<PackageUnitDto, long>("Save", dto);

        public async Task<bool> Delete(long id) => await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });

        public async Task<IList<PackageUnitDto>> Search(NameFilter filter)
        {
            var data = await _httpClient.PostList<NameFilter, PackageUnitDto>("Search", filter);

            return data.List;
        }

        /// <summary>
        /// Takes name before id, the reverse of the NameUnique methods in the other dictionary
        /// services, and calls the IsNameUnique action rather than NameUnique.
        /// </summary>
        public async Task<bool> IsNameUnique(string name, long? id) => await _httpClient.Get<object, bool>("IsNameUnique", new { name, id });

        public async Task<bool> IsInUse(long id) => await _httpClient.Get<object, bool>("IsInUse", new { id });

        public async Task<PackageUnitDto> Get(long id) => await _httpClient.Get<object, PackageUnitDto>("Get", new { id });
    } 
}
