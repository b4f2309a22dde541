using OMS.Models.Shared.Base.Filter;
using OMS.Models.Shared.Workspace.Lead;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Filter.Workspace;

/// <summary>
/// Lead search criteria; nullable ids and dates add a condition only when set, and each date pair
/// bounds a range.
/// </summary>
public class LeadFilter : NameFilter
{
	public long? EngagementLevelId { get; set; }
	public long? SalesRepId { get; set; }
	public long? TypeId { get; set; }
	public long? ShippingZoneId { get; set; }
	public long? LeadStatusId { get; set; }
	public string Address { get; set; }
	public bool WithoutProject { get; set; }
	public LeadViewMode ViewMode { get; set; }
	public DateTime? CreateDateFrom { get; set; }
	public DateTime? CreateDateTo { get; set; }
	public DateTime? DueDateFrom { get; set; }
	public DateTime? DueDateTo { get; set; }
	public IList<Guid> Ids { get; set; }
	public IList<long> LeadSourceIds { get; set; }
	/// <summary>
	/// Contains a list of user ids assigned to project tasks related to lead
	/// </summary>
	public IList<long> TaskAssigneeIds { get; set; }
	public IList<long> TagIds { get; set; }
	public IList<long> GeneralTagIds { get; set; }
	public IList<long> AttentionNeededReasonIds { get; set; }
	/// <summary>
	/// Filter leads to show only those which need attention
	/// </summary>
	public bool AttentionNeededOnly { get; set; }
	/// <summary>
	/// Opposite of AttentionNeededOnly; setting both at once asks for two exclusive conditions
	/// together.
	/// </summary>
	public bool NoAttentionNeededOnly { get; set; }
	/// <summary>
	/// Includes leads with earliest open/active task created date inclusively
	/// </summary>
	public DateTime? DueTodayFrom { get; set; }
	/// <summary>
	/// Excludes leads with earliest open/active task created date
	/// </summary>
	public DateTime? DueTodayTo { get; set; }
	/// <summary>
	/// Excludes leads with earliest open/active task created date overdue
	/// </summary>
	public DateTime? LateTo { get; set; }
	/// <summary>
	/// Includes leads with earliest open/active task created date in next 30 day inclusively
	/// </summary>
	public DateTime? DueNext30DaysFrom { get; set; }
	/// <summary>
	/// Excludes leads with earliest open/active task created date after 30 day
	/// </summary>
	public DateTime? DueNext30DaysTo { get; set; }
	/// <summary>
	/// Plain flag carried with the request; it has no JSON ignore attribute, so clients can send
	/// it.
	/// </summary>
	public bool AssigneeScopeEnforced { get; set; }
}
