/*
 * Remote calls for the department dictionary. The SearchFilterModel overload and GetAll build a
 * DepartmentsFilter and delegate to the main Search, so paged and name-filtered lookups all end in
 * the same "Search" request. Usage checks and deletion send a whole list of ids in one IdsModel
 * request.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Department;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class DepartmentService : ISearchService<DepartmentDto, DepartmentsFilter>
    {
        private readonly HttpApiClient _httpClient;

        public DepartmentService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            _httpClient.SetRootSegments("Dictionaries", "Department");
        }

        /// <summary>
        /// ToList copies the returned List into a new list before it is handed to the caller.
        /// </summary>
        public async Task<IList<DepartmentDto>> Search(DepartmentsFilter filter)
            => (await _httpClient.PostList<DepartmentsFilter, DepartmentDto>("Search", filter)).List.ToList();

        /// <summary>
        /// Maps the generic search text to Name and carries Skip and Take across unchanged. No
        /// other DepartmentsFilter fields are set, so they keep their defaults.
        /// </summary>
        public async Task<IList<DepartmentDto>> Search(SearchFilterModel filter)
        {
            var departmentFilter = new DepartmentsFilter()
            {
                Name = filter.Search,
                Skip = filter.Skip,
                Take = filter.Take
            };

            return await Search(departmentFilter);
        }

        public async Task<IList<DepartmentDto>> GetAll()
        {
            var filter = new DepartmentsFilter();

            filter.Skip = 0;
            // Skip 0 with Take int.MaxValue asks for every department in a single page.
            filter.Take = int.MaxValue;

            return await Search(filter);
        }

        public async Task<DepartmentDto> Save(DepartmentDto model)
            => await _httpClient.Post<DepartmentDto, DepartmentDto>("Save", model);

        public async Task<bool> NameUnique(long? id, string name)
            => await _httpClient.Get<object, bool>("NameUnique", new
            {
                id,
                name
            });

        public async Task<DepartmentDto> Get(long id)
            => await _httpClient.Get<object, DepartmentDto>("Get", new
            {
                id
            });

        /// <summary>
        /// One request answers for the whole set of ids, not one per id.
        /// </summary>
        public async Task<bool> AreInUse(IList<long> ids)
            => await _httpClient.Post<IdsModel, bool>("AreInUse", new() { Ids = ids });

        public async Task<bool> DeleteByIds(IList<long> ids)
            => await _httpClient.Post<IdsModel, bool>("DeleteByIds", new() { Ids = ids });
    }
}
