/*
 * One attachment read fully into memory, with its kind; IncomingTaskEmailMapper never leaves its
 * name blank.
 */
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Shared.Common.Providers.Smtp;

public class MappedIncomingTaskEmailAttachment
{
    public string? FileName { get; set; }
    public byte[]? Content { get; set; }
    public EmailAttachmentKind Kind { get; set; }
}
