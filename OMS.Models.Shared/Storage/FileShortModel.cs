/*
 * Short form of a stored file record: the original name, the owning source and attachment type,
 * plus the storage name and two location strings, a relative URL and a private URI.
 */
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Models.Shared.Storage;

public class FileShortModel : BaseDto
{
    public string OriginalFileName { get; set; }
    public long? SourceId { get; set; }
    public StorageSourceType SourceType { get; set; }
    public AttachmentDocumentType AttachmentType { get; set; }

    // Where the file is stored.
    public string Name { get; set; }
    public string RelativeUrl { get; set; }
    public string PrivateUri { get; set; }
}
