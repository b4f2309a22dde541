/*
 * Values for the built-in conversation shortcut filters. Each one carries matching Name and
 * Description text.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Conversations;

public enum ConversationBuiltInShortcut
{
    /// <summary>
    /// None is the only member with no Name or Description, and it is the default value of an unset
    /// field.
    /// </summary>
    None = 0,

    [Name("Unread")]
    [Description("Unread")]
    Unread = 1,

    [Name("Mentions")]
    [Description("Mentions")]
    Mentions = 2,

    [Name("Awaiting Reply")]
    [Description("Awaiting Reply")]
    AwaitingReply = 3,

    [Name("Following")]
    [Description("Following")]
    Following = 4,

    [Name("Direct")]
    [Description("Direct")]
    Direct = 5,

    [Name("Groups")]
    [Description("Groups")]
    Groups = 6,

    [Name("Projects")]
    [Description("Projects")]
    Projects = 7,

    [Name("User Tasks")]
    [Description("User Tasks")]
    UserTasks = 8,

    [Name("Has Attachments")]
    [Description("Has Attachments")]
    HasAttachments = 9,
}
