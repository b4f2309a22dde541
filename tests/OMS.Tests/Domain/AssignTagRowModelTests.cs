using OMS.Domain.Models.Bill;
using OMS.Models.Shared.Dictionaries.DocumentTag;
using OMS.Models.Shared.Dictionaries.Label;
using Xunit;

namespace OMS.Tests.Domain;

public class AssignTagRowModelTests
{
    // A general row takes its task switches from the label's CreateTaskMode: Yes and No lock
    // the toggle, Yes and AskDefaultChecked start it on, only Yes creates the task unasked.
    [Theory]
    [InlineData(CreateTaskMode.Yes, true, true, true)]
    [InlineData(CreateTaskMode.No, true, false, false)]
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
            Label = new LabelDto { CreateTaskMode = CreateTaskMode.No },
            DocumentTag = new DocumentTagDto { CreateTaskOnTagAssign = true }
        };

        Assert.Equal((false, true, true), (row.TaskToggleLocked, row.DefaultTaskEnabled, row.AutoCreatesTask));
    }
}
