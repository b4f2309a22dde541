/*
 * Holds the outcome of an invoice call to the remote API: a success flag plus an optional message.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice
{
    public class EcpInvoiceResponse
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
    }
}
