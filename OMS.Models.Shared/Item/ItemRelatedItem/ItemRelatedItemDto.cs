/*
 * Adds a note and a cross-apply flag to the related-item base.
 */
namespace OMS.Models.Shared.Item.ItemRelatedItem
{
    public class ItemRelatedItemDto : RelatedItemBaseDto
    {
        public string? Note { get; set; }
        public bool IsCrossApply { get; set; }
    }
}
