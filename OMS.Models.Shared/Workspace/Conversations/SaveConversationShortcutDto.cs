/*
 * Saves a conversation inbox shortcut: optional id, kind, built-in choice, name, inbox filter and
 * whether it is pinned.
 */
using System;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Conversations;
using OMS.Shared.Common.Extensions;

namespace OMS.Models.Shared.Workspace.Conversations
{
    public class SaveConversationShortcutDto
    {
        public Guid? Id {get;set;}
        public ConversationShortcutKind Kind {get;set;}
        public ConversationBuiltInShortcut BuiltIn {get;set;}
        public String Name {get;set;}
        public ConversationInboxFilter Filter {get;set;}
        public Boolean IsPinned {get;set;}
    }
}
