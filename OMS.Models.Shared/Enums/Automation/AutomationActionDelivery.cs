/*
 * Chooses whether an automation action fires once for the whole result or once for every row.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Models.Shared.Enums.Automation;

public enum AutomationActionDelivery
{
    /// <summary>
    /// Both attributes on each member carry the same label text.
    /// </summary>
    [Name("Once Per Result")]
    [Description("Once Per Result")]
    OncePerResult,
    [Name("Once Per Row")]
    [Description("Once Per Row")]
    OncePerRow
}
