using OMS.Domain.Models.Item;
using System.Linq;

namespace OMS.Remote.Mappers.Ecommerce;

public class ListingMapper
{
    /// <summary>
    /// One listing for one item row: its name, description, item and unit, the available quantity
    /// and sales price, the generated tags and the given state. Child items of a parent are
    /// listed as variations.
    /// </summary>
    public OMS.ECommerce.Models.ChannelListing.CreateECommerceChannelListingModel Map(ItemListModel contract, OMS.Shared.Common.Enums.Ecommerce.ECommerceListingState state)
    {
        return new OMS.ECommerce.Models.ChannelListing.CreateECommerceChannelListingModel
        {
            Name = contract.Name,
            Description = contract.Description,
            ItemId = contract.Id,
            ListingQty = contract.AvailableInStock,
            ListingPrice = contract.SalesPrice,
            UnitOfMeasureId = contract.UnitOfMeasureId,
            IsVariation = contract.ParentId.HasValue,
            Tags = GenerateTag(contract),
            ListingState = state
        };
    }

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
