using System.Collections.Generic;
using JALNOTIA.Models.Shared.Settings;
using JALNOTIA.Models.Shared.User;
using JALNOTIA.Shared.Common.Enums;
using JALNOTIA.ViewModels.Core.Warehouse.Models;

namespace JALNOTIA.ViewModels.Core.Warehouse.Helpers;

/// <summary>
/// Builds the helper text that tells the user which mailbox sends notifications for a document
/// type.
/// </summary>
public interface INotificationSenderBlockHelperTextBuilder
{
    /// <summary>
    /// Combines the block setup, company settings and the mailboxes that can be chosen, for a
    /// single document type.
    /// </summary>
    string Build(NotificationSenderBlockModel block, CompanySettingsDto companySettings, IEnumerable<AvailableSenderMailboxDto> availableMailboxes,
        BusinessObjectType documentType);
}
