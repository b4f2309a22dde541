using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.EmailTemplate;

/// <summary>
/// Channel a template is delivered through; Email is zero and so the default.
/// </summary>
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
}
