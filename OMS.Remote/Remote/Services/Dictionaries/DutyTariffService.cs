/*
 * Client for the Dictionaries/DutyTariff endpoints: search, lookups by id, save, name and usage
 * checks, and deletion of duty tariffs. The constructor sets the root segments on the injected
 * client before any call is made. Searches go through PostList and return only its List. Lookups
 * by id use a separate LoadByIds action rather than a Search filter.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Domain.Models.Filter;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.DutyTariff;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Dictionaries;

public class DutyTariffService : ISearchService<DutyListItemDto, DutyTariffFilter>
{
	private readonly HttpApiClient _httpClient;

	public DutyTariffService(HttpApiClient httpClient)
	{
		_httpClient = httpClient;
		_httpClient.SetRootSegments("Dictionaries", "DutyTariff");
	}

	public async Task<IList<DutyListItemDto>> Search(SearchFilterModel filter, DutyTariffType type)
	{
		// Maps a generic search model onto a tariff filter: the free-text Search becomes Name, the
		// tariff type is added, and paging and ordering carry over unchanged.
		var utf = new DutyTariffFilter
		{
			Name = filter.Search,
			Type = type,
			Skip = filter.Skip,
			Take = filter.Take,
			OrderBy = filter.OrderBy,
			OrderDirection = filter.OrderDirection
		};

		var res = await _httpClient.PostList<DutyTariffFilter, DutyListItemDto>("Search", utf);

		return res.List;
	}

	public async Task<IList<DutyListItemDto>> Search(DutyTariffFilter filter)
	{
		var res = await _httpClient.PostList<DutyTariffFilter, DutyListItemDto>("Search", filter);

		return res.List;
	}

	public async Task<IList<DutyListItemDto>> LoadByIds(IList<long> ids)
	{
		var res = await _httpClient.PostList<IdsModel, DutyListItemDto>("LoadByIds", new IdsModel { Ids = ids });

		return res.List;
	}

	public async Task<DutyListItemDto> LoadById(long id)
	{
		// The null-conditional guards against a null list from LoadByIds; either that or no match
		// makes the result null.
		return (await LoadByIds([id]))?.FirstOrDefault();
	}

	public async Task<DutyTariffDto> Save(DutyTariffDto model)
	{
		return await _httpClient.Post<DutyTariffDto, DutyTariffDto>("Save", model);
	}

	public async Task<bool> NameUnique(long? id, string name)
	{
		return await _httpClient.Get<object, bool>("NameUnique", new { Id = id, Name = name });
	}

	public async Task<DutyTariffDto> Get(long id)
	{
		return await _httpClient.Get<object, DutyTariffDto>("Get", new { Id = id });
	}

	public async Task<bool> DeleteById(long id)
	{
		return await _httpClient.Post<IdModel, bool>("DeleteById", new IdModel { Id = id });
	}

	public async Task<bool> IsInUse(long id)
	{
		return await _httpClient.Get<object, bool>("IsInUse", new { Id = id });
	}
}
