using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationReadMode
{
    /// <summary>
    /// Isolation level an automation query reads with: committed data only, or uncommitted data
    /// too.
    /// </summary>
    [Name("Read Committed")]
    [Description("Read Committed")]
    ReadCommitted,
    [Name("Read Uncommitted")]
    [Description("Read Uncommitted")]
    ReadUncommitted
}
