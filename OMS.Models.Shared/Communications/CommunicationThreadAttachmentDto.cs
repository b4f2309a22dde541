using System;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Flattened attachment entry for the inline conversation viewer.  Carries
	/// the parent email's id alongside the file metadata so the viewer can
	/// group attachments under their owning email bubble.
	/// </summary>
	public class CommunicationThreadAttachmentDto
	{
		/// <summary>Id of the email row the attachment belongs to.</summary>
		public long EmailId { get; set; }

		/// <summary>
		/// Files.Id. EmailId groups these entries under the owning email.
		/// </summary>
		public long FileId { get; set; }

		public string FileName { get; set; }

		/// <summary>
		/// Size in whatever unit the file store records, stored as a long so large files fit.
		/// </summary>
		public long FileSize { get; set; }

		public DateTime CreateDate { get; set; }
	}
}
