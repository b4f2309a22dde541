/*
 * Carries one attachment: its path, file name, content stream and type.
 */
using System.IO;
using OMS.Models.Shared.Enums;

namespace OMS.Models.Shared.Files;

public class AttachmentModel
{
	public string Path { get; set; }

	public string FileName { get; set; }

	public Stream Stream { get; set; }

	public AttachmentType Type { get; set; }
}
