/*
 * Name-based filter for cash registers, narrowed by a list of warehouse ids.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Base.Filter;

namespace OMS.Models.Shared.Filter;

public class CashRegisterFilter : NameFilter
{
	public IList<long> WarehouseIds { get; set; }
}
