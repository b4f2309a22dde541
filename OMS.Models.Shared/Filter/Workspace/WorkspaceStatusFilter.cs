using Newtonsoft.Json;
using OMS.Models.Shared.Base.Filter;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Workspaces;

namespace OMS.Models.Shared.Filter.Workspace;

/// <summary>
/// Status search by id, workspace category, workspace type and business object type.
/// </summary>
public class WorkspaceStatusFilter : NameFilter
{
    public IList<long> Ids { get; set; }
    /// <summary>
    /// Filter statuses of specific workspace categories
    /// </summary>
    public IList<long> WorkspaceCategoryIds { get; set; }
    /// <summary>
    /// Filter statuses by the corresponding workspace type (lead/project)
    /// </summary>
    public WorkspaceStatusType? Type { get; set; }
    /// <summary>
    /// Filter statuses by the corresponding business object type (e.comm/...)
    /// </summary>
    public BusinessObjectType? ElementType { get; set; }
    /// <summary>
    /// Skip limit (ECommerce panel needs all statuses of Ecomm projects without limit, all other situations need limit because of render performance)
    /// </summary>
    [JsonIgnore]
    public bool SkipLimit { get; set; }
}
