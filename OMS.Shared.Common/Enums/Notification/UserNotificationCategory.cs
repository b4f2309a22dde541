/*
 * Lists the categories a user notification can belong to, each with a display label from
 * DescriptionAttribute. Within most blocks only the first member has an explicit value and the
 * rest count up from it, so their numbers depend on their position in the source.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Notification
{
    /// <summary>
    /// Values are grouped in numbered blocks so each area can grow without renumbering others.
    /// </summary>
    public enum UserNotificationCategory
    {
        /// <summary>
        /// General has no value of its own and takes 0, the default for an unset category.
        /// </summary>
        [Description("General")]
        General,

        /// <summary>
        /// Pick order events start at 150 and count up by one: PickOrderWasPicked is 151,
        /// PickOrderItemPoRequested 154.
        /// </summary>
        [Description("Pick Order Was Created")]
        PickOrderWasCreated = 150,

        /// <summary>
        /// Implicit values follow the block start: PickOrderWasPicked is 151, then 152, 153 and
        /// 154; inserting a member in this block moves every later one.
        /// </summary>
        [Description("Pick Order Was Picked")]
        PickOrderWasPicked,

        [Description("Pick Order Item Not Found")]
        PickOrderItemNotFound,

        [Description("Pick Order Item Not In Stock")]
        PickOrderItemNotInStock,

        [Description("Pick Order Item PO Requested")]
        PickOrderItemPoRequested,

        /// <summary>
        /// Assignment and progress events restart at 160; PickOrderFollowUpCreated ends at 173.
        /// </summary>
        [Description("Pick Order Pick Assignment")]
        PickOrderPickAssignment = 160,

        /// <summary>
        /// Counts on from 160: PickOrderCheckAssignment is 161 and PickOrderStartedPicking 162.
        /// </summary>
        [Description("Pick Order Check Assignment")]
        PickOrderCheckAssignment,

        [Description("Pick Order Started Picking")]
        PickOrderStartedPicking,

        [Description("Pick Order Pick Paused")]
        PickOrderPickPaused,

        [Description("Pick Order Checking Paused")]
        PickOrderCheckingPaused,

        [Description("Pick Order Pick Completed Sent To Check")]
        PickOrderPickCompletedSentToCheck,

        [Description("Pick Order Pick Partial Sent To Check")]
        PickOrderPickPartialSentToCheck,

        [Description("Pick Order Started Checking")]
        PickOrderStartedChecking,

        [Description("Pick Order Sent Back To Picker")]
        PickOrderSentBackToPicker,

        /// <summary>
        /// PickOrderPickCompleted is 169, the tenth member counted from PickOrderPickAssignment at
        /// 160.
        /// </summary>
        [Description("Pick Order Pick Completed")]
        PickOrderPickCompleted,

        [Description("Pick Order Pick Completed Verified")]
        PickOrderPickCompletedVerified,

        [Description("Pick Order Pick Completed Partial")]
        PickOrderPickCompletedPartial,

        [Description("Pick Order Pick Completed Partial Verified")]
        PickOrderPickCompletedPartialVerified,

        [Description("Pick Order Follow Up Created")]
        PickOrderFollowUpCreated,

        /// <summary>
        /// User task events start at 180 and run to UserTaskNoteReplied at 186.
        /// </summary>
        [Description("User Task Assigned")]
        UserTaskAssigned = 180,

        /// <summary>
        /// UserTaskOverdue is 181 by position, UserTaskReminder 182 and UserTaskStatusChange 183;
        /// values 174 to 179 below this block have no member.
        /// </summary>
        [Description("User Task Overdue")]
        UserTaskOverdue,

        [Description("User Task Reminder")]
        UserTaskReminder,

        [Description("User Task Status Change")]
        UserTaskStatusChange,

        [Description("User Task Reminder Offset")]
        UserTaskReminderOffset,

        [Description("User Task Mentioned")]
        UserTaskMentioned,

        [Description("User Task Note Replied")]
        UserTaskNoteReplied,

        /// <summary>
        /// Call events occupy 200 to 202.
        /// </summary>
        [Description("Call Missed")]
        CallMissed = 200,

        /// <summary>
        /// CallCompleted and CallDeclined take 201 and 202 by position, leaving 203 to 219 without
        /// a member before TagAssigned.
        /// </summary>
        [Description("Call Completed")]
        CallCompleted,

        [Description("Call Declined")]
        CallDeclined,

        /// <summary>
        /// TagAssigned is 220 and ConversationMentioned is 240, each opening its own block.
        /// </summary>
        [Description("Tag Assigned")]
        TagAssigned = 220,

        [Description("Conversation Mentioned")]
        ConversationMentioned = 240,

        /// <summary>
        /// From UserNote on, every value is explicit, 241 to 247, so these members keep their
        /// numbers even if ones above them move.
        /// </summary>
        [Description("User Note")]
        UserNote = 241,

        [Description("User Email")]
        UserEmail = 242,

        [Description("User Call")]
        UserCall = 243,

        [Description("User Sms")]
        UserSms = 244,

        [Description("User Voicemail")]
        UserVoicemail = 245,

        [Description("User Physical Mail")]
        UserPhysicalMail = 246,

        [Description("User Expected Call")]
        UserExpectedCall = 247,
    }
}
