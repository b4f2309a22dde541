/*
 * Groups for project files. None has no attributes, while the other three carry matching Name and
 * Description text.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Workspaces;

public enum ProjectFileGroupKind
{
    None = 0,

    [Description("Project Attachments")]
    [Name("Project Attachments")]
    ProjectAttachments = 1,

    [Description("From Task")]
    [Name("From Task")]
    FromTask = 2,

    [Description("Shared in Conversation")]
    [Name("Shared in Conversation")]
    SharedInConversation = 3
}
