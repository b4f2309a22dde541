using OMS.Models.Shared.Base;
using OMS.Shared.Common.Enums;
using Xunit;

namespace OMS.Tests.Models;

public class NameDtoTests
{
    [Fact]
    public void Entries_whose_type_and_id_hashes_sum_alike_are_not_equal()
    {
        // Type 0 with Id 6 and type 1 with Id 5 give the same summed hash code.
        var first = new NameDto(6, "Main", BusinessObjectType.PurchaseOrder);
        var second = new NameDto(5, "Main", (BusinessObjectType)1);

        Assert.Equal(first.GetHashCode(), second.GetHashCode());
        Assert.False(first.Equals(second));
        Assert.Equal(2, new HashSet<NameDto> { first, second }.Count);
    }
}
