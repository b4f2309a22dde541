/*
 * Pairs a file's original name and content stream with an id; ToString shows the name.
 */
using OMS.Models.Shared.Base;

namespace OMS.Domain.Models.Storage
{
	public class FileShortModel : IdModel
	{
		public string OriginalFileName { get; set; }

		public Stream File { get; set; }

		public override string ToString()
		{
			return OriginalFileName;
		}
	}
}
