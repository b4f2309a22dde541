/*
 * Converts a domain substituted-item model into its shared contract, carrying the item id and its
 * substituted-items collection across as they are.
 */
using OMS.Domain.Models.SubstitutedItem;
using OMS.Models.Shared.Item.SubstitutedItem;

namespace OMS.Remote.Mappers;

public class ItemSubstitutedItemMapper
{
    public ItemSubstitutedItemContract Map(SubstitutedItemModel model)
    {
        return new ItemSubstitutedItemContract
        {
            ItemId = model.ItemId,
            SubstitutedItems = model.SubstitutedItems
        };
    }
}
