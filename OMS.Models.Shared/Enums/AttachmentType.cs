/*
 * Whether an attachment is supplied as a file or as a stream.
 */
namespace OMS.Models.Shared.Enums;

public enum AttachmentType
{
    File,
    Stream
}
