/*
 * Chooses whether generated invoices are grouped per customer or per sales order number, with
 * Description holding the display label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Invoice
{
    public enum GenerateInvoiceCreationType
    {
        [Description("Create Invoice Per Customer")]
        PerCustomer,
        [Description("Create Invoice Per SO number")]
        PerSoNumber,
    }
}
