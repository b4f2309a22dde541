/*
 * Base record linking an item to a nullable related item id. It carries a description, a nullable
 * discount and an ItemType.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Item;

namespace OMS.Models.Shared.Item
{
	public class RelatedItemBaseDto: BaseDto
    {
		public long ItemId { get; set; }
		public long? RelatedItemId { get; set; }

        public string Description { get; set; }
        public decimal? Discount { get; set; }
        public ItemType Type { get; set; }
	}
}
