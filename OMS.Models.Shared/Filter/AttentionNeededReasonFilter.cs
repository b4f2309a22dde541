using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter;

/// <summary>
/// Filter for the Attention Needed Reasons list.
/// </summary>
public class AttentionNeededReasonFilter : NameFilter
{
	public string Description { get; set; }

	public BusinessObjectType? BusinessObjectType { get; set; }

	/// <summary>
	/// When true, only reasons available in the routes mobile app are returned.
	/// </summary>
	public bool AvailableInRoutesMobileAppOnly { get; set; }

	/// <summary>
	/// Also returns reasons already used on the chosen entity type.
	/// </summary>
	public bool IncludeReasonsUsedOnEntityType { get; set; }
}
