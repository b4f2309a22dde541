using OMS.Domain.Models.Item;
using System.Linq;

namespace OMS.Remote.Mappers.Ecommerce;

public class ListingMapper
{
    /// <summary>
    /// Joins the department, category names and class names with commas and skips blank parts. For
    /// example, "Toys", "A,B" and "" give "Toys,A,B". Returns null instead of an empty string.
    /// </summary>
    private string GenerateTag(ItemListModel contract)
    {
        var tags = new[] { contract.DepartmentName, string.Join(",", contract.Categories.Select(c => c.Name)), string.Join(",", contract.ItemClasses.Select(ic => ic.Name)) }
            .Where(part => !string.IsNullOrWhiteSpace(part));

        string result = string.Join(",", tags);

        return string.IsNullOrWhiteSpace(result) ? null : result;
    }
}
