/*
 * Holds one invoice line sent to the remote API. Amount is stored independently and is not
 * computed from Qty and UnitCost. ProductId, ItemId and LineItemId are nullable, and
 * MerchantLineNumber is text.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice
{
    public class EcpInvoiceItemParameter
    {
        public long InvoiceId { get; set; }
        public long? ProductId { get; set; }
        public string MerchantLineNumber { get; set; }
        public decimal Qty { get; set; }
        public decimal UnitCost { get; set; }
        public decimal Amount { get; set; }
        public long? ItemId { get; set; }
        public long? LineItemId { get; set; }
    }
}
