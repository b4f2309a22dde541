namespace OMS.Models.Shared.SaleOrder.Restriction;

/// <summary>
/// Outcome of a lock request; Message carries the text when Success is false.
/// </summary>
public class OrderLockResult
{
    public bool Success { get; set; }

    public string Message { get; set; }

    /// <summary>
    /// Success under the name the ship order lists read it by.
    /// </summary>
    public bool Result => Success;

    /// <summary>
    /// The server's text of a failed lock; null when the lock succeeded.
    /// </summary>
    public string ErrorDetail => Success ? null : Message;

    /// <summary>
    /// The server's text of a lock that succeeded; null when it failed.
    /// </summary>
    public string SuccessDetail => Success ? Message : null;
}
