using System;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// One row of "Manage Linked Files" — a file attached (via <c>Files.EmailId</c>)
	/// to a <c>Mail</c> row tagged with the requested entity.
	/// </summary>
	public class EntityEmailFileDto
	{
		/// <summary>Files.Id.</summary>
		public long FileId { get; set; }

		/// <summary>
		/// File columns come first, then the email that brought the file in.
		/// </summary>
		public string FileName { get; set; }

		public long FileSize { get; set; }

		public DateTime FileCreateDate { get; set; }

		// ---- Mail context — useful for showing "from which email" in the popup ----

		public long EmailId { get; set; }

		/// <summary>
		/// May be null or empty when the source email had no subject.
		/// </summary>
		public string EmailSubject { get; set; }

		public EmailType EmailDirection { get; set; }

		public DateTime EmailCreateDate { get; set; }
	}
}
