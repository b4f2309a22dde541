using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.SaleOrder;

/// <summary>
/// Progress of a production confirmation request. Each status carries a label and a hex colour.
/// </summary>
public enum SaleOrderProductionConfirmationStatus
{
    [Description("None"), StatusColor("#757575")]
    None = 0,
    [Description("Requested"), StatusColor("#F57C00")]
    Requested = 1,
    [Description("Done"), StatusColor("#4CAF50")]
    Done = 2,
    [Description("Denied"), StatusColor("#F44336")]
    Denied = 3
}
