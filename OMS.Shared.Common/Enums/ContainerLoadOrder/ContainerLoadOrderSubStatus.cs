/*
 * Sub-status values for a container load order. Each value carries a display description and a hex
 * status color.
 */
using OMS.Shared.Common.Attributes;
using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ContainerLoadOrder;

public enum ContainerLoadOrderSubStatus
{
    [Description("None")]
    [StatusColor("#757575")]
    None = 0,

    [Description("Partial Received")]
    [StatusColor("#9C27B0")]
    PartialReceived = 1,
}
