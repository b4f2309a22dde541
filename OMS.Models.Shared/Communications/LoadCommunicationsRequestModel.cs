using System.Collections.Generic;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.EmailTemplate;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Body for POST /api/Communications/LoadCommunications.
	///
	/// All fields are optional; with no filters set, the endpoint returns the
	/// most-recent mixed Email + Call + SMS rows across the caller's virtual
	/// org, paged by Skip/Take.  When <see cref="BusinessObjectType"/> and
	/// <see cref="EntityId"/> are both set, narrows to rows attached to that
	/// entity.
	/// </summary>
	public class LoadCommunicationsRequestModel
	{
		/// <summary>
		/// Narrows only when EntityId is also set.
		/// </summary>
		public BusinessObjectType? BusinessObjectType { get; set; }
		public long?             EntityId           { get; set; }

		/// <summary>'OnlyMyRecords' or 'NonMyRecords'.  Empty/null = no filter.</summary>
		public IList<string> MineFilters { get; set; }
		/// <summary>
		/// Null or empty means both directions.
		/// </summary>
		public IList<EmailType> Directions { get; set; }

		/// <summary>'Read' | 'Unread' — channel-shaped tri-state.</summary>
		public IList<string> ViewedStates { get; set; }

		public string SearchText { get; set; }

		/// <summary>
		/// Empty/null = all types.
		/// </summary>
		public IList<BusinessObjectType> EntityTypes { get; set; }

		/// <summary>
		/// Adds rows that are not attached to any entity alongside EntityTypes.
		/// </summary>
		public bool IncludeUnattached  { get; set; }

		/// <summary>Days of history to consider.</summary>
		public int?              WindowDays       { get; set; }

		/// <summary>
		/// Rows skipped before Take. It works with RowsCount on each row for paging.
		/// </summary>
		public int Skip { get; set; }

		/// <summary>
		/// False → caller wants only
		/// Linked-or-standalone emails (exclude TaskEmailLog-only).
		/// </summary>
		public bool              IncludeRelatedTaskEmails { get; set; } = true;

		/// <summary>
		/// When true, records sharing the same Mail.ResponseMessageId are collapsed to
		/// the latest one per group server-side. Frontend rows with no thread id (SMS,
		/// Call) always survive grouping unchanged.
		/// </summary>
		public bool              GroupByThread    { get; set; } = true;

		/// <summary>
		/// Page size, defaulting to 50. With Skip = 100 the request returns rows 101 to 150.
		/// </summary>
		public int Take { get; set; } = 50;
	}
}
