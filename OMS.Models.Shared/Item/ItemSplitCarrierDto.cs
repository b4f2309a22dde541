/*
 * Pairs one item id with its nullable split carrier id.
 */
using OMS.Models.Shared.Dictionaries.Carrier;

namespace OMS.Models.Shared.Item
{
	public class ItemSplitCarrierDto
	{
		public long ItemId { get; set; }
		public long? SplitCarrierId { get; set; }
    }
}
