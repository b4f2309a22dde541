/*
 * Holds tax codes and tax items keyed by long id, in dictionaries that start empty and can be
 * filled but not replaced.
 */
using OMS.Models.Shared.Taxes;

namespace OMS.ViewModels.CustomerCredit.Edit.AddFromInvoice.Models
{
    public class InvoiceReturnItemLookups
    {
        public IDictionary<long, TaxCodeDto> TaxCodes { get; } = new Dictionary<long, TaxCodeDto>();
        public IDictionary<long, TaxItemDto> TaxItems { get; } = new Dictionary<long, TaxItemDto>();
    }
}
