using OMS.View.Core.Models;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a closed view hands back to the code that opened it: DialogResult finds and reads the output (directly or
/// from a CloseParameter).
/// </summary>
public class DialogHandOverTests
{
    [Fact]
    public void DialogResult_ReadsOutputOfTheAskedType()
    {
        var result = new DialogResult { Result = true, OutputResult = 12.5m };

        Assert.True(result.HasOutputResult<decimal>());
        Assert.Equal(12.5m, result.GetOutputResult<decimal>());
        Assert.False(result.HasOutputResult<string>());
        Assert.Null(result.GetOutputResult<string>());
    }

    [Fact]
    public void DialogResult_UnwrapsACloseParameterHandedBack()
    {
        var result = new DialogResult(true) { OutputResult = new CloseParameter { IsCancel = false, Result = "zone-7" } };

        Assert.True(result.HasOutputResult<string>());
        Assert.Equal("zone-7", result.GetOutputResult<string>());
    }
}
