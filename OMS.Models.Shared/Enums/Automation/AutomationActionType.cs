/*
 * Lists the actions an automation can take: tagging, tasks, notifications, email, SMS, status
 * changes, webhooks and exports. Values follow declaration order from AutoTag (0) to CompleteTask
 * (8).
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationActionType
{
    [Name("Auto Tag")]
    [Description("Auto Tag")]
    AutoTag,
    [Name("Create Task")]
    [Description("Create Task")]
    CreateTask,
    /// <summary>
    /// The label differs from the member name, so code that matches on label text needs "In-App
    /// Notification", not InAppNotify.
    /// </summary>
    [Name("In-App Notification")]
    [Description("In-App Notification")]
    InAppNotify,
    [Name("Email")]
    [Description("Email")]
    Email,
    [Name("SMS")]
    [Description("SMS")]
    Sms,
    [Name("Change Status")]
    [Description("Change Status")]
    ChangeStatus,
    [Name("Webhook")]
    [Description("Webhook")]
    Webhook,
    [Name("Export Result")]
    [Description("Export Result")]
    ExportResult,
    [Name("Complete Task")]
    [Description("Complete Task")]
    CompleteTask
}
