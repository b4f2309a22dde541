/*
 * Name filter for projects by ids, search term, workspace, address, and four date ranges for
 * creation, modification, action and activity. It also narrows by status, category and assigned
 * users, and carries flags for emails, postponed items, leads, archiving, access scope and notes
 * count. The using at the top makes JsonIgnore here the System.Text.Json attribute.
 */
using System.Text.Json.Serialization;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Filter.Workspace;

public class ProjectFilter : NameFilter
{
    public IList<long> Ids { get; set; }
    public string SearchTerm { get; set; }
    public long? WorkspaceId { get; set; }
    public string Address { get; set; }
    public DateTime? CreateDateFrom { get; set; }
    public DateTime? CreateDateTo { get; set; }
    public DateTime? LastModifiedFrom { get; set; }
    public DateTime? LastModifiedTo { get; set; }
    public DateTime? ActionDateFrom { get; set; }
    public DateTime? ActionDateTo { get; set; }
    public DateTime? ActiveDateFrom { get; set; }
    public DateTime? ActiveDateTo { get; set; }
    /// <summary>
    /// Show email dialogs that hasn't been viewed yet
    /// </summary>
    public bool ShowNotViewedEmails { get; set; }
    public IList<long> WorkspaceStatusIds { get; set; }
    public IList<long> WorkspaceCategoryIds { get; set; }
    public IList<long> AssignedUserIds { get; set; }
    //used for postponed emails filter
    public bool IncludePostponed { get; set; }
    /// <summary>
    /// UserId and UtcOffSet use System.Text.Json's JsonIgnore, so they stay out of System.Text.Json
    /// payloads but not out of Newtonsoft.Json ones, and are meant to be set in code.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
    [JsonIgnore]
    public int UtcOffSet { get; set; }
    /// <summary>
    /// Filter customers without lead
    /// </summary>
    public bool WithoutLead { get; set; }
    /// <summary>
    /// Archived projects are left out unless this flag is set, since it defaults to false.
    /// </summary>
    public bool IncludeArchived { get; set; }
    public bool ViewAll { get; set; }
    public bool LoadNotesCount { get; set; }
}
