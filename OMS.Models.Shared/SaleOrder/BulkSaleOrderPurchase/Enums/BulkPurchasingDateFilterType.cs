/*
 * Relative date cutoff for bulk purchasing filters. TillToday is the zero default.
 */
namespace OMS.Models.Shared.SaleOrder.BulkSaleOrderPurchase.Enums;

public enum BulkPurchasingDateFilterType
{
    TillToday,
    TillTomorrow,
    TillYesterday
}
