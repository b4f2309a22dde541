using System.Collections.Generic;
using OMS.Shared.Common.Enums;

namespace OMS.Models.Shared.Communications
{
	/// <summary>
	/// Unread count for one entity.
	/// </summary>
	public class UnreadCountItemDto
	{
		/// <summary>
		/// One result per requested UnreadCountKey.
		/// </summary>
		public BusinessObjectType EntityType { get; set; }
		public long EntityId { get; set; }
		public int UnreadCount { get; set; }
	}

	/// <summary>
	/// Identifies one (EntityType, EntityId) tuple to include in a batch
	/// unread-count request.
	/// </summary>
	public class UnreadCountKey
	{
		public BusinessObjectType EntityType { get; set; }
		public long EntityId { get; set; }
	}

	/// <summary>
	/// Request body for POST /api/Communications/GetUnreadCounts.
	/// </summary>
	public class GetUnreadCountsRequestModel
	{
		/// <summary>
		/// Batch of entities to count. Each key pairs a type with an id.
		/// </summary>
		public IList<UnreadCountKey> Keys { get; set; }
	}
}
