using System.Reflection;
using System.Runtime.CompilerServices;
using MireDex.Client.Commands;
using MireDex.Client.ViewModels;
using OMS.Schedule.Production.ViewModels.ProductionSchedule.StartProductionPanel;
using OMS.Validation;
using OMS.ViewModels.Core.Base;
using Xunit;

namespace OMS.Tests.ViewModels;

/// <summary>
/// The setters written <c>SetProperty(() => X, () => _x, value)</c> store the value in the member that their second
/// expression names, and raise the property.
/// </summary>
public class SetPropertyFormTests
{
    [Fact]
    public void StartProductionPanel_StoresTheBatchNumberItIsGiven()
    {
        // The constructor's parameter types need WPF, which does not load here; the fields its setters use are laid as
        // the constructor lays them.
        var panel = (StartProductionPanelViewModel)RuntimeHelpers.GetUninitializedObject(typeof(StartProductionPanelViewModel));
        typeof(ValidationViewModel).GetField("ValidationManager", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(panel, new ValidationManager());
        typeof(NotificationObject).GetField("_commands", BindingFlags.Instance | BindingFlags.NonPublic)!.SetValue(panel, new Dictionary<string, DelegateCommand>());
        var raised = new List<string>();
        panel.PropertyChanged += (_, e) => raised.Add(e.PropertyName);

        panel.BatchNumber = "B-7";

        Assert.Equal("B-7", panel.BatchNumber);
        Assert.Contains(nameof(panel.BatchNumber), raised);
    }
}
