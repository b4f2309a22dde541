using System.Collections.Generic;
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Helpers
{
    /// <summary>
    /// Decides which of the source invoice's own items actually need a CreditItem: a source
    /// item whose recorded returns are already fully reversed by other Approved credits (at
    /// least once, by one or more other credits combined) - including checkout-blocked and
    /// rejected/archived ones - is omitted, so the editor and the save-time validation both see
    /// only what is genuinely still returnable. Comparison is always by source-item identity,
    /// never line ordering.
    /// </summary>
    public interface IInvoiceReturnRestrictionHelper
    {
        /// <summary>
        /// The invoice(s) this working-copy credit currently returns part of, as the dialog
        /// records them on each copied item's SourceInvoiceIds (the draft outside
        /// IsEditAllDetails - its original invoice's fixed sale detail - and the re-selected
        /// invoice inside it); empty for a genuinely standalone credit that returns nothing.
        /// </summary>
        IList<NumberDto> GetLinkedSourceInvoices(IEnumerable<CustomerCreditItemModel> items);

        /// <summary>
        /// Decides for one candidate; the result type carries the outcome.
        /// </summary>
        InvoiceReturnSelectionDecision Decide(InvoiceReturnCandidateDto candidate);
    }
}
