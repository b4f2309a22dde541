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

    // The shipping schedule's transfer locks.
    /// <summary>
    /// True when shipping is locked for the tenant (company).
    /// </summary>
    public async Task<bool> IsLocked(long? tenantId)
    {
        return await _httpClient.Get<object, bool>(nameof(IsLocked), new { tenantId });
    }

    /// <summary>
    /// Locks (or, with mode "hold", holds) the shipping of the customer's ship order, with the
    /// message and reason given; ApplyAllTenants locks it for every tenant.
    /// </summary>
    public async Task<bool> LockTransferByShipOrder(long customerId, long shipOrderId, string message,
        bool ApplyAllTenants = false, string Reason = null, string Mode = null)
    {
        return await _httpClient.Post<object, bool>(nameof(LockTransferByShipOrder),
            new { customerId, shipOrderId, message, ApplyAllTenants, Reason, Mode = Mode ?? "lock" });
    }

    /// <summary>
    /// Removes the shipping lock of the customer's ship order (for every tenant when asked).
    /// </summary>
    public async Task<bool> UnlockTransferByShipOrder(long customerId, long shipOrderId, bool applyAllTenants)
    {
        return await _httpClient.Post<object, bool>(nameof(UnlockTransferByShipOrder), new { customerId, shipOrderId, applyAllTenants });
    }
}
