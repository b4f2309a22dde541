using OMS.Models.Shared.Enums.UserTask;
using OMS.Shared.Common.Attributes;
using OMS.Shared.Common.Enums.EmailTemplate;
using System;

namespace OMS.Models.Shared.UserTask;

/// <summary>
/// Values for task e-mail placeholders; each EmailShortcut attribute ties a property to one
/// placeholder.
/// </summary>
public class UserTaskEmailNotificationDto
{
    public long Id { get; set; }

    public UserTaskEntityType EntityType { get; set; }

    public long? TaskItemId { get; set; }

    [EmailShortcut(EmailShortcutType.TaskName)]
    public string TaskName { get; set; }

    [EmailShortcut(EmailShortcutType.TaskDescription)]
    public string TaskDescription { get; set; }

    /// <summary>
    /// Format "{0:g}" gives the short date and time of the current culture.
    /// </summary>
    [EmailShortcut(EmailShortcutType.TaskDueDate, "{0:g}")]
    public DateTime? DueDate { get; set; }

    [EmailShortcut(EmailShortcutType.TaskStatus)]
    public string Status { get; set; }

    [EmailShortcut(EmailShortcutType.TaskRemindAt)]
    public DateTime? RemindAt { get; set; }

    [EmailShortcut(EmailShortcutType.TaskCompletedDate)]
    public DateTime? CompletedDate { get; set; }

    [EmailShortcut(EmailShortcutType.TaskFlow)]
    public int? Flow { get; set; }

    [EmailShortcut(EmailShortcutType.TaskAssigneeName)]
    public string AssigneeName { get; set; }

    [EmailShortcut(EmailShortcutType.TaskCreatedByName)]
    public string CreatedByName { get; set; }

    [EmailShortcut(EmailShortcutType.TaskRecipientName)]
    public string RecipientName { get; set; }

    /// <summary>
    /// CustomerName and VendorName have no placeholder of their own; they feed
    /// CustomerOrVendorName.
    /// </summary>
    public string CustomerName { get; set; }

    public string VendorName { get; set; }

    /// <summary>
    /// Uses CustomerName unless it is null or blank, then VendorName, which may be null too.
    /// </summary>
    [EmailShortcut(EmailShortcutType.TaskCustomerOrVendorName)]
    public string CustomerOrVendorName => !string.IsNullOrWhiteSpace(CustomerName)
        ? CustomerName
        : VendorName;

    [EmailShortcut(EmailShortcutType.TaskDocumentNumber)]
    public string DocumentNumber { get; set; }

    /// <summary>
    /// Format "${0:N2}" gives a dollar sign and two decimals with group separators, e.g. 1234.5
    /// prints as $1,234.50.
    /// </summary>
    [EmailShortcut(EmailShortcutType.TaskDocumentTotal, "${0:N2}")]
    public decimal? DocumentTotal { get; set; }

    [EmailShortcut(EmailShortcutType.TaskDocumentBalance, "${0:N2}")]
    public decimal? DocumentBalance { get; set; }

    [EmailShortcut(EmailShortcutType.TaskDocumentStatus)]
    public string DocumentStatus { get; set; }

    [EmailShortcut(EmailShortcutType.TaskProjectName)]
    public string ProjectName { get; set; }

    [EmailShortcut(EmailShortcutType.TaskSalesRep)]
    public string SalesRep { get; set; }

    [EmailShortcut(EmailShortcutType.TaskTags)]
    public string Tags { get; set; }

    [EmailShortcut(EmailShortcutType.TaskLink)]
    public string TaskLink { get; set; }

    [EmailShortcut(EmailShortcutType.NoteReplyCTA)]
    public string NoteReplyCTA { get; set; }
}
