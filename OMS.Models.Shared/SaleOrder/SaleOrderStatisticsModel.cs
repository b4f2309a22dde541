/*
 * Holds short order summaries sorted into separate lists by state, with nullable create and update
 * dates beside them. Every list starts as its own empty instance, so callers can add without a
 * null check and a serializer writes an empty array rather than null.
 */
namespace OMS.Models.Shared.SaleOrder;

public class SaleOrderStatisticsModel
{
    /// <summary>
    /// Both dates are nullable and stay null unless assigned.
    /// </summary>
    public DateTime? UpdateDate { get; set; }
    public DateTime? CreateDate { get; set; }

    /// <summary>
    /// The lists are independent, so nothing here keeps an order from appearing in more than one of
    /// them.
    /// </summary>
    public IList<ShortSaleOrderInfoDto> NewSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> OnHoldSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> ProcessedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> ReadyToShipSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> PartiallyReadyToShipSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> ShippedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    /// <summary>
    /// Kept apart from ShippedSaleOrders; nothing here makes one a subset of the other.
    /// </summary>
    public IList<ShortSaleOrderInfoDto> ShippedSaleOrdersFromApp { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> POLinkedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();

    // Orders waiting for fulfilment approval, approved for production, back ordered, and those
    // whose invoice (or QuickBooks invoice, also from e-commerce) failed.
    public IList<ShortSaleOrderInfoDto> PendingFulfillmentSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> ApprovedForProductionSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> BackOrderedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> InvoiceFailedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> QuickBooksInvoiceFailedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
    public IList<ShortSaleOrderInfoDto> QuickBooksEcommerceInvoiceFailedSaleOrders { get; set; } = new List<ShortSaleOrderInfoDto>();
}
