namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Body for POST /api/Communications/LoadCommunicationsThread.
	///
	/// EmailId is the Mail.Id of any item currently shown in the expanded
	/// panel (server resolves the conversation root from it).
	/// </summary>
	public class LoadCommunicationsThreadRequestModel
	{
		/// <summary>
		/// Any Mail.Id in the thread works, not just the root.
		/// </summary>
		public long EmailId { get; set; }
	}

	/// <summary>Body for POST /api/Communications/BulkMarkRead.</summary>
	public class BulkMarkReadRequestModel
	{
		/// <summary>
		/// All ids get the same Viewed value in one call.
		/// </summary>
		public System.Collections.Generic.IList<long> EmailIds { get; set; }

		/// <summary>True = mark as read; false = mark as unread.</summary>
		public bool Viewed { get; set; }
	}
}
