/*
 * Calls the remote HTTP API's custom dictionary endpoints from the client side. The constructor
 * configures the injected HttpApiClient with the root segments "Dictionaries" and
 * "CustomDictionary" before any request, so each method names only its final endpoint. Each method
 * passes either query values (Get, GetList) or a request body (Post, PostList). Wrapped list
 * results are unwrapped through their List property. CanDelete and LoadParent combine calls or
 * skip them instead of adding endpoints.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Filter.CustomDictionary;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Models.Shared;


namespace OMS.Remote.Services.Dictionaries
{
    /// <summary>
    /// Callers pick a Search overload by filter type: a CustomDictionaryFilter goes to "Search" and
    /// yields parent rows, while a CustomDictionaryItemFilter goes to "SearchItems" and yields item
    /// rows.
    /// </summary>
    public class CustomDictionaryService : ISearchService<CustomDictionaryParentListItemDto, CustomDictionaryFilter>,
                                           ISearchService<CustomDictionaryItemDto, CustomDictionaryItemFilter>
    {
        private readonly HttpApiClient _httpClient;
        public CustomDictionaryService(HttpApiClient httpClient)
        {
            _httpClient = httpClient;
            // This runs once per service instance, and every method below depends on these
            // segments being set before it sends its request.
            _httpClient.SetRootSegments("Dictionaries", "CustomDictionary");
        }

        public async Task<IList<CustomDictionaryOrderValueModel>> LoadOrderCustomDictionaries(long? id, BusinessObjectType businessObjectType)
        {
            // The nullable id is sent as it is, together with the entity type, in an
            // IdEntityTypeDto body.
            var response = await _httpClient.PostList<IdEntityTypeDto, CustomDictionaryOrderValueModel>("LoadOrderCustomDictionaries", new IdEntityTypeDto
            {
                Id = id,
                BusinessObjectType = businessObjectType
            });
            // The null-conditional chain returns null, not an empty list, when the response or its
            // List is missing; otherwise ToList builds a new list from the items.
            return response?.List?.ToList();
        }

        public async Task<bool> Save(CustomDictionaryParentDto parent, IList<CustomDictionaryItemDto> items, IList<CustomDictionarySettingDto> settings, bool unlinkFromOrders)
        {
            // Parent, items and settings travel in one CustomDictionaryContract body, so the
            // server receives them in a single POST; the bool the endpoint answers with is
            // returned.
            var saveModel = new CustomDictionaryContract
            {
                Parent = parent,
                Items = items,
                Settings = settings,
                UnlinkFromOrders = unlinkFromOrders
            };

            return await _httpClient.Post<CustomDictionaryContract, bool>("Save", saveModel);
        }

        public async Task<CustomDictionaryParentDto> Get(long id)
        {
           return await _httpClient.Get<object, CustomDictionaryParentDto>("Get", new { id });
        }

        /// <summary>
        /// The stored dictionary for an id; without an id, a new one named by the given text.
        /// </summary>
        public async Task<CustomDictionaryParentDto> LoadParent(long? id, string newName)
        {
            // A null id means no request is made at all: the dictionary is built locally with only
            // Name set, so all its other properties keep their defaults.
            if (id.HasValue)
                return await Get(id.Value);

            return new CustomDictionaryParentDto { Name = newName };
        }

        /// <summary>
        /// A dictionary can be deleted only while no document uses it.
        /// </summary>
        public async Task<bool> CanDelete(long id)
        {
            // This costs exactly one IsInUse request, and a true from IsInUse becomes false here.
            return !await IsInUse(id);
        }

        public async Task<bool> DeleteById(long parentId)
        {
           return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel
           {
               Id = parentId
           });
        }

        public async Task<AvailableCustomDictionaryDto> LoadForEntityType(BusinessObjectType entityType)
        {
            var list = await _httpClient.GetList<object, AvailableCustomDictionaryDto>("LoadForEntityType", new { entityType });
            // This shares its endpoint with LoadListForEntityType but keeps only the first entry;
            // a missing response, a missing List or an empty List all give null.
            return list?.List?.FirstOrDefault();
        }

        public async Task<IList<AvailableCustomDictionaryDto>> LoadListForEntityType(BusinessObjectType entityType)
        {
            var list = await _httpClient.GetList<object, AvailableCustomDictionaryDto>("LoadForEntityType", new { entityType });
            // Unlike LoadForEntityType, nothing here checks for null, so a null response or List
            // throws NullReferenceException.
            return list.List.ToList();
        }

        public async Task<IList<CustomDictionaryParentListItemDto>> Search(CustomDictionaryFilter filter)
        {
            var response = await _httpClient.PostList<CustomDictionaryFilter, CustomDictionaryParentListItemDto>("Search", filter);
            // The List is returned as received; a null response throws here, as it does in the
            // other methods that read List without the null-conditional operator.
            return response.List;
        }

        public async Task<IList<CustomDictionaryItemDto>> Search(CustomDictionaryItemFilter filter)
        {
            var response = await _httpClient.PostList<CustomDictionaryItemFilter, CustomDictionaryItemDto>("SearchItems", filter);
            return response.List;
        }

        /// <summary>
        /// Every custom dictionary with the values it offers.
        /// </summary>
        public async Task<IList<CustomDictionaryValueDto>> GetCustomDictionaries()
        {
            var listResult = await _httpClient.GetList<CustomDictionaryValueDto>("GetCustomDictionaries");
            return listResult.List;
        }

        public async Task<IList<CustomDictionaryParentListItemDto>> GetAll()
        {
           var listResult = await _httpClient.GetList<CustomDictionaryParentListItemDto>("GetAll");
           return listResult.List;
        }
        
        public async Task<IList<CustomDictionaryParentListItemDto>> LoadList(IList<long> ids)
        {
            // IdsModel is built here through its constructor from the id list, whereas
            // DictionaryItemIsInUse sets Ids in an object initializer.
            var loadResult = await _httpClient.PostList<IdsModel, CustomDictionaryParentListItemDto>("LoadList", new IdsModel(ids));
            return loadResult.List;
        }

        public async Task<bool> IsInUse(long id)
        {
            return await _httpClient.Get<object, bool>("IsInUse", new { id });
        }

        public async Task<bool> DictionaryItemIsInUse(params long[] ids)
        {
            // Because of params, callers can pass ids inline: DictionaryItemIsInUse(3, 7) posts
            // Ids {3, 7}, and a call with no arguments posts an empty array.
            return await _httpClient.Post<IdsModel, bool>("DictionaryItemIsInUse", new IdsModel { Ids = ids });
        }

        public async Task<bool> NameUnique(long? id, string name)
        {
           // Both the nullable id and the name are sent as query values, and the endpoint's bool
           // is returned unchanged.
           return await _httpClient.Get<object, bool>("NameUnique", new { id, name });
        }

        public async Task<CustomDictionaryItemDto> SaveCustomDictionaryValue(CustomDictionaryItemDto saveModel)
        {
           // The item is posted as an object-typed body, and the method returns whatever
           // CustomDictionaryItemDto the endpoint sends back.
           return await _httpClient.Post<object, CustomDictionaryItemDto>("SaveCustomDictionaryValue", saveModel);
        }

        public async Task<bool> IsCustomDictionaryValueNameUnique(long? id, long parentId, string name)
        {
            // The value's nullable id, its parent dictionary id and the name all go as query
            // values in one GET.
            return await _httpClient.Get<object, bool>("IsCustomDictionaryValueNameUnique", new { id, parentId, name });
        }
    }
}
