/*
 * Shared fields for a link from an item to a related item, with a description and an optional
 * discount.
 */
namespace OMS.Domain.Models.RelatedItem
{
    using OMS.Models.Shared.Base;

    public class ItemRelatedItemBaseModel : IdModel
    {
        public long? ItemId { get; set; }

        public long? RelatedItemId { get; set; }

        public string Description { get; set; }

        public decimal? Discount { get; set; }
    }
}
