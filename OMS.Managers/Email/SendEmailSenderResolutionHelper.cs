/*
 * Holds stateless decisions for sending email: which sender choice to submit, which footer text to
 * show, and how to add effective BCC addresses to both the typed BCC string and the selected
 * contact nodes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OMS.Domain.Models;
using OMS.Domain.Models.Contact;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;
using OMS.Shared.Common.Helpers.Email;

namespace OMS.Managers.Email;

public class SendEmailSenderResolutionHelper : ISendEmailSenderResolutionHelper
{
    /// <summary>
    /// Checks run in order: with no row the result is Auto, with a row but no configured sender it
    /// is Mine, and otherwise it is the selection or Auto. For example, true, true and null yield
    /// Auto.
    /// </summary>
    public OutgoingEmailSenderChoice ResolveSenderChoiceToSend(
        bool hasRow,
        bool hasConfiguredSender,
        OutgoingEmailSenderChoice? selectedOptionChoice)
    {
        if (!hasRow)
        {
            return OutgoingEmailSenderChoice.Auto;
        }

        if (!hasConfiguredSender)
        {
            return OutgoingEmailSenderChoice.Mine;
        }

        return selectedOptionChoice ?? OutgoingEmailSenderChoice.Auto;
    }

    public string ResolveSendFooterText(
        bool hasConfiguredSender,
        OutgoingEmailSenderChoice? selectedChoice,
        OutgoingEmailSendFromMode configuredSenderMode,
        string? configuredAddress,
        string serverFormat,
        string mineText)
    {
        // The server footer is used only when a configured sender exists, Configured is selected
        // and the mode is Server; every other combination returns mineText.
        if (!hasConfiguredSender || selectedChoice != OutgoingEmailSenderChoice.Configured ||
            configuredSenderMode != OutgoingEmailSendFromMode.Server)
        {
            return mineText;
        }

        // serverFormat receives the configured address as its {0} argument.
        return string.Format(serverFormat, configuredAddress);
    }

    public string? MergeEffectiveBcc(string? existingBcc, IList<string>? effectiveBccEmails)
    {
        // With no effective addresses the existing value is returned untouched, including null.
        if (effectiveBccEmails == null || effectiveBccEmails.Count == 0)
        {
            return existingBcc;
        }

        var existingList = EmailHelper.SplitEmails(existingBcc);
        var merged = EmailHelper.MergeEmails(new IEnumerable<string>[] { existingList, effectiveBccEmails });
        // The merged list is always joined with ';', whatever separators the input used.
        return string.Join(";", merged);
    }

    public IList<IContactCardShortModel> BuildMissingEffectiveBccNodes(
        IEnumerable<IContactCardShortModel> existingSelectedBcc,
        IList<string>? effectiveBccEmails)
    {
        if (effectiveBccEmails == null || effectiveBccEmails.Count == 0)
        {
            return new List<IContactCardShortModel>();
        }

        // This case-insensitive set is seeded with the already selected addresses; blank emails
        // are skipped and a null source counts as empty.
        var existingKeys = new HashSet<string>(
            (existingSelectedBcc ?? Enumerable.Empty<IContactCardShortModel>())
                .Where(x => !string.IsNullOrWhiteSpace(x?.Email))
                .Select(x => x.Email!),
            StringComparer.OrdinalIgnoreCase);

        var missing = new List<IContactCardShortModel>();
        foreach (var email in effectiveBccEmails)
        {
            // Add returns false for an address already present, so one already selected, or
            // repeated in the list with different case such as "A@x" and "a@x", yields only one
            // node.
            if (string.IsNullOrWhiteSpace(email) || !existingKeys.Add(email))
            {
                continue;
            }

            // The new node uses the address as its contact name, email and title.
            missing.Add(new ContactCardShortModel { ContactName = email, Email = email, Title = email });
        }

        return missing;
    }
}
