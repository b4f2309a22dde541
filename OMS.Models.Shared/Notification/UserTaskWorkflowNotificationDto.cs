/*
 * Display payload for a user task workflow notification. It holds the title, subtitle, color, icon
 * and variant, plus the task identity, dates, status change, document figures and related names.
 * The Show flags for document number, assignee, due date, status and customer or vendor all
 * default to true.
 */
using System;

namespace OMS.Models.Shared.Notification
{
    public class UserTaskWorkflowNotificationDto
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public string PopupColor { get; set; }

        public string IconKey { get; set; }

        /// <summary>
        /// Nullable, so the value can be unset as well as true or false.
        /// </summary>
        public bool? ReminderOffsetIsBefore { get; set; }

        public string Variant { get; set; }

        public long TaskId { get; set; }

        public string TaskName { get; set; }

        public string CustomerOrVendorName { get; set; }

        public DateTime? DueDate { get; set; }

        public DateTime? ReminderAt { get; set; }

        public string PredecessorName { get; set; }

        /// <summary>
        /// From and to status are display strings, not enum values.
        /// </summary>
        public string FromStatus { get; set; }

        public string ToStatus { get; set; }

        public string DocumentNumber { get; set; }

        public bool ShowDocumentNumber { get; set; } = true;

        public string CustomerName { get; set; }

        public string VendorName { get; set; }

        public string AssigneeName { get; set; }

        public bool ShowAssignee { get; set; } = true;

        public string StatusDisplay { get; set; }

        public bool ShowDueDate { get; set; } = true;

        public bool ShowStatus { get; set; } = true;

        /// <summary>
        /// Both figures are nullable, so a missing amount stays distinct from zero.
        /// </summary>
        public decimal? DocumentTotal { get; set; }

        public decimal? DocumentBalance { get; set; }

        public string ProjectName { get; set; }

        public string SalesRep { get; set; }

        /// <summary>
        /// All tags travel as a single string here rather than a list.
        /// </summary>
        public string Tags { get; set; }
        public bool ShowCustomerOrVendor { get; set; } = true;

        public string NoteText { get; set; }
    }
}
