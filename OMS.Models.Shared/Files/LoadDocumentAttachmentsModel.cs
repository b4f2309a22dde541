/*
 * Request for a source's document attachments, plus the attachments of any linked sources.
 */
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Models.Shared.Files;

public class LoadDocumentAttachmentsModel
{
	public long? SourceId { get; set; }

	public StorageSourceType SourceType { get; set; }

	public LinkedAttachmentSourceModel[] LinkedAttachmentSources { get; set; }
}
