/*
 * Gathers one task's ids, status and display texts, together with details of its linked document,
 * for building reminder messages. Most display properties carry an EmailShortcut attribute naming
 * a template shortcut type, and some also give a format string. Follower user ids arrive as one
 * raw comma-separated string and are parsed again on every read of FollowerUserIds.
 * CustomerOrVendorName prefers a non-blank customer name and otherwise returns the vendor name.
 * WithDueDateOffsetHours returns a shallow copy that differs from the original only in a shifted
 * due date.
 */
using System;
using System.Collections.Generic;
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;

#nullable enable

namespace OMS.Models.Shared.UserTask
{
    /// <summary>
    /// Context data for building UserTask Reminder notification data and email/Telegram texts.
    /// </summary>
    public class UserTaskNotificationContextDto
    {
        public long Id { get; set; }

        public UserTaskEntityType EntityType { get; set; }

        public long? TaskItemId { get; set; }

        public string? TaskItemName { get; set; }

        public UserTaskStatus TaskStatus { get; set; }

        public DateTime? RemindAt { get; set; }

        public long? AssignedUserId { get; set; }

        public long? TaskCreatorId { get; set; }

        /// <summary>
        /// Sales rep for the related document (sales order).
        /// </summary>
        public long? DocumentSalesRepUserId { get; set; }

        /// <summary>
        /// Comma-separated user ids (raw query value).
        /// </summary>
        public string? FollowerUserIdsRaw { get; set; }

        /// <summary>
        /// A new list is built on every read, so changes made to the returned list are not kept,
        /// and repeated reads repeat the parsing.
        /// </summary>
        public IList<long> FollowerUserIds
        {
            get
            {
                var result = new List<long>();
                // Null, empty or whitespace-only input yields an empty list rather than null.
                if (string.IsNullOrWhiteSpace(FollowerUserIdsRaw))
                {
                    return result;
                }

                // RemoveEmptyEntries drops only zero-length segments, and each remaining segment
                // is trimmed before parsing; for example " 5, ,x,0,7" splits into " 5", " ", "x",
                // "0" and "7" and yields 5 and 7.
                foreach (var part in FollowerUserIdsRaw.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    // Segments that fail to parse, overflow a long, or parse to zero or a negative
                    // number are skipped without error; duplicates are kept, so "1,1" yields 1
                    // twice.
                    if (long.TryParse(part.Trim(), out var id) && id > 0)
                    {
                        result.Add(id);
                    }
                }

                return result;
            }
        }

        [EmailShortcut(EmailShortcutType.UserTaskName)]
        public string? TaskName { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskDescription)]
        public string? TaskDescription { get; set; }

        /// <summary>
        /// In .NET composite formatting "{0:g}" is the general date with short time pattern of the
        /// current culture.
        /// </summary>
        [EmailShortcut(EmailShortcutType.DueDate, "{0:g}")]
        public DateTime? DueDate { get; set; }

        [EmailShortcut(EmailShortcutType.Status)]
        public string? Status { get; set; }

        [EmailShortcut(EmailShortcutType.CompletedDate)]
        public DateTime? CompletedDate { get; set; }

        [EmailShortcut(EmailShortcutType.Flow)]
        public int? Flow { get; set; }

        [EmailShortcut(EmailShortcutType.AssigneeName)]
        public string? AssigneeName { get; set; }

        [EmailShortcut(EmailShortcutType.CreatedBy)]
        public string? CreatedByName { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskRecipientName)]
        public string? RecipientName { get; set; }

        /// <summary>
        /// Customer name of the related document sales order.
        /// </summary>
        public string? CustomerName { get; set; }

        /// <summary>
        /// Vendor name of the related document (for example purchase order).
        /// </summary>
        public string? VendorName { get; set; }

        /// <summary>
        /// Either customer or vendor depending on the related document.
        /// </summary>
        [EmailShortcut(EmailShortcutType.CustomerOrVendorName)]
        public string? CustomerOrVendorName =>
            !string.IsNullOrWhiteSpace(CustomerName) ? CustomerName : VendorName;

        [EmailShortcut(EmailShortcutType.DocumentNumber)]
        public string? DocumentNumber { get; set; }

        /// <summary>
        /// "${0:N2}" prints a dollar sign followed by the number with group separators and two
        /// decimals, so 1234.5 becomes $1,234.50 in a culture that groups with commas.
        /// </summary>
        [EmailShortcut(EmailShortcutType.DocumentTotal, "${0:N2}")]
        public decimal? DocumentTotal { get; set; }

        [EmailShortcut(EmailShortcutType.DocumentBalance, "${0:N2}")]
        public decimal? DocumentBalance { get; set; }

        [EmailShortcut(EmailShortcutType.DocumentStatus)]
        public string? DocumentStatus { get; set; }

        [EmailShortcut(EmailShortcutType.ProjectName)]
        public string? ProjectName { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskSalesRep)]
        public string? SalesRep { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskTags)]
        public string? Tags { get; set; }

        [EmailShortcut(EmailShortcutType.UserTaskLink)]
        public string? TaskLink { get; set; }

        /// <summary>
        /// Returns a copy of the context with DueDate shifted by the specified number of hours.
        /// </summary>
        public UserTaskNotificationContextDto WithDueDateOffsetHours(int hours)
        {
            // MemberwiseClone makes a shallow copy, so reference values are shared with the
            // original, while assigning DueDate on the copy leaves the original untouched.
            var copy = (UserTaskNotificationContextDto)this.MemberwiseClone();
            // A null DueDate stays null; otherwise it moves by the given hours, so -24 moves it
            // one day earlier.
            copy.DueDate = DueDate?.AddHours(hours);
            return copy;
        }
    }
}
