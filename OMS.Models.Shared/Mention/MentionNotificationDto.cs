/*
 * Values for a mention email. Each property carries an EmailShortcut attribute with its own
 * EmailShortcutType value, which pairs that property with one shortcut kind. Renaming a property
 * leaves the pairing intact; changing the attribute value changes it.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Mention
{
    public class MentionNotificationDto
    {
        [EmailShortcut(EmailShortcutType.MentionedOnDocument)]
        public string EntityName { get; set; }

        [EmailShortcut(EmailShortcutType.MentionedOnDocumentLink)]
        public string EntityLink { get; set; }

        [EmailShortcut(EmailShortcutType.MentionedByName)]
        public string MentionedByName { get; set; }

        [EmailShortcut(EmailShortcutType.MentionNoteText)]
        public string NoteText { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskNoteReplyCTA)]
        public string NoteReplyCTA { get; set; }
    }
}
