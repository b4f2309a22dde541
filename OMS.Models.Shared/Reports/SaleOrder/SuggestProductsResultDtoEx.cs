/*
 * Wraps a list of suggested item identifiers under the name SuggestedItems.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class SuggestProductsResultDtoEx
{
    public IList<long> SuggestedItems { get; set; }
}
