/*
 * Carries one extracted attachment's file name, content stream and kind; Dispose closes the stream
 * and clears the reference, so a second call does nothing.
 */
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Providers.Smtp;

public class EmailResponseAttachment : IDisposable
{
    public string? FileName { get; set; }
    public Stream? Stream { get; set; }
    public EmailAttachmentKind Kind { get; set; }

    public void Dispose()
    {
        Stream?.Close();
        Stream = null;
    }
}
