namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Progress of a production confirmation request.
/// </summary>
public enum SaleOrderProductionConfirmationStatus
{
    None = 0,
    Requested = 1,
    Done = 2,
    Denied = 3
}
