/*
 * Turns a parsed MimeMessage into a RawIncomingEmail, keeping only the first From and To mailboxes
 * and holding the message itself in Raw. Each attachment's content is copied into its own
 * MemoryStream, which is left positioned at its end, and the resolver and classifier set its name
 * and kind. On any failure, every stream made so far is disposed before the exception is rethrown.
 */
using MimeKit;

namespace OMS.Shared.Common.Providers.Smtp;

public class IncomingEmailMimeMapper
{
    private readonly MimeAttachmentClassifier _mimeAttachmentClassifier;
    private readonly MimeAttachmentNameResolver _mimeAttachmentNameResolver;

    public IncomingEmailMimeMapper(
        MimeAttachmentClassifier mimeAttachmentClassifier,
        MimeAttachmentNameResolver mimeAttachmentNameResolver)
    {
        _mimeAttachmentClassifier = mimeAttachmentClassifier;
        _mimeAttachmentNameResolver = mimeAttachmentNameResolver;
    }

    public RawIncomingEmail? Map(MimeMessage message)
    {
        List<MailboxAddress> fromAddresses = [.. message.From.Mailboxes];
        List<MailboxAddress> toAddresses = [.. message.To.Mailboxes];

        // Returns null, not an exception, when either address list is empty.
        if (fromAddresses.Count == 0 || toAddresses.Count == 0)
        {
            return null;
        }

        var email = new RawIncomingEmail
        {
            UniqueId = message.MessageId,
            From = fromAddresses.First().Address,
            To = toAddresses.First().Address,
            Subject = message.Subject,
            TextBody = message.TextBody,
            HtmlBody = message.HtmlBody,
            Date = message.Date,
            Raw = message
        };

        List<MimeEntity> attachmentParts = [.. message.Attachments];

        // Once any entry is flagged as an attachment, every entry in the list is copied, not only
        // the flagged ones; an entity that is neither a MessagePart nor a MimePart gets an empty
        // stream.
        if (attachmentParts.Any(x => x.IsAttachment))
        {
            MemoryStream? stream = null;

            try
            {
                foreach (MimeEntity attachmentPart in attachmentParts)
                {
                    stream = new MemoryStream();

                    if (attachmentPart is MessagePart msg)
                    {
                        msg.Message?.WriteTo(stream);
                    }
                    else if (attachmentPart is MimePart part)
                    {
                        part.Content?.DecodeTo(stream);
                    }

                    bool isInline = _mimeAttachmentClassifier.IsInline(attachmentPart, email.HtmlBody);
                    string? resolvedName = _mimeAttachmentNameResolver.Resolve(attachmentPart);

                    email.Attachments.Add(new EmailResponseAttachment
                    {
                        FileName = resolvedName,
                        Stream = stream,
                        Kind = _mimeAttachmentClassifier.ToKind(attachmentPart, resolvedName, isInline)
                    });

                    // Ownership has passed to the attachment in the list, so clearing the local
                    // keeps the catch block from disposing this stream a second time.
                    stream = null;
                }
            }
            catch
            {
                stream?.Dispose();
                foreach (EmailResponseAttachment attachment in email.Attachments)
                {
                    attachment.Stream?.Dispose();
                }
                throw;
            }
        }

        return email;
    }
}
