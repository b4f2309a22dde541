using OMS.Core.Base;

namespace OMS.Remote.Services.Orders.PurchaseOrder;

/// <summary>
/// Client for the server's item arrival API: records that the goods of purchase orders arrived
/// (are shipped to the warehouse).
/// </summary>
public class ItemArrivalService
{
    private readonly HttpApiClient _httpClient;

    public ItemArrivalService(HttpApiClient httpClient)
    {
        _httpClient = httpClient;
        _httpClient.SetRootSegments("ItemArrival");
    }

    /// <summary>
    /// Marks the orders' goods as arrived at the given time; the result lists the orders the
    /// server refused, with its reason.
    /// </summary>
    public async Task<ItemArrivalSummaryResult> UpdateSummaryInfo(IList<long> purchaseOrderIds, DateTime arrivalDate)
    {
        return await _httpClient.Post<object, ItemArrivalSummaryResult>(nameof(UpdateSummaryInfo), new { purchaseOrderIds, arrivalDate })
               ?? new ItemArrivalSummaryResult();
    }
}

/// <summary>
/// The outcome of an arrival update: the business errors the server reported, one per refused
/// order.
/// </summary>
public class ItemArrivalSummaryResult
{
    public IList<ItemArrivalBusinessException> BusinessExceptions { get; set; } = new List<ItemArrivalBusinessException>();
}

public class ItemArrivalBusinessException
{
    public long? PurchaseOrderId { get; set; }

    public string ExceptionMessage { get; set; }
}
