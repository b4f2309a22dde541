/*
 * Filter by a list of ids and an optional order type. It has no base filter.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class OwnerTemplatesFilter
{
	public IList<long> Ids { get; set; }

	public BusinessObjectType? OrderType { get; set; }
}
