/*
 * Lists how payment arrangements are handled, each with display text.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PaymentArrangements;

/// <summary>
/// CallForPayment is 0 and is the default handling method.
/// </summary>
public enum PaymentHandlingMethod
{
    [Description("Call for Payment")]
    CallForPayment = 0,
    [Description("Charge Card")]
    ChargeCard = 1,
    [Description("ACH")]
    ACH = 2,
    [Description("Physical Pickup")]
    PhysicalPickup = 3,
    [Description("Email Reminder")]
    EmailReminder = 4,
    /// <summary>
    /// Email to Manual have no explicit value and count on from EmailReminder: Email 5, Fax 6,
    /// Field 7, Mail 8, Manual 9.
    /// </summary>
    [Description("Email")]
    Email,
    [Description("Fax")]
    Fax,
    [Description("Field")]
    Field,
    [Description("Mail")]
    Mail,
    [Description("Manual")]
    Manual,
}
