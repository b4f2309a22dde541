namespace OMS.Models.Shared.SaleOrder.Restriction;

/// <summary>
/// Outcome of a lock request; Message carries the text when Success is false.
/// </summary>
public class OrderLockResult
{
    public bool Success { get; set; }

    public string Message { get; set; }
}
