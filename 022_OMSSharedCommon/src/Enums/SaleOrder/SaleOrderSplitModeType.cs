namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// How an order is split into separate orders.
/// </summary>
public enum SaleOrderSplitModeType
{
    None = 0,
    SplitByCustomer = 1,
    SplitByAvailability = 2,
    SplitByCarrier = 3,

    // Read by the code, not declared in the first commit: values continue after the highest.
    LinkedNonSplit = 4,
}
