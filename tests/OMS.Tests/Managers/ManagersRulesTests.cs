/*
 * Tests two manager pieces. The first is a named-dictionary add provider that opens an edit dialog
 * through a replaceable function and returns only a saved item. The second is
 * ResponseActionsProvider, which runs the actions registered for a result type when they accept
 * the value.
 */
using MireDex.Client.Utils;
using OMS.Managers.Dictionaries;
using OMS.Managers.ResponseActions;
using OMS.Models.Shared.Base;
using OMS.View.Core.Models;
using Xunit;

namespace OMS.Tests.Managers;

public class ManagersRulesTests
{
    [Fact]
    public void AddNamedDictionary_OpensTheEditDialogWithTheTypedName_AndReturnsOnlyASavedItem()
    {
        var saved = new NameDto { Id = 5, Name = "Flatbed" };
        var listed = new List<NameDto>();
        var provider = new AddTruckTypeProvider { ViewParams = new ViewParams() };
        // The dialog function checks the view parameters that the provider set from the typed name
        // before it returns a result.
        provider.ShowEditDialogFunc = () =>
        {
            Assert.Equal("Flatbed", provider.ViewParams["AddNewSearch"]);
            Assert.Equal(true, provider.ViewParams["InputParameter"]);
            return new DialogResult(true) { OutputResult = saved };
        };

        Assert.Same(saved, provider.Add("Flatbed", listed.Add));
        Assert.Equal(new[] { saved }, listed);

        // A false dialog result makes Add return null without calling the callback, so the list
        // keeps its one item.
        provider.ShowEditDialogFunc = () => new DialogResult(false) { OutputResult = saved };
        Assert.Null(provider.Add("Box truck", listed.Add));
        Assert.Single(listed);

        Assert.Throws<NullReferenceException>(() => new AddTruckTypeProvider { ShowEditDialogFunc = () => null }.Add("x"));
    }

    private sealed class Recorder : ResponseActionBase<string>
    {
        public readonly List<string> Seen = new();
        protected override void InvokeInternal(string param) => Seen.Add(param);
        protected override bool CanInvokeInternal(string param) => param != "skip";
    }

    [Fact]
    public void ResponseActions_RunTheActionsRegisteredForTheResultType_WhenTheyAccept()
    {
        var provider = new ResponseActionsProvider();
        var action = new Recorder();
        provider.AddAction<string>(action);

        // Only "saved" reaches InvokeInternal. "skip" is refused by CanInvokeInternal, null is not
        // recorded, and a call typed as object finds no action, because the action was registered
        // for string.
        provider.Invoke("saved");
        provider.Invoke("skip");
        provider.Invoke<string>(null);
        provider.Invoke<object>("not registered as object");

        Assert.Equal(new[] { "saved" }, action.Seen);
    }
}
