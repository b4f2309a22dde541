/*
 * Production statuses valued 0 to 2. Each carries a StatusColor attribute with a hex color string
 * and a Description attribute with its display label.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Schedule.Common.Models.Enums
{
    public enum ProductionStatus
    {
        [StatusColor("#757575")]
        [Description("Not Started")]
        NotStarted,

        [StatusColor("#F57C00")]
        [Description("In Process")]
        InProcess,

        [StatusColor("#4CAF50")]
        [Description("Ready to Ship")]
        ReadyToShip
    }
}
