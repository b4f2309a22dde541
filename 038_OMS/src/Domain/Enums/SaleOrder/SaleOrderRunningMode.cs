namespace OMS.Domain.Enums.SaleOrder;

/// <summary>
/// How a sale order progresses through its stages.
/// </summary>
public enum SaleOrderRunningMode
{
    Default,
    AcknowledgementFirst,
    QuotingFirst,
    AllocationAndQuoting,

    // Read by the code, not declared in the first commit: values continue after the highest.
    Standard = 4,
}
