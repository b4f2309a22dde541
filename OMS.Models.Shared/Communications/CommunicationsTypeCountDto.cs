namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Per-type total and unread counts for the unified Communications pill bar.
	/// </summary>
	public class CommunicationsTypeCountDto
	{
		/// <summary>
		/// Nullable so the row count can also surface a "no filter" total.
		/// </summary>
		public int? BusinessObjectType { get; set; }

		/// <summary>
		/// A null BusinessObjectType row holds the unfiltered total.
		/// </summary>
		public int TotalCount  { get; set; }
		public int UnreadCount { get; set; }
	}
}
