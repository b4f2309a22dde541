/*
 * Maps a receipt line whose sale-order fields are semicolon-joined strings into one entry per
 * order with MapInfo.
 */
using OMS.Models.Shared.ItemReceipt;
using Xunit;

namespace OMS.Tests.Models;

public class ItemReceiptItemDtoTests
{
    [Fact]
    public void A_line_for_two_sale_orders_where_one_has_no_address_maps_both_orders()
    {
        // The ids, numbers, customer ids and names each have two entries but the address has one.
        // The entries are paired by position, so the customer ids 48776 and 77462 go to the two
        // orders in turn.
        var line = new ItemReceiptItemDto
        {
            Qtys = "5;3",
            SaleOrderIds = "34;35",
            SaleOrderNumbers = "221;222",
            SaleOrderCustomerIds = "48776;77462",
            SaleOrderCustomerNames = "North;South",
            SaleOrderAddresses = "1 Main St"
        };

        line.MapInfo();

        Assert.Equal(new long?[] { 48776, 77462 }, line.SaleOrders.Select(x => x.CustomerId));
        Assert.Equal(new[] { "North", "South" }, line.SaleOrders.Select(x => x.CustomerName));
        // The one address cannot be told apart by position, so neither order takes it.
        Assert.All(line.SaleOrders, x => Assert.Null(x.FormattedAddress));
    }
}
