/*
 * Adds two boolean flags, for proforma and in-review invoices, to the inherited bulk email input.
 */
using OMS.View.Email.Models;

namespace OMS.ViewModels.Customer.CustomerTransaction
{
    public class BulkCreateStatementsInputModel : BulkSendEmailModel
    {
        public bool IncludeProformaInvoices { get;  set; }
        public bool IncludeInReviewInvoices { get;  set; }
    }
}
