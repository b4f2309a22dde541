/*
 * Posts inventory cost and negative-inventory corrections to the Reports/Inventory root. Each
 * method sends its whole list in one request and returns the server's bool.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Reports.Inventory;

namespace OMS.Remote.Services.Reports;

public class InventoryService
{
    private readonly HttpApiClient _httpClient;

    public InventoryService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("Reports", "Inventory");
    }

    public async Task<bool> ApplyCost(IList<InventoryCostManagementApplyCostModel> contracts)
    {
        return await _httpClient.Post<IList<InventoryCostManagementApplyCostModel>,bool>("ApplyCost", contracts);
    }
    
    public async Task<bool> ApplyCostWithOrders(IList<InventoryCostManagementApplyCostModel> contracts)
    {
        // The payload is the same as for ApplyCost and only the endpoint differs, so the caller
        // decides between the two.
        return await _httpClient.Post<IList<InventoryCostManagementApplyCostModel>,bool>("ApplyCostWithOrders", contracts);
    }

    public async Task<bool> ResolveNegativeInventoriesByWarehouse(IList<ResolveNegativeInventoriesByWarehouseRequest> models)
    {
        return await _httpClient.Post<IList<ResolveNegativeInventoriesByWarehouseRequest>,bool>("ResolveNegativeInventoriesByWarehouse", models);
    }
}
