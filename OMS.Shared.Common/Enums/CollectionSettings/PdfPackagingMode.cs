/*
 * Whether invoice PDFs are packaged one per invoice (0, the default) or merged into one file (1).
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.CollectionSettings
{
    public enum PdfPackagingMode
    {
        [Description("Separate PDF per invoice")]
        SeparatePdfPerInvoice = 0,

        [Description("One combined PDF for all invoices")]
        OneCombinedPdfForAllInvoices = 1
    }
}
