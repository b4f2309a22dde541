/*
 * Tag notification events; besides None, TagAssigned at 1 is the only event.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Notifications;

public enum TagNotificationEventType
{
    [Name("None")]
    [Description("None")]
    None = 0,

    [Name("Tag Assigned")]
    [Description("Tag Assigned")]
    TagAssigned = 1,

}
