/*
 * Invoice status: None is 0 and Approved is 1.
 */
namespace OMS.ECommerce.Models.EcpRemoteApi.Orders.Invoice
{
    public enum EcpInvoiceStatus
    {
        None = 0,
        Approved = 1
    }
}
