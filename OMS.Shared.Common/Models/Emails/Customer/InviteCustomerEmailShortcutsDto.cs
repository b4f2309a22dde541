/*
 * Supplies the values for a customer invitation email, each property tagged with the email
 * shortcut type it fills in.
 */
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Shared.Common.Models.Emails.Customer
{
	public class InviteCustomerEmailShortcutsDto : IEmailWithCustomer
	{
		[EmailShortcut(EmailShortcutType.CompanyName)]
		public string DisplayName { get; set; }

		[EmailShortcut(EmailShortcutType.UserName)]
		public string UserName { get; set; }

		[EmailShortcut(EmailShortcutType.UserEmail)]
		public string UserEmail { get; set; }

		[EmailShortcut(EmailShortcutType.CustomerDisplayName)]
		public string CompanyName { get; set; }

		[EmailShortcut(EmailShortcutType.CustomerFirstName)]
		public string CustomerFirstName { get; set; }

		[EmailShortcut(EmailShortcutType.CustomerLastName)]
		public string CustomerLastName { get; set; }
		/// <summary>
		/// Id and Number have no setter and nothing here assigns them, so they stay null.
		/// </summary>
		public long? Id { get; }
		public long? CustomerId { get; set; }
		public string Number { get; }
		public long? SalesRepresentativeId { get; set; }

		/// <summary>
		/// DisplayName and this property carry the same CompanyName shortcut type, while
		/// CompanyName is tagged as the customer display name.
		/// </summary>
		[EmailShortcut(EmailShortcutType.CompanyName)]
		public string CompanyNameSettings { get; set; }
	}
}
