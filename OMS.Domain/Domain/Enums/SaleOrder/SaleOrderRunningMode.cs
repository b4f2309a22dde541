/*
 * Sale order running modes; Standard's explicit 4 follows the implicit 0 to 3.
 */
namespace OMS.Domain.Enums.SaleOrder;

public enum SaleOrderRunningMode
{
    Default,
    AcknowledgementFirst,
    QuotingFirst,
    AllocationAndQuoting,

    Standard = 4,
}
