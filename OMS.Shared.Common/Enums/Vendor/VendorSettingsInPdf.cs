/*
 * Choices for applying vendor settings in PDFs. None has empty display text, and
 * UseVendorMainSettings is shown as "Use General Settings".
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.Vendor;

public enum VendorSettingsInPdf
{
    [Description("")]
    None = 0,

    [Description("Use General Settings")]
    UseVendorMainSettings = 1,

    [Description("Don't use Vendor Main Settings")]
    DontUseVendorMainSettings = 2,

    [Description("Default Company Setting")]
    DefaultCompanySetting = 3,

    [Description("Vendor Main Setting")]
    VendorMainSetting = 4
}
