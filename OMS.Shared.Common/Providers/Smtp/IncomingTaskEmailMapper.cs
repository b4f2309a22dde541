/*
 * Builds a task from a forwarded email. When the outer message carries the original as a message
 * part or a parseable .eml attachment, that inner message supplies the sender, subject, bodies,
 * date, attachments and saved .eml; otherwise the outer message does. The task name is the subject
 * with forward prefixes stripped. The description is a localized header followed by a capped body
 * preview. When there is no inner message, Map disposes the outer attachment streams while reading
 * them, so they cannot be read again afterwards.
 */
using MimeKit;

using OMS.Shared.Common.Constants;
using OMS.Shared.Common.Helpers;
using OMS.Shared.Common.Resources;

using System.Text;

namespace OMS.Shared.Common.Providers.Smtp;

public class IncomingTaskEmailMapper
{
    private const int TaskNameMaxLength = 255;
    private const int DescriptionBodyTruncationChars = 8192;
    private readonly MimeAttachmentClassifier _mimeAttachmentClassifier;
    private readonly MimeAttachmentNameResolver _mimeAttachmentNameResolver;

    public IncomingTaskEmailMapper(
        MimeAttachmentClassifier mimeAttachmentClassifier,
        MimeAttachmentNameResolver mimeAttachmentNameResolver)
    {
        _mimeAttachmentClassifier = mimeAttachmentClassifier;
        _mimeAttachmentNameResolver = mimeAttachmentNameResolver;
    }

    /// <summary>
    /// Throws ArgumentException when message or its Raw is null, so it needs a RawIncomingEmail
    /// that still holds the parsed message.
    /// </summary>
    public MappedIncomingTaskEmail Map(RawIncomingEmail message, IncomingTaskEmailForwarder? forwarder, long fallbackUserId)
    {
        if (message?.Raw == null)
        {
            throw new ArgumentException("Message and Message.Raw are required.", nameof(message));
        }

        MimeMessage? innerEml = ExtractInnerEml(message.Raw);
        MimeMessage sourceForId = innerEml ?? message.Raw;

        string sourceFrom = ResolveSourceFrom(innerEml, message);
        string subject = innerEml?.Subject ?? message.Subject ?? string.Empty;
        // Each body is chosen separately: an empty inner body falls back to the outer body of the
        // same type.
        string? textBody = !string.IsNullOrEmpty(innerEml?.TextBody) ? innerEml.TextBody : message.TextBody;
        string? htmlBody = !string.IsNullOrEmpty(innerEml?.HtmlBody) ? innerEml.HtmlBody : message.HtmlBody;
        DateTimeOffset originalDate = innerEml?.Date ?? message.Date;

        // Matched means a user id is known, not merely that a forwarder record exists; without one
        // the task goes to fallbackUserId.
        bool forwarderMatched = forwarder?.UserId != null;
        long assignedToId = forwarder?.UserId ?? fallbackUserId;

        string stripped = StripForwardPrefixes(subject);
        string taskName = string.IsNullOrWhiteSpace(stripped)
            ? Dictionary.ForwardedTaskNoSubject
            : Truncate(stripped, TaskNameMaxLength);

        string bodyForPreview = !string.IsNullOrEmpty(textBody)
            ? textBody!
            : !string.IsNullOrEmpty(htmlBody)
                ? HtmlHelper.HtmlToPlainText(htmlBody!)
                : string.Empty;

        // message.From is the outer sender, the person who forwarded the mail, while
        // originalSender may come from the inner message.
        string description = BuildDescription(
            forwarderEmail: message.From!,
            forwarderName: forwarder?.Name,
            forwarderMatched: forwarderMatched,
            originalSender: sourceFrom,
            originalDate: originalDate,
            originalSubject: subject,
            bodyPreview: bodyForPreview);

        // The file name uses the untruncated stripped subject; SanitizeFilename then drops invalid
        // characters before ".eml" is appended.
        string emlFileName = string.IsNullOrWhiteSpace(stripped) ? Dictionary.ForwardedTaskNoSubject : stripped;

        // EmlContent holds the inner message when one exists, otherwise the whole outer message,
        // and the attachments come from that same source.
        return new MappedIncomingTaskEmail
        {
            TaskName = taskName,
            Description = description,
            AssignedToId = assignedToId,
            ForwarderMatched = forwarderMatched,
            Subject = subject,
            TextBody = textBody,
            HtmlBody = htmlBody,
            To = message.To,
            SourceFrom = sourceFrom,
            UniqueMessageId = message.UniqueId,
            EmlFileName = SanitizeFilename(emlFileName) + ".eml",
            EmlContent = SerializeEml(sourceForId),
            Attachments = ExtractAttachments(innerEml, message)
        };
    }

    /// <summary>
    /// Reads the inner message's attachments straight from MIME when there is one; otherwise it
    /// copies the outer streams and disposes each through using.
    /// </summary>
    private IReadOnlyList<MappedIncomingTaskEmailAttachment> ExtractAttachments(MimeMessage? innerEml, RawIncomingEmail outer)
    {
        if (innerEml != null)
        {
            return ExtractAttachmentsFromMimeMessage(innerEml);
        }

        if (outer.Attachments == null || outer.Attachments.Count == 0)
        {
            return [];
        }

        List<MappedIncomingTaskEmailAttachment> result = new(outer.Attachments.Count);
        int i = 0;

        foreach (EmailResponseAttachment attachment in outer.Attachments)
        {
            using (attachment)
            {
                // Rewinds because IncomingEmailMimeMapper leaves each stream at its end; without
                // this, CopyTo would copy nothing.
                attachment.Stream!.Seek(0, SeekOrigin.Begin);
                using MemoryStream buffer = new();
                attachment.Stream!.CopyTo(buffer);

                result.Add(new MappedIncomingTaskEmailAttachment
                {
                    FileName = EnsureAttachmentFilename(attachment.FileName, i++),
                    Content = buffer.ToArray(),
                    Kind = attachment.Kind
                });
            }
        }

        return result;
    }

    /// <summary>
    /// Keeps only entities flagged as attachments that are MessageParts or MimeParts. i advances
    /// only for kept entries, and inline detection uses this message's own HTML body.
    /// </summary>
    private IReadOnlyList<MappedIncomingTaskEmailAttachment> ExtractAttachmentsFromMimeMessage(MimeMessage source)
    {
        List<MimeEntity>? entities = source.Attachments?.ToList();
        if (entities == null)
        {
            return [];
        }

        string? htmlBody = source.HtmlBody;
        List<MappedIncomingTaskEmailAttachment> result = new(entities.Count);
        int i = 0;

        foreach (MimeEntity entity in entities)
        {
            if (!entity.IsAttachment)
            {
                continue;
            }

            using MemoryStream buffer = new();
            if (entity is MessagePart mp)
            {
                mp.Message.WriteTo(buffer);
            }
            else if (entity is MimePart part)
            {
                part.Content.DecodeTo(buffer);
            }
            else
            {
                continue;
            }

            string? fileName = _mimeAttachmentNameResolver.Resolve(entity);
            var isInline = _mimeAttachmentClassifier.IsInline(entity, htmlBody);

            result.Add(new MappedIncomingTaskEmailAttachment
            {
                FileName = EnsureAttachmentFilename(fileName, i++),
                Content = buffer.ToArray(),
                Kind = _mimeAttachmentClassifier.ToKind(entity, fileName, isInline)
            });
        }

        return result;
    }

    private byte[] SerializeEml(MimeMessage source)
    {
        using MemoryStream buffer = new();
        source.WriteTo(buffer);
        return buffer.ToArray();
    }

    /// <summary>
    /// Prefers the first MessagePart among the body parts; otherwise it parses the first MimePart
    /// attachment whose file name ends in ".eml", ignoring case.
    /// </summary>
    private MimeMessage? ExtractInnerEml(MimeMessage outer)
    {
        MessagePart? messagePart = outer.BodyParts.OfType<MessagePart>().FirstOrDefault();
        if (messagePart != null)
        {
            return messagePart.Message;
        }

        MimePart? emlPart = outer.Attachments.OfType<MimePart>()
            .FirstOrDefault(a => a.FileName?.EndsWith(".eml", StringComparison.OrdinalIgnoreCase) == true);

        if (emlPart == null)
        {
            return null;
        }

        try
        {
            using MemoryStream stream = new();
            emlPart.Content.DecodeTo(stream);
            stream.Position = 0;
            return MimeMessage.Load(stream);
        }
        catch
        {
            // A .eml that fails to decode or parse yields null, so Map falls back to the outer
            // message.
            return null;
        }
    }

    /// <summary>
    /// Uses the inner message's first mailbox address when it is non-empty, otherwise the outer
    /// sender.
    /// </summary>
    private string ResolveSourceFrom(MimeMessage? innerEml, RawIncomingEmail outer)
    {
        if (innerEml == null)
        {
            return outer.From!;
        }

        var fromAddress = innerEml.From?.Mailboxes.FirstOrDefault()?.Address;
        if (!string.IsNullOrEmpty(fromAddress))
        {
            return fromAddress;
        }

        return outer.From!;
    }

    /// <summary>
    /// Removes one match of EmailForwardPrefixPattern per pass and trims again until a pass changes
    /// nothing, so stacked prefixes all go; the loop ends because a pass that changes the string
    /// can only shorten it.
    /// </summary>
    private string StripForwardPrefixes(string subject)
    {
        if (string.IsNullOrEmpty(subject))
        {
            return subject ?? string.Empty;
        }

        string result = subject.Trim();
        while (true)
        {
            string next = GlobalConstants.EmailForwardPrefixPattern.Replace(result, string.Empty, count: 1).Trim();
            if (next == result)
            {
                break;
            }
            result = next;
        }

        return result;
    }

    /// <summary>
    /// Returns the input unchanged when it is null, empty or within maxLen; for example, 300 chars
    /// with maxLen 255 keeps the first 255.
    /// </summary>
    private string Truncate(string s, int maxLen)
    {
        if (string.IsNullOrEmpty(s) || s.Length <= maxLen)
        {
            return s;
        }

        return s.Substring(0, maxLen);
    }

    /// <summary>
    /// Removes characters the current platform forbids in file names, then trims; a result that is
    /// empty or whitespace becomes "email".
    /// </summary>
    private string SanitizeFilename(string s)
    {
        char[] invalid = Path.GetInvalidFileNameChars();
        string clean = new(s.Where(c => !invalid.Contains(c)).ToArray());
        return string.IsNullOrWhiteSpace(clean) ? "email" : clean.Trim();
    }

    /// <summary>
    /// positionalIndex is zero-based, so index 0 yields "attachment-1.bin"; any non-blank name is
    /// kept as it is.
    /// </summary>
    private string EnsureAttachmentFilename(string? rawName, int positionalIndex)
    {
        if (!string.IsNullOrWhiteSpace(rawName))
        {
            return rawName;
        }

        return $"attachment-{positionalIndex + 1}.bin";
    }

    /// <summary>
    /// Writes CRLF-ended lines: the forwarded-by line (which includes the name only when matched),
    /// the original sender, the date in UTC, the subject, a 45-character rule, then the preview.
    /// </summary>
    private string BuildDescription(
        string forwarderEmail,
        string? forwarderName,
        bool forwarderMatched,
        string originalSender,
        DateTimeOffset originalDate,
        string originalSubject,
        string bodyPreview)
    {
        StringBuilder sb = new();

        sb.Append(forwarderMatched
            ? string.Format(Dictionary.ForwardedTaskForwardedByMatched, forwarderEmail, forwarderName)
            : string.Format(Dictionary.ForwardedTaskForwardedByUnmatched, forwarderEmail))
            .Append("\r\n");

        sb.Append(string.Format(Dictionary.ForwardedTaskOriginalSender, originalSender))
            .Append("\r\n");

        sb.Append(string.Format(Dictionary.ForwardedTaskOriginalDate, originalDate.UtcDateTime))
            .Append("\r\n");

        sb.Append(string.Format(Dictionary.ForwardedTaskOriginalSubject, originalSubject))
            .Append("\r\n");

        sb.Append(new string('─', 45)).Append("\r\n");

        // A body over 8192 chars keeps its first 8192, followed by a blank line and the localized
        // truncation notice; a 10000-char body loses its last 1808.
        bool truncated = bodyPreview != null && bodyPreview.Length > DescriptionBodyTruncationChars;
        string preview = truncated ? bodyPreview!.Substring(0, DescriptionBodyTruncationChars) : (bodyPreview ?? string.Empty);
        sb.Append(preview).Append("\r\n");

        if (truncated)
        {
            sb.Append("\r\n");
            sb.Append(Dictionary.ForwardedTaskBodyTruncated).Append("\r\n");
        }

        return sb.ToString();
    }
}
