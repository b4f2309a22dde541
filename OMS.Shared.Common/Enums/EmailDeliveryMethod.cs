/*
 * Chooses how an email is delivered, by SMTP or as an Outlook draft; None is zero.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum EmailDeliveryMethod
{
    None = 0,

    [Name("SMTP")]
    [Description("SMTP")]
    Smtp = 1,

    [Name("Outlook Draft")]
    [Description("Outlook Draft")]
    OutlookDraft = 2,
}
