using System.ComponentModel;

namespace OMS.Shared.Common.Enums.ShipOrders;

/// <summary>
/// The bulk actions of the shipping schedule that ask for confirmation.
/// </summary>
public enum ShippingScheduleAction
{
    [Description("Merge")]
    Merge = 0,

    [Description("Ship")]
    Ship = 1,

    [Description("In Transit")]
    InTransit = 2,

    [Description("Create Invoice")]
    CreateInvoice = 3,
}
