/*
 * Moves one item inside one warehouse to LocationToId, taking quantities from the source locations
 * listed as QtyModel entries.
 */
using OMS.UnitOfMeasure.Models;
using System.Collections.Generic;

namespace OMS.Models.Shared.Item
{
	public class MoveItemBetweenLocationsModel
	{
		public long ItemId { get; set; }
		public long WarehouseId { get; set; }
		public long LocationToId { get; set; }
        public IList<QtyModel> LocationsFrom { get; set; }
	}
}
