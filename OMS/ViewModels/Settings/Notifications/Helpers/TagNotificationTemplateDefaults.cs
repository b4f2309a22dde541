/*
 * Builds default title and body text for tag-assigned notifications. Both embed the shared
 * tag-name token. When the document type has a number shortcut, the body also embeds that
 * shortcut's name in brackets.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

public class TagNotificationTemplateDefaults
{
    public string Title { get; } = "Tag Assigned: " + TagNotificationDocumentShortcuts.TagNameToken;

    /// <summary>
    /// A null type gives a null body. For example, a type with a shortcut yields "Name [Shortcut]
    /// was assigned the tag " followed by the token and a period. Without a shortcut, the bracketed
    /// part is left out.
    /// </summary>
    public string Body(BusinessObjectType? documentType)
    {
        if (documentType == null)
            return null;

        var documentName = documentType.Value.GetEnumName();
        var shortcutType = TagNotificationDocumentShortcuts.Number(documentType.Value);

        if (shortcutType == null)
            return documentName + " was assigned the tag " + TagNotificationDocumentShortcuts.TagNameToken + ".";

        return $"{documentName} [{shortcutType.Value.GetEnumName()}] was assigned the tag {TagNotificationDocumentShortcuts.TagNameToken}.";
    }
}
