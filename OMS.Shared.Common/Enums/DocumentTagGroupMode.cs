/*
 * Sets the mode of a document tag group. Each member carries matching Name and Description texts,
 * and Workflow is zero.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums;

public enum DocumentTagGroupMode
{
    [Description("Workflow")]
    [Name("Workflow")]
    Workflow = 0,

    [Description("Flag")]
    [Name("Flag")]
    Flag = 1,

    [Description("Permanent")]
    [Name("Permanent")]
    Permanent = 2,
    [Description("Sap")]
    [Name("Sap")]
    Sap = 3,
}
