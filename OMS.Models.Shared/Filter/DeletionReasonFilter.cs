/*
 * Name-based filter for deletion reasons by description and an optional business object type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class DeletionReasonFilter : NameFilter
{
	public string Description { get; set; }

	public BusinessObjectType? BusinessObjectType { get; set; }
}
