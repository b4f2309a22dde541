/*
 * Requests attachments for several source ids that share one storage source type.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums.Storage;

namespace OMS.Models.Shared.Files;

public class LoadAttachmentsModelByMultipleSources
{
	public long?[] SourceIds { get; set; }

	public StorageSourceType SourceType { get; set; }

	/// <summary>
	/// Newtonsoft skips this property when serializing and when deserializing.
	/// </summary>
	[JsonIgnore]
	public bool MapFilePath { get; set; }
}
