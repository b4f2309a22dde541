/*
 * Name-based filter for company info with an optional business object entity type.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

public class CompanyInfoFilter : NameFilter
{
	public BusinessObjectType? EntityType { get; set; }
}
