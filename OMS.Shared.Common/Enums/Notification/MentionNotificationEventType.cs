/*
 * Mention notification events, implicitly 0 and 1, with Description text for display.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Notification
{
    public enum MentionNotificationEventType
    {
        [Description("Mentioned In Note")]
        Mentioned,
        [Description("Note Replied")]
        NoteReplied
    }
}
