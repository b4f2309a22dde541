/*
 * Forwards work order station operations to the remote API through an HttpApiClient whose root
 * segments are set to "WorkOrderStation". Add and Edit both post to Save and then read the station
 * back with Get, using the id the save returns, so each takes two requests.
 */
using OMS.Core.Base;
using OMS.Models.Schedule.Production.Filters;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.WorkOrder;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.WorkOrder;

public class WorkOrderStationService : ISearchService<NameDescriptionDto, NameFilter>
{
	private readonly HttpApiClient _httpClient;

	public WorkOrderStationService(HttpApiClient httpClient)
	{
		_httpClient = httpClient;
		// The root is set on the injected client before any request.
		_httpClient.SetRootSegments("WorkOrderStation");
	}

	public async Task<long> Save(WorkOrderStationDto model)
	{
		return await _httpClient.Post<WorkOrderStationDto, long>("Save", model);
	}

	/// <summary>
	/// Saves a new station and returns it as stored, read back by the id the save returns.
	/// </summary>
	public async Task<WorkOrderStationDto> Add(WorkOrderStationDto model)
	{
		// The id returned by Save is passed straight to Get, so the result reflects what the
		// server stored.
		return await Get(await Save(model));
	}

	/// <summary>
	/// Saves an existing station and returns it as stored.
	/// </summary>
	public async Task<WorkOrderStationDto> Edit(WorkOrderStationDto model)
	{
		return await Get(await Save(model));
	}

	public async Task<WorkOrderStationDto> Get(long id)
	{
		return await _httpClient.Get<object, WorkOrderStationDto>("Get", new { id });
	}

	public async Task<bool> Delete(long id)
	{
		return await _httpClient.Post<IdModel, bool>("Delete", new IdModel { Id = id });
	}

	public async Task<IList<NameDescriptionDto>> Search(NameFilter filter)
	{
		return (await _httpClient.PostList<NameFilter, NameDescriptionDto>("Search", filter)).List;
	}

	/// <summary>
	/// The id is sent with the name, and it may be null for a station not saved yet.
	/// </summary>
	public async Task<bool> IsNameUnique(long? id, string name)
	{
		return await _httpClient.Get<object, bool>("IsNameUnique", new { id, name });
	}

	public async Task<bool> IsInUse(long id)
	{
		return await _httpClient.Get<object, bool>("IsInUse", new { id });
	}
	public async Task<IList<NameDescriptionDto>> GetAll()
	{
		// Takes no parameters, and the list is copied.
		return (await _httpClient.GetList<NameDescriptionDto>("GetAll")).List.ToList();
	}

	public async Task<IList<IdCountModel>> SearchProductionCounters(NewProductionFilter filter)
	{
		// Posts the production filter and copies the id and count pairs.
		return (await _httpClient.PostList<NewProductionFilter, IdCountModel>("SearchProductionCounters", filter)).List.ToList();
	}
}
