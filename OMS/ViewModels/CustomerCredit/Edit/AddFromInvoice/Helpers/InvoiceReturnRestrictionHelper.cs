/*
 * Supports choosing invoices for a customer credit return. It collects the distinct source
 * invoices that credit items already link to, and turns an invoice candidate's eligibility into a
 * selectable-or-disabled decision with a reason.
 */
using OMS.Domain.Models.CustomerCredit;
using OMS.Models.Shared.Base;
using OMS.Models.Shared.CustomerCredit.InvoiceReturn;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Helpers
{
    public class InvoiceReturnRestrictionHelper : IInvoiceReturnRestrictionHelper
    {
        public IList<NumberDto> GetLinkedSourceInvoices(IEnumerable<CustomerCreditItemModel> items)
        {
            // Null items give an empty list; items without a source invoice are skipped, and
            // repeats keep the first entry, so source ids 5, 5, 7 and none give two entries, 5 and
            // 7.
            return items?
                .Where(x => x.SourceInvoiceId.HasValue)
                .DistinctBy(x => x.SourceInvoiceId!.Value)
                .Select(x => new NumberDto
                {
                    Id = x.SourceInvoiceId,
                    Number = x.SourceInvoiceNumber
                })
                .ToList()
                ?? new List<NumberDto>();
        }

        public InvoiceReturnSelectionDecision Decide(InvoiceReturnCandidateDto candidate)
        {
            // An ineligible candidate carries its own reason, while an eligible one gets a null
            // reason.
            if (candidate.IsEligibleForReturn is false)
            {
                return new InvoiceReturnSelectionDecision(false, candidate.NotEligibleReason);
            }
            return new InvoiceReturnSelectionDecision(true, null);
        }
    }

    /// <summary>
    /// Immutable pair telling whether a candidate can be selected and, if not, why.
    /// </summary>
    public readonly struct InvoiceReturnSelectionDecision
    {
        public InvoiceReturnSelectionDecision(bool isSelectable, string disabledReason)
        {
            IsSelectable = isSelectable;
            DisabledReason = disabledReason;
        }

        public bool IsSelectable { get; }
        public string DisabledReason { get; }
    }
}
