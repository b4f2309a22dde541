/*
 * Name-based carrier filter with a list of carrier types, an active state and an optional
 * warehouse id.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class CarrierFilter : NameFilter
{
	public IList<CarrierType> CarrierTypes { get; set; }

	public ActiveState ActiveState { get; set; }

	public long? WarehouseId { get; set; }
}
