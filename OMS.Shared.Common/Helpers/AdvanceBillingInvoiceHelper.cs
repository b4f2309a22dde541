/*
 * Returns true only for a draft invoice whose sale order is not under amendment.
 */
using OMS.Shared.Common.Enums.Invoice;
using OMS.Shared.Common.Enums.SaleOrder;

namespace OMS.Shared.Common.Helpers
{
    public static class AdvanceBillingInvoiceHelper
    {
        public static bool ShouldPromoteProformaToInReview(InvoiceType invoiceType, SaleOrderStatus saleOrderStatus)
        {
            // A draft invoice on an amendment order stays as it is.
            return invoiceType == InvoiceType.Draft
                && saleOrderStatus != SaleOrderStatus.Amendment;
        }
    }
}
