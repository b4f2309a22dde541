/*
 * Paging filter for the project dashboard by search term, workspace, creation and modification
 * date ranges, statuses and assigned users, with a server-side user id and UTC offset.
 */
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Filter.Workspace;

public class ProjectDashboardFilter : BaseFilter
{
    public string SearchTerm { get; set; }
    public long? WorkspaceId { get; set; }

    public DateTime? CreateDateFrom { get; set; }
    public DateTime? CreateDateTo { get; set; }
    public DateTime? LastModifiedFrom { get; set; }
    public DateTime? LastModifiedTo { get; set; }
    public IList<long> WorkspaceStatusIds { get; set; }
    public IList<long> AssignedUserIds { get; set; }
    /// <summary>
    /// This is the System.Text.Json attribute, so UserId and UtcOffSet are skipped only when
    /// System.Text.Json serializes the filter; Newtonsoft.Json does not honor it.
    /// </summary>
    [System.Text.Json.Serialization.JsonIgnore]
    public long? UserId { get; set; }
    [System.Text.Json.Serialization.JsonIgnore]
    public int UtcOffSet { get; set; }
    public bool ViewAll { get; set; }
}
