/*
 * Holds a received message's first sender and recipient, subject, bodies, date and parsed
 * MimeMessage, plus attachment streams in a list that starts empty.
 */
using MimeKit;

namespace OMS.Shared.Common.Providers.Smtp;

public class RawIncomingEmail
{
    public RawIncomingEmail()
    {
        Attachments = new List<EmailResponseAttachment>();
    }

    public string? UniqueId { get; set; }
    public string? From { get; set; }
    public string? To { get; set; }
    public string? Subject { get; set; }
    public string? TextBody { get; set; }
    public string? HtmlBody { get; set; }
    public DateTimeOffset Date { get; set; }
    public MimeMessage? Raw { get; set; }
    public IList<EmailResponseAttachment> Attachments { get; set; }
}
