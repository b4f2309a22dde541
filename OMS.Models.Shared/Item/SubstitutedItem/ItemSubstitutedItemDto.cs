/*
 * A substitute entry with an added note and a cross-apply flag.
 */
namespace OMS.Models.Shared.Item.SubstitutedItem
{
	public class ItemSubstitutedItemDto : SubstitutedItemBaseDto
    {
        public string Note { get; set; }
        public bool IsCrossApply { get; set; }
    }
}
