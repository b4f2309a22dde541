/*
 * Pairs a nullable vendor id with a list of item ids.
 */
using System.Collections.Generic;

namespace OMS.Models.Shared.Item
{
	public class VendorItemsDto
	{
		public long? VendorId { get; set; }
		public IList<long> ItemIds { get; set; }
	}
}
