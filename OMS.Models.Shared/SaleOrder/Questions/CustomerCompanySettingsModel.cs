/*
 * Holds a customer company's display switches for generated PDFs, plus the choice of who appears
 * as preparer on the public page. Each flag is a plain boolean, so it is false unless set.
 */
namespace OMS.Models.Shared.SaleOrder.Questions;

public class CustomerCompanySettingsModel
{
    public bool ShowDiscountPercentOnPdf { get; set; }

    public bool ShowDiscountAmountOnPdf { get; set; }

    public bool DisplayPayByCcTotalsOnPdf { get; set; }

    public bool GroupItemsByAreaOnOrderPdf { get; set; }

    public bool HideInvoiceDueDateFromPdf { get; set; }

    public bool ShowItemDiscountsUnderOrderDiscountOnPdf { get; set; }

    public bool ShowQtyColumnAfterItemNameOnInvoicePdf { get; set; }

    public bool HideInvoiceTermFromPdf { get; set; }

    public bool ShowPaymentDetailsOnInvoicePdf { get; set; }

    public PublicPagePreparedByType PublicPagePreparedBy { get; set; }
}
