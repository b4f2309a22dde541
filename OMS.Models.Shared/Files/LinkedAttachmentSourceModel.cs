/*
 * Identifies a linked attachment source by an optional id and a storage source type.
 */
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Models.Shared.Files;

public class LinkedAttachmentSourceModel
{
	public long? LinkedSourceId { get; set; }

	public StorageSourceType SourceType { get; set; }
}
