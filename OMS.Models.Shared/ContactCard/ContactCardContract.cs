/*
 * Contact card fields: name, title, phones, email, a contact type id and a send-email flag. Unlike
 * ContactCardDto, it serializes the type id and has no owner fields.
 */
using OMS.Models.Shared.Base;

using Newtonsoft.Json;
using OMS.Shared.Common.Attributes;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ContactCard
{
	public class ContactCardContract : BaseDto
	{
		public string ContactName { get; set; }

		public string Title { get; set; }

		public string Phone { get; set; }

		public string Mobile { get; set; }

		public string Email { get; set; }

		public long? ContactTypeId { get; set; }

		public bool UseForSendEmail { get; set; }
	}
}
