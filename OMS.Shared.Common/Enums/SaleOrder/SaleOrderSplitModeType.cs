/*
 * Ways a sale order can be split or linked without a split.
 */
namespace OMS.Shared.Common.Enums.SaleOrder;

public enum SaleOrderSplitModeType
{
    None = 0,
    SplitByCustomer = 1,
    SplitByAvailability = 2,
    SplitByCarrier = 3,

    LinkedNonSplit = 4,
}
