using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Interfaces.Filter;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Null means every entity type.
/// </summary>
public class CompanyInfoFilter : NameFilter
{
	public BusinessObjectType? EntityType { get; set; }
}
