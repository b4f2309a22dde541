/*
 * Numbers the tabs of the sale order list. Value 7 has no member, so the values jump from DraftSO
 * (6) to Active (8).
 */
namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Tabs of the sale order list screen.
/// </summary>
public enum SaleOrderListTab
{
    Estimates = 0,
    DraftOrders = 1,
    Open = 2,
    Closed = 3,
    Request = 4,
    Quotes = 5,
    DraftSO = 6,
    Active = 8,
    All = 9,
    DraftEstimate = 10,
    EcomDrafts = 11,
    Fulfillment = 12,
    Invoiced = 13,
    Printed = 14,
    Scheduled = 15,
    Unpicked = 16,
    Unprocessed = 17,
    Unshipped = 18,
    SaleOrder = 19,
    ToInvoice = 20,
}
