/*
 * Base record linking an item to a nullable substitute item id, with a description and a nullable
 * multiplier.
 */
using OMS.Models.Shared.Base;

namespace OMS.Models.Shared.Item
{
	public class SubstitutedItemBaseDto: BaseDto
    {
		public long ItemId { get; set; }
		public long? SubstitutedItemId { get; set; }

        public string Description { get; set; }
        public decimal? Multiplier { get; set; }
	}
}
