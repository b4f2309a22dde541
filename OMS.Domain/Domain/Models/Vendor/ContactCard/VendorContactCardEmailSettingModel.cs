/*
 * Holds one notification setting of a vendor contact card: a nullable stored card id, a Guid card
 * key, whether to send email and text, and the setting type.
 */
using System;
using OMS.Domain.Base;
using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums.Vendor;

namespace OMS.Domain.Models.Vendor.ContactCard;

public class VendorContactCardEmailSettingModel : IdModel
{
		public long? VendorContactCardId { get; set; }
		/// <summary>
		/// Guid key of the card, kept alongside VendorContactCardId, which may be null.
		/// </summary>
		public Guid VendorContactCardIdForSave { get; set; }
		public bool SendEmail { get; set; }
		public bool SendText { get; set; }
		public VendorContactCardEmailSettingType SettingType { get; set; }
}
