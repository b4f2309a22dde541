/*
 * Received email to attach to a user task. It holds the headers, send time, HTML and text bodies,
 * message and conversation ids, and attachments.
 */
using System;
using System.Collections.Generic;

namespace OMS.Models.Shared.UserTask;

public class AttachIncomingEmailPayload
{
    public AttachIncomingEmailPayload()
    {
        // Starts Attachments as an empty list, so callers can add to it without a null check.
        Attachments = new List<EmailAttachmentPayload>();
    }

    public string From { get; set; }
    public string To { get; set; }
    public string Cc { get; set; }
    public string Subject { get; set; }
    public DateTime? SentAt { get; set; }
    public string HtmlBody { get; set; }
    public string TextBody { get; set; }
    public string UniqueMessageId { get; set; }
    public string ConversationId { get; set; }
    public IList<EmailAttachmentPayload> Attachments { get; set; }
}
