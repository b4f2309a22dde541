/*
 * Tabs of the order edit view: the first fourteen, Order through OrderPaymentTerms, take 0 to 13
 * by order; the rest are pinned.
 */
namespace OMS.ViewModels.Core.Base.Enums
{
    public enum OrderEditTabMenu
    {
        Order,
        Requirements,
        OrderItems,
        LinkedSaleOrders,
        LinkedInvoices,
        LinkedBills,
        LinkedPurchaseOrders,
        OrderCost,
        LinkedShipOrders,
        LinkedTransferOrders,
        LinkedTransferRequests,
        LinkedQuoteRequests,
        JournalEntry,
        OrderPaymentTerms,

        Delivery = 14,
        Info = 15,
        /// <summary>
        /// 16 is skipped, so no member has that value.
        /// </summary>
        Split = 17,
        Ticket = 18,
        Detail = 19,
        PaymentsTab = 20,
        SchedulersTab = 21,
        ActiveItems = 22,
    }
}
