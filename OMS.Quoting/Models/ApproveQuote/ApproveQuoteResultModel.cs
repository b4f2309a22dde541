/*
 * Identifiers of the tender order, the optional sale order and any purchase orders produced by an
 * approval.
 */
using OMS.Shared.Common.Enums;

namespace OMS.Quoting.Models.ApproveQuote
{
    public class ApproveQuoteResultModel
    {
        public long TenderOrderId { get; set; }
        public long? SaleOrderId { get; set; }
        public long[] PurchaseOrderId { get; set; }
    }
}
