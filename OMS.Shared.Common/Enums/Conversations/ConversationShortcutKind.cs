using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.Conversations;

/// <summary>
/// Discriminator on <see cref="OMS.Shared.Common.Models.Conversations.ConversationShortcutModel"/>.
/// BuiltInFilter shortcuts ship hardcoded by the front-end; CustomSavedSearch shortcuts
/// are serialised as a chat-thread filter expression in the backend's standard filter
/// language and resolved on the server before being applied to the inbox query.
/// </summary>
public enum ConversationShortcutKind
{
    /// <summary>
    /// Zero is the unset value and matches neither the built-in nor the saved-search path.
    /// </summary>
    None = 0,

    /// <summary>Filter selected from <see cref="ConversationBuiltInShortcut"/>.</summary>
    BuiltInFilter = 1,

    /// <summary>Row-level search expression; saved per user.</summary>
    CustomSavedSearch = 2,
}
