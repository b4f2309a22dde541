/*
 * Reasons for closing a project, with display names. None is the zero value and has an empty name.
 */
using OMS.Shared.Common.Attributes;

namespace OMS.Models.Shared.Workspace.Project;

public enum CloseProjectReasonType
{
    [Name("")]
    None,
    [Name("Lost Sale")]
    LostSale,
    [Name("Client Paused")]
    ClientPaused,
    [Name("Scope Changed")]
    ScopeChanged,
    [Name("Other")]
    Other
}
