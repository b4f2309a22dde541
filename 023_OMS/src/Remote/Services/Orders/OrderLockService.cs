using System.Threading.Tasks;
using OMS.Core.Base;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.SaleOrder.Restriction;

namespace OMS.Remote.Services.Orders;

/// <summary>
/// Client for the order lock endpoint; the lock outcome is carried in the returned result.
/// </summary>
public class OrderLockService
{
    private readonly HttpApiClient _httpClient;

    public OrderLockService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        // All endpoint names below resolve under this root.
        _httpClient.SetRootSegments("OrderLock");
    }

    public async Task<OrderLockResult> ApplyOrderLock(LockOrderRequest request)
    {
        return await _httpClient.Post<LockOrderRequest, OrderLockResult>("ApplyOrderLock", request, false);
    }
}
