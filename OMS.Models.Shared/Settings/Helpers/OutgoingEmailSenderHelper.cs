/*
 * Applies per-document outgoing email rules. NormalizeDocumentSettings cleans stored rows, FindRow
 * looks one up, and IsConfigured and IsLocked classify it; both lookup and cleanup fold
 * SalePickTicket into PackingSlip, so the two share one row. ResolveAutomaticSender picks the
 * sender for automatic sends, letting a notification's mode beat the row's, and BuildSenderOptions
 * lists the addresses a user may choose by hand.
 */
using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Helpers.Email;
using OMS.Models.Shared.Extensions;

namespace OMS.Models.Shared.Settings.Helpers;

public static class OutgoingEmailSenderHelper
{
    public static OutgoingEmailDocumentSettingDto FindRow(IList<OutgoingEmailDocumentSettingDto> rows, BusinessObjectType documentType)
    {
        if (rows is null)
        {
            return null;
        }

        // SalePickTicket reads the PackingSlip row, the same folding NormalizeDocumentSettings
        // applies when storing.
        var normalizedType = documentType == BusinessObjectType.SalePickTicket ? BusinessObjectType.PackingSlip : documentType;

        // Null rows are skipped; among duplicates the first wins.
        return rows.FirstOrDefault(r => r is not null && r.DocumentType == normalizedType);
    }

    public static bool IsConfigured(OutgoingEmailDocumentSettingDto row)
    {
        if (row is null)
        {
            return false;
        }

        // Configured means a fixed sender mode, at least one BCC address, or BCC locked; a
        // TempStore row with no BCC and BCC editable is unconfigured whatever
        // AllowUserToChangeSender holds.
        return row.SendFromMode != OutgoingEmailSendFromMode.TempStore
            || (row.BccEmails?.Count ?? 0) > 0
            || !row.AllowUserToChangeBcc;
    }

    public static bool IsLocked(OutgoingEmailDocumentSettingDto row)
    {
        if (row is null)
        {
            return false;
        }

        // A TempStore row is never locked through the sender flag, only through
        // AllowUserToChangeBcc.
        return (row.SendFromMode != OutgoingEmailSendFromMode.TempStore && !row.AllowUserToChangeSender)
            || !row.AllowUserToChangeBcc;
    }

    public static List<string> GetEffectiveBccEmails(
        OutgoingEmailDocumentSettingDto row,
        CompanySettingsDto companySettings,
        BusinessObjectType documentType)
    {
        // The company's auto-BCC text for this type is split into addresses and merged with the
        // row's list; a null row contributes none.
        var autoEmail = companySettings.GetAutoBccEmail(documentType);
        return EmailHelper.MergeEmails(row?.BccEmails, EmailHelper.SplitEmails(autoEmail));
    }

    /// <summary>
    /// Older stored values may lack a mode; a stored user id then implies User, otherwise CompanyMailbox.
    /// </summary>
    public static OutgoingEmailSendFromMode NormalizeSendFromMode(
        OutgoingEmailSendFromMode? storedMode,
        long? storedUserId)
    {
        if (storedMode.HasValue)
        {
            return storedMode.Value;
        }

        return storedUserId.HasValue
            ? OutgoingEmailSendFromMode.User
            : OutgoingEmailSendFromMode.CompanyMailbox;
    }

    public static AutomaticSenderResolution ResolveAutomaticSender(
        OutgoingEmailDocumentSettingDto row,
        NotificationSenderInput notification)
    {
        // Computed once so every branch returns the row's and the notification's BCC merged,
        // whichever sender wins.
        var effectiveBcc = EmailHelper.MergeEmails(row?.BccEmails, notification?.BccEmails);

        var notificationMode = notification?.SenderMode is null
            ? (OutgoingEmailSendFromMode?)null
            : NormalizeSendFromMode(notification.SenderMode, notification.SendFromUserId);

        // Precedence: a non-TempStore notification mode, then a non-TempStore row mode, then
        // TempStore; the user id is carried only for User mode. Example: notification mode null
        // and row CompanyMailbox gives CompanyMailbox with no user id.
        if (notificationMode is not null and not OutgoingEmailSendFromMode.TempStore)
        {
            return new AutomaticSenderResolution
            {
                SenderMode = notificationMode.Value,
                SendFromUserId = notificationMode == OutgoingEmailSendFromMode.User ? notification.SendFromUserId : null,
                BccEmails = effectiveBcc
            };
        }

        if (row is not null && row.SendFromMode != OutgoingEmailSendFromMode.TempStore)
        {
            return new AutomaticSenderResolution
            {
                SenderMode = row.SendFromMode,
                SendFromUserId = row.SendFromMode == OutgoingEmailSendFromMode.User ? row.SendFromUserId : null,
                BccEmails = effectiveBcc
            };
        }

        return new AutomaticSenderResolution
        {
            SenderMode = OutgoingEmailSendFromMode.TempStore,
            BccEmails = effectiveBcc
        };
    }

    public static List<OutgoingEmailSenderOption> BuildSenderOptions(
        string configuredLabel,
        string configuredAddress,
        string mineLabel,
        string mineAddress)
    {
        var options = new List<OutgoingEmailSenderOption>();

        // No configured address means no options at all, even when mineAddress is set.
        if (string.IsNullOrWhiteSpace(configuredAddress))
        {
            return options;
        }

        options.Add(new OutgoingEmailSenderOption
        {
            Choice = OutgoingEmailSenderChoice.Configured,
            Label = configuredLabel,
            Address = configuredAddress
        });

        // The user's own address is added only when non-blank and different after trimming and
        // ignoring case, so addresses differing just in case or spacing yield one option.
        var isDifferent = string.IsNullOrWhiteSpace(mineAddress)
            || !string.Equals(configuredAddress.Trim(), mineAddress.Trim(), StringComparison.OrdinalIgnoreCase);

        if (isDifferent && !string.IsNullOrWhiteSpace(mineAddress))
        {
            options.Add(new OutgoingEmailSenderOption
            {
                Choice = OutgoingEmailSenderChoice.Mine,
                Label = mineLabel,
                Address = mineAddress
            });
        }

        return options;
    }

    public static bool IsDocumentShaped(long? emailTemplateId, bool needToParseEmailBody)
        => emailTemplateId.HasValue || needToParseEmailBody;

    public static List<OutgoingEmailDocumentSettingDto> NormalizeDocumentSettings(
        IEnumerable<OutgoingEmailDocumentSettingDto> entries)
    {
        var allowed = new HashSet<BusinessObjectType>(OutgoingEmailConstants.SupportedDocumentTypes);
        var byType = new Dictionary<BusinessObjectType, OutgoingEmailDocumentSettingDto>();

        // A null sequence yields an empty list; entries lacking a document type are dropped.
        foreach (var entry in entries ?? [])
        {
            if (entry?.DocumentType is null)
            {
                continue;
            }

            var type = entry.DocumentType.Value == BusinessObjectType.SalePickTicket
                ? BusinessObjectType.PackingSlip
                : entry.DocumentType.Value;

            if (!allowed.Contains(type))
            {
                continue;
            }

            // User mode without a user id is downgraded to TempStore, and the id is cleared for
            // every non-User mode.
            var mode = entry.SendFromMode == OutgoingEmailSendFromMode.User && entry.SendFromUserId is null
                ? OutgoingEmailSendFromMode.TempStore
                : entry.SendFromMode;

            var normalized = new OutgoingEmailDocumentSettingDto
            {
                DocumentType = type,
                SendFromMode = mode,
                SendFromUserId = mode == OutgoingEmailSendFromMode.User ? entry.SendFromUserId : null,
                AllowUserToChangeSender = entry.AllowUserToChangeSender,
                AllowUserToChangeBcc = entry.AllowUserToChangeBcc,
                BccEmails = EmailHelper.MergeEmails(entry.BccEmails)
            };

            // A later entry for the same type replaces an earlier one, including a SalePickTicket
            // entry landing on PackingSlip.
            byType[type] = normalized;
        }

        // Rows IsConfigured rejects are left out.
        return byType.Values.Where(IsConfigured).ToList();
    }
}
