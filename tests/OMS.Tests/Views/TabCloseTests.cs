using System.Reflection.Emit;
using Xunit;

namespace OMS.Tests.Views;

/// <summary>
/// Closing a tab runs its view model's close (an editor's check for unsaved changes, a draft's delete): the tab host
/// (NavigationManager.ShowMdi) binds the view's CloseWindowCommand to its view model's CloseMdiCommand, whose type is
/// the command that the tab's close (DocManager_DockItemClosing) awaits before it tears the tab down.
/// </summary>
public class TabCloseTests
{
    [Fact]
    public void A_tab_closes_through_its_view_models_CloseMdi()
    {
        using var calls = new MethodCalls("OMS.ViewModels.Core.dll");
        var host = calls.Type("OMS.ViewModels.Core.Navigation.NavigationManager");
        string Field(int token) => calls.Callee(token) is var field ? $"{calls.FullName(field.Parent)}.{field.Name}" : "";
        var bound = calls.Bodies(host, "ShowMdi").SelectMany(body => calls.Walk(body, (code, token, _) => code == OpCodes.Ldsfld ? Field(token) : calls.Constant(code, token), []))
            .Where(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "SetBinding").Select(i => $"{i.Popped[^2]} to {i.Popped[^1]}");
        Assert.Contains("OMS.View.Core.UserControls.Base.BaseChildControl.CloseWindowCommandProperty to CloseMdiCommand", bound);

        var command = calls.Signature(calls.Named(calls.Type("OMS.ViewModels.Core.Base.BaseViewModel"), "get_CloseMdiCommand").First()).ReturnType;
        var awaited = calls.Bodies(host, "DocManager_DockItemClosing").SelectMany(calls.Instructions)
            .Where(i => i.Code.FlowControl == FlowControl.Call && calls.Callee(i.Token).Name == "ExecuteAsync").Select(i => calls.DeclaredType(i.Token));
        Assert.Contains(command, awaited);
    }
}
