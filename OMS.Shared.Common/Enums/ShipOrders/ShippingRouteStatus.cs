/*
 * Shipping route states with display text. Draft is 0 and therefore the default value.
 */
using System.ComponentModel;
using OMS.Shared.Common.Attributes;

namespace OMS.Shared.Common.Enums.ShipOrders;

public enum ShippingRouteStatus
{
    [Description("Draft")]
    [StatusColor("#757575")]
    Draft = 0,

    [Description("In Transit")]
    [StatusColor("#F57C00")]
    InTransit = 1,

    [Description("Completed")]
    [StatusColor("#2196F3")]
    Completed = 2,

    [Description("Closed")]
    [StatusColor("#4CAF50")]
    Closed = 3,

    /// <summary>
    /// Started is numbered 4, after Closed, and unlike the other four members it has no
    /// StatusColor.
    /// </summary>
    [Description("Started")]
    Started = 4,
}
