/*
 * Calls the Admin/AdminInventory endpoints to rebuild an entity's inventories and to ask whether
 * that rebuild is currently allowed.
 */
using OMS.Core.Base;
using OMS.Models.Shared;
using OMS.Models.Shared.Base;

namespace OMS.Remote.Services.Admin;

public class AdminInventoryService
{
    private readonly HttpApiClient _httpClient;

    public AdminInventoryService(HttpApiClient httpApiClient)
    {
        _httpClient = httpApiClient;
        // Every later request path is resolved under these root segments.
        _httpClient.SetRootSegments("Admin", "AdminInventory");
    }

    public async Task<bool> ReCreateInventories(long id)
    {
        return await _httpClient.Post<IdModel, bool>("ReCreateInventories", new IdModel(id));
    }

    public async Task<bool> CanReCreateInventories()
    {
        return await _httpClient.Get<bool>("CanReCreateInventories");
    }
}
