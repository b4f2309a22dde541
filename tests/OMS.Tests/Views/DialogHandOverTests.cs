using OMS.View.Core.Models;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// What a closed view hands back to the code that opened it: DialogResult reads the output (directly or
/// from a CloseParameter), SetFocusModel carries a typed parameter.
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

        Assert.Equal("zone-7", result.GetOutputResult<string>());
    }

    [Theory]
    [InlineData(CloseParameterResultType.OK, false)]
    [InlineData(CloseParameterResultType.Cancel, true)]
    public void TypedCloseParameter_KeepsValueAndCancelState(CloseParameterResultType type, bool isCancel)
    {
        var parameter = new CloseParameter<List<int>>(type, new List<int> { 1, 2 });

        Assert.Equal(isCancel, parameter.IsCancel);
        Assert.Equal(new List<int> { 1, 2 }, parameter.Value);
        Assert.Same(parameter.Value, parameter.Result);
    }

    [Fact]
    public void SetFocusModel_GivesItsParameterOnlyAsTheRightType()
    {
        var model = new SetFocusModel { Focus = true, Parameter = "abc", AutoSearch = true };

        Assert.True(model.HasParameter<string>());
        Assert.Equal("abc", model.GetParameter<string>());
        Assert.False(model.HasParameter<int>());
        Assert.Equal(0, model.GetParameter<int>());
    }
}
