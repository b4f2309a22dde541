/*
 * Converts a domain related-item model into the shared item contract by copying its item id and
 * related items across.
 */
namespace OMS.Remote.Mappers;

public class ItemRelatedItemMapper
{
    /// <summary>
    /// Passing a null model throws a NullReferenceException when its ItemId is read.
    /// </summary>
    public Models.Shared.Item.ItemRelatedItem.ItemRelatedItemContract Map(Domain.Models.RelatedItem.RelatedItemModel model)
    {
        return new Models.Shared.Item.ItemRelatedItem.ItemRelatedItemContract
        {
            ItemId = model.ItemId,
            RelatedItems = model.RelatedItems
        };
    }
        
}
