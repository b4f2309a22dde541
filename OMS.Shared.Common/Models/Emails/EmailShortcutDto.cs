/*
 * Describes one email shortcut by display name, business object type and shortcut type.
 */
using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Shared.Common.Models.Emails
{
	public class EmailShortcutDto
	{
		public virtual long? Id { get; set; }

		/// <summary>
		/// Newtonsoft leaves RowsCount out of JSON in both directions.
		/// </summary>
		[JsonIgnore]
		public virtual long RowsCount { get; set; }

		public string DisplayName { get; set; }

		public BusinessObjectType OrderType { get; set; }

		public EmailShortcutType ShortcutType { get; set; }

		public override string ToString() => DisplayName;
	}
}
