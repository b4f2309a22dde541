/*
 * Choices for which settings and info a customer's PDFs use, each with a display description.
 * None's description is empty.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Customer;

public enum CustomerSettingsInPdf
{
    [Description("")]
    None = 0,

    /// <summary>
    /// UseCustomerMainSettings is described as "Use General Settings", so the label shown differs
    /// from the member name.
    /// </summary>
    [Description("Use General Settings")]
    UseCustomerMainSettings = 1,

    [Description("Don't use Customer Main Settings")]
    DontUseCustomerMainSettings = 2,

    [Description("Use Company Info In Pdf")]
    UseCompanyInfoInPdf = 3,
    [Description("Use Customer Info In Pdf")]
    UseCustomerInfoInPdf = 4,
    [Description("Base Settings")]
    BaseSettings = 5,
    [Description("Customer Settings")]
    CustomerSettings = 6,
}
