/*
 * Groups the substitute entries listed for one item; both values may be null.
 */
using OMS.Models.Shared.Item.SubstitutedItem;

namespace OMS.Domain.Models.SubstitutedItem
{
	public class SubstitutedItemModel
	{
		public long? ItemId { get; set; }

		public IList<ItemSubstitutedItemDto>? SubstitutedItems { get; set; }
	}
}
