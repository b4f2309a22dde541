/*
 * Gives the result of a bulk process step; None, at 0, is the default.
 */
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

public enum BulkProcessOutcome
{
    [Description("None")]
    None,
    [Description("Processed")]
    Processed,
    [Description("Skipped")]
    Skipped,
    [Description("Failed")]
    Failed,
}
