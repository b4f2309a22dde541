/*
 * Defines an email provider that sends messages with optional copies, attachments, reply-to
 * addresses and a unique id, and that also reads incoming mail and marks messages seen. Init
 * receives the settings model; no other member takes settings.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Models;

namespace OMS.Shared.Common.Providers.Smtp;

public interface ISmtpProvider
{
    void Init(ISmtpSettingsModel settings);

    SendEmailResult Send(string to, string[] copy, string subject, string body);

    SendEmailResult SendWithAttachments(string to, string subject, string body, AttachmentModel[] files);

    SendEmailResult SendWithAttachments(string to, string[] copy, string subject, string body, AttachmentModel[] files);

    /// <summary>
    /// The unique id and reply-to list are optional and default to null.
    /// </summary>
    SendEmailResult SendWithAttachments(string to, string[] copy, string subject, string body, AttachmentModel[] files,
        string uniqueId = null, string[] replyTo = null);

    /// <summary>
    /// The widest overload and the only one taking blind copies and a single replyToAddress beside
    /// the replyTo array.
    /// </summary>
    SendEmailResult SendWithAttachments(string to, string[] copy, string[] bcc, string subject, string body,
        AttachmentModel[] files,
        string uniqueId = null, string[] replyTo = null, string replyToAddress = null);

    IList<RawIncomingEmail> GetIncomingEmails(IncomingEmailQuery query);

    void MarkAsSeen(IList<string> messageIds);
}
