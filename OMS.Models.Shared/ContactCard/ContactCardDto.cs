/*
 * Contact card bound to an owner by business object id and type. The contact type is sent as a
 * dictionary item, while ContactTypeId stays out of JSON.
 */
using OMS.Models.Shared.Base;

using Newtonsoft.Json;
using OMS.Shared.Common.Attributes;
using OMS.Models.Shared.Dictionaries.DynamicDictionary;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.ContactCard
{
	public class ContactCardDto : BaseDto
	{
		public string ContactName { get; set; }

		public string Title { get; set; }

		public string Phone { get; set; }

		public string Mobile { get; set; }

		public string Email { get; set; }

		/// <summary>
		/// For UI dropdownlist
		/// </summary>
		[JsonIgnore]
		public long? ContactTypeId { get; set; }

		public DynamicDictionaryItemDto ContactType { get; set; }

		/// <summary>
		/// Together with BusinessObjectType, names the record this card belongs to.
		/// </summary>
		public long BusinessObjectId { get; set; }

		public BusinessObjectType BusinessObjectType { get; set; }

		public bool UseForSendEmail { get; set; }
	}
}
