/*
 * Notification setting for one user task event type. It holds master and per-channel flags,
 * template ids, popup color and icon, and popup, email and SMS switches for each recipient role.
 * The assignee, creator, document sales rep and follower roles also carry a status list; the
 * mentioned user and note author roles do not. Every list starts empty rather than null.
 */
using System.Collections.Generic;
using OMS.Models.Shared.Enums.UserTask;

namespace OMS.Models.Shared.Notification
{
    public class UserTaskWorkflowEventSettingDto
    {
        public UserTaskNotificationEventType EventType { get; set; }
        public bool Enabled { get; set; }
        public bool InAppEnabled { get; set; }
        public bool EmailEnabled { get; set; }
        public bool SmsEnabled { get; set; }
        public long? PopupTemplateId { get; set; }
        public long? EmailTemplateId { get; set; }
        public long? SmsTemplateId { get; set; }
        public string PopupColor { get; set; }
        public string IconKey { get; set; }
        /// <summary>
        /// Statuses are held as raw ints, so no enum type checks the stored values.
        /// </summary>
        public IList<int> TaskAssigneeStatuses { get; set; } = new List<int>();
        public bool TaskAssigneePopup { get; set; }
        public bool TaskAssigneeEmail { get; set; }
        public bool TaskAssigneeSms { get; set; }
        public IList<int> TaskCreatorStatuses { get; set; } = new List<int>();
        public bool TaskCreatorPopup { get; set; }
        public bool TaskCreatorEmail { get; set; }
        public bool TaskCreatorSms { get; set; }
        public IList<int> DocumentSalesRepStatuses { get; set; } = new List<int>();
        public bool DocumentSalesRepPopup { get; set; }
        public bool DocumentSalesRepEmail { get; set; }
        public bool DocumentSalesRepSms { get; set; }
        public IList<int> FollowersStatuses { get; set; } = new List<int>();
        public bool FollowersPopup { get; set; }
        public bool FollowersEmail { get; set; }
        public bool FollowersSms { get; set; }
        /// <summary>
        /// These roles have only channel switches and no status list.
        /// </summary>
        public bool MentionedUserPopup { get; set; }
        public bool MentionedUserEmail { get; set; }
        public bool MentionedUserSms { get; set; }
        public bool NoteAuthorPopup { get; set; }
        public bool NoteAuthorEmail { get; set; }
        public bool NoteAuthorSms { get; set; }
        /// <summary>
        /// Per-user channel choices; each entry also carries its own reminder index list and status
        /// list.
        /// </summary>
        public IList<WorkflowEventUserChannelDto> UserChannels { get; set; } = new List<WorkflowEventUserChannelDto>();
        public IList<ExternalRecipientDto> ExternalEmails { get; set; } = new List<ExternalRecipientDto>();
        public IList<ExternalRecipientDto> ExternalPhones { get; set; } = new List<ExternalRecipientDto>();
        /// <summary>
        /// Holds reminder offsets, each with an amount, unit and direction. The list starts empty,
        /// so an event with no reminders needs no null check.
        /// </summary>
        public IList<ReminderOffsetDto> ReminderSchedule { get; set; } = new List<ReminderOffsetDto>();
    }
}
