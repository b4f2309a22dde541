using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ProductionLine;

/// <summary>
/// The default 0 prints the label without the logo.
/// </summary>
public enum ProductionLineTicketLabelType
{
    [Description("Label without Logo")]
    LabelWithoutLogo = 0,
    [Description("Label with Logo")]
    LabelWithLogo = 1,

    // Read by the code, not declared in the first commit: values continue after the highest.
    [Description("Case Content")]
    CaseContent = 2,
}
