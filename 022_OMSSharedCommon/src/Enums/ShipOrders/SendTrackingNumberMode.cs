namespace OMS.Shared.Common.Enums.ShipOrders;

/// <summary>
/// Whether tracking numbers are sent before or after a pick order is approved.
/// </summary>
public enum SendTrackingNumberMode
{
    BeforeApprovePickOrder = 0,

    AfterApprovePickOrder = 1,

    // Read by the code, not declared in the first commit: values continue after the highest.
    BeforePickOrder = 2,
    AfterPickOrder = 3,
}
