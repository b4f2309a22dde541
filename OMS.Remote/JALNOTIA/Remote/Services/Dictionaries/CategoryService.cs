/*
 * Proxy for the category dictionary, sent through the injected HttpApiClient under the
 * "Dictionaries"/"Category" root segments set in the constructor. Three Search overloads reach the
 * same "Search" action: one posts a CategoriesFilter, and the SearchFilterModel ones post a
 * NameFilter, optionally marked with the current category id. GetCategoriesAsync builds on the
 * CategoriesFilter search, fetching every name match and then narrowing the results by id on the
 * client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Category;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Dictionaries
{
    public class CategoryService : 
        ISearchService<CategoryDto, CategoriesFilter>,
        ISearchService<CategoryDto, SearchFilterModel>
    {
        private readonly HttpApiClient _httpClient;

        public CategoryService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;

            _httpClient.SetRootSegments("Dictionaries", "Category");
        }

        public async Task<IList<CategoryDto>> GetAll(bool checkPosItems = false, bool exceptHideFromCommission = false, bool? excludeInactive = null)
        {
            // The three flags travel as members of one anonymous object; a null excludeInactive is
            // passed as is.
            return (await _httpClient.GetList<object, CategoryDto>(nameof(GetAll), new { checkPosItems, exceptHideFromCommission, excludeInactive })).List;
        }

        public async Task<IList<NameDescriptionDto>> GetAllShort(bool checkPosItems = false)
        {
            // Calls the GetAll action, not a separate one, sends only checkPosItems and reads each
            // item as a NameDescriptionDto.
            return (await _httpClient.GetList<object, NameDescriptionDto>(nameof(GetAll), new { checkPosItems })).List;
        }

        public async Task<IList<CategoryDto>> Search(CategoriesFilter filter)
        {
            return (await _httpClient.PostList<CategoriesFilter, CategoryDto>(nameof(Search), filter)).List;    
        }

        public async Task<CategoryDto> Save(CategoryDto model)
        {
            return await _httpClient.Post<CategoryDto, CategoryDto>(nameof(Save), model);
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
            return await _httpClient.Get<object, bool>(nameof(NameUnique), new {id, name});
        }

        public async Task<CategoryDto> Get(long id)
        {
            return await _httpClient.Get<object, CategoryDto>(nameof(Get), new { id });
        }

        public async Task<bool> AreInUse(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(AreInUse), new IdsModel { Ids = ids });
        }

        public async Task<bool> DeleteByIds(IList<long> ids)
        {
            return await _httpClient.Post<IdsModel, bool>(nameof(DeleteByIds), new IdsModel { Ids = ids });
        }

        /// <summary>
        /// Categories matching the criteria built by <paramref name="criteria"/>: the name is searched
        /// on the server, the ids (when given) keep only those categories.
        /// </summary>
        public async Task<IList<NameDescriptionDto>> GetCategoriesAsync(Func<CategoryCriteria, CategoryCriteria> criteria)
        {
            // The caller's function fills in a fresh CategoryCriteria, and its Name and Ids drive
            // the two steps below.
            var query = criteria(new CategoryCriteria());

            // Skip 0 and Take int.MaxValue ask for every category matching the name in one page.
            var categories = await Search(new CategoriesFilter { Name = query.Name, Skip = 0, Take = int.MaxValue });

            // With Ids null every result is kept; otherwise a category stays only if it has an Id
            // in Ids. For Ids {3, 7} and results 3, 5 and one without an id, only 3 remains. Cast
            // throws InvalidCastException if an item is not a NameDescriptionDto.
            return categories
                .Where(x => query.Ids == null || (x.Id.HasValue && query.Ids.Contains(x.Id.Value)))
                .Cast<NameDescriptionDto>()
                .ToList();
        }

        public Task<IList<CategoryDto>> Search(SearchFilterModel filter)
        {
            // Passing null leaves no current category set on the filter.
            return Search(filter, null);
        }

        public async Task<IList<CategoryDto>> Search(SearchFilterModel filter, long? currentCategoryId)
        {
            var safeFilter = filter.GetNameFilter();
            safeFilter.CurrentId = currentCategoryId;

            // ToList copies the reply's list into a new List.
            return (await _httpClient.PostList<NameFilter, CategoryDto>(nameof(Search), safeFilter)).List.ToList();
        }
    }
}
