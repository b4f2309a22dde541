/*
 * Carries a dialog's outcome: whether to generate an invoice, and with which creation type.
 */
using OMS.Models.Shared.Invoice;

namespace OMS.Domain.Models.Invoice;

public class GenerateInvoiceDialogResultModel
{
    public GenerateInvoiceCreationType GenerateInvoiceCreationType { get; set; }
    public bool GenerateInvoice { get; set; }
}
