/*
 * Classifies MIME attachments. A part whose name ends in .eml or .msg, or whose media type is
 * message/rfc822 or application/vnd.ms-outlook, is a raw email source, and that kind takes
 * precedence over inline. Otherwise the part is inline when its disposition is "inline" or the
 * HTML body references its Content-ID, and regular when neither holds.
 */
using MimeKit;

using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Providers.Smtp;

public class MimeAttachmentClassifier
{
    private readonly string[] _rawEmailSourceExtensions = [".eml", ".msg"];
    private readonly string[] _rawEmailSourceContentTypes = ["message/rfc822", "application/vnd.ms-outlook"];

    /// <summary>
    /// The cid match needs only a right boundary: with ContentId "img1", "cid:img10" is skipped
    /// because '0' continues the id, but "cid:img1\"" matches; the search resumes one char past
    /// each hit.
    /// </summary>
    public bool IsInline(MimeEntity mimeEntity, string? htmlBody)
    {
        if (mimeEntity.ContentDisposition?.Disposition == "inline")
        {
            return true;
        }

        // Without a Content-ID or an HTML body, nothing can reference the part.
        if (string.IsNullOrEmpty(mimeEntity.ContentId) || string.IsNullOrEmpty(htmlBody))
        {
            return false;
        }

        string cidToken = "cid:" + mimeEntity.ContentId;
        var searchStart = 0;

        while ((searchStart = htmlBody.IndexOf(cidToken, searchStart, StringComparison.OrdinalIgnoreCase)) >= 0)
        {
            int afterToken = searchStart + cidToken.Length;
            bool boundaryRight = afterToken == htmlBody.Length || !IsIdentifierContinuation(htmlBody[afterToken]);
            if (boundaryRight)
            {
                return true;
            }

            searchStart = searchStart + 1;
        }

        return false;
    }

    public EmailAttachmentKind ToKind(string? fileName, string? contentType, bool isInline)
    {
        if (IsRawEmailSource(fileName, contentType))
        {
            return EmailAttachmentKind.RawEmailSource;
        }

        if (!isInline)
        {
            return EmailAttachmentKind.Regular;
        }

        return EmailAttachmentKind.InlineBody;
    }

    public EmailAttachmentKind ToKind(MimeEntity mimeEntity, string? resolvedName, bool isInline)
    {
        return ToKind(resolvedName, mimeEntity.ContentType?.MimeType, isInline);
    }

    private bool IsRawEmailSource(string? fileName, string? contentType)
    {
        foreach (var ext in _rawEmailSourceExtensions)
        {
            if (fileName != null && fileName.EndsWith(ext, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        if (string.IsNullOrEmpty(contentType))
        {
            return false;
        }

        var semicolon = contentType.IndexOf(';');
        // Parameters after ';' are dropped, so "message/rfc822; charset=utf-8" is compared as
        // "message/rfc822".
        string mediaType = (semicolon < 0 ? contentType : contentType.Substring(0, semicolon)).Trim();

        foreach (var rfc in _rawEmailSourceContentTypes)
        {
            if (string.Equals(mediaType, rfc, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    private bool IsIdentifierContinuation(char value)
    {
        return char.IsLetterOrDigit(value) || value == '_' || value == '.' || value == '-';
    }
}
