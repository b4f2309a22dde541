/*
 * Template kinds with gapped values: Email 0, Sms 1 and Popup 2, then User 6, Outgoing 8, and
 * Custom 11 through SmsReminder 14.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate;

public enum EmailTemplateType
{
    [Description("Email")]
    [Name("Email")]
    Email,
    [Description("SMS")]
    [Name("SMS")]
    Sms,
    [Description("Popup")]
    [Name("Popup")]
    Popup,

    [Description("User")]
    [Name("User")]
    User = 6,
    [Description("Outgoing")]
    [Name("Outgoing")]
    Outgoing = 8,
    /// <summary>
    /// The members from Custom on carry only a Description and no Name attribute.
    /// </summary>
    [Description("Custom")]
    Custom = 11,
    [Description("PO Order Notification")]
    POOrderNotification = 12,
    [Description("Reminder")]
    Reminder = 13,
    [Description("Sms Reminder")]
    SmsReminder = 14,
}
