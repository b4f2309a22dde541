/*
 * Navigation entry for one document type, with a get-only display name worked out once in the
 * constructor through GetEnumName.
 */
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Extensions;

namespace OMS.ViewModels.Settings.Notifications;

public class TagNotificationDocumentTypeNavItem
{
    public TagNotificationDocumentTypeNavItem(BusinessObjectType documentType)
    {
        DocumentType = documentType;
        DisplayName = documentType.GetEnumName();
    }

    public BusinessObjectType DocumentType { get; }

    public string DisplayName { get; }
}
