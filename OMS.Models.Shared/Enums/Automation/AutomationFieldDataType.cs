/*
 * Data types of automation fields. The labels differ from the member names: String shows as
 * "Text", Boolean as "Yes/No" and Enum as "List".
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationFieldDataType
{
    [Name("Text")]
    [Description("Text")]
    String,
    [Name("Number")]
    [Description("Number")]
    Number,
    [Name("Date")]
    [Description("Date")]
    Date,
    [Name("Yes/No")]
    [Description("Yes/No")]
    Boolean,
    [Name("List")]
    [Description("List")]
    Enum
}
