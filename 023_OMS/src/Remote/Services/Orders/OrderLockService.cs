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

    /// <summary>
    /// Locks a ship order's shipping list (lockType tells whether the related shipping orders are
    /// locked with it), giving the reason.
    /// </summary>
    public async Task<OrderLockResult> ApplyOrderLock(long shipOrderId, OMS.Shared.Common.Enums.OrderLockType lockType, string reason)
    {
        return await _httpClient.Post<object, OrderLockResult>("ApplyShipOrderLock", new { ShipOrderId = shipOrderId, LockType = lockType, Reason = reason }, false);
    }

    public async Task<OrderLockResult> ApplyOrderLock(LockOrderRequest request)
    {
        return await _httpClient.Post<LockOrderRequest, OrderLockResult>("ApplyOrderLock", request, false);
    }
}
