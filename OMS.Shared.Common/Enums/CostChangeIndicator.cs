using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums;

/// <summary>
/// States of the per-line vendor-cost indicator.
/// </summary>
public enum CostChangeIndicator
{
    /// <summary>
    /// The empty description means no text is shown for this state; only the grey color applies.
    /// </summary>
    [Description("")]
    [StatusColor("#757575")]
    None,
    [Description("Cost not changed")]
    [StatusColor("#F57C00")]
    CostNotChanged,
    [Description("Cost changed")]
    [StatusColor("#4CAF50")]
    CostChanged
}
