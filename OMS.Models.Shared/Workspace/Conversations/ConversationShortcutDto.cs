/*
 * A saved inbox shortcut with a kind, a built-in value, a name, an embedded inbox filter, a pin
 * flag and a sort position.
 */
using OMS.Shared.Common.Enums.Conversations;
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationShortcutDto
    {
        public Guid Id { get; set; }
        public ConversationShortcutKind Kind { get; set; }
        public ConversationBuiltInShortcut BuiltIn { get; set; }
        public string Name { get; set; }
        public ConversationInboxFilter Filter { get; set; }
        public bool IsPinned { get; set; }
        public int SortOrder { get; set; }
        public DateTime CreateDate { get; set; }
        public DateTime? ModifyDate { get; set; }

        /// <summary>
        /// These flags have no setters and are computed from Kind. Each is true only for
        /// CustomSavedSearch, so built-in shortcuts report false.
        /// </summary>
        public bool CanRename => Kind == ConversationShortcutKind.CustomSavedSearch;
        public bool CanDelete => Kind == ConversationShortcutKind.CustomSavedSearch;
    }
}
