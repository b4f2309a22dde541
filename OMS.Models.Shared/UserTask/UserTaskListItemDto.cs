using Newtonsoft.Json;
using OMS.Models.Shared.Dictionaries.Label;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Models.Shared.Workspace;
using System;
using System.Collections.Generic;

using OMS.Models.Shared.Base;
using EntityType = OMS.Models.Shared.Enums.UserTask.UserTaskEntityType;

namespace OMS.Models.Shared.UserTask
{
	/// <summary>
	/// Task row for lists and the single-task view; several values arrive as raw JSON columns kept
	/// out of serialization, with parsed counterparts sent instead.
	/// </summary>
	public class UserTaskListItemDto : NameDto
	{
		public UserTaskListItemDto()
		{
			// Checklist and Followers start empty, so a task with no checklist or followers
			// serializes as an empty list rather than null.
			Checklist = [];
			Followers = [];
		}

		public string Description { get; set; }
		public long? AssignedToId { get; set; }
		public string AssignedUserName { get; set; }

		public long CreatedById { get; set; }

		public string CreatedByName { get; set; }

		public DateTime? DueDate { get; set; }

		/// <summary>
		/// Age, IsOverdue and the DaysDue/HoursDue/MinutesDue parts are carried as given; nothing
		/// here derives them from DueDate or CreateDate.
		/// </summary>
		public int Age { get; set; }

		public bool IsOverdue { get; set; }

		public UserTaskStatus Status { get; set; }

		public EntityType EntityType { get; set; }

		public long TaskItemId { get; set; }

		public Guid? EntityUid { get; set; }

		public string TaskItemName { get; set; }

		public int? Flow { get; set; }

		public int? DaysDue { get; set; }
		public int? HoursDue { get; set; }
		public int? MinutesDue { get; set; }

		public IList<long> LineEntityIds { get; set; }

		// Date when the task was created
		public DateTime CreateDate { get; set; }

		// Date when the task was completed (Completed or Canceled)
		public DateTime? CompletedDate { get; set; }

		// Date when the task was last updated (for example, when a document was saved or a note was added)
		public DateTime? LastUpdatedDate { get; set; }

		/// <summary>
		/// ID of the associated Job (filled only for "Job" tasks)
		/// </summary>
		[JsonIgnore]
		public long? ProjectStatusId { get; set; }

		// Information about the related Job (only applicable to job tasks)
		public WorkspaceStatusListDto ProjectStatus { get; set; }

		// The number of notes associated with the task
		public int NotesCount { get; set; }

		// JSON containing the task checklist items
		[JsonIgnore]
		public string ChecklistJson { get; set; }

		/// <summary>
		/// Parsed form of ChecklistJson, which is never serialized; only this list reaches the
		/// client.
		/// </summary>
		public IList<TaskCheckListItem> Checklist { get; set; }

		public int ChecklistCount { get; set; }

		public int CompletedItemsCount { get; set; }

		// The number of attachments or related documents linked to the task
		public int FilesCount { get; set; }

		public int RelatedItemsCount { get; set; }

		public long? CustomerId { get; set; }

		public string CustomerName { get; set; }

		public string CustomerParentName { get; set; }

		public long? VendorId { get; set; }

		public string VendorName { get; set; }

		public long? DocumentStatusId { get; set; }

		public string DocumentStatusName { get; set; }

		public string DocumentStatusColor { get; set; }

		/// <summary>
		/// Kept out of JSON; used only by the server while building the row.
		/// </summary>
		[JsonIgnore]
		//Value taken from (RefResource) refResourceTypeId 9025
		public long? EntityTypeDocStatus { get; set; }

		public string DocumentNumber { get; set; }

		public decimal? DocumentTotal { get; set; }

		public decimal? DocumentBalance { get; set; }

		[JsonIgnore]
		public string DocumentTagJson { get; set; }

		/// <summary>
		/// Parsed form of DocumentTagJson, which is never serialized.
		/// </summary>
		public IList<DocumentTagInfoDto> DocumentTags { get; set; }

		// Date/time until which the task is snoozed
		public DateTime? SnoozedUntilDate { get; set; }

		public bool IsSnoozed { get; set; }

		public bool IsAwakened { get; set; }

		public bool IsProjectPostponed { get; set; }

		public bool IsFlagged { get; set; }


		#region Loaded only for single task

		// Label ID of the source rule (where label.type = 68)
		public long? SourceLabelId { get; set; }

		public Guid? SourceRuleId { get; set; }

		public string SourceRuleName { get; set; }

		[JsonIgnore]
		public string TagJson { get; set; }

		/// <summary>
		/// Parsed form of TagJson; like the other fields in this region, it is filled only when a
		/// single task is loaded.
		/// </summary>
		public LabelDto Tag { get; set; }

		#endregion

		/// <summary>
		/// Kept apart from IsSnoozed and IsAwakened; nothing here links these flags to each other
		/// or to SnoozedUntilDate.
		/// </summary>
		public bool IsAvailableInFlow { get; set; }

		public DateTime? OverdueSuppressedUntil { get; set; }

		public long? GroupId { get; set; }

		/// <summary>
		/// Number of Child tasks in the group
		/// </summary>
		public int GroupTotalCount { get; set; }
		/// <summary>
		/// Number of Completed Child tasks in the group
		/// </summary>
		public int GroupCompletedCount { get; set; }

		[JsonIgnore]
		public string FollowersJson { get; set; }

		/// <summary>
		/// Parsed form of FollowersJson, which is never serialized.
		/// </summary>
		public IList<UserTaskFollowerPillDto> Followers { get; set; }

		public string ProjectTypeName { get; set; }

		/// <summary>
		/// Total count of all related attachments (child tasks + documents + projects).
		/// </summary>
		public int RelatedAttachmentCount { get; set; }
	}
}
