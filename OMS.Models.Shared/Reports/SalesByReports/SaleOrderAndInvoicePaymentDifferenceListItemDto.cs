/*
 * Describes one row comparing a sales order's total and open balance with its invoices' total and
 * open balance, plus a discrepancy amount. The order number, invoice ids and invoice numbers each
 * have a raw string form marked JsonIgnore beside a serialized form.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Reports.SalesByReports
{
    /// <summary>
    /// Sales Order And Invoice Payment Difference List Item
    /// </summary>
    public class SaleOrderAndInvoicePaymentDifferenceListItemDto : BaseDto
    {
        public long? SaleOrderId { get; set; }
        public NameDto SaleOrder { get; set; }

        /// <summary>
        /// The raw order number stays out of JSON output; SaleOrder is the serialized id and name
        /// pair.
        /// </summary>
        [JsonIgnore]
        public string SaleOrderNumber { get; set; }
        public decimal? SaleOrderTotal { get; set; }
        public decimal? SaleOrderOpenBalance { get; set; }
        [JsonIgnore]
        public string InvoiceIdsString { get; set; }
        public List<long> InvoiceIds { get; set; }

        public List<NameDto> InvoiceNumbers { get; set; }

        [JsonIgnore]
        public string InvoiceNumberString { get; set; }
        public decimal? InvoiceTotal { get; set; }
        public decimal? InvoiceOpenBalance { get; set; }

        public decimal? Discrepancy { get; set; }
    }
}
