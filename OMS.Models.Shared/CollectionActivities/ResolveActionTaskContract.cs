using OMS.Shared.Common.Enums.CollectionActivities;

namespace OMS.Models.Shared.CollectionActivities;

/// <summary>
/// Worklist triage contract: close
/// an Action task with a declared resolution, optionally leaving a
/// note.
/// </summary>
public class ResolveActionTaskContract
{
    /// <summary>The id of the Action task being closed.</summary>
    public Guid ActivityId { get; set; }

    /// <summary>The declared resolution.</summary>
    public ActionTaskResolution Resolution { get; set; }

    /// <summary>Optional note.</summary>
    public string? Note { get; set; }
}
