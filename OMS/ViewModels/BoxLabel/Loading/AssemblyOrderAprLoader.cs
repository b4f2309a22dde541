/*
 * Groups production request numbers by assembly order item. The loader deduplicates the requested
 * ids, asks the data source once, and collects each row's number under its assembly order item id.
 * The data source only forwards the call to ProductionRequestService.
 */
using OMS.Models.Shared.ProductionRequest;
using OMS.Remote.Services.Production;
using OMS.ViewModels.BoxLabel.Models;

namespace OMS.ViewModels.BoxLabel.Loading;

public class AssemblyOrderAprLoader : IAssemblyOrderAprLoader
{
    private readonly IBoxLabelAprDataSource _aprDataSource;

    public AssemblyOrderAprLoader(IBoxLabelAprDataSource aprDataSource)
    {
        _aprDataSource = aprDataSource;
    }

    public async Task<IDictionary<long, IList<string>>> Load(IList<long> assemblyOrderItemIds, CancellationToken cancellationToken = default)
    {
        // Ids with no usable rows are absent from the map rather than mapped to an empty list.
        var result = new Dictionary<long, IList<string>>();
        var distinctIds = (assemblyOrderItemIds ?? new List<long>()).Distinct().ToList();
        // Null or empty input returns an empty map without calling the data source.
        if (distinctIds.Count == 0) return result;

        var rows = await _aprDataSource.LoadNumbersByAssemblyOrderItems(distinctIds);
        foreach (var row in rows ?? new List<AssemblyOrderItemProductionRequestDto>())
        {
            // Null rows and blank numbers are skipped. Repeated numbers for one item are kept, in
            // row order.
            if (row == null || string.IsNullOrWhiteSpace(row.Number)) continue;
            if (!result.TryGetValue(row.AssemblyOrderItemId, out var list))
            {
                list = new List<string>();
                result[row.AssemblyOrderItemId] = list;
            }
            list.Add(row.Number);
        }
        return result;
    }
}

public class BoxLabelAprDataSource : IBoxLabelAprDataSource
{
    private readonly ProductionRequestService _productionRequestService;

    public BoxLabelAprDataSource(ProductionRequestService productionRequestService)
    {
        _productionRequestService = productionRequestService;
    }

    public Task<IList<AssemblyOrderItemProductionRequestDto>> LoadNumbersByAssemblyOrderItems(IList<long> assemblyOrderItemIds)
    {
        return _productionRequestService.LoadNumbersByAssemblyOrderItems(assemblyOrderItemIds);
    }
}
