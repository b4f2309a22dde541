/*
 * Result of loading document attachments, split into regular files and files sent via email. Both
 * lists start empty, not null.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Communications;
using OMS.Models.Shared.Storage;

namespace OMS.Models.Shared.Files;

public class LoadDocumentAttachmentsResult
{
	public int Count { get; set; }

	public IList<FileModel> Regular { get; set; } = new List<FileModel>();


	public IList<EntityEmailFileDto> ViaEmail { get; set; } = new List<EntityEmailFileDto>();

}
