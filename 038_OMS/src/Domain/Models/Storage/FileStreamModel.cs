using OMS.Models.Shared.Storage;

namespace OMS.Domain.Models.Storage
{
	/// <summary>
	/// Carries stored file details together with the content stream, which stays out of
	/// serialization.
	/// </summary>
	public class FileStreamModel
	{
		public FileModel FileInfo { get; set; }

		#region File

		/// <summary>
		/// File stream.
		/// Note: File stream is not serializable.
		/// </summary>
		public Stream File { get; set; }

		#endregion
	}
}
