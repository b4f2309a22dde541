/*
 * Turns one tag notification rule into the display strings for a row of the rules table. The
 * constructor fixes the tag name and falls back to "Unknown Tag" when the given name is blank.
 * Each display property is rebuilt from the wrapped rule every time it is read.
 */
using System.Collections.Generic;
using System.Linq;
using OMS.Models.Shared.Notification;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notifications;
using OMS.Shared.Common.Extensions;
using OMS.ViewModels.Core.Helpers;

namespace OMS.ViewModels.Settings.Notifications
{
	/// <summary>Read-only row model for the tag notification rules table.</summary>
	public class TagNotificationRuleRowModel
	{
		public const string UnknownTagName = "Unknown Tag";
		/// <summary>
		/// Joins the enabled channel names, for example "Popup · Email".
		/// </summary>
		private const string ChannelSeparator = " · ";

		public TagNotificationRuleRowModel(TagNotificationRuleDto rule, string tagName)
		{
			Rule = rule;
			TagName = string.IsNullOrWhiteSpace(tagName) ? UnknownTagName : tagName;
		}

		public TagNotificationRuleDto Rule { get; }

		public string TagName { get; }

		public BusinessObjectType DocumentType => Rule.DocumentType;

		public string DocumentTypeDisplay => Rule.DocumentType.GetEnumName();

		public string EventDisplay => Rule.EventType.GetEnumName();

		public string ChannelsDisplay => BuildChannelsDisplay();

		public string RecipientsDisplay => BuildRecipientsDisplay();

		private string BuildChannelsDisplay()
		{
			var parts = new List<string>();
			if (Rule.InAppEnabled) parts.Add(TagNotificationChannel.Popup.GetEnumName());
			if (Rule.EmailEnabled) parts.Add(TagNotificationChannel.Email.GetEnumName());
			if (Rule.SmsEnabled) parts.Add(TagNotificationChannel.Sms.GetEnumName());

			return string.Join(ChannelSeparator, parts);
		}

		private string BuildRecipientsDisplay()
		{
			var parts = new List<string>();
			// Roles are OR-ed across the in-app, email and SMS channels, so a role set on any
			// channel appears once in the combined flag description.
			var roles = Rule.InAppRoles | Rule.EmailRoles | Rule.SmsRoles;
			if (roles != TagNotificationRecipientRole.None)
			{
				parts.Add(roles.GetEnumFlagDescription());
			}

			// Example: roles None, two user channels, external emails with one blank and one real
			// address, and no phones give "2 users + 1 email".
			AppendCount(parts, Rule.UserChannels?.Count ?? 0, "user", "users");
			AppendCount(parts, CountAddresses(Rule.ExternalEmails), "email", "emails");
			AppendCount(parts, CountAddresses(Rule.ExternalPhones), "phone", "phones");

			return string.Join(" + ", parts);
		}

		private int CountAddresses(IList<ExternalRecipientDto> recipients)
		{
			if (recipients == null) return 0;

			// Null entries and blank addresses are not counted.
			return recipients.Count(x => !string.IsNullOrWhiteSpace(x?.Address));
		}

		private void AppendCount(IList<string> parts, int count, string singular, string plural)
		{
			if (count > 0)
			{
				// A zero count adds nothing, so a rule with no recipients yields an empty string.
				parts.Add($"{count} {(count == 1 ? singular : plural)}");
			}
		}
	}
}
