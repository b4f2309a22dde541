/*
 * Request for loading the attachments of one source, optionally narrowed by document types and
 * extended with linked sources.
 */
using System.Collections.Generic;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Models.Shared.Files;

public class LoadAttachmentsModel
{
	private IList<AttachmentDocumentType> _attachmentTypes;

	public long? SourceId { get; set; }

	public StorageSourceType SourceType { get; set; }

	[System.Obsolete]
	public AttachmentDocumentType? AttachmentType { get; set; }

	/// <summary>
	/// This property depricates attachment type property
	/// </summary>
	public IList<AttachmentDocumentType> AttachmentTypes
	{
		get
		{
			// When the obsolete single AttachmentType is set, it overrides any assigned list: a
			// new one-item list is returned and the stored list is ignored.
			if (AttachmentType.HasValue)
			{
				return new List<AttachmentDocumentType> { AttachmentType.Value };
			}
			return _attachmentTypes;
		}
		set
		{
			_attachmentTypes = value;
		}
	}

	public LinkedAttachmentSourceModel[] LinkedAttachmentSources { get; set; }

	public bool LoadInternal { get; set; }

}
