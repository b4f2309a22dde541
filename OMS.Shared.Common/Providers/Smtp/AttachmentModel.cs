/*
 * Holds one attachment's id, size in bytes, optional local path or URL, an optional mail
 * Attachment and a send-by-link flag.
 */
using System.Net.Mail;

namespace OMS.Shared.Common.Providers.Smtp;

public class AttachmentModel
{
    public Guid Id { get; set; }
    public long FileSizeBytes { get; set; }
    public string? FilePath { get; set; }
    public string? FileUrl { get; set; }
    public Attachment? Attachment { get; set; }
    public bool SendByLink { get; set; }
}
