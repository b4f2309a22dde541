using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.PickOrder
{
    /// <summary>
    /// ReadyToPick displays as Sent To Pick. Implicit numbering: 0, 1, 2.
    /// </summary>
    public enum PickOrderStatus
    {
        [Description("Sent To Pick")]
        [StatusColor("#757575")]
        ReadyToPick,
        [Description("Picked")]
        [StatusColor("#2196F3")]
        Picked,
        [Description("Closed")]
        [StatusColor("#4CAF50")]
        Closed,
        None
    }
}
