/*
 * Builds the close choices for a sale order with SaleOrderActionManagerInitializer, whose two
 * dependencies are passed as null. A ReadyToShip ship order yields only the VoidRelatedShipOrders
 * choice. Only Shipped ship orders yield null.
 */
using OMS.Core.ActionsManagers.SaleOrder.Enums;
using OMS.Core.Managers.ActionManagerInitializers;
using OMS.Models.Shared;
using OMS.Shared.Common.Enums;
using OMS.Shared.Common.Enums.ActionsManager;
using OMS.Shared.Common.Enums.SaleOrder;
using OMS.Shared.Common.Enums.ShipOrders;
using Xunit;

namespace OMS.Tests.Managers;

/// <summary>
/// Closing a sale order offers to void its ship orders only while one of them is still open.
/// </summary>
public class SaleOrderCloseChoicesTests
{
    /// <summary>
    /// Makes a connected object of ship-order type whose status is stored as its int value, which
    /// is how the initializer receives it.
    /// </summary>
    private static ConnectedObjectDto ShipOrder(ShipOrderStatus status) =>
        new() { Type = BusinessObjectType.ShipOrder, ObjectStatus = (int)status };

    [Fact]
    public async Task Close_with_an_open_ship_order_offers_to_void_it()
    {
        var choices = await new SaleOrderActionManagerInitializer(null!, null!)
            .InitializeOrder(1, ActionType.Close, [ShipOrder(ShipOrderStatus.ReadyToShip)], SaleOrderStatus.Booked);

        // The choices are compared by key, cast to int the same way.
        Assert.Equal([(int)CloseSOActions.VoidRelatedShipOrders], choices.Select(x => x.Key));
    }

    [Fact]
    public async Task Close_with_only_shipped_ship_orders_offers_nothing()
    {
        var choices = await new SaleOrderActionManagerInitializer(null!, null!)
            .InitializeOrder(1, ActionType.Close, [ShipOrder(ShipOrderStatus.Shipped)], SaleOrderStatus.Booked);

        Assert.Null(choices);
    }
}
