/*
 * Result of an invoice deletion: the invoice id, whether proforma invoices were recreated, and ids
 * of affected sale and transfer orders.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice;

public class DeleteInvoiceResult
{
    public DeleteInvoiceResult()
    {
        SaleOrderIds = new List<long>();
        NegativeLinkedSaleOrderIds = new List<long>();
        NegativeLinkedTransferOrderIds = new List<long>();
    }

    public long? InvoiceId { get; set; }

    public bool ProformaInvoicesRecreated { get; set; }
    /// <summary>
    /// The constructor does not set this list, so it stays null unless filled, unlike the three
    /// lists below.
    /// </summary>
    public IList<long> ProformaInvoices { get; set; }

    public IList<long> SaleOrderIds { get; set; }
    public IList<long> NegativeLinkedSaleOrderIds { get; set; }
    public IList<long> NegativeLinkedTransferOrderIds { get; set; }
}
