/*
 * One email attachment carried as base64 text, with name, MIME type and an inline flag.
 */
namespace OMS.Models.Shared.UserTask;

public class EmailAttachmentPayload
{
    public string Name { get; set; }

    public string MimeType { get; set; }

    public string ContentBase64 { get; set; }

    public bool IsInline { get; set; }
}
