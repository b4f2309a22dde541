/*
 * Adds a note and an IsCrossApply flag to the related item link fields.
 */
namespace OMS.Domain.Models.RelatedItem
{
    using OMS.Shared.Common.Enums.Item;

    public class ItemRelatedItemModel : ItemRelatedItemBaseModel
    {
        public string Note { get; set; }

        public bool IsCrossApply { get; set; }
    }
}
