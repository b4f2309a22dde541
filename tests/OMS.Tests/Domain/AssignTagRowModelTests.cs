using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using Xunit;

namespace OMS.Tests.Domain;

public class AssignTagRowModelTests
{
    // A general row takes its task switches from the label's CreateTaskMode: Always and Never lock
    // the toggle, Always and AskDefaultChecked start it on, only Always creates the task unasked.
    [Theory]
    [InlineData(CreateTaskMode.Always, true, true, true)]
    [InlineData(CreateTaskMode.Never, true, false, false)]
    [InlineData(CreateTaskMode.AskDefaultChecked, false, true, false)]
    [InlineData(CreateTaskMode.AskUser, false, false, false)]
    public void GeneralRowFollowsLabelTaskMode(CreateTaskMode mode, bool locked, bool defaultOn, bool autoCreates)
    {
        var row = new AssignTagRowModel { Kind = AssignTagKind.General, Label = new LabelDto { CreateTaskMode = mode } };

        Assert.Equal((locked, defaultOn, autoCreates), (row.TaskToggleLocked, row.DefaultTaskEnabled, row.AutoCreatesTask));
    }

    // A document-tag row ignores the label and follows the tag's CreateTaskOnTagAssign.
    [Fact]
    public void DocumentRowFollowsTagSetting()
    {
        var row = new AssignTagRowModel
        {
            Kind = AssignTagKind.Document,
            Label = new LabelDto { CreateTaskMode = CreateTaskMode.Never },
            DocumentTag = new DocumentTagDto { CreateTaskOnTagAssign = true }
        };

        Assert.Equal((false, true, true), (row.TaskToggleLocked, row.DefaultTaskEnabled, row.AutoCreatesTask));
    }
}
