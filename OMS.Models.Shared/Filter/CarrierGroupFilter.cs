/*
 * Name-based filter for carrier groups with an active state choice.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class CarrierGroupFilter : NameFilter
{
	public ActiveState ActiveState { get; set; }
}
