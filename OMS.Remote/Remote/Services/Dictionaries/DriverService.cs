/*
 * Wraps the Dictionaries/Driver endpoints of HttpApiClient for searching, loading, saving,
 * checking and deleting drivers. The constructor sets the root segments on the injected client
 * once, and after that every method passes only an action name and a payload. Lookups by id reuse
 * Search through an id filter.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Dictionaries.Driver;
using OMS.Models.Shared.Filter;
using OMS.Remote.Services.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace OMS.Remote.Services.Dictionaries;

public class DriverService : ISearchService<DriverListDto, DriverFilter>
{
	private readonly HttpApiClient _httpClient;

	public DriverService(HttpApiClient httpClient)
	{
		_httpClient = httpClient;
		_httpClient.SetRootSegments("Dictionaries", "Driver");
	}

	public async Task<IList<DriverListDto>> Search(DriverFilter filter)
	{
		var res = await _httpClient.PostList<DriverFilter, DriverListDto>("Search", filter);

		return res.List;
	}

	public async Task<DriverListDto> LoadByIdAsync(long id)
	{
		// Wraps the single id in a one-element list; FirstOrDefault yields null when no driver
		// matches.
		return (await LoadByIdsAsync([id])).FirstOrDefault();
	}

	public Task<IList<DriverListDto>> LoadByIdsAsync(IList<long> ids)
	{
		// Take is sized to the id count so that one page holds every match: ids [4, 9] give Skip
		// 0, Take 2, and an empty list gives Take 0.
		var filter = new DriverFilter
		{
			Ids = ids,
			Skip = 0,
			Take = ids.Count
		};

		return Search(filter);
	}

	public async Task<DriverDto> Save(DriverDto model)
	{
		return await _httpClient.Post<DriverDto, DriverDto>("Save", model);
	}

	public async Task<DriverDto> Get(long id)
	{
		return await _httpClient
			.Get<object, DriverDto>("Get", new { Id = id });
	}

	public async Task<bool> NameUnique(long? id, string name)
	{
		return await _httpClient
			.Get<object, bool>("NameUnique", new { Id = id, Name = name });
	}

	public async Task<bool> IsInUse(long id)
	{
		return await _httpClient
			.Get<object, bool>("IsInUse", new { Id = id });
	}

	public async Task<bool> Delete(long id)
	{
		return await _httpClient.Post<BaseDto, bool>("DeleteById", new BaseDto { Id = id });
	}
}
