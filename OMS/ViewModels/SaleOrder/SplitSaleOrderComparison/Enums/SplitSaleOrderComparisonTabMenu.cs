/*
 * Split sale order comparison tabs, with Items as zero and Customers as one.
 */
using OMS.Shared.Common.Attributes;
using OMS.Utils;

namespace OMS.ViewModels.SaleOrder.SplitSaleOrderComparison.Enums;

public enum SplitSaleOrderComparisonTabMenu
{
    Items,
    Customers
}
