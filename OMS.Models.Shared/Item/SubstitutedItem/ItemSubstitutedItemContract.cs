/*
 * Groups an item's substitute entries under a nullable item id.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Item.SubstitutedItem
{
	public class ItemSubstitutedItemContract
    {
		public long? ItemId { get; set; }
		public IList<ItemSubstitutedItemDto> SubstitutedItems { get; set; }
	}
}
