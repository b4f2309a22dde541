/*
 * Wraps a list of invoice info records for creating invoices.
 */
using OMS.Models.Shared.ExcelModels;
using System.Collections.Generic;

namespace OMS.Models.Shared.Invoice.CreateNewInvoice
{
    public class CreateInvoiceByInfoModel
    {
        public IList<InvoiceInfo> Info { get; set; }
    }
}
