/*
 * Groups the amounts applied to one invoice: the actual and the planned deposit payment and the
 * shipping payment, plus optional SaleOrderId and MarkAsSplitShipOrderId references.
 */
namespace OMS.Models.Shared.Invoice.OrderPaymentTerm
{
    public class PayInvoiceByPaymentTermDto
    {
        public long InvoiceId { get; set; }
        public decimal ActualDepositPaymentAmount { get; set; }
        public decimal DepositPaymentAmount { get; set; }
        public decimal ShippingPaymentAmount { get; set; }
        public long? SaleOrderId { get; set; }
        public long? MarkAsSplitShipOrderId { get; set; }
    }
}
