/*
 * Fields an email manager works with: an optional order id, the page type, To/CC/BCC strings,
 * subject, body and attachment paths.
 */
using OMS.Domain.Enums;

namespace OMS.Managers.Email.Models
{
	public interface IEmailManagerModel
	{
		long? OrderId { get; set; }
		PageType PageType { get; set; }

		string ContactCardCC { get; set; }
		string ContactCardTo { get; set; }
		string ContactCardBCC { get; set; }
		string EmailText { get; set; }
		string Subject { get; set; }
		string[] FilePath { get; set; }
	}
}
