using System.Collections.Generic;
using OMS.Domain.Models;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.Notification;

namespace OMS.Managers.Email
{
	/// <summary>
	/// Resolution and text helpers for the composer send path.
	/// </summary>
	public interface ISendEmailSenderResolutionHelper
	{
		/// <summary>
		/// Resolves which sender choice should be persisted / used for the send.
		/// </summary>
		/// <param name="hasRow">Whether there is any row (a selected other contact / email or the user) to send from.</param>
		/// <param name="hasConfiguredSender">Whether the caller has a configured "from other contact" sender with its own address.</param>
		/// <param name="selectedOptionChoice">The explicit radio choice if one is resolvable; otherwise null.</param>
		OutgoingEmailSenderChoice ResolveSenderChoiceToSend(
			bool hasRow,
			bool hasConfiguredSender,
			OutgoingEmailSenderChoice? selectedOptionChoice);

		/// <summary>
		/// Builds the footer host-attribution text, or <c>null</c> when it must be omitted.
		/// </summary>
		string ResolveSendFooterText(
			bool hasConfiguredSender,
			OutgoingEmailSenderChoice? selectedChoice,
			OutgoingEmailSendFromMode configuredSenderMode,
			string configuredAddress,
			string serverFormat,
			string mineText);

		/// <summary>
		/// Merges effective BCC emails into an explicit BCC string.
		/// </summary>
		string MergeEffectiveBcc(string existingBcc, IList<string> effectiveBccEmails);

		/// <summary>
		/// Link nodes for configured BCC emails not already present by email.
		/// </summary>
		IList<IContactCardShortModel> BuildMissingEffectiveBccNodes(
			IEnumerable<IContactCardShortModel> existingSelectedBcc,
			IList<string> effectiveBccEmails);
	}
}
