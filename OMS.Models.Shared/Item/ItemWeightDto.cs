/*
 * Carries one item's nullable weight and the id of its weight unit.
 */
using OMS.UnitOfMeasure.Models;

namespace OMS.Models.Shared.Item
{
	public class ItemWeightDto
	{
		public long ItemId { get; set; }
		public decimal? Weight { get; set; }
        public long? WeightUomId { get; set; }
    }
}
