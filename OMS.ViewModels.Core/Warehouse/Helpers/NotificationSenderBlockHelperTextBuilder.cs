/*
 * Builds the helper text that tells which mailbox a document type's emails will be sent from. The
 * company's settings row for the document type and the block's own mode and user are resolved into
 * an automatic sender. That sender is then mapped to a mailbox name: the company SMTP username for
 * IMAP/SMTP mode, otherwise the chosen user's entry among the available mailboxes.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.ViewModels.Core.Warehouse.Models;
using OMS.Models.Shared.Settings;
using OMS.Models.Shared.Settings.Helpers;
using OMS.Models.Shared.User;
using OMS.Resources;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.ViewModels.Core.Warehouse.Helpers
{
    public class NotificationSenderBlockHelperTextBuilder : INotificationSenderBlockHelperTextBuilder
    {
        public string? Build(NotificationSenderBlockModel block, CompanySettingsDto companySettings, IEnumerable<AvailableSenderMailboxDto>? availableMailboxes, BusinessObjectType documentType)
        {
            if (block == null || companySettings == null)
            {
                return null;
            }

            var parent = OutgoingEmailSenderHelper.FindRow(companySettings.OutgoingEmailDocumentSettings, documentType);

            var inputs = new NotificationSenderInput
            {
                SenderMode = block.SendFromMode,
                SendFromUserId = block.SendFromUserId,
            };

            var resolution = OutgoingEmailSenderHelper.ResolveAutomaticSender(parent, inputs);

            if (resolution.SenderMode == OutgoingEmailSendFromMode.Unset)
            {
                return Dictionary.l_sendsFromUnset;
            }

            // A null mailbox list, or a user not found in it, leaves this null, so the unset text
            // is shown.
            var senderMailbox = resolution.SenderMode == OutgoingEmailSendFromMode.ImapSmtpSettings
                ? companySettings.SmtpUsername
                : availableMailboxes?.FirstOrDefault(m => m.UserId == resolution.SendFromUserId)?.SmtpUsername;

            if (string.IsNullOrWhiteSpace(senderMailbox))
            {
                return Dictionary.l_sendsFromUnset;
            }

            // A missing row or an empty BCC list both fall through to the plain text.
            if (parent?.BccEmails?.Count > 0)
            {
                return string.Format(Dictionary.l_sendsFromResolvedBccApplies, senderMailbox);
            }

            return string.Format(Dictionary.l_sendsFromResolved, senderMailbox);
        }
    }
}
