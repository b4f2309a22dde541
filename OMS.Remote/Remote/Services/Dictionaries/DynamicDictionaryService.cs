/*
 * Client for the Dictionaries/DynamicDictionary endpoints, which cover dictionary definitions,
 * their items, bookmarks, per-entity values and custom field relations. The constructor sets the
 * root segments on the injected client. Every method then sends one action name, with a query
 * object through Get/GetList or a body through Post/PostList. The Search overloads convert a
 * NameFilter into a DynamicDictionaryFilter before posting, and GetAll reuses Search with an
 * unbounded page. List-returning methods unwrap the List of the response, some with a null check
 * and some without.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Dictionaries.Bookmark;
using OMS.Models.Shared.Dictionaries.CustomDictionary;
using OMS.Models.Shared.Dictionaries.CustomField;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Models.Shared.Filter.DynamicDictionary;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Dictionaries;
using OMS.Shared.Common.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries;

public class DynamicDictionaryService : ISearchService<DynamicDictionaryDto, NameFilter>
{
	private readonly HttpApiClient _httpClient;

	public DynamicDictionaryService(HttpApiClient httpClient)
	{
		_httpClient = httpClient;
		_httpClient.SetRootSegments("Dictionaries", "DynamicDictionary");
	}

	/// <summary>
	/// All four arguments travel in one SwitchBookmarkContract body, and the boolean response is
	/// returned as it comes back.
	/// </summary>
	public async Task<bool> SwitchBookmark(long entityId, BusinessObjectType entityType, BookmarkFormType formType, bool value)
	{
		var model = new SwitchBookmarkContract
		{
			EntityId = entityId,
			EntityType = entityType,
			FormType = formType,
			Value = value
		};

		return await _httpClient.Post<SwitchBookmarkContract, bool>("SwitchBookmark", model);
	}

	public async Task<DynamicDictionaryDto> Save(DynamicDictionaryDto model)
	{
		return await _httpClient.Post<DynamicDictionaryDto, DynamicDictionaryDto>("Save", model);
	}

	public async Task<DynamicDictionaryDto> Get(long id)
	{
		return await _httpClient
			.Get<object, DynamicDictionaryDto>("Get", new { Id = id });
	}

	/// <summary>
	/// Returns the same type as Get(long), but looks the dictionary up by its type through the
	/// GetByType action.
	/// </summary>
	public async Task<DynamicDictionaryDto> Get(DynamicDictionaryType type)
	{
		return await _httpClient
			.Get<object, DynamicDictionaryDto>("GetByType", new { Type = type });
	}

	/// <summary>
	/// The entries of the given type (brands, categories, item classes) by id, name and
	/// description.
	/// </summary>
	public async Task<IList<DynamicDictionaryInfoDto>> GetDynamicInfos(DynamicDictionaryType type)
	{
		// The action name comes from nameof, so renaming this method changes the action that is
		// sent; res?.List returns null instead of throwing when the response is null.
		var res = await _httpClient.GetList<object, DynamicDictionaryInfoDto>(nameof(GetDynamicInfos), new { Type = type });

		return res?.List;
	}

	/// <summary>
	/// The dynamic dictionaries together with their fields.
	/// </summary>
	public async Task<IList<DynamicDictionaryInfoDto>> GetWithFieldsDictionary()
	{
		var res = await _httpClient.GetList<object, DynamicDictionaryInfoDto>(nameof(GetWithFieldsDictionary), new { });

		return res?.List;
	}

	public async Task<IList<DynamicDictionaryInfoDto>> GetByTypes(params DynamicDictionaryType[] types)
	{
		// The array is sent as the body typed as object, whereas GetByTypesWithItems converts it
		// to a List first.
		var res = await _httpClient
			.PostList<object, DynamicDictionaryInfoDto>("GetByTypes", types);

		return res?.List;
	}

	public async Task<IList<DynamicDictionaryDto>> GetByTypesWithItems(params DynamicDictionaryType[] types)
	{
		var res = await _httpClient
			.PostList<List<DynamicDictionaryType>, DynamicDictionaryDto>("GetByTypesWithItems",
				types.ToList());

		return res?.List;
	}

	public async Task<bool> DeleteDictionaryItems(IList<long> ids)
	{
		return await _httpClient
			.Post<IdsModel, bool>("DeleteDictionaryItems", new IdsModel { Ids = ids });
	}

	public async Task<bool> NameUnique(long? id, string name)
	{
		return await _httpClient
			.Get<object, bool>("NameUnique", new { Id = id, Name = name });
	}

	public async Task<bool> TypeUnique(long? id, DynamicDictionaryType type)
	{
		return await _httpClient
			.Get<object, bool>("TypeUnique", new { Id = id, Type = type });
	}

	public async Task<bool> DeleteById(long parentId)
	{
		return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = parentId });
	}

	public async Task<bool> AllowDelete(long id)
	{
		// The query object's property is named id in lower case, unlike the Id used by the other
		// actions.
		return await _httpClient.Get<object, bool>("AllowDelete", new { id });
	}

	public async Task<IList<DynamicDictionaryDto>> Search(NameFilter filter)
	{
		// DeepClone turns the NameFilter into a DynamicDictionaryFilter, the type the Search
		// action takes.
		var dynamicFilter = filter.DeepClone<NameFilter, DynamicDictionaryFilter>();

		var res = await _httpClient
			.PostList<DynamicDictionaryFilter, DynamicDictionaryDto>("Search", dynamicFilter);

		return res.List;
	}

	public async Task<IList<DynamicDictionaryDto>> Search(NameFilter filter, params DynamicDictionaryType[] types)
	{
		var dynamicFilter = filter.DeepClone<NameFilter, DynamicDictionaryFilter>();
		// A null types array leaves DictionaryTypes null; duplicate types pass through as given.
		dynamicFilter.DictionaryTypes = types?.ToList();

		var res = await _httpClient
			.PostList<DynamicDictionaryFilter, DynamicDictionaryDto>("Search", dynamicFilter);

		return res.List;
	}

	public async Task<IList<DynamicDictionaryDto>> GetAll()
	{
		// Skip 0 with Take int.MaxValue asks for every dictionary in a single page.
		return await Search(new NameFilter { Skip = 0, Take = int.MaxValue });
	}

	public async Task<IList<DynamicDictionaryItemDto>> SearchItems(DynamicDictionaryItemFilter filter)
	{
		var res = await _httpClient
			.PostList<DynamicDictionaryItemFilter, DynamicDictionaryItemDto>("SearchItems", filter);

		return res.List.ToList();
	}

	public async Task<IList<DynamicDictionaryInfoDto>> LoadDictionaryInfo(params DynamicDictionaryType[] types)
	{
		var res = await _httpClient
			.PostList<IList<DynamicDictionaryType>, DynamicDictionaryInfoDto>("LoadDictionaryInfo", types);

		return res.List.ToList();
	}

	public async Task<IList<DynamicDictionaryInfoDto>> LoadEntityValues(
		BusinessObjectType entityType, IList<long> entityIds, params DynamicDictionaryType[] types)
	{
		// There is nothing to look up when either list is missing or empty, so an empty list is
		// returned without making a request.
		if (entityIds == null || entityIds.Count == 0 || types == null || types.Length == 0)
		{
			return [];
		}

		var model = new LoadDynamicDictionaryEntityValuesModel
		{
			EntityType = entityType,
			EntityIds = entityIds.Distinct().ToList(),
			Types = types.Distinct().ToList()
		};

		var res = await _httpClient
			.PostList<LoadDynamicDictionaryEntityValuesModel, DynamicDictionaryInfoDto>(
				"LoadEntityValues", model);

		return res.List.ToList();
	}

	public async Task<IList<CustomFieldValueModel>> GetFieldRelation(BusinessObjectType entityType)
	{
		// The entity type goes in the query, and the custom field values for it come back as a
		// list.
		var res = await _httpClient
			.GetList<object, CustomFieldValueModel>("GetFieldRelation",
				new { EntityType = entityType });

		return res.List.ToList();
	}

	public async Task<IList<CustomDictionaryOrderValueModel>> GetDictionaries(BusinessObjectType entityType)
	{
		// Uses the same query shape as GetFieldRelation, asking the GetDictionaries action for
		// that entity type.
		var res = await _httpClient
			.GetList<object, CustomDictionaryOrderValueModel>("GetDictionaries",
				new { EntityType = entityType });

		return res.List.ToList();
	}
}
