/*
 * Describes one customer's standing with a brand: the last email and order, open and shipped order
 * counts, the order status and the assigned sales rep. Nullable dates and amounts stay null when
 * there is nothing to report.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Crm.Brand;

namespace OMS.Models.Shared.Crm;

public class CrmBrandCustomerItemDto: NameDto
{
    public DateTime? LastEmailDate { get; set; }
    public DateTime? EmailScheduleDate { get; set; }
    public long? LastSaleOrderId { get; set; }
    public string LastSaleOrderNumber { get; set; }
    public DateTime? LastOrderDate { get; set; }
    public decimal? LastOrderAmount { get; set; }
    public decimal? Margin { get; set; }
    /// <summary>
    /// The four counts are non-nullable longs, so a customer with no orders of a kind shows 0
    /// rather than null.
    /// </summary>
    public long OpenSaleOrdersCount { get; set; }
    public long ShippedSaleOrdersCount { get; set; }
    public long OpenPurchaseOrdersCount { get; set; }
    public long OpenInvoicesOrdersCount { get; set; }
    public BrandCustomerOrderStatus BrandCustomerOrderStatus { get; set; }
    public DateTime? RequestDate { get; set; }

    public long? SalesRepId { get; set; }
    public string SalesRepName { get; set; }
}
