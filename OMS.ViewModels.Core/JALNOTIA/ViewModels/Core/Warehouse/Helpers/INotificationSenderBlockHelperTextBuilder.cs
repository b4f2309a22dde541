/*
 * Builds one string from a notification sender block, the company settings, the available sender
 * mailboxes and the document's business object type.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.User;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.Warehouse.Models;

namespace OMS.ViewModels.Core.Warehouse.Helpers;

public interface INotificationSenderBlockHelperTextBuilder
{
    string Build(NotificationSenderBlockModel block, CompanySettingsDto companySettings, IEnumerable<AvailableSenderMailboxDto> availableMailboxes,
        BusinessObjectType documentType);
}
