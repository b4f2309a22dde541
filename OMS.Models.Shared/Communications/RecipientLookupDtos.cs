using Newtonsoft.Json;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Body for POST /api/Communications/GetPillCounts.
	///
	/// Adds two endpoint-specific fields: GroupByThread and WindowDays.
	/// </summary>
	public class GetCommunicationsPillCountsRequestModel
	{
		/// <summary>
		/// Null or empty lists apply no filter on that dimension.
		/// </summary>
		public System.Collections.Generic.IList<EmailType> Directions { get; set; }
		public System.Collections.Generic.IList<BusinessObjectType> EntityTypes { get; set; }
		/// <summary>
		/// Also counts rows that are not attached to any entity.
		/// </summary>
		public bool IncludeUnattached { get; set; }

		/// <summary>
		/// When true, records sharing the same Mail.ResponseMessageId are collapsed to
		/// the latest one per group server-side. Counts then reflect thread-grouped totals.
		/// </summary>
		public bool GroupByThread { get; set; }

		/// <summary>
		/// Same retention window as the list/search endpoints.
		/// </summary>
		public int? WindowDays { get; set; }
	}

	/// <summary>
	/// Body for POST /api/Communications/GetTypeCounts.
	/// </summary>
	public class GetCommunicationsTypeCountsRequestModel
	{
		/// <summary>
		/// Takes 'OnlyMyRecords' and 'NonMyRecords', matching LoadCommunicationsRequestModel.
		/// </summary>
		public System.Collections.Generic.IList<string> MineFilters { get; set; }
		public System.Collections.Generic.IList<EmailType> Directions { get; set; }

		/// <summary>
		/// Channel-shaped tri-state. Frontend uses ['Read','Unread'] for Email, []
		/// (empty) for SMS since SMS has no meaningful "read" state.
		/// </summary>
		public System.Collections.Generic.IList<string> ViewedStates { get; set; }

		/// <summary>
		/// Free-text filter. Null or empty means no text filter.
		/// </summary>
		public string SearchText { get; set; }

		/// <summary>
		/// When true, records sharing the same Mail.ResponseMessageId are collapsed to
		/// the latest one per group server-side. Counts then reflect thread-grouped totals.
		/// </summary>
		public bool GroupByThread { get; set; }

		/// <summary>
		/// Same retention window as the list/search endpoints.
		/// </summary>
		public int? WindowDays { get; set; }
	}

	/// <summary>
	/// Aggregated pill counts for the dashboard-wide Communications tab.
	/// </summary>
	public class PillCountsDto
	{
		/// <summary>Unviewed emails (Viewed = false).</summary>
		public int UnreadCount { get; set; }

		/// <summary>Already-viewed emails (Viewed = true).</summary>
		public int ReadCount { get; set; }

		/// <summary>All emails sent by or to the current user.</summary>
		public int MyEmailsCount { get; set; }

		/// <summary>CC / BCC emails the user is part of.</summary>
		public int CcBccCount { get; set; }

		/// <summary>Files / documents — UrlLink populated, independent of read state.</summary>
		public int MyDocumentsCount { get; set; }

		/// <summary>Total messages received by the user (no retention window).</summary>
		public int InboxTotal { get; set; }

		/// <summary>Unread messages received by the user.</summary>
		public int InboxUnread { get; set; }

		/// <summary>Total messages sent by the user (no retention window).</summary>
		public int SentTotal { get; set; }
	}

	/// <summary>
	/// One entry in the recipient autocomplete dropdown (Directions.Output swap pill).
	/// </summary>
	public class RecipientDto
	{
		/// <summary>
		/// Falls back to Email when no display name is known.
		/// </summary>
		public string DisplayName { get; set; }
		public string Email { get; set; }

		/// <summary>"Contact" | "Customer" | "Vendor" | "User" — for icons / labels.</summary>
		public string Source { get; set; }
	}

	/// <summary>
	/// Body for POST /api/Communications/SearchRecipients. Empty Term + null
	/// EntityType returns the top popular recipients (cached on the server).
	/// </summary>
	public class SearchRecipientsRequestModel
	{
		/// <summary>
		/// Empty Term together with null BusinessObjectType returns popular recipients.
		/// </summary>
		public string Term { get; set; }

		/// <summary>Bias results to recipients of this entity (e.g. Bill.Vendor).</summary>
		public BusinessObjectType? BusinessObjectType { get; set; }

		/// <summary>Bias results to recipients of this specific entity instance.</summary>
		public long? EntityId { get; set; }

		/// <summary>Default 10 — keeps the dropdown feeling snappy.</summary>
		public int Take { get; set; } = 10;
	}
}
