/*
 * Production line ticket label layouts: 0 is without a logo, 1 is with a logo and 2 is a case
 * content label.
 */
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.ProductionLine;

public enum ProductionLineTicketLabelType
{
    [Description("Label without Logo")]
    LabelWithoutLogo = 0,
    [Description("Label with Logo")]
    LabelWithLogo = 1,

    [Description("Case Content")]
    CaseContent = 2,
}
