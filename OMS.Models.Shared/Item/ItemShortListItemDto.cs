/*
 * A short list entry: the NameDto fields plus an item description and an ItemType.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item
{
	public class ItemShortListItemDto : NameDto
    {
		public string Description { get; set; }
        public ItemType Type { get; set; }
    }
}
