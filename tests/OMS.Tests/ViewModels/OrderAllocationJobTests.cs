using OMS.Models.Shared.ItemReceipt;
using OMS.Models.Shared.OrderAllocationInfo;
using OMS.Models.Shared.SaleOrder;
using OMS.Shared.Common.Enums;
using OMS.ViewModels.Core.OrderAllocation;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The order allocation group: auto-allocate spreads the group's quantity over its locations.
/// </summary>
public class OrderAllocationJobTests
{
    /// <summary>
    /// A sale order whose reservation is larger than the quantity to spread takes only that quantity, and the locations
    /// after it get none.
    /// </summary>
    [Fact]
    public void Auto_allocate_gives_a_reservation_no_more_than_the_quantity_left()
    {
        var group = LaidViewModels.Lay<OrderAllocationInfoGroupViewModel>();
        var reserved = Location(group, 1);
        var other = Location(group, 2);
        group.Items = new List<OrderAllocationInfoItemViewModel> { reserved, other };
        group.LocationInfo = new List<ItemReceiptItemLocationInfoModel>
        {
            new() { SaleOrder = new SaleOrderCustomerShortDto { Id = 1 }, Qty = 8 }
        };
        group.ActionQty = 5;

        group.AutoAllocate = true;

        Assert.Equal((5m, (decimal?)null), (reserved.ActionQty, other.ActionQty));
    }

    private static OrderAllocationInfoItemViewModel Location(OrderAllocationInfoGroupViewModel group, long orderId)
    {
        var location = LaidViewModels.Lay<OrderAllocationInfoItemViewModel>();
        location.Model = new OrderAllocationInfoItemDto { OrderId = orderId, OrderType = BusinessObjectType.SaleOrder, Qty = 10 };
        location.ParentViewModel = group;
        return location;
    }
}
