/*
 * Prefers the Content-Disposition filename over the Content-Type name; returns null if neither is
 * set.
 */
using MimeKit;

namespace OMS.Shared.Common.Providers.Smtp;

public class MimeAttachmentNameResolver
{
    public string? Resolve(MimeEntity mimeEntity)
    {
        return mimeEntity?.ContentDisposition?.FileName ?? mimeEntity?.ContentType?.Name;
    }
}
