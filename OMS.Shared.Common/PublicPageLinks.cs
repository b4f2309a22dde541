/*
 * Path segments for public-facing pages: customer payment, invoice and sale order views, and PDF
 * reports.
 */
namespace OMS.Shared.Common
{
    public class PublicPageLinks
    {
        public const string CustomerPaymentLink = "customer-payment";
        public const string CustomerInvoiceLink = "customer-invoice";
        public const string CustomerSaleOrderLink = "customer-sale-order";
        public const string PdfReports = "pdf-reports";
    }
}
