/*
 * Adds a Document shortcut for the tag name to an email template's shortcut list. This happens
 * only for tag notification templates with a known order type and no Document shortcut already.
 * Otherwise the list comes back unchanged.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Models.Emails;

namespace OMS.ViewModels.Settings.Notifications.Helpers;

public class TagNotificationTemplateShortcutHelper
{
    public IList<EmailShortcutDto> Append(IList<EmailShortcutDto> shortcuts, 
        bool isTagNotificationTemplate, BusinessObjectType? orderType)
    {
        // A null input is treated as an empty list, so callers always get a non-null result.
        var list = shortcuts ?? new List<EmailShortcutDto>();

        if (!isTagNotificationTemplate || !orderType.HasValue)
        {
            return list;
        }

        // An existing Document shortcut blocks the addition, so repeated calls never add a second
        // one.
        if (list.Any(x => x is
            { ShortcutType: EmailShortcutType.Document }))
        {
            return list;
        }

        // Concat plus ToList returns a new list and leaves the caller's list unmodified. The early
        // returns hand back the same instance.
        return list.Concat(new[]
        {
            new EmailShortcutDto()
            {
                DisplayName = TagNotificationDocumentShortcuts.TagNameToken,
                OrderType = orderType.Value,
                ShortcutType = EmailShortcutType.Document
            }
        }).ToList();
    }
}
