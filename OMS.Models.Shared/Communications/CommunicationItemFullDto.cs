using System.Collections.Generic;
using OMS.Models.Shared.Email;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Detail-row projection used by the expander panel of the unified
	/// Communications tab.  Adds body content + attachment list on top of
	/// <see cref="CommunicationItemDto"/> so the same row shape can be
	/// expanded to show its sender and body in a panel below the row.
	/// </summary>
	public class CommunicationItemFullDto : CommunicationItemDto
	{
		/// <summary>
		/// Plain-text and HTML bodies are carried separately, and either one may be empty.
		/// </summary>
		public string Body { get; set; }

		public string HtmlBody { get; set; }

		/// <summary>
		/// Attachments of this message that the expander panel shows.
		/// </summary>
		public IList<EmailFileDto> Files { get; set; }
	}
}
