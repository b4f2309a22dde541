/*
 * Name filter for workspaces by ids, type and access scope, with a flag to include assigned
 * projects.
 */
using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums.Workspaces;
using System;

namespace OMS.Models.Shared.Filter.Workspace;

public class WorkspaceFilter : NameFilter
{
    /// <summary>
    /// The constructor starts Ids as an empty list so callers can add to it without a null check.
    /// </summary>
    public WorkspaceFilter() => Ids = [];
    public IList<long> Ids { get; set; }
    public WorkspaceType? Type { get; set; }
    public bool ViewAll { get; set; }
    /// <summary>
    /// Newtonsoft.Json skips UserId, so it is assigned in code.
    /// </summary>
    [JsonIgnore]
    public long? UserId { get; set; }
    public bool IncludeAssignedProjects { get; set; }
}
