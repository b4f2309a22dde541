/*
 * Operations on automation SQL that are recorded for audit: saving, validating, previewing and
 * executing.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationSqlAuditAction
{
    [Name("Save")]
    [Description("Save")]
    Save,
    [Name("Validate")]
    [Description("Validate")]
    Validate,
    [Name("Preview")]
    [Description("Preview")]
    Preview,
    [Name("Execute")]
    [Description("Execute")]
    Execute
}
