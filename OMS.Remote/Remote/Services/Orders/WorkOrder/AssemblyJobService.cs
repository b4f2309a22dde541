/*
 * Client for assembly job endpoints. It implements ISearchService through Search, which posts the
 * filter to the SearchList endpoint, and adds load, save, delete and a template-name uniqueness
 * check.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.WorkOrder.AssemblyJob;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.WorkOrder;

public class AssemblyJobService : ISearchService<AssemblyJobListDto, AssemblyJobFilter>
{
    private readonly HttpApiClient _httpClient;

    public AssemblyJobService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("AssemblyJob");
    }

    public async Task<IList<AssemblyJobListDto>> Search(AssemblyJobFilter filter)
    {
        return (await _httpClient.PostList<AssemblyJobFilter, AssemblyJobListDto>("SearchList", filter, false)).List;
    }

    public async Task<AssemblyJobDto> Load(long id)
    {
        return await _httpClient.Get<object, AssemblyJobDto>("Load", new { id }, false);
    }

    /// <summary>
    /// Returns the id the server answers with, as a nullable long.
    /// </summary>
    public async Task<long?> Save(AssemblyJobDto model)
    {
        return await _httpClient.Post<AssemblyJobDto, long?>("Save", model, false);
    }

    public async Task<bool> Delete(long id)
    {
        // Delete wraps the id in an IdModel and posts it, whereas Load sends the id through a GET.
        return await _httpClient.Post<IdModel, bool>("Delete", new IdModel(id), false);
    }

    /// <summary>
    /// The id, which may be null, and the name are sent together in one GET to
    /// IsTemplateNameUnique.
    /// </summary>
    public async Task<bool> IsTemplateNameUnique(long? id, string name)
    {
        return await _httpClient.Get<object, bool>("IsTemplateNameUnique", new { id, name }, false);
    }
}
