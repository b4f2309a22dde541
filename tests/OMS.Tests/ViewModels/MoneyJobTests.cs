using OMS.ViewModels.Bill.Dialogs;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The split bill dialog takes a typed quantity: a row within its line's quantity becomes valid and says so, which is
/// what lets the dialog's Save enable.
/// </summary>
public class MoneyJobTests
{
    [Fact]
    public void SplitBillRow_TypedQuantityMakesTheRowValidAndRaisesIt()
    {
        var row = new SplitBillRowViewModel { MaxQty = 3m };
        var raised = new List<string>();
        row.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        row.SplitQty = 2.5m;

        Assert.True(row.IsValid);
        Assert.Contains(nameof(row.SplitQty), raised);
        Assert.Contains(nameof(row.IsValid), raised);

        row.SplitQty = 3.5m;

        Assert.False(row.IsValid);
    }
}
