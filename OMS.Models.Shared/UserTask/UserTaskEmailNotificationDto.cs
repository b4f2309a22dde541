/*
 * Gathers the values a task email can show. Most properties carry an EmailShortcut attribute
 * naming the placeholder they fill, sometimes with a format pattern. Id, EntityType, TaskItemId,
 * CustomerName and VendorName have no shortcut of their own; the two names reach emails only
 * through CustomerOrVendorName.
 */
using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Models.Shared.UserTask;

public class UserTaskEmailNotificationDto
{
    public long Id { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public long? TaskItemId { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskName)]
    public string TaskName { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskDescription)]
    public string TaskDescription { get; set; }

    /// <summary>
    /// "{0:g}" is the .NET general date pattern with short time.
    /// </summary>
    [EmailShortcut(EmailShortcutType.UserTaskDueDate, "{0:g}")]
    public DateTime? DueDate { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskStatus)]
    public string Status { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskRemindAt)]
    public DateTime? RemindAt { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskCompletedDate)]
    public DateTime? CompletedDate { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskFlow)]
    public int? Flow { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskAssigneeName)]
    public string AssigneeName { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskCreatedByName)]
    public string CreatedByName { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskRecipientName)]
    public string RecipientName { get; set; }

    public string CustomerName { get; set; }

    public string VendorName { get; set; }

    /// <summary>
    /// Computed on each read: CustomerName unless it is null, empty or whitespace, else VendorName,
    /// which may itself be null. For example, CustomerName " " and VendorName "V" give "V".
    /// </summary>
    [EmailShortcut(EmailShortcutType.UserTaskCustomerOrVendorName)]
    public string CustomerOrVendorName => !string.IsNullOrWhiteSpace(CustomerName)
        ? CustomerName
        : VendorName;

    [EmailShortcut(EmailShortcutType.UserTaskDocumentNumber)]
    public string DocumentNumber { get; set; }

    /// <summary>
    /// "${0:N2}" puts a literal dollar sign before a number with two decimals and group separators,
    /// so 1234.5 reads $1,234.50 under a culture grouping with commas. DocumentBalance uses the
    /// same pattern.
    /// </summary>
    [EmailShortcut(EmailShortcutType.UserTaskDocumentTotal, "${0:N2}")]
    public decimal? DocumentTotal { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskDocumentBalance, "${0:N2}")]
    public decimal? DocumentBalance { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskDocumentStatus)]
    public string DocumentStatus { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskProjectName)]
    public string ProjectName { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskSalesRep)]
    public string SalesRep { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskTags)]
    public string Tags { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskLink)]
    public string TaskLink { get; set; }

    [EmailShortcut(EmailShortcutType.UserTaskNoteReplyCTA)]
    public string NoteReplyCTA { get; set; }
}
