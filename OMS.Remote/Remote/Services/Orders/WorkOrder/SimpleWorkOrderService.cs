/*
 * Wraps calls to the remote "SimpleWorkOrder" API for work orders, their jobs and tasks, and work
 * order templates, behind three ISearchService implementations chosen by filter type. Each method
 * forwards one request through the shared HttpApiClient and returns the deserialized result; most
 * endpoint names come from nameof, so renaming a method changes the route it calls. Load also
 * rebuilds each task's item list from its job's items after download.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.Filter.WorkOrder;
using OMS.Models.Shared.WorkOrder.Simple;
using OMS.Models.Shared.WorkOrder.Simple.Filters;
using OMS.Remote.Services.Interfaces;

namespace OMS.Remote.Services.Orders.WorkOrder;

public class
    SimpleWorkOrderService : ISearchService<NameDescriptionDto, WorkOrderTemplateFilter>,
        ISearchService<SimpleWorkOrderTaskListDto, SimpleWorkOrderTaskFilter>,
        ISearchService<SimpleWorkOrderListDto, SimpleWorkOrderFilter>
{
    /// <summary>
    /// Configured once in the constructor with the root segment, which every later request relies
    /// on.
    /// </summary>
    private readonly HttpApiClient _httpClient;

    public SimpleWorkOrderService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // This changes the injected client itself, so the root segment applies to every request
        // made through this instance.
        _httpClient.SetRootSegments("SimpleWorkOrder");
    }

    public async Task<IList<NameDescriptionDto>> Search(WorkOrderTemplateFilter filter)
    {
        var t = await _httpClient.PostList<WorkOrderTemplateFilter, NameDescriptionDto>(
            "SearchWorkOrderTemplates",
            filter);
        return t.List;
    }

    public async Task<SimpleWorkOrderDto> Load(long id)
    {
        // The anonymous object carries the id as a GET argument.
        var result = await _httpClient.Get<object, SimpleWorkOrderDto>(nameof(Load),
            new { id });
        // Only jobs with tasks and tasks with identifiers are visited. For example, job items A,
        // B, C and task identifiers [A, C] give the task items A and C. Other tasks keep whatever
        // Items they were deserialized with.
        foreach (var task in result.Jobs.Where(x => x.Tasks?.Count > 0))
            foreach (var t in task.Tasks.Where(x => x.ItemIdentifiers?.Count > 0))
                t.Items = task.Items.Where(x => t.ItemIdentifiers.Contains(x.UniqueIdentifier)).ToList();

        return result;
    }

    public async Task<long> Save(SimpleWorkOrderDto model)
    {
        var result = await _httpClient.Post<SimpleWorkOrderDto, long>(nameof(Save),
            model);
        return result;
    }

    public async Task<bool> Delete(long id)
    {
        // The id goes in a POST body wrapped in IdModel rather than as a GET argument.
        var result = await _httpClient.Post<IdModel, bool>(nameof(Delete), new IdModel(id));
        return result;
    }

    public async Task<IList<SimpleWorkOrderTaskListDto>> Search(SimpleWorkOrderTaskFilter filter)
    {
        var result = await _httpClient.PostList<SimpleWorkOrderTaskFilter, SimpleWorkOrderTaskListDto>(
            "SearchWorkOrderTasks",
            filter);

        return result?.List;
    }

    public async Task<SimpleWorkOrderTaskDto> GetTask(long id)
    {
        var result = await _httpClient.Get<object, SimpleWorkOrderTaskDto>(nameof(GetTask),
            new { id });
        return result;
    }

    public async Task<bool> SaveTask(SimpleWorkOrderTaskDto model)
    {
        var result = await _httpClient.Post<SimpleWorkOrderTaskDto, bool>(nameof(SaveTask),
            model);
        return result;
    }

    public async Task<IList<SimpleWorkOrderListDto>> Search(SimpleWorkOrderFilter filter)
    {
        // Unlike the other two Search overloads, this one posts to the endpoint named "Search".
        var result = await _httpClient.PostList<SimpleWorkOrderFilter, SimpleWorkOrderListDto>(nameof(Search),
            filter);

        return result?.List;
    }

    public async Task<IList<SimpleWorkOrderJobListDto>> LoadSimpleWorkOrderJobs(long id)
    {
        var result = await _httpClient.GetList<object, SimpleWorkOrderJobListDto>(nameof(LoadSimpleWorkOrderJobs),
            new { id });
        return result?.List;
    }

    public async Task<SimpleWorkOrderJobEditDto> LoadJob(long id)
    {
        var result = await _httpClient.Get<object, SimpleWorkOrderJobEditDto>(nameof(LoadJob), new { id });

        return result;
    }

    public async Task<bool> SaveJob(SimpleWorkOrderJobEditDto model)
    {
        var result = await _httpClient.Post<SimpleWorkOrderJobEditDto, bool>(nameof(SaveJob), model);

        return result;
    }

    public async Task<bool> DeleteJob(long id)
    {
        // Like Delete, the id is posted in an IdModel body.
        var result = await _httpClient.Post<IdModel, bool>(nameof(DeleteJob), new IdModel(id));

        return result;
    }
}
