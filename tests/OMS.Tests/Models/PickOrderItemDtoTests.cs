/*
 * Checks that MapCustomers pairs semicolon-separated ids and names by position and keeps one entry
 * per distinct id, not per name.
 */
using OMS.Models.Shared.PickOrder;
using Xunit;

namespace OMS.Tests.Models;

public class PickOrderItemDtoTests
{
    [Fact]
    public void Two_customers_with_the_same_name_each_keep_their_own_entry()
    {
        var line = new PickOrderItemDto { CustomerIdsString = "7;9;7", CustomerNamesString = "Smith;Smith;Smith" };

        line.MapCustomers();

        Assert.Equal(new long?[] { 7, 9 }, line.CustomerNames.Select(x => x.Id));
        Assert.All(line.CustomerNames, x => Assert.Equal("Smith", x.Name));
    }
}
