/*
 * Carries the settings for the customer transactions by item detail report. These are item,
 * description, order number and customer, and item class, brand, category and department lists. It
 * also holds payment type, shipping status, payment number, cash register, the zero-quantity, cost
 * and returns switches, and discount campaign ids.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Models.Shared.Filter.Reports.Transaction;

public class CustomerTransactionByItemDetailFilter : BaseReportFilter
{
    public long? ItemId { get; set; }
    public string Description { get; set; }
    public string OrderNumber { get; set; }
    public long? CustomerId { get; set; }

    public IList<long> ItemClassIds { get; set; }
    public IList<long> BrandIds { get; set; }
    public IList<long> CategoryIds { get; set; }
    public IList<long> DepartmentIds { get; set; }

    public PaymentType? PaymentType { get; set; }
    public SaleOrderShippingStatus? SaleOrderShippingStatus { get; set; }

    public string PaymentNumber { get; set; }
    public long? CashRegisterId { get; set; }

    public bool HideZeroQty { get; set; }
    public bool ShowCost { get; set; }
    public bool ShowOnlyReturns { get; set; }

    public IList<long> DiscountCampaignIds { get; set; }
}
