/*
 * Wraps a list of suggested identifiers under the name Suggestions.
 */
namespace OMS.Models.Shared.Reports.SaleOrder;

public class SuggestProductsResultDto
{
    public IList<long> Suggestions { get; set; }
}
