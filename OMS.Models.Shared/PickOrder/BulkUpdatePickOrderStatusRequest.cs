namespace OMS.Models.Shared.PickOrder;

/// <summary>
/// Moves all the listed pick orders to one status.
/// </summary>
public class BulkUpdatePickOrderStatusRequest
{
    public IList<long> PickOrderIds { get; set; }
}
