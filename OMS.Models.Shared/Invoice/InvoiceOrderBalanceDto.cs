/*
 * Holds an invoice's name entry with its total, paid amount, open balance, type and sub-status.
 * All three amounts are set independently, and none is derived here.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Invoice;

namespace OMS.Models.Shared.Invoice
{
    public class InvoiceOrderBalanceDto : NameDto
    {
        public decimal Total { get; set; }
        public decimal PaidAmount { get; set; }
        public decimal OpenBalance { get; set; }
        public InvoiceType Type { get; set; }
        public InvoiceSubStatus SubStatus { get; set; }
    }
}
