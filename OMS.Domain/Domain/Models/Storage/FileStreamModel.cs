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

		/// <summary>
		/// The file's content (the File stream).
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public Stream Content
		{
			get => File;
			set => File = value;
		}

		/// <summary>
		/// The content type, name and length of a file to upload (FileInfo is made from them when
		/// it is missing).
		/// </summary>
		public string ContentType { get; set; }

		public string FileName { get; set; }

		public long? Length { get; set; }

		/// <summary>
		/// The content (the File stream), the content type and the length under the names the
		/// photo upload reads; the file's extension and whether the file is in use.
		/// </summary>
		[Newtonsoft.Json.JsonIgnore]
		public Stream FileStream
		{
			get => File;
			set => File = value;
		}

		public string MimeType
		{
			get => ContentType;
			set => ContentType = value;
		}

		public long? FileSize
		{
			get => Length;
			set => Length = value;
		}

		public string Extension { get; set; }

		public bool Used { get; set; }
	}
}
