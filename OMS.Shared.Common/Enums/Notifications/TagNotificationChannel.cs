/*
 * Channels for tag notifications, numbered 0 to 4; Popup has only a Description, while the others
 * carry both Name and Description.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Notifications;

public enum TagNotificationChannel
{
    [Name("None")]
    [Description("None")]
    None = 0,

    [Name("In-App")]
    [Description("In-App")]
    InApp = 1,

    [Name("Email")]
    [Description("Email")]
    Email = 2,

    [Name("SMS")]
    [Description("SMS")]
    Sms = 3,

    [Description("Popup")]
    Popup = 4,
}
