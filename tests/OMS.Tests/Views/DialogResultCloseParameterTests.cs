using OMS.View.Core.Models;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// A view that closes through NavigationManager.CloseWindow hands back a CloseParameter; the opener's check for
/// an output of the type it reads (a new warehouse, vendor or zone) looks at that parameter's Result, as reading it does.
/// </summary>
public class DialogResultCloseParameterTests
{
    [Fact]
    public void HasOutputResult_SeesTheResultOfACloseParameterHandedBack()
    {
        var result = new DialogResult(true) { OutputResult = new CloseParameter { IsCancel = false, Result = "zone-7" } };

        Assert.True(result.HasOutputResult<string>());
        Assert.False(result.HasOutputResult<int>());
    }
}
