/*
 * Pairs a shortcut Guid with an integer sort position.
 */
using System;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class ConversationShortcutSortOrderDto
    {
        public Guid Id { get; set; }
        public int SortOrder { get; set; }
    }
}
