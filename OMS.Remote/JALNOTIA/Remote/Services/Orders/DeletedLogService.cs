/*
 * Asks the remote DeletedLog area whether a business object of the given type and id is deleted,
 * sending both as query values and returning the server's bool.
 */
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;

namespace OMS.Remote.Services.Orders;
public class DeletedLogService
{
    private readonly HttpApiClient _httpClient;
    public DeletedLogService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("DeletedLog");
    }

    public async Task<bool> IsDeleted(long id, BusinessObjectType type)
    {
        return await _httpClient.Get<object, bool>(nameof(IsDeleted), new { id, type });
    }
}
